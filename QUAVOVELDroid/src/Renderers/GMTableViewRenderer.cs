/*
 * Customizes Forms tables on Android. GMTableView gets black row dividers. Every TextCell goes
 * through a renderer that collapses cells with empty text into hidden rows of zero height, and
 * gives each cell the listActivatedHolo background.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(QUAVOVEL.Views.GMTableView), typeof(QUAVOVEL.Droid.Renderers.GMTableViewRenderer))]
[assembly: ExportCell(typeof(TextCell), typeof(QUAVOVEL.Droid.Renderers.TableSectionHeaderRenderer))]

namespace QUAVOVEL.Droid.Renderers
{
  public class GMTableViewRenderer : TableViewRenderer
  {
    protected override void OnElementChanged (ElementChangedEventArgs<TableView> e)
    {
      base.OnElementChanged (e);

      // Only the first attachment of an element gets the divider.
      if (e.OldElement != null || Element == null) {
        return;
      }
      
      if (Control != null) {
        var androidColor = Color.Black.ToAndroid ();
        Control.Divider = new Android.Graphics.Drawables.ColorDrawable(androidColor);
      }
    }
  }

  public class TableSectionHeaderRenderer : TextCellRenderer
  {
    protected override Android.Views.View GetCellCore (Cell item, Android.Views.View convertView, Android.Views.ViewGroup parent, Android.Content.Context context)
    {
      var view = base.GetCellCore (item, convertView, parent, context) as Android.Views.ViewGroup;
      var textCell = (item as TextCell);

      // A TextCell with empty text takes no space in the list. It is marked Gone, its children are
      // removed, and its minimum height and padding are set to zero.
      if (String.IsNullOrEmpty (textCell.Text)) {
        view.Visibility = Android.Views.ViewStates.Gone;
        while (view.ChildCount > 0) {
          view.RemoveViewAt (0);
        }
        view.SetMinimumHeight (0);
        view.SetPadding (0, 0, 0, 0);
      }

      // The background is applied to every cell, hidden or not.
      view.SetBackgroundResource (Resource.Drawable.listActivatedHolo);
      return view;
    }
  }
}
