using Xamarin.Forms;
using QUAVOVEL.ViewModels;

namespace QUAVOVEL.Views
{
	/// <summary>
	/// Five-star rating of Properties.Rating. When IsEditable, a pick by the user goes through
	/// OnRatingChanged, which stores it in Properties.
	/// </summary>
	public class GMUserRating : View
	{
		public static readonly BindableProperty PropertiesProperty = BindableProperty.Create(nameof(Properties), typeof(GMRatingViewModel), typeof(GMUserRating), null);

		public GMRatingViewModel Properties
		{
			get { return (GMRatingViewModel)GetValue(PropertiesProperty); }
			set { SetValue(PropertiesProperty, value); }
		}

		public float Rating { get; set; }

		public bool IsEditable { get; set; }

		public void OnRatingChanged(float oldRating, float newRating)
		{
			if (Properties != null)
				Properties.Rating = newRating;
		}
	}
}
