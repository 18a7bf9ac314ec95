using Xamarin.Forms;

namespace QUAVOVEL.Views
{
	public class GMPlainListView:ListView
	{
        // WP workaround
        public BindingBase GroupBindingWP { get; set; }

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
