using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using QUAVOVEL.Dependencies;
using QUAVOVEL.Droid.Dependencies;
using Xamarin.Forms;

[assembly: Dependency(typeof(GMCryptoDroid))]

namespace QUAVOVEL.Droid.Dependencies
{
	/// <summary>
	/// AES encryption of stored values. The key is derived from the shared secret, or from the
	/// package name when none is given; the output is base64 of the IV followed by the cipher text.
	/// Null and empty strings pass through unchanged.
	/// </summary>
	public class GMCryptoDroid : ICrypto
	{
		static readonly byte[] Salt = Encoding.UTF8.GetBytes ("QUAVOVEL.Droid.GMCryptoDroid");

		public string EncryptString (string plainText, string sharedSecret = null)
		{
			if (string.IsNullOrEmpty (plainText)) {
				return plainText;
			}

			using (var aes = CreateAes (sharedSecret)) {
				aes.GenerateIV ();
				var data = Encoding.UTF8.GetBytes (plainText);
				var cipher = aes.EncryptCbc (data, aes.IV);
				var result = new byte[aes.IV.Length + cipher.Length];
				aes.IV.CopyTo (result, 0);
				cipher.CopyTo (result, aes.IV.Length);
				return Convert.ToBase64String (result);
			}
		}

		public string DecryptString (string plainText, string sharedSecret = null)
		{
			if (string.IsNullOrEmpty (plainText)) {
				return plainText;
			}

			var data = Convert.FromBase64String (plainText);
			using (var aes = CreateAes (sharedSecret)) {
				var iv = new byte[aes.BlockSize / 8];
				Array.Copy (data, iv, iv.Length);
				var plain = aes.DecryptCbc (new ReadOnlySpan<byte> (data, iv.Length, data.Length - iv.Length), iv);
				return Encoding.UTF8.GetString (plain);
			}
		}

		static Aes CreateAes (string sharedSecret)
		{
			var secret = sharedSecret ?? Android.App.Application.Context.PackageName;
			var aes = Aes.Create ();
			aes.Key = Rfc2898DeriveBytes.Pbkdf2 (secret, Salt, 10000, HashAlgorithmName.SHA256, 32);
			return aes;
		}
	}
}
