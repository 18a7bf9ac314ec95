/*
 * Applies to every ViewCell. Cells without a height get a 44-unit row height, and on Lollipop and
 * later cells get the listActivatedHolo background.
 */
using Android.OS;

using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;

[assembly: ExportCell(typeof(ViewCell), typeof(QUAVOVEL.Droid.Renderers.GMViewCellRenderer))]

namespace QUAVOVEL.Droid.Renderers
{
  public class GMViewCellRenderer : ViewCellRenderer
  {
    protected override Android.Views.View GetCellCore (Cell item, Android.Views.View convertView, Android.Views.ViewGroup parent, Android.Content.Context context)
    {
      float defaultRowHeight = 44f; 
      // A negative Height means none was set. Writing the default back to the item keeps it for
      // later layouts.
      if (item.Height < 0) {
        item.Height = defaultRowHeight;
      }
      
      var cell = base.GetCellCore(item, convertView, parent, context);
      if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop) {
        cell.SetBackgroundResource (Resource.Drawable.listActivatedHolo);
      }
      return cell;
    }
  }
}
