using System.Collections.Generic;

namespace QUAVOVEL.Storage
{
	/// <summary>
	/// Key-value user data plus document files and bundled resources.
	/// </summary>
	public interface IGMStorageManager
	{
		#region User data

		string GetValueForKey(string key);
		void SetValueForKey(string key, string value);
		void DeleteValueForKey(string key);

		#endregion

		/// <summary>
		/// The dictionary passed in is the starting point for what gets loaded.
		/// </summary>
		Dictionary<string, string> LoadUserData(Dictionary<string, string> emptyDict);

		void StoreUserData(Dictionary<string, string> userData);

		void ClearUserData();

		#region Documents files
		/// <summary>
		/// Loads a document stored as file.
		/// </summary>
		/// <returns>The data.</returns>
		/// <param name="fileName">File name.</param>
		System.IO.Stream LoadDocumentsFile(string fileName);

		/// <summary>
		/// Saves a document file.
		/// </summary>
		/// <returns>The document path in which the data was stored.</returns>
		/// <param name="fileName">File name.</param>
		/// <param name="data">Data.</param>
		string SaveDocumentsFile(string fileName, System.IO.Stream data);

		/// <summary>
		/// Deletes the document file.
		/// </summary>
		/// <param name="fileName">File name.</param>
		void DeleteDocumentsFile(string fileName);

		/// <summary>
		/// Returns the path a document file name maps to.
		/// </summary>
		string GetDocumentsFilePath(string fileName);

		/// <summary>
		/// Opens a bundled resource, as opposed to a stored document file.
		/// </summary>
		System.IO.Stream OpenResource(string fileName);

		#endregion
	}
}
