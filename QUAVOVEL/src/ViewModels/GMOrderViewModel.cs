/*
 * Base for order pages: Order reads App.CurrentUser.CurrentOrder on each access, so derived view
 * models share whatever order the user currently holds, and LoadDataCommand is created lazily and
 * does nothing.
 */
namespace QUAVOVEL.ViewModels
{
	using Core;
	using Models;

	using Utils;

	using Xamarin.Forms;

	public class GMOrderViewModel : GMBaseViewModel
	{

        Command loadDataCommand;
        public override Xamarin.Forms.Command LoadDataCommand
        {
            get
            {
                return loadDataCommand ?? (loadDataCommand = new Command(() => {  }));
            }
        }

	    public virtual GMOrder Order
	    {
	        get { return App.CurrentUser.CurrentOrder; }
	    }

	    public GMOrderViewModel()
		{
		}

		public GMOrderViewModel( ContentPage parentPage )
			: base( parentPage )
		{
		}

		public void ClearAdditionalProperties()
		{
			if (this.Order != null)
				this.Order.Clear(true);
		}
	}
}
