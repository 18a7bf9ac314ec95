/*
 * Moves between the splash, loading and main pages and logs out; each call is given the page being
 * left.
 */
using QUAVOVEL.Location;
using QUAVOVEL.Models;
using QUAVOVEL.Pages;
using QUAVOVEL.Storage;
using Xamarin.Forms;
using System.Threading.Tasks;

namespace QUAVOVEL.Dependencies
{
	public interface IGMNavigationManager
	{	
		void ShowSplashPage(GMBasePage previousPage);
	
		void ShowLoadingPage(GMLoginBehavior behavior, Page previousPage);

		Task ShowMainPage(GMBasePage previousPage);
		
		Task LogOut(GMBasePage previousPage);
	}
}
