using System;
using Xamarin.Forms;
using QUAVOVEL.ViewModels;

namespace QUAVOVEL.Views
{
	/// <summary>
	/// Five-star rating of Properties.Rating. When IsEditable, a pick by the user goes through
	/// OnRatingChanged, which stores it in Properties and raises RatingChanged.
	/// </summary>
	public class GMUserRating : View
	{
		public static readonly BindableProperty PropertiesProperty = BindableProperty.Create(nameof(Properties), typeof(GMRatingViewModel), typeof(GMUserRating), null);

		public static readonly BindableProperty RatingProperty = BindableProperty.Create(nameof(Rating), typeof(float), typeof(GMUserRating), 0f);

		public GMRatingViewModel Properties
		{
			get { return (GMRatingViewModel)GetValue(PropertiesProperty); }
			set { SetValue(PropertiesProperty, value); }
		}

		public float Rating
		{
			get { return (float)GetValue(RatingProperty); }
			set { SetValue(RatingProperty, value); }
		}

		public bool IsEditable { get; set; }

		public event EventHandler<ValueChangedEventArgs> RatingChanged;

		public void OnRatingChanged(float oldRating, float newRating)
		{
			if (Properties != null)
				Properties.Rating = newRating;
			RatingChanged?.Invoke(this, new ValueChangedEventArgs(oldRating, newRating));
		}
	}
}
