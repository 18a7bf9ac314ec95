/*
 * Builds the country picker's list on demand: the load command turns the platform's localized
 * country entries into GMCountry items sorted by name, then marks the view model as loaded.
 */
using System.Collections.Generic;
using System.Linq;
using QUAVOVEL.Core;
using QUAVOVEL.Models;
using Xamarin.Forms;

namespace QUAVOVEL.ViewModels
{
	/// <summary>
	/// The countries a phone number can be from, by name, for the country picker.
	/// </summary>
	public class GMCountryListViewModel : GMBaseViewModel
	{
		List<GMCountry> countries;
		Command loadDataCommand;

		public List<GMCountry> Countries
		{
			get { return countries; }
			private set
			{
				countries = value;
				NotifyPropertyChanged(nameof(Countries));
			}
		}

		public override Command LoadDataCommand
		{
			get
			{
				// The command is created once and reused, so each execution rebuilds the whole
				// list and raises a Countries change.
				return loadDataCommand ?? (loadDataCommand = new Command(() =>
				{
					Countries = App.Services.PlatformHelper.GetLocalizedCountries()
						.Select(c => new GMCountry(c.Key, c.Value))
						.OrderBy(c => c.CountryName)
						.ToList();
					IsLoaded = true;
				}));
			}
		}
	}
}
