/*
 * Implements the storage service on Android with two stores: string key/value pairs in a private
 * shared-preferences file, and whole files under the app's personal folder. All file methods build
 * their paths through GetDocumentsFilePath, so load, save and delete agree on location. Bundled
 * assets are opened read-only from the asset manager.
 */
using System;
using QUAVOVEL.Storage;
using System.IO;
using Xamarin.Forms;
using QUAVOVEL.Droid.Dependencies;
using System.Collections.Generic;
using Android.Content;
using Android.App;
using Xamarin.Forms.Platform.Android;

[assembly: Dependency(typeof(QUAVOVEL.Droid.Dependencies.GMStorageManagerDroid))]

namespace QUAVOVEL.Droid.Dependencies
{
	public class GMStorageManagerDroid : IGMStorageManager
	{
		public GMStorageManagerDroid ()
		{
		}

		/// <summary>
		/// Evaluated on every access, so each method fetches the preferences object anew instead of
		/// caching it.
		/// </summary>
		ISharedPreferences preferences
		{
			get
			{
				var prefsName = Android.App.Application.Context.GetString(2131165275);
				return Android.App.Application.Context.GetSharedPreferences(prefsName, FileCreationMode.Private);
			}
		}

		public string GetValueForKey(string key)
		{
			return preferences.GetString(key, null);
		}
		public void SetValueForKey(string key, string value)
		{
			// A null value removes the key instead of storing it, so GetValueForKey then returns
			// null for it.
			if (value == null) 
			{
				DeleteValueForKey(key);
				return;
			}
			var editor = preferences.Edit();
			editor.PutString(key, value);
			editor.Commit();
		}
		public void DeleteValueForKey(string key)
		{
			var editor = preferences.Edit();
			editor.Remove(key);
			editor.Commit();
		}
		public Stream LoadDocumentsFile(string fileName)
		{
			var filePath = GetDocumentsFilePath(fileName);
			// A missing file yields null rather than an exception; the caller owns the returned
			// stream.
			if (!File.Exists(filePath)) {
				return null;
			}
			return File.Open (filePath, FileMode.Open, FileAccess.Read);
		}
		public string SaveDocumentsFile(string fileName, Stream data)
		{
			var filePath = GetDocumentsFilePath(fileName);
			FileStream outStream = null;
			if (File.Exists(filePath)) {
				outStream = File.Open (filePath, FileMode.Truncate, FileAccess.Write);
			} else {
				outStream = File.Create (filePath);
			}
			// Rewinds first, so a stream the caller just wrote is copied whole; data must be
			// seekable.
			data.Seek (0, SeekOrigin.Begin);
			data.CopyTo (outStream);
			outStream.Close ();
			return filePath;
		}
		public void DeleteDocumentsFile(string fileName)
		{
			var filePath = GetDocumentsFilePath(fileName);
			if (File.Exists(filePath)) {
				File.Delete (filePath);
			}
		}
		public string GetDocumentsFilePath(string fileName)
		{
			return Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.Personal), fileName);
		}
		public Dictionary<string, string> LoadUserData(Dictionary<string, string> emptyDict)
		{
			return null;
		}
		public void StoreUserData(Dictionary<string, string> userData)
		{
		}
		public void ClearUserData()
		{
		}
		public Stream OpenResource(string fileName)
		{
			return Forms.Context.Assets.Open (fileName);
		}
	}
}
