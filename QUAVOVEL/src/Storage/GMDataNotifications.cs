namespace QUAVOVEL.Storage
{
	/// <summary>
	/// Data notification class.
	/// </summary>
	public static class GMDataNotifications
	{
		/// <summary>
		/// New object added.
		/// </summary>
		public const string Add = "Add";
		
		/// <summary>
		/// An object was changed and need to be reload from the database / service.
		/// </summary>
		public const string Reload = "Reload";
		
		/// <summary>
		/// An object was removed.
		/// </summary>
		public const string Remove = "Remove";
	}
}
