/*
 * Encrypts and decrypts strings, with an optional shared secret per call.
 */
namespace QUAVOVEL.Dependencies
{
	public interface ICrypto
	{		
		string EncryptString(string plainText, string sharedSecret = null);
		
		string DecryptString(string plainText, string sharedSecret = null);
	}		
}
