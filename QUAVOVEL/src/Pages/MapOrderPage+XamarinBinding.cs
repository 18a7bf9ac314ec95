using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using QUAVOVEL.Maps;
using QUAVOVEL.Models;
using QUAVOVEL.UI;
using QUAVOVEL.ViewModels;
using QUAVOVEL.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QUAVOVEL.Pages
{
    public partial class MapOrderPage
    {
        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "0.0.0.0")]
		private ToolbarItem ProceedToolbarItem;

        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "0.0.0.0")]
		private ToolbarItem MessagesToolbarItem;

        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "0.0.0.0")]
		private QUAVOVEL.Views.GMMapView Map;

        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "0.0.0.0")]
		private QUAVOVEL.Views.GMInactiveImage MapPin;

        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "0.0.0.0")]
		private StackLayout ControlsContainer;

        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "0.0.0.0")]
		private QUAVOVEL.Views.GMImage AlertsIcon;

        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "0.0.0.0")]
		private QUAVOVEL.Views.GMTouchInterceptingView AlertsTouchView;

        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "0.0.0.0")]
		private ContentView GoogleLogoContainer;

        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "0.0.0.0")]
		private GMOrderForm OrderForm;

        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "0.0.0.0")]
		private ContentView OrderButtonContainer;

        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "0.0.0.0")]
		private Grid TrackingControls;

        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "0.0.0.0")]
        private void InitializeComponent() {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(MapOrderPage));
			ProceedToolbarItem = global::Xamarin.Forms.NameScopeExtensions.FindByName<ToolbarItem>(this, "ProceedToolbarItem");
			MessagesToolbarItem = global::Xamarin.Forms.NameScopeExtensions.FindByName<ToolbarItem>(this, "MessagesToolbarItem");
			Map = global::Xamarin.Forms.NameScopeExtensions.FindByName<QUAVOVEL.Views.GMMapView>(this, "Map");
			MapPin = global::Xamarin.Forms.NameScopeExtensions.FindByName<QUAVOVEL.Views.GMInactiveImage>(this, "MapPin");
			ControlsContainer = global::Xamarin.Forms.NameScopeExtensions.FindByName<StackLayout>(this, "ControlsContainer");
			AlertsIcon = global::Xamarin.Forms.NameScopeExtensions.FindByName<QUAVOVEL.Views.GMImage>(this, "AlertsIcon");
			AlertsTouchView = global::Xamarin.Forms.NameScopeExtensions.FindByName<QUAVOVEL.Views.GMTouchInterceptingView>(this, "AlertsTouchView");
			GoogleLogoContainer = global::Xamarin.Forms.NameScopeExtensions.FindByName<ContentView>(this, "GoogleLogoContainer");
			OrderForm = global::Xamarin.Forms.NameScopeExtensions.FindByName<GMOrderForm>(this, "OrderForm");
			OrderButtonContainer = global::Xamarin.Forms.NameScopeExtensions.FindByName<ContentView>(this, "OrderButtonContainer");
			TrackingControls = global::Xamarin.Forms.NameScopeExtensions.FindByName<Grid>(this, "TrackingControls");
		}
    }
}
