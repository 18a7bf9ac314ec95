/*
 * Renders GMUserRating as an inflated Android RatingBar with five stars in whole-star steps, kept
 * in sync with the Forms element both ways. A Rating change on the element's Properties updates
 * the bar. When the element is editable, a change on the bar is written back to the element and
 * reported through OnRatingChanged.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

using Android.Views;
using Android.Widget;

using QUAVOVEL.Models;
using QUAVOVEL.Views;

[assembly: ExportRenderer(typeof(QUAVOVEL.Views.GMUserRating), typeof(QUAVOVEL.Droid.Renderers.GMUserRatingRenderer))]

namespace QUAVOVEL.Droid.Renderers
{
  public class GMUserRatingRenderer : ViewRenderer<GMUserRating, Android.Views.View>
  {
    private GMUserRating formsElement;
    private RatingBar nativeElement;

    protected override void OnElementChanged (ElementChangedEventArgs<GMUserRating> e)
    {
      base.OnElementChanged (e);

      if (e.OldElement == null)
      {
        formsElement = e.NewElement;

        formsElement.Properties.PropertyChanged += (sender, args) => {
          if (args.PropertyName == "Rating") {
            // The comparison avoids setting the same value again, which would raise
            // RatingBarChange and echo the rating back to the element.
            if (nativeElement.Rating != formsElement.Properties.Rating)
              nativeElement.Rating = formsElement.Properties.Rating;
          }
        };

        LayoutInflater inflater = Context.GetSystemService (Android.Content.Context.LayoutInflaterService) as LayoutInflater;
        var ratingBarLayout = inflater.Inflate(Resource.Layout.UserRatingLayout, null);
        // The root of UserRatingLayout must itself be a RatingBar for this cast to succeed.
        nativeElement = (RatingBar)ratingBarLayout;

        nativeElement.NumStars = 5;
        nativeElement.StepSize = 1.0f;
        nativeElement.Rating = formsElement.Properties.Rating;
  
        if (formsElement.IsEditable) {
          nativeElement.RatingBarChange += (sender, args) => {
            formsElement.Rating = args.Rating;
            // Rating is set first; OnRatingChanged then receives Properties.Rating and the bar's
            // new value.
            formsElement.OnRatingChanged(formsElement.Properties.Rating, args.Rating);
          };
        }

        SetNativeControl(nativeElement);
      }
    }
    
  }
}
