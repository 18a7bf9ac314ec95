using System;
using Xamarin.Forms;

namespace QUAVOVEL.Views
{
	public class GMListView:ListView
	{
        // WP workaround
        public BindingBase GroupBindingWP { get; set; }

        /// <summary>
        /// Called by the platform renderer on touch down with the row index hit, or -1.
        /// </summary>
        public Action<int> OnTouchDown { get; set; }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // On Windows Phone only, this supplies a group header binding when none has been set.
            if(Device.OS == TargetPlatform.WinPhone && GroupDisplayBinding == null)
            {
                GroupDisplayBinding = GroupBindingWP;
            }
        }
    }

}
