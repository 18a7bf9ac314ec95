/*
 * Shows one order's details and lets the user cancel it or call the company. Each time the page
 * appears it asks the view model to load details. The success callback then adds the pickup and
 * destination rows after ReferenceCell, and adds the cancel and call actions: as table cells in
 * ActionSection on iOS, and as toolbar items on other platforms. Those cells and items are kept in
 * fields and added only when missing, so appearing again does not duplicate them. Cancelling asks
 * for confirmation, calls the view model's CancelOrder, and CancelationCallback then restores the
 * controls and shows a success or error alert. IsBusy is true while loading or cancelling and
 * blocks the back button.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using QUAVOVEL.Resources;
using QUAVOVEL.UI;
using QUAVOVEL.ViewModels;
using QUAVOVEL.Models;
using QUAVOVEL.Views;

namespace QUAVOVEL.Pages
{
	public partial class OrderDetailsPageOld : GMResultPage
	{
		/// <summary>
		/// Set on the first Success result so that a repeated Success callback shows no second
		/// alert and does not call PostCancelAction again.
		/// </summary>
		private bool wasCancelationAlertShown;

		private ViewCell FromCell;
		private ViewCell ToCell;
		private ViewCell CancelOrderCell;
		private ViewCell CallCompanyCell;
		private ToolbarItem CancelToolbarItem;
		private ToolbarItem CallToolbarItem;

		private ActivityIndicator ActionIndicator;
		private Button CancelOrderButton;
		private Image SuccessIcon;
		private bool DoNotPop;

		/// <summary>
		/// The `as` cast gives null if BindingContext holds any other type, so every ViewModel
		/// access relies on the constructor having set it.
		/// </summary>
		GMOrderDetailsViewModelOld ViewModel 
		{ 
			get { return BindingContext as GMOrderDetailsViewModelOld; }
			set { BindingContext = value; }
		}

		/// <summary>
		/// Called with the order ID only after a successful cancellation and after the user
		/// dismisses the confirmation alert.
		/// </summary>
		public Action<string> PostCancelAction { get; set; }

		// Constructors

		public OrderDetailsPageOld(GMOrder order)
		{
			InitializeComponent();

			ViewModel = new GMOrderDetailsViewModelOld(order);
		}

		// UI management

		protected override void OnAppearing()
		{
			base.OnAppearing();
			IsBusy = true;
			// Runs on every appearance, not just the first, so LoadSuccessCallback has to be safe
			// to repeat; its null and Contains checks provide that.
			ViewModel.LoadDetails(LoadSuccessCallback, LoadFailureCallback);
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			if (Device.OS == TargetPlatform.iOS)
			{
				DoNotPop = true;
			}
		}

		/// <summary>
		/// Builds a row with a caption on the left and a right-aligned stack on the right. The
		/// stack holds a header label bound to headerBindingKey and, if a key is given, a smaller
		/// footer label. The bindings resolve against the inherited BindingContext, which is the
		/// view model.
		/// </summary>
		private ViewCell GetAddressCell(string headerBindingKey, string footerBindingKey, string labelString)
		{
			var layout = new StackLayout
			{ 
				Orientation = StackOrientation.Horizontal, 
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Center,
				Padding = ResourceHelper.GetStaticResource<Thickness>("DefaultCellPadding", this)
			};

			layout.Children.Add(new Label
			{
				Text = labelString,
				VerticalOptions = LayoutOptions.Center,
				HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Start,
			});

			var inner = new StackLayout
			{ 
				Orientation = StackOrientation.Vertical, 
				HorizontalOptions = LayoutOptions.EndAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				Spacing = 0
			};

			var headerLabel = new GMLabel
			{ 
				TextColor = ResourceHelper.GetStaticResource<Color>("DetailsLabelColor", this),
				HorizontalOptions = LayoutOptions.EndAndExpand, 
				HorizontalTextAlignment = TextAlignment.End,
				FontSize = ResourceHelper.GetStaticResource<double>("NormalFontSize", null),
				MinimumFontSize = ResourceHelper.GetStaticResource<double>("MicroFontSize", null),
			};
			headerLabel.SetBinding(Label.TextProperty, headerBindingKey);
			inner.Children.Add(headerLabel);

			// LoadSuccessCallback passes null here when the view model's footer string is empty,
			// which gives a one-line address cell.
			if (!string.IsNullOrEmpty(footerBindingKey))
			{
				var footerLabel = new Label
				{ 
					TextColor = ResourceHelper.GetStaticResource<Color>("DetailsLabelColor", this),
					HorizontalOptions = LayoutOptions.EndAndExpand, 
					HorizontalTextAlignment = TextAlignment.End,
					FontSize = ResourceHelper.GetStaticResource<double>("MicroFontSize", null),
				};
				footerLabel.SetBinding(Label.TextProperty, footerBindingKey);
				inner.Children.Add(footerLabel);
			}

			layout.Children.Add(inner);

			var cell = new ViewCell { Height = ResourceHelper.GetStaticResource<double>("DefaultTableRowHeight", this), View = layout };

			return cell;
		}

		/// <summary>
		/// Places the spinner, the success icon and the button in the same grid cell, so later
		/// children draw over earlier ones. The cancel flow switches which one is seen by changing
		/// visibility and opacity. It also stores these views in fields for the callbacks to use.
		/// </summary>
		private ViewCell GetCancelButtonCell(string buttonLabel)
		{
			var grid = new Grid
			{ 
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				HeightRequest = ResourceHelper.GetStaticResource<double>("DefaultTableRowHeight", this)
			};

			grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

			ActionIndicator = new ActivityIndicator 
			{ 
				HorizontalOptions = ResourceHelper.GetStaticResource<LayoutOptions>("ActivityIndicatorHorizontalOptions", null), 
				VerticalOptions = LayoutOptions.Center,
				IsVisible = false,
				IsRunning = false
			};

			Grid.SetRow(ActionIndicator, 0);
			Grid.SetColumn(ActionIndicator, 0);
			grid.Children.Add(ActionIndicator);

			// Opacity 0 keeps the icon in the layout but invisible until a successful cancellation
			// sets it to 1.
			SuccessIcon = new Image 
			{ 
				Source = ImageSource.FromFile(ResourceHelper.GetStaticResource<string>("SuccessImageSource", null)),
				Opacity = 0,
				HorizontalOptions = LayoutOptions.Center, 
				VerticalOptions = LayoutOptions.Center,
			};

			Grid.SetRow(SuccessIcon, 0);
			Grid.SetColumn(SuccessIcon, 0);
			grid.Children.Add(SuccessIcon);

			CancelOrderButton = new Button 
			{ 
				Text = buttonLabel,
				HorizontalOptions = LayoutOptions.Fill, 
				VerticalOptions = LayoutOptions.Center,
				TextColor = ResourceHelper.GetStaticResource<Color>("NativeDestructiveForegroundColor", null)
			};

			// The border reset is applied on every platform except WinPhone.
			if(Device.OS != TargetPlatform.WinPhone)
			{
				CancelOrderButton.BorderWidth = 0;
				CancelOrderButton.BorderRadius = 0;
				CancelOrderButton.BorderColor = Color.Transparent;
			}

			CancelOrderButton.Clicked += CancelOrderClicked;

			Grid.SetRow(CancelOrderButton, 0);
			Grid.SetColumn(CancelOrderButton, 0);
			grid.Children.Add(CancelOrderButton);

			var cell = new ViewCell { Height = ResourceHelper.GetStaticResource<double>("DefaultTableRowHeight", this), View = grid };

			return cell;
		}

		private ViewCell GetCallCompanyButtonCell(string bindingKey)
		{
			var callButton = new Button 
			{ 
				HorizontalOptions = LayoutOptions.Fill, 
				VerticalOptions = LayoutOptions.Center,
				BorderWidth = 0,
				BorderRadius = 0,
				BorderColor = Color.Transparent
			};

			callButton.Clicked += CallCompanyClicked;
			callButton.SetBinding(Button.TextProperty, new Binding(bindingKey));

			var cell = new ViewCell { Height = ResourceHelper.GetStaticResource<double>("DefaultTableRowHeight", this), View = callButton  };
			return cell;
		}

		private void LoadSuccessCallback()
		{
			IsBusy = false;

			// IndexOf returns -1 when ReferenceCell is not in MainSection. Max clamps that to 0,
			// and the increment then gives 1. If ReferenceCell sits at index 2, the pickup row
			// goes in at 3 and the destination row at 4.
			var insertIndex = Math.Max(MainSection.IndexOf(ReferenceCell), 0);
			insertIndex++;

			if (!string.IsNullOrEmpty(ViewModel.FromAddressHeaderString))
			{
				if (FromCell == null)
				{
					FromCell = GetAddressCell("FromAddressHeaderString", !string.IsNullOrEmpty(ViewModel.FromAddressFooterString) ? "FromAddressFooterString" : null, LocalizationHelper.GetLocalizedString("Label_PickUpPoint"));
				}

				// The Contains check stops a repeat load from adding the same cached cell twice.
				if (!MainSection.Contains(FromCell))
				{
					MainSection.Insert(insertIndex, FromCell);
					// The index moves on only after an insert, so the destination row always
					// follows the pickup row when both are added in the same pass.
					insertIndex++;
				}
			}

			if (!string.IsNullOrEmpty(ViewModel.ToAddressHeaderString))
			{
				if (ToCell == null)
				{
					ToCell = GetAddressCell("ToAddressHeaderString", !string.IsNullOrEmpty(ViewModel.ToAddressFooterString) ? "ToAddressFooterString" : null, LocalizationHelper.GetLocalizedString("Label_Destination"));
				}

				if (!MainSection.Contains(ToCell))
				{
					MainSection.Insert(insertIndex, ToCell);
				}
			}

			if (ViewModel.Order.CanCancel)
			{
				if (Device.OS == TargetPlatform.iOS)
				{
					if (CancelOrderCell == null)
					{
						CancelOrderCell = GetCancelButtonCell(LocalizationHelper.GetLocalizedString("Label_CancelOrder"));
					}

					if (!ActionSection.Contains(CancelOrderCell))
					{
						// The call cell is also inserted at index 0 further down, so on the first
						// load it ends up above this cancel cell.
						ActionSection.Insert(0, CancelOrderCell);
					}
				}
				else
				{
					// Only WinPhone gets an icon. On other platforms the toolbar item gets a null
					// path and shows only its text.
					var cancelIconFilePath = Device.OS == TargetPlatform.WinPhone ? ResourceHelper.GetStaticResource<FileImageSource>("CancelToolbarIconSource", null).File : null;

					if (CancelToolbarItem == null)
					{
						// The toolbar action sends the page as sender to the same handler that the
						// iOS button uses.
						CancelToolbarItem = new ToolbarItem(LocalizationHelper.GetLocalizedString("Label_CancelOrder"), cancelIconFilePath, () => { CancelOrderClicked(this, new EventArgs()); }, ToolbarItemOrder.Primary, 0);
					}

					if (!ToolbarItems.Contains(CancelToolbarItem))
					{
						ToolbarItems.Add(CancelToolbarItem);
					}
				}
			}

			if (Device.OS == TargetPlatform.iOS)
			{	
				if (CallCompanyCell == null)
				{
					CallCompanyCell = GetCallCompanyButtonCell("CallCompanyLabel");
				}

				if (!ActionSection.Contains(CallCompanyCell))
				{
					ActionSection.Insert(0, CallCompanyCell);
				}
			}
			else
			{
				var iconFilePath = Device.OS == TargetPlatform.WinPhone ? ResourceHelper.GetStaticResource<string>("CallItemIconSource", this) : null;

				if (CallToolbarItem == null)
				{
					CallToolbarItem = new ToolbarItem(LocalizationHelper.GetLocalizedString("Label_Call"), iconFilePath, () => { CallCompanyClicked(this, new EventArgs()); }, ToolbarItemOrder.Primary, 0);
				}

				if (!ToolbarItems.Contains(CallToolbarItem))
				{
					ToolbarItems.Add(CallToolbarItem);
				}
			}

			// Fades the table in only while it is still fully transparent. The opacity goes from 0
			// to 1 over 250 ms in 16 ms steps, and later reloads skip the animation.
			if (DetailsTable.Opacity == 0)
			{
				this.Animate("fadeInDetails", (o) => 
					DetailsTable.Opacity = o, 
					0, 
					1, 
					16, 
					250);
			}
		}

		/// <summary>
		/// A failed load only clears the busy state; it shows no message and adds no address or
		/// action rows.
		/// </summary>
		private void LoadFailureCallback()
		{
			IsBusy = false;
		}

		/// <summary>
		/// Asks for confirmation first; answering No leaves everything unchanged. Answering Yes
		/// shows the spinner, hides the button by making it transparent, and sets IsBusy until
		/// CancelationCallback runs.
		/// </summary>
		async private void CancelOrderClicked(object sender, EventArgs args)
		{
			var confirmCancel = await DisplayAlert(LocalizationHelper.GetLocalizedString("Order_ConfirmCancel"), string.Empty, LocalizationHelper.GetLocalizedString("Yes"), LocalizationHelper.GetLocalizedString("No"));
			if (confirmCancel)
			{
				// These fields are set only by GetCancelButtonCell, which runs only on iOS. When
				// cancelling from the toolbar they are null, hence the checks.
				if (ActionIndicator != null)
				{
					ActionIndicator.IsVisible = true;
					ActionIndicator.IsRunning = true;
				}

				if (CancelOrderButton != null)
				{
					CancelOrderButton.Opacity = 0;
				}

				IsBusy = true;
				ViewModel.CancelOrder(CancelationCallback);
			}
		}

		private void CallCompanyClicked(object sender, EventArgs args)
		{
			QUAVOVEL.Core.App.Services.PlatformHelper.CallCompany(ViewModel.Company.PhoneNumber, ViewModel.Company.Name);
		}

		/// <summary>
		/// While a load or cancellation is running, the back press returns the shared prevent value
		/// instead of the default handling.
		/// </summary>
		protected override bool OnBackButtonPressed()
		{
			if (IsBusy)
			{
				return Constants.PreventBackButtonActionValue;
			}

			return base.OnBackButtonPressed();
		}

		/// <summary>
		/// Stops the spinner for every result, then branches. A Success result shows the success
		/// icon, an alert, PostCancelAction and a delayed busy reset. Either error result shows an
		/// error alert, offers a call if a phone number exists, and makes the button visible again.
		/// </summary>
		async private void CancelationCallback(OrderCancelResult result)
		{
			if (ActionIndicator != null)
			{
				ActionIndicator.IsRunning = false;
				ActionIndicator.IsVisible = false;
			}

			if (result == OrderCancelResult.Success)
			{
				// A repeated Success result returns at this point, after the spinner has been
				// hidden again but with IsBusy left unchanged.
				if (wasCancelationAlertShown)
					return;
				
				wasCancelationAlertShown = true;

				if (SuccessIcon != null)
				{
					SuccessIcon.Opacity = 1;
				}

				// Awaiting the alert makes PostCancelAction run only after the user dismisses it.
				// The 750 ms delay after that keeps the back button blocked briefly.
				await DisplayAlert("", LocalizationHelper.GetLocalizedString("Order_Canceled"), LocalizationHelper.GetLocalizedString("OK"));

				if (PostCancelAction != null)
				{
					PostCancelAction(ViewModel.Order.ID);
				}

				await Task.Delay(750);
				IsBusy = false;
			}
			else if (result == OrderCancelResult.TooCloseToPickupTime)
			{
				IsBusy = false;

				var platformHelper = QUAVOVEL.Core.App.Services.PlatformHelper;
				var errorTitle = LocalizationHelper.GetLocalizedString("Error_CancelOrder");
				// The localized format string receives the company name as its only argument.
				var errorMessage = string.Format(LocalizationHelper.GetLocalizedString("Error_TooCloseToPickupTime_Format"), ViewModel.Company.Name);
				var cancelLabel = LocalizationHelper.GetLocalizedString("OK");

				// With a phone number, a two-button alert offers to call, labelled as "Label_Call"
				// followed by the company name. Without one, the alert has only OK.
				if (!string.IsNullOrEmpty(ViewModel.Company.PhoneNumber))
				{
					var yesLabel = string.Format("{0} {1}", LocalizationHelper.GetLocalizedString("Label_Call"), ViewModel.Company.Name);
					var callCompany = await DisplayAlert(errorTitle, errorMessage, yesLabel, cancelLabel);

					if (callCompany)
					{
						// The call runs through InvokeAfter with a 450 ms delay rather than
						// straight after the alert returns.
						platformHelper.InvokeAfter(TimeSpan.FromMilliseconds(450), 
							() => 
							{
								platformHelper.CallCompany(ViewModel.Company.PhoneNumber, ViewModel.Company.Name);
							}, true);
					}
				}
				else
				{
					await DisplayAlert(errorTitle, errorMessage, cancelLabel);
				}

				// Makes the button visible again so the user can try to cancel later.
				if (CancelOrderButton != null)
				{
					CancelOrderButton.Opacity = 1;
				}
			}
			else if (result == OrderCancelResult.OtherError)
			{
				IsBusy = false;

				var platformHelper = QUAVOVEL.Core.App.Services.PlatformHelper;
				var errorTitle = LocalizationHelper.GetLocalizedString("Error_CancelOrder");
				var cancelLabel = LocalizationHelper.GetLocalizedString("OK");

				if (!string.IsNullOrEmpty(ViewModel.Company.PhoneNumber))
				{
					var yesLabel = string.Format("{0} {1}", LocalizationHelper.GetLocalizedString("Label_Call"), ViewModel.Company.Name);
					var callCompany = await DisplayAlert(errorTitle, null, yesLabel, cancelLabel);

					if (callCompany)
					{
						platformHelper.InvokeAfter(TimeSpan.FromMilliseconds(300), 
							() => 
							{
								platformHelper.CallCompany(ViewModel.Company.PhoneNumber, ViewModel.Company.Name);
							}, true);
					}
				}
				else
				{
					IsBusy = false;
					await DisplayAlert(errorTitle, null, cancelLabel);
				}
					
				if (CancelOrderButton != null)
				{
					CancelOrderButton.Opacity = 1;
				}
			}
		}
	}
}
