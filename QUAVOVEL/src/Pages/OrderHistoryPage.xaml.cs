/*
 * Shows the user's order history in a pull-to-refresh list backed by GMOrdersViewModel, which owns
 * the data and reports each load, cancel and remove back to this page through callbacks. The first
 * appearance starts an initial load, and later reloads come from the list's refresh gesture. Load
 * callbacks clear IsBusy and then either reveal an empty-state view or fade the list in. An
 * "OrderCanceled" notification is subscribed on appearing and torn down on cancel or back, so rows
 * are marked canceled when a cancellation happens elsewhere.
 */
using System;
using System.Threading.Tasks;
using static QUAVOVEL.Core.AppServiceAccessors;
using QUAVOVEL.Models;
using QUAVOVEL.UI;
using QUAVOVEL.ViewModels;
using Xamarin.Forms;

namespace QUAVOVEL.Pages
{
	public partial class OrderHistoryPage : GMResultPage, IGMNotificationSubscriber
	{
		private static readonly string SubscriberKey = typeof(OrderHistoryPage).ToString();

		private GMOrdersViewModel ViewModel
		{
			get { return BindingContext as GMOrdersViewModel; }
			set { BindingContext = value; }
		}

		public OrderHistoryPage()
		{
			InitializeComponent();

			ViewModel = new GMOrdersViewModel(this);

			// Pull-to-refresh reloads without the initial flag, and the can-execute check blocks a
			// second refresh while the view model reports a reload in progress.
			OrdersList.RefreshCommand = new Command(
				ReloadOrders,
				() => !ViewModel.IsReloading);

			DisplayToolbarItems(true, false, false);
			DisplayNavigationBar();
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			SetUpSubscriptions();

			if (Device.OS == TargetPlatform.WinPhone)
			{
				PlatformHelper.InvokeAfter(TimeSpan.FromMilliseconds(125), () =>
				{
					ToolbarItems.Add(new ToolbarItem(" ", null, () => { }, ToolbarItemOrder.Primary));
					ToolbarItems.Clear();
				});
			}

			// The initial load runs only while the view model reports nothing loaded, so
			// appearances after a successful load do not fetch again.
			if (!ViewModel.IsLoaded)
			{
				LoadOrders(true);
			}
		}

		private void ReloadOrders()
		{
			LoadOrders(false);
		}

		private void LoadOrders(bool initialLoad)
		{
			// IsBusy stays set until one of the two load callbacks runs, and each of them clears
			// it.
			IsBusy = true;

			ViewModel.LoadOrders(initialLoad, LoadSuccessCallback, LoadFailureCallback);
		}

		private void LoadSuccessCallback()
		{
			IsBusy = false;

			if (ViewModel.IsEmpty)
			{
				NoOrdersView.IsVisible = true;
			}
			else
			{
				// The fade runs only while the list is fully transparent, stepping opacity from 0
				// to 1 over 250 ms at 16 ms per step, about 16 steps. Once the list is visible,
				// later reloads skip the animation.
				if (OrdersList.Opacity == 0)
					this.Animate("fadeInOrders", o => OrdersList.Opacity = o, 0, 1, rate: 16, easing: null, length: 250);
			}
		}

		private async void LoadFailureCallback()
		{
			IsBusy = false;

			await DisplayAlert(
				                LocalizationHelper.GetLocalizedString("Error_DownloadingOrders"),
				                LocalizationHelper.GetLocalizedString("Error_TryAgain"),
				                LocalizationHelper.GetLocalizedString("OK"));
		}

		private void OnCancelClicked (object sender, EventArgs e)
		{
			// Unsubscribing before leaving stops "OrderCanceled" notifications from reaching this
			// page after it closes.
			TearDownSubscriptions ();
			OnCancel(sender, e);
		}

		protected override bool OnBackButtonPressed()
		{
			TearDownSubscriptions ();
			return base.OnBackButtonPressed();
		}

		private async void RemoveOrder(object sender, EventArgs args)
		{
			// The context-menu item carries its order as CommandParameter. Orders that allow
			// removal get a remove confirmation and all others get a cancel confirmation;
			// answering "No" does nothing.
			var item = (MenuItem)sender;

			GMOrder order = (GMOrder)item.CommandParameter;

			if (order.CanRemove)
			{
				string message = LocalizationHelper.GetLocalizedString("Order_ConfirmRemove");
				bool wasConfirmed = await DisplayAlert(string.Empty, message, LocalizationHelper.GetLocalizedString("Yes"), LocalizationHelper.GetLocalizedString("No"));

				if (wasConfirmed)
				{
					ViewModel.BeginRemoveOrder(order.ID, RemoveSuccessCallback, RemoveFailureCallback);
				}
			}
			else
			{
				string message = LocalizationHelper.GetLocalizedString("Order_ConfirmCancel");
				bool wasConfirmed = await DisplayAlert(string.Empty, message, LocalizationHelper.GetLocalizedString("Yes"), LocalizationHelper.GetLocalizedString("No"));

				if (wasConfirmed)
				{
					ViewModel.BeginCancelOrder(order.ID, CancelSuccessCallback, CancelFailureCallback);
				}
			}
		}

		private async Task ShowReceiptForOrder(GMOrder order)
		{
			if (order != null)
			{
				if (Device.OS == TargetPlatform.WinPhone)
				{
					OrderDetailsPageOldWP page = new OrderDetailsPageOldWP(order);
					// The details page calls this after a cancellation made there, so the matching
					// row in this list is marked canceled too.
					page.PostCancelAction = orderID => ViewModel.MarkOrderAsCanceled(orderID);
					await Navigation.PushAsync(page);
				}
				else
				{
					OrderDetailsPage page = new OrderDetailsPage(order);
					page.PostCancelAction = orderID => ViewModel.MarkOrderAsCanceled(orderID);
					await Navigation.PushAsync(page);
				}
			}
		}

		private async void OnOrderSelected(object sender, SelectedItemChangedEventArgs args)
		{
			var listView = sender as ListView;

			// Clearing the selection at the end raises this handler again with a null item, and
			// this check ignores that call.
			if (args.SelectedItem == null || listView == null)
			{
				return;
			}

			var order = args.SelectedItem as GMOrder;

			if (order != null)
			{
				await ShowReceiptForOrder(order);
			}

			// The selection is reset after the details page is pushed, so the same row can be
			// tapped again later.
			listView.SelectedItem = null;
		}

		#region IGMNotificationSubscriber implementation

		public string SubscriberName { get { return SubscriberKey; } }

		public void SetUpSubscriptions()
		{
			NotificationManager.Subscribe<GMNotification>(this, "OrderCanceled", (notification) =>
			{
				var orderID = notification.UserInfo as string;
				ViewModel.MarkOrderAsCanceled(orderID);
			});
		}

		public void TearDownSubscriptions()
		{
			NotificationManager.UnsubscribeAll(this);
		}

		#endregion

		#region Callbacks

		private void CancelSuccessCallback(string orderID)
		{
			ViewModel.MarkOrderAsCanceled(orderID);
		}

		private async void CancelFailureCallback()
		{
			var title = LocalizationHelper.GetLocalizedString("Error");
			var message = LocalizationHelper.GetLocalizedString("Error_CancelOrder");
			await DisplayAlert(title, message, LocalizationHelper.GetLocalizedString("OK"));
		}

		private void RemoveSuccessCallback(string orderID)
		{
			ViewModel.RemoveOrder(orderID);
		}

		private async void RemoveFailureCallback()
		{
			var title = LocalizationHelper.GetLocalizedString("Error");
			var message = LocalizationHelper.GetLocalizedString("Error_RemoveOrder");
			await DisplayAlert(title, message, LocalizationHelper.GetLocalizedString("OK"));
		}

		#endregion
	}
}
