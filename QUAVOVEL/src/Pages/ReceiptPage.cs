/*
 * Builds a receipt screen for one order from a XAML layout plus cells made in code, and keeps it
 * in step with app notifications while shown. Each constructor sets the standalone flag, builds
 * the components and then binds a GMReceiptViewModel. OnAppearing subscribes to notifications and,
 * if the receipt isn't loaded yet, asks the view model to load it. The success callback then
 * inserts address, payment, rating and action rows into table sections declared in XAML. The email
 * and call actions go through view model and platform helpers, and OnDisappearing drops every
 * subscription.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using QUAVOVEL.Views;
using QUAVOVEL.Resources;
using QUAVOVEL.ViewModels;
using QUAVOVEL.Models;
using QUAVOVEL.UI;
using static QUAVOVEL.Core.AppServiceAccessors;

namespace QUAVOVEL.Pages
{
	public partial class ReceiptPage : GMResultPage, IGMNotificationSubscriber
	{
		/// <summary>
		/// Typed view of BindingContext; the as cast gives null if the context holds any other
		/// type, so every use here assumes CommonSetUp has run.
		/// </summary>
		GMReceiptViewModel ViewModel
		{
			get => BindingContext as GMReceiptViewModel;
			set => BindingContext = value;
		}

		/// <summary>
		/// Built from the type name, so every ReceiptPage instance reports the same SubscriberName.
		/// </summary>
		static readonly string SubscriberKey = typeof ( ReceiptPage )
				.ToString ();

		/// <summary>
		/// Cells and the rating section are created once and kept, so a repeated load callback
		/// reuses them and the Contains checks skip inserting them twice.
		/// </summary>
		ViewCell FromCell;
		ViewCell ToCell;
		ViewCell PriceCell;
		ViewCell TaxCell;
		TableSection RatingSection;
		bool isStandalone = false;

		/// <summary>
		/// Set only by GetEmailReceiptCell, which runs only on iOS; on other platforms these stay
		/// null, hence the null checks in the email handlers.
		/// </summary>
		ActivityIndicator ActionIndicator;
		Image SuccessIcon;
		Button EmailReceiptButton;
		/// <summary>
		/// Makes the cancel handler show its alert and leave the page only once per page instance;
		/// nothing resets it.
		/// </summary>
		bool wasCancelationAlertShown;
		public Action<string> PostCancelAction { get; set; }

		void CommonSetUp ( GMOrder order , bool standalone )
		{
			// The flag is set before the components and view model exist, so it is already valid
			// when any later event handler reads it.
			isStandalone = standalone;
			InitializeComponent ();
			// Runs after InitializeComponent so the view model's bindings attach to the XAML
			// elements that now exist.
			ViewModel = new GMReceiptViewModel ( order , this );
		}

		[Obsolete ( "Do not use - for linker only" )]
		public ReceiptPage ()
		{}

		public ReceiptPage ( string orderID )
		{
			// A minimal order holding only the ID and a Finished status; the view model is
			// expected to fetch the rest in LoadReceipt. Pages built this way are always
			// standalone.
			GMOrder order = new GMOrder () {
				ID = orderID ,
				Status = GMOrderStatus.Finished
			};

			CommonSetUp ( order , true );
		}

		public ReceiptPage ( GMOrder order , bool standalone = false )
		{
			CommonSetUp ( order , standalone );
		}

		protected override void OnAppearing ()
		{
			base.OnAppearing ();
			// Subscriptions are renewed on every appearance and removed again in OnDisappearing.
			SetUpSubscriptions ();

			// Loading is skipped once the view model reports it is loaded, so returning to the
			// page doesn't fetch or insert rows again.
			if ( ! ViewModel.IsLoaded )
			{
				LoadingIndicator.IsVisible = true;
				LoadingIndicator.IsRunning = true;

				ViewModel.LoadReceipt ( LoadSuccessCallback , LoadFailureCallback );
			}
		}

		/// <summary>
		/// Builds one table row with a left caption and right-aligned values. labelBinding chooses
		/// whether labelString is literal text or a binding path. A non-null valueString is shown
		/// as fixed text; otherwise the header binds to headerBindingKey. A footer label appears
		/// only when footerBindingKey is non-empty. For example, the tax row passes labelBinding
		/// true, so its caption is bound to FormattedTaxDescription, while its value is bound to
		/// TaxLabel.
		/// </summary>
		ViewCell GetValueCell
		( string headerBindingKey ,
		  string footerBindingKey ,
		  string labelString ,
		  bool  labelBinding = false ,
		  string valueString = null ,
		  bool emphasize = false )
		{
			StackLayout container = new StackLayout {
				Orientation = StackOrientation.Horizontal ,
				HorizontalOptions = LayoutOptions.FillAndExpand ,
				VerticalOptions = LayoutOptions.Center ,
				Padding = ResourceHelper
					.GetStaticResource<Thickness> ( "DefaultCellPadding" , this )
			};

			Label leftLabel = new Label {
				VerticalOptions = LayoutOptions.Center ,
				HorizontalTextAlignment = TextAlignment.Start
			};

			if ( ! labelBinding )
			{
				leftLabel.Text = labelString;
			}
			else
			{
				leftLabel.SetBinding ( Label.TextProperty , labelString );
			}
			if ( emphasize ) leftLabel.FontAttributes = FontAttributes.Bold;

			container.Children.Add ( leftLabel );

			StackLayout rightSideStack = new StackLayout {
				Orientation = StackOrientation.Vertical ,
				HorizontalOptions = LayoutOptions.EndAndExpand ,
				VerticalOptions = LayoutOptions.CenterAndExpand ,
				Spacing = 0
			};

			GMLabel headerRightLabel = new GMLabel {
				HorizontalOptions = LayoutOptions.EndAndExpand ,
				HorizontalTextAlignment = TextAlignment.End ,
				FontSize = ResourceHelper
					.GetStaticResource<double> ( "NormalFontSize" ) ,
				MinimumFontSize = ResourceHelper
					.GetStaticResource<double> ( "MicroFontSize" )
			};

			// Emphasized rows keep the default text color and turn bold; plain rows use the muted
			// details color.
			if ( ! emphasize )
			{
				headerRightLabel.TextColor = ResourceHelper
					.GetStaticResource<Color> ( "DetailsLabelColor" , this );
			}
			else
			{
				headerRightLabel.FontAttributes = FontAttributes.Bold;
			}

			if ( valueString != null )
			{
				headerRightLabel.Text = valueString;
			}
			else
			{
				headerRightLabel.SetBinding ( Label.TextProperty , headerBindingKey );
			}

			rightSideStack.Children.Add ( headerRightLabel );

			if ( ! string.IsNullOrEmpty ( footerBindingKey ) )
			{
				Label footerRightLabel = new Label {
					TextColor = ResourceHelper
						.GetStaticResource<Color> ( "DetailsLabelColor" , this ) ,
					HorizontalOptions = LayoutOptions.EndAndExpand ,
					HorizontalTextAlignment = TextAlignment.End ,
					FontSize = ResourceHelper
						.GetStaticResource<double> ( "MicroFontSize" )
				};

				footerRightLabel.SetBinding ( Label.TextProperty , footerBindingKey );

				rightSideStack.Children.Add ( footerRightLabel );
			}

			container.Children.Add ( rightSideStack );

			return new ViewCell { 
				Height = ResourceHelper.GetStaticResource<double> ( "DefaultTableRowHeight" , this ) ,
				View = container 
			};
		}

		/// <summary>
		/// A borderless, full-width button whose text is bound to bindingKey and which dials the
		/// company when tapped.
		/// </summary>
		ViewCell GetCallCompanyButtonCell ( string bindingKey )
		{
			Button callCompanyButton = new Button {
				HorizontalOptions = LayoutOptions.Fill ,
				VerticalOptions = LayoutOptions.Center ,
				BorderWidth = 0 ,
				BorderRadius = 0 ,
				BorderColor = Color.Transparent
			};

			callCompanyButton.Clicked += CallCompanyClicked;
			callCompanyButton.SetBinding ( Button.TextProperty , bindingKey );

			return new ViewCell {
				Height = ResourceHelper.GetStaticResource<double> ( "DefaultTableRowHeight" , this ) ,
				View = callCompanyButton
			};
		}

		/// <summary>
		/// A single-cell grid stacks the activity indicator, a hidden success icon and the send
		/// button on the same spot. The email handlers then swap between them by changing
		/// visibility and opacity, so the row's layout never shifts.
		/// </summary>
		ViewCell GetEmailReceiptCell ()
		{
			var height = ResourceHelper
				.GetStaticResource<double> ( "DefaultTableRowHeight" , this );

			Grid emailReceiptGrid = new Grid {
				HorizontalOptions = LayoutOptions.Fill ,
				VerticalOptions   = LayoutOptions.Fill ,
				HeightRequest     = height
			};

			emailReceiptGrid.RowDefinitions.Add (
				new RowDefinition {
					Height = new GridLength ( 1.0 , GridUnitType.Star )
				}
			);

			emailReceiptGrid.ColumnDefinitions.Add (
				new ColumnDefinition {
					Width = new GridLength ( 1.0 , GridUnitType.Star )
				}
			);

			ActionIndicator = new ActivityIndicator {
				HorizontalOptions = ResourceHelper
					.GetStaticResource<LayoutOptions> ( "ActivityIndicatorHorizontalOptions"  , this ) ,
				VerticalOptions   = LayoutOptions.Center ,
				IsVisible         = false ,
				IsRunning         = false
			};

			emailReceiptGrid.Children.Add ( ActionIndicator );

			// Starts fully transparent; EmailSendCallback shows it only after a successful send.
			SuccessIcon = new Image {
				Source = ImageSource.FromFile (
					ResourceHelper.GetStaticResource<string> ( "SuccessImageSource" , this )
				) ,
				Opacity = 0d ,
				HorizontalOptions = LayoutOptions.Center ,
				VerticalOptions = LayoutOptions.Center
			};

			emailReceiptGrid.Children.Add ( SuccessIcon );

			EmailReceiptButton = new Button {
				BorderColor       = Color.Transparent ,
				BorderRadius      = 0 ,
				BorderWidth       = 0 ,
				HorizontalOptions = LayoutOptions.Fill ,
				VerticalOptions   = LayoutOptions.Center ,
				Text              = LocalizationHelper.GetLocalizedString ( "Label_SendReceipt" )
			};

			// Bound to CanEmailReceipt, which can hide the button on its own, apart from the
			// opacity changes the handlers make.
			EmailReceiptButton.SetBinding ( Button.IsVisibleProperty , "CanEmailReceipt" );
			EmailReceiptButton.Clicked += EmailReceiptClicked;
			emailReceiptGrid.Children.Add ( EmailReceiptButton );

			return new ViewCell {
				Height = height ,
				View   = emailReceiptGrid
			};
		}

		void LoadSuccessCallback ()
		{
			LoadingIndicator.IsVisible = false;
			LoadingIndicator.IsRunning = false;

			// calculate index of next cell to be added
			var pos = Math.Max ( MainSection.IndexOf ( ReferenceCell ) , 0 );
			pos = pos + 1;

			if ( ! string.IsNullOrEmpty ( ViewModel.FromAddressHeaderString ) )
			{
				if ( FromCell == null )
				{
					// A footer key is passed only when the footer text exists, so rows without one
					// get no second label.
					FromCell = GetValueCell ( "FromAddressHeaderString" ,
					   !string.IsNullOrEmpty ( ViewModel.FromAddressFooterString )
								? "FromAddressFooterString"
								: null ,
						LocalizationHelper.GetLocalizedString ( "Label_PickUpPoint" ) );
				}

				if ( ! MainSection.Contains ( FromCell ) )
				{
					MainSection.Insert ( pos , FromCell );
					// pos moves only when From was really inserted, so To always lands directly
					// after whatever precedes it.
					pos = pos + 1;
				}
			}
			
			if ( ! string.IsNullOrEmpty ( ViewModel.ToAddressHeaderString  ) )
			{
				if ( ToCell == null )
				{
					ToCell = GetValueCell ( "ToAddressHeaderString" ,
								!string.IsNullOrEmpty ( ViewModel.ToAddressFooterString )
									? "ToAddressFooterString"
									: null ,
					LocalizationHelper.GetLocalizedString ( "Label_Destination" ) );
				}

				if ( ! MainSection.Contains ( ToCell ) )
				{
					MainSection.Insert ( pos , ToCell );
				}
			}

			// reset pos to first item in payment section
			pos = 1;

			// The same three conditions later decide whether an email action is offered, so the
			// email option appears only when a price breakdown is shown.
			if ( ViewModel.Receipt.IsPaid
			     && ! string.IsNullOrEmpty ( ViewModel.PriceLabel )
			     && ! string.IsNullOrEmpty ( ViewModel.TaxLabel ) )
			{
				if ( PriceCell == null )
				{
					PriceCell = GetValueCell (
						"PriceLabel" ,
						null ,
						LocalizationHelper.GetLocalizedString ( "Receipt_Total" ) ,
						false ,
						null ,
						true
					);
				}

				if ( ! PaymentSection.Contains ( PriceCell ) )
				{
					// Index 0 of PaymentSection stays whatever the XAML puts there, so Price goes
					// in at 1 and Tax after it.
					PaymentSection.Insert ( pos , PriceCell );
					pos = pos + 1;
				}

				if ( TaxCell == null )
				{
					TaxCell = GetValueCell ( "TaxLabel" ,
						null ,
						"FormattedTaxDescription" , true );
				}

				if ( ! PaymentSection.Contains ( TaxCell ) )
				{
					PaymentSection.Insert ( pos , TaxCell );
				}

				// Extra charges are inserted from index 1 as well, ahead of Price and Tax. With
				// ferry and tip present, ferry ends at 1, tip at 2, Price at 3 and Tax at 4.
				ShowAdditionalData ();
			}

			// reset pos to section under payment section
			pos = ReceiptTable.Root.IndexOf ( PaymentSection );
			pos = pos + 1;

			// A rating of zero is taken to mean no rating, so no section is added.
			if ( ViewModel.Receipt.Rating != 0f )
			{
				if ( RatingSection == null )
				{
					StackLayout container = new StackLayout
					{
						Orientation = StackOrientation.Horizontal,
						HorizontalOptions = LayoutOptions.FillAndExpand,
						VerticalOptions = LayoutOptions.Fill,
						Padding = ResourceHelper
						.GetStaticResource<Thickness>("DefaultCellPadding", this)
					};

					StackLayout ratingStack = new StackLayout
					{
						Orientation = StackOrientation.Horizontal,
						HorizontalOptions = LayoutOptions.StartAndExpand,
						VerticalOptions = LayoutOptions.Center
					};

					Label ratingLabel = new Label
					{
						TextColor = ResourceHelper
						.GetStaticResource<Color>("SecondaryAccentColor"),
						FontSize = ResourceHelper
						.GetStaticResource<double>("NormalFontSize"),
						VerticalTextAlignment = TextAlignment.Center,
						VerticalOptions = LayoutOptions.Center
					};

					// The binding applies the localized Format_Rating text as its string format to
					// the numeric Receipt.Rating.
					ratingLabel.SetBinding(Label.TextProperty,
					             new Binding("Receipt.Rating", BindingMode.Default, null, null,
					                         LocalizationHelper
						.GetLocalizedString("Format_Rating")));

					ratingStack.Children.Add(ratingLabel);

					Image starImage = new Image
					{
						VerticalOptions = LayoutOptions.Center,
						WidthRequest = ResourceHelper
						.GetStaticResource<double>("RatingHeight", this),
						HeightRequest = ResourceHelper
						.GetStaticResource<double>("RatingHeight", this),
						Source = ImageSource.FromFile(
							ResourceHelper
						.GetStaticResource<string>("RatingItemHighlightedImageSource"))
					};

					ratingStack.Children.Add(starImage);

					Label commentLabel = new Label
					{
						LineBreakMode = LineBreakMode.WordWrap,
						HorizontalOptions = LayoutOptions.End,
						TextColor = ResourceHelper
						.GetStaticResource<Color>("DetailsLabelColor", this),
						VerticalOptions = LayoutOptions.Fill,
						HorizontalTextAlignment = TextAlignment.End,
						VerticalTextAlignment = TextAlignment.Center,
						FontSize = ResourceHelper
						.GetStaticResource<double>("TinyFontSize")
					};

					commentLabel.SetBinding(Label.TextProperty,
					            						new Binding("Receipt.UserFeedback"));

					container.Children.Add(ratingStack);
					container.Children.Add(commentLabel);

					var ratingCell = new ViewCell
					{
						Height = ResourceHelper
						.GetStaticResource<double>("DefaultTableRowHeight", this),
						View = container
					};

					RatingSection = new TableSection();
					RatingSection.Add(ratingCell);
				}
				
				if ( ! ReceiptTable.Root.Contains ( RatingSection ) )
				{
					ReceiptTable.Root.Insert ( pos , RatingSection );
				}
			}

			// iOS puts the email and call actions in ActionSection as cells, email first when
			// offered. Other platforms put the same actions in the toolbar instead.
			if ( Device.OS == TargetPlatform.iOS )
			{
				var order = 0;

				if ( ViewModel.Receipt.IsPaid
				     && ! string.IsNullOrEmpty ( ViewModel.PriceLabel )
				     && ! string.IsNullOrEmpty ( ViewModel.TaxLabel ) )
				{
					ActionSection.Insert ( order , GetEmailReceiptCell () );
					order = order + 1;
				}

				ActionSection.Insert ( order , GetCallCompanyButtonCell ( "CallCompanyLabel" ) );
			}
			else
			{
				if ( ViewModel.Receipt.IsPaid
				     && ! string.IsNullOrEmpty ( ViewModel.PriceLabel )
				     && ! string.IsNullOrEmpty ( ViewModel.TaxLabel ) )
				{
					// The toolbar item calls the same handler as the iOS button, so both paths
					// share the email checks and callback. On this path the indicator, icon and
					// button fields stay null.
					var emailReceiptToolbarItem = new ToolbarItem (
						LocalizationHelper.GetLocalizedString ( "Label_EmailReceipt" ) ,
						null ,
						() => {
							EmailReceiptClicked ( this , new EventArgs () );
						} ,
						ToolbarItemOrder.Primary ,
						0
					);

					ToolbarItems.Add ( emailReceiptToolbarItem );
				}

				var callCompanyToolbarItem = new ToolbarItem (
					LocalizationHelper.GetLocalizedString ( "Label_Call" ) ,
					null ,
					() => {
						CallCompanyClicked ( this , new EventArgs () );
					} ,
					ToolbarItemOrder.Primary ,
					0
				);

				ToolbarItems.Add ( callCompanyToolbarItem );
			}

			// The fade-in runs only while the table is still transparent, animating opacity from 0
			// to 1 with a 16 ms step.
			if ( ReceiptTable.Opacity == 0d )
			{
				this.Animate ( "fadeInData" , o => ReceiptTable.Opacity = o , 0d , 1d , 16u );
			}
		}

		/// <summary>
		/// Adds one payment row for each extra charge whose formatted amount isn't empty, in a
		/// fixed order from index 1: ferry, toll, tip, discount, extra and fee. Then it adds an
		/// arrival row after the start date. Each call builds new cells, unlike the cached cells in
		/// LoadSuccessCallback.
		/// </summary>
		void ShowAdditionalData ()
		{
			// calculate index position of next cell to add
			int pos = 1;

			// GetFormattedAmount's result is the only test: an empty or null string means the row
			// is left out.
			string ferryCostString = ViewModel.Receipt.GetFormattedAmount ( ViewModel.Receipt.FerryCost , true );
			string tollRoadCostString = ViewModel.Receipt.GetFormattedAmount ( ViewModel.Receipt.TollRoadCost , true );
			string tipString = ViewModel.Receipt.GetFormattedAmount ( ViewModel.Receipt.Tip , true );
			string discountString = ViewModel.Receipt.GetFormattedAmount ( ViewModel.Receipt.Discount , true );
			string extraString = ViewModel.Receipt.GetFormattedAmount ( ViewModel.Receipt.Extra , true );
			string feeString = ViewModel.Receipt.GetFormattedAmount ( ViewModel.Receipt.CreditCardFee , true );

			if ( ! string.IsNullOrEmpty ( ferryCostString ) )
			{
				ViewCell ferryCell = GetValueCell ( null , null , LocalizationHelper.GetLocalizedString ( "Receipt_Ferry" ) , false , ferryCostString , false );
				PaymentSection.Insert ( pos , ferryCell );
				pos = pos + 1;
			}

			if ( ! string.IsNullOrEmpty ( tollRoadCostString ) )
			{
				ViewCell tollRoadCell = GetValueCell ( null , null , LocalizationHelper.GetLocalizedString ( "Receipt_Toll" ) , false , tollRoadCostString , false );
				PaymentSection.Insert ( pos , tollRoadCell );
				pos = pos + 1;
			}

			if ( ! string.IsNullOrEmpty ( tipString ) )
			{
				ViewCell tipCell = GetValueCell ( null , null , LocalizationHelper.GetLocalizedString ( "Receipt_Tips" ) , false , tipString , false );
				PaymentSection.Insert ( pos , tipCell );
				pos = pos + 1;
			}

			if ( ! string.IsNullOrEmpty ( discountString ) )
			{
				ViewCell discountCell = GetValueCell ( null , null , LocalizationHelper.GetLocalizedString ( "Receipt_Discount" ) , false , discountString , false );
				PaymentSection.Insert ( pos , discountCell );
				pos = pos + 1;
			}

			if ( ! string.IsNullOrEmpty ( extraString ) )
			{
				ViewCell extrasCell = GetValueCell ( null , null , LocalizationHelper.GetLocalizedString ( "Receipt_Extra" ) , false , extraString , false );
				PaymentSection.Insert ( pos , extrasCell );
				pos = pos + 1;
			}

			if ( ! string.IsNullOrEmpty ( feeString ) )
			{
				ViewCell feeCell = GetValueCell ( null , null , LocalizationHelper.GetLocalizedString ( "Receipt_Fees" ) , false , feeString , false );
				PaymentSection.Insert ( pos , feeCell );
				pos = pos + 1;
			}

			// calculate pos index for main section
			pos = MainSection.IndexOf ( StartDateCell ) + 1;

			if ( ! string.IsNullOrEmpty ( ViewModel.ArrivalDateLabel ) )
			{
				ViewCell arrivalTimeCell = GetValueCell ( "ArrivalDateLabel" , null , LocalizationHelper.GetLocalizedString ( "Receipt_Stop" ) );
				MainSection.Insert ( pos , arrivalTimeCell );
			}
		}
		
		/// <summary>
		/// Only hides the spinner and informs the user. A later OnAppearing tries again only if
		/// ViewModel.IsLoaded is still false.
		/// </summary>
		async void LoadFailureCallback ()
		{
			LoadingIndicator.IsVisible = false;
			LoadingIndicator.IsRunning = false;

			await DisplayAlert (
				LocalizationHelper.GetLocalizedString ( "Error_GetReceipt" ) ,
				LocalizationHelper.GetLocalizedString ( "Error_TryAgain" ) ,
				LocalizationHelper.GetLocalizedString ( "OK" )
			);
		}
		
		protected override void OnDisappearing ()
		{
			base.OnDisappearing ();
			TearDownSubscriptions ();
		}

		async void OnDoneClicked ( object sender , EventArgs args )
		{
			// A standalone page was shown modally (as when the order is canceled below).
			if ( isStandalone )
			{
				await Core.App.ModalNavigationSource.Navigation.PopModalAsync ();
				return;
			}

			// A page that wasn't shown standalone was pushed onto this page's navigation stack, so
			// popping it goes back.
			await Navigation.PopAsync ();
		}
		
		void CallCompanyClicked ( object sender , EventArgs args )
		{
			// Passes both the phone number and the company name from the loaded receipt.
			PlatformHelper.CallCompany ( ViewModel.Receipt.CompanyPhone , ViewModel.Receipt.CompanyName );
		}

		async void EmailReceiptClicked ( object sender , EventArgs args )
		{
			// Checked before anything else, so no busy state or spinner is shown when there is no
			// address to send to.
			if ( string.IsNullOrEmpty ( Core.App.CurrentUser.Email ) )
			{
				await DisplayAlert (
					LocalizationHelper.GetLocalizedString ( "Error_NoEmail_Title" ) ,
					LocalizationHelper.GetLocalizedString ( "Error_NoEmail_Message" ) ,
					LocalizationHelper.GetLocalizedString ( "OK" )
				);

				return;
			}

			IsBusy = true;

			if ( ActionIndicator != null )
			{
				ActionIndicator.IsRunning = true;
				ActionIndicator.IsVisible = true;
			}

			if ( EmailReceiptButton != null )
			{
				// The button is hidden by opacity rather than IsVisible, leaving the IsVisible
				// binding to CanEmailReceipt untouched while the spinner shows in the same grid
				// cell.
				EmailReceiptButton.Opacity = 0d;
			}

			// The UI stays busy until the view model calls EmailSendCallback with the result.
			ViewModel.SendReceipt ( EmailSendCallback );
		}

		/// <summary>
		/// Ends the busy state for both results. On failure it brings the button back so the user
		/// can retry. On success it shows the icon and leaves the button transparent, so the cell
		/// offers no resend.
		/// </summary>
		async void EmailSendCallback ( bool success )
		{
			IsBusy = false;

			if ( ActionIndicator != null )
			{
				ActionIndicator.IsRunning = false;
				ActionIndicator.IsVisible = false;
			}

			if ( ! success )
			{
				if ( EmailReceiptButton != null )
				{
					EmailReceiptButton.Opacity = 1d;
				}

				await DisplayAlert (
					LocalizationHelper.GetLocalizedString ( "Error_SendReceipt" ) ,
					LocalizationHelper.GetLocalizedString ( "Error_TryAgain" ) ,
					LocalizationHelper.GetLocalizedString ( "OK" )
				);
			}
			else
			{
				if ( SuccessIcon != null )
				{
					SuccessIcon.Opacity = 1d;
				}
			}
		}

		#region Subscriptions

		/// <summary>
		/// Used by the notification manager to identify this page as a subscriber.
		/// </summary>
		public string SubscriberName => SubscriberKey;

		public void SetUpSubscriptions()
		{
			// A receipt-sent notification only shows a confirmation; the page stays open.
			NotificationManager.Subscribe<GMNotification> ( this , "ReceiptSent" , async notification => await Core.App.GetAlertMessage ( LocalizationHelper.GetLocalizedString ( "Order_ReceiptSent" ) , LocalizationHelper.GetLocalizedString ( "OK" ) ) );
			NotificationManager.Subscribe<GMNotification> ( this , "OrderCanceled" , async notification =>
			{
				if ( wasCancelationAlertShown ) return;
				wasCancelationAlertShown = true;

				await Core.App.GetAlertMessage ( LocalizationHelper.GetLocalizedString ( "Order_Canceled" ) , LocalizationHelper.GetLocalizedString ( "OK" ) );

				// Leaves the page the same way OnDoneClicked does: modal pop for standalone pages,
				// stack pop otherwise.
				if ( isStandalone )
				{
					await Core.App.ModalNavigationSource.Navigation.PopModalAsync ();
					return;
				}

				await Navigation.PopAsync ();
			});
			NotificationManager.Subscribe<GMNotification> ( this , "BookingRefReceived" ,
				notification =>
				{
					// UserInfo is expected to be a pair of order ID and booking reference; any
					// other payload is ignored.
					var tuple = notification.UserInfo as Tuple<string, string>;
					if ( tuple is null ) return;

					var orderID = tuple.Item1;
					var referenceNumber = tuple.Item2;
					
					// incoming notification is for a different order
					if ( ViewModel.Receipt.OrderID != orderID ) return;

					// The assignment is moved to the main thread because ReferenceID feeds bound
					// UI while the notification's thread isn't known.
					Device.BeginInvokeOnMainThread ( () => ViewModel.ReferenceID = referenceNumber );
				}
			);
		}
		
		public void TearDownSubscriptions()
		{
			// Removes every subscription made for this page, so the next OnAppearing starts again
			// with exactly one set.
			NotificationManager.UnsubscribeAll ( this );
		}

		#endregion
	}
}
