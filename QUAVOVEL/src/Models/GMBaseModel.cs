using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace QUAVOVEL.Models
{
	/// <summary>
	/// Base of the models and view models: change notification, update from a service result,
	/// and diagnostic text for error reports.
	/// </summary>
	public abstract class GMBaseModel : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		public void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Tells bindings that every property may have changed.
		/// </summary>
		public virtual void NotifyChangesManual()
		{
			NotifyPropertyChanged(string.Empty);
		}

		/// <summary>
		/// Subclasses read their own keys from the service result.
		/// </summary>
		public virtual void UpdateFromDictionary(Dictionary<string, object> dictionary)
		{
		}

		public virtual string GetDiagnosticData()
		{
			return string.Format("{0}\n", GetType().FullName);
		}
	}
}
