/*
 * Drives an order confirmation screen. The constructor fills the OrderProperties table with
 * platform-specific rows for the selected company's options, and changes to date or passengers go
 * through ReloadOrder, which asks the view model for fresh offers. CompanyListCallback keeps the
 * offer from the same company, and UpdateViewAfterOrderChange then sets the confirm text or, when
 * order, trip option or company is missing, alerts, navigates back and reports diagnostics.
 * Confirming either books the order and, on success, returns to the root with a new current order,
 * or calls the company. The map draws its route once it has width, and cleared toolbar items are
 * restored from a snapshot taken in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QUAVOVEL.Core;
using QUAVOVEL.Location;
using QUAVOVEL.Models;
using QUAVOVEL.Resources;
using QUAVOVEL.UI;
using QUAVOVEL.Utils;
using QUAVOVEL.Views;
using Xamarin.Forms;
using QUAVOVEL.ViewModels;

namespace QUAVOVEL.Pages
{
    public partial class ConfirmOrderPage : GMBasePage
    {
        /// <summary>
        /// True only when the constructor got supportsInAppPayment and payments are enabled in
        /// App.Configuration; the view model receives the negation of this value.
        /// </summary>
        bool CanSelectPaymentOptions;

        public override bool NeedsLightStatusBar
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Set to true whenever the loading action passed by ReloadOrder runs, and never cleared in
        /// this page; OnClosing copies a true value onto Order.IsDirty.
        /// </summary>
        Boolean wasOrderDirty = false;

        /// <summary>
        /// Snapshot of the toolbar taken in the constructor after primary items were removed;
        /// RestoreToolbarItems rebuilds ToolbarItems from it after loading or a failed booking has
        /// cleared them.
        /// </summary>
        List<ToolbarItem> OriginalToolbarItems;

        /// <summary>
        /// Rows inserted under the iOS switch cells: DatePickerCell holds the date picker and
        /// PassengersCell the passenger slider. Both are created lazily and set to null when their
        /// switch is turned off.
        /// </summary>
        ViewCell DatePickerCell;
        ViewCell PassengersCell;
        /// <summary>
        /// Created only on iOS; PassengersSwitchCell also needs the company to allow choosing the
        /// number of passengers, so it may stay null.
        /// </summary>
        GMSwitchCell DateSwitchCell;
        GMSwitchCell PassengersSwitchCell;

        const double FadeTreshold = 106;
        const double FadeDelta = 20;

        bool RouteRequested;
        /// <summary>
        /// Guards SetMapRoute so the route is set up once unless a caller forces a redraw.
        /// </summary>
        bool DidDisplayRoute;

        /// <summary>
        /// Typed view over BindingContext; the as-cast yields null if the context holds another
        /// type. Bindings such as Order.Passengers and PassengersString resolve against this view
        /// model.
        /// </summary>
        GMConfirmOrderViewModel ViewModel { 
            get{ return BindingContext as GMConfirmOrderViewModel; } 
            set{ BindingContext = value; } 
        }

        /// <summary>
        /// Invoked by OnClosing when the page is left by cancel or the back button, after the dirty
        /// flag has been copied to the order.
        /// </summary>
        public Action PageClosingAction { get; set; }

        /// <summary>
        /// Order of steps matters: the toolbar snapshot is taken after RemovePrimaryToolbarItems,
        /// the view model must exist before its Order is read, and the option rows are inserted
        /// before UpdateViewAfterOrderChange and the iOS helpers, which look up DateSwitchCell and
        /// PassengersSwitchCell by index in OrderProperties.
        /// </summary>
        public ConfirmOrderPage (Boolean supportsInAppPayment)
        {
            InitializeComponent();

            CanSelectPaymentOptions = supportsInAppPayment && App.Configuration.PaymentsEnabled;

            BackButtonTouchView.AddTarget (BackButton);

            var removeInvisibleTitleBar = false;
            DisplayNavigationBarWithoutAnimation (removeInvisibleTitleBar, true, false);

            // Everywhere except Windows Phone the primary toolbar items are removed before the
            // snapshot, so RestoreToolbarItems does not bring them back.
            if (Device.OS != TargetPlatform.WinPhone)
                RemovePrimaryToolbarItems (true, true, false);

            OriginalToolbarItems = ToolbarItems.ToList();

            ViewModel = new GMConfirmOrderViewModel (!CanSelectPaymentOptions, this);
            
            // Without a destination no route is drawn, so the route spinner is stopped right away;
            // SetMapRoute also stops it after positioning the map on the pickup point.
            if (ViewModel.Order.Destination == null)
            {
				RouteActivityIndicator.IsRunning = false;
				RouteActivityIndicator.IsVisible = false;
            }
					

			// Option rows go directly after PaymentCell and insertIndex advances after each
			// insert, keeping a fixed order: with PaymentCell at index 2 on iOS, the date switch
			// lands at 3, a passenger switch at 4 and the message entry at 5. If PaymentCell is
			// not found, IndexOf gives -1 and the rows start at index 0.
			var insertIndex = OrderProperties.IndexOf (PaymentCell);
			insertIndex = insertIndex + 1;

			var selectedCompany = ViewModel.Order?.TripOption?.Company;
            // Each capability falls back to false when the trip option or its company is missing,
            // so no optional rows are added; UpdateViewAfterOrderChange later handles that missing
            // data.
            var supportsPassengers = selectedCompany?.CanChooseNumberOfPassengers ?? false;
            var supportsHardCoded = selectedCompany?.CanAddAdditionalProperties ?? false;
            var supportsMessageToCar = selectedCompany?.CanAddMessageToCar ?? false;
            var supportsCampaignCode = selectedCompany?.CanAddCampaignCode ?? false;

            // iOS uses inline switches and a text entry that edit the order in place, while
            // Android uses disclosure rows that push separate editing pages.
            if (Device.OS == TargetPlatform.iOS) {

                DateSwitchCell = new GMSwitchCell ();
                DateSwitchCell.FontFamily = ResourceHelper.GetStaticResource<String>("RegularFontName");
                DateSwitchCell.Text = LocalizationHelper.GetLocalizedString ("Label_AdvanceBooking");
                // Toggling this switch adds or removes the inline date picker row through
                // ToggleDatePicker.
                DateSwitchCell.OnChanged += ToggleDatePicker;
                DateSwitchCell.ExpectedPadding = ResourceHelper.GetStaticResource<Thickness>("DefaultCellPadding", this);

                OrderProperties.Insert (insertIndex, DateSwitchCell);
                insertIndex = insertIndex + 1;

                if (supportsPassengers) {
                    
                    PassengersSwitchCell = new GMSwitchCell ();
                    PassengersSwitchCell.FontFamily = ResourceHelper.GetStaticResource<String>("RegularFontName");
                    PassengersSwitchCell.Text = LocalizationHelper.GetLocalizedString ("Label_BigCar");
                    PassengersSwitchCell.OnChanged += TogglePassengersNumber;
                    PassengersSwitchCell.ExpectedPadding = ResourceHelper.GetStaticResource<Thickness>("DefaultCellPadding", this);

                    OrderProperties.Insert (insertIndex, PassengersSwitchCell);
                    insertIndex = insertIndex + 1;

                }

                if (supportsMessageToCar) {

                    var messageToCarInput = new Entry {
                        ClassId = "BorderlessEntry",
                        Placeholder = LocalizationHelper.GetLocalizedString("Label_MessageToCar"),
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.Center,
                    };
                    // The two-way binding writes the typed text straight into Order.MessageToCar
                    // on the view model's order.
                    messageToCarInput.SetBinding(Entry.TextProperty, new Binding("Order.MessageToCar", BindingMode.TwoWay));

                    var MessageToCarEntry = new ContentView {
                        Padding = ResourceHelper.GetStaticResource<Thickness>("DefaultCellPadding", this),
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.Center,
                        Content = messageToCarInput,
                    };

                    OrderProperties.Insert(insertIndex, new ViewCell { View = MessageToCarEntry});
                    insertIndex = insertIndex + 1;


                }


            }
            else if (Device.OS == TargetPlatform.Android)
            {

                // GetDetailsCell shows the label on the left and the view-model property named by
                // the second argument on the right; the tap handler is attached here because the
                // helper adds none.
                var dateCell = GetDetailsCell(LocalizationHelper.GetLocalizedString("Label_AdvanceBooking"), "AdvanceBookingLabelString");
                dateCell.Tapped += ChangeDateTapped;
                this.OrderProperties.Insert(insertIndex, dateCell);
                insertIndex = insertIndex + 1;

                if (supportsPassengers)
                {

                    var passengerCell = GetDetailsCell(LocalizationHelper.GetLocalizedString("Label_BigCar"), "PassengersLabelString");
                    passengerCell.Tapped += ChangePassengersTapped;
                    this.OrderProperties.Insert(insertIndex, passengerCell);
                    insertIndex = insertIndex + 1;

                }

                if (supportsMessageToCar)
                {

                    var messageToCar = GetDetailsCell(LocalizationHelper.GetLocalizedString("Label_MessageToCar"), "MessageToCarLabel");
                    messageToCar.Tapped += MessageToCarTapped;
                    OrderProperties.Insert(insertIndex, messageToCar);
                    insertIndex = insertIndex + 1;


                }



            }
                


            // Campaign code and extra-options rows are added on every platform when the company
            // supports them, after the platform rows, so insertIndex keeps counting from there.
            if (supportsCampaignCode)
            {

                var campaignCode = GetDetailsCell(LocalizationHelper.GetLocalizedString("Label_CampaignCode"), "CampaignCodeString");
				campaignCode.ClassId = "CellWithDetails";
                campaignCode.Tapped += CampaignCodeTapped;
                OrderProperties.Insert(insertIndex, campaignCode);
                insertIndex = insertIndex + 1;

            }

            if (supportsHardCoded)
            {

                var moreOptionsCell = GetDetailsCell(LocalizationHelper.GetLocalizedString("Label_OrderOptions"), "OrderPropertiesLabelString");
				moreOptionsCell.ClassId = "CellWithDetails";
                moreOptionsCell.Tapped += MoreOptionsTapped;
                OrderProperties.Insert(insertIndex, moreOptionsCell);
                insertIndex = insertIndex + 1;



            }

            // Runs once with the initial order to set the confirm button text or, when order data
            // is missing, to alert and leave the page.
            UpdateViewAfterOrderChange ();

            // An order that already has a date, or at least five passengers, opens with its switch
            // on and the matching picker row shown.
            if (Device.OS == TargetPlatform.iOS) {
                AddDatePickerIfNeeded ();
                AddPassengersSliderIfNeeded();
            }

            if (Device.OS == TargetPlatform.Android)
            {
                // The Android title shows the company name, or null when no company is set.
                Title = ViewModel.Order?.TripOption?.Company?.Name;


            }

        }

        /// <summary>
        /// Builds a tappable row from a left-aligned label, a right-aligned detail label bound to
        /// the valueBinding path on the page's BindingContext, and a disclosure image sized from
        /// resources. Resource lookups pass this page, and the returned cell has no Tapped handler
        /// of its own.
        /// </summary>
        ViewCell GetDetailsCell(String label, String valueBinding)
        {
            var headerLayout = new StackLayout
            {
                Padding = ResourceHelper.GetStaticResource<Thickness>("CellWithDisclosurePadding", this),
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Center,
            };

            var headerLabel = new Label
            {
                Text = label,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
            };
            headerLayout.Children.Add(headerLabel);

            var detailsLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.End,
                VerticalTextAlignment = TextAlignment.Center,

                TextColor = ResourceHelper.GetStaticResource<Color>("DetailsLabelColor", this),

                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand,
            };
            detailsLabel.SetBinding(Label.TextProperty, valueBinding);
            headerLayout.Children.Add(detailsLabel);

            var disclosureContainer = new ContentView
            {
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = ResourceHelper.GetStaticResource<Double>("DetailsContainerSize", this),
                HeightRequest = ResourceHelper.GetStaticResource<Double>("DetailsContainerSize", this),

                Content = new Image
                {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Source = ImageSource.FromFile(ResourceHelper.GetStaticResource<String>("DetailsImageSource", this)),
                    WidthRequest = ResourceHelper.GetStaticResource<Double>("DetailsImageSize", this),
                    HeightRequest = ResourceHelper.GetStaticResource<Double>("DetailsImageSize", this),
                }
            };
            headerLayout.Children.Add(disclosureContainer);

            var cell = new ViewCell
            {
                View = headerLayout
            };

            return cell;
        }



        void ScrollCallback(Double offset){
        }


        /// <summary>
        /// Resets every busy indicator and shows the price and confirm button, then checks the
        /// order. With order, trip option and company present, only the toolbar text is set.
        /// Otherwise the user is alerted, the page navigates back, and an ArgumentNullException is
        /// reported with diagnostics naming the first missing link, the optional nullReason and, if
        /// the order exists, its date, addresses, properties and passengers. The exception is never
        /// thrown, only passed to ReportException.
        /// </summary>
        async void UpdateViewAfterOrderChange(string nullReason = null)
        {

            // update UI
            OrderBusyIndicator.Opacity = 0;
            OrderBusyIndicator.IsVisible = false;
            OrderBusyIndicator.IsRunning = false;


            this.ConfirmOrderButton.Opacity = 1;
            PriceActivityIndicator.IsVisible = false;
            PriceActivityIndicator.IsRunning = false;
            PriceValueLabel.Opacity = 1;


            if (ViewModel.Order == null || ViewModel.Order.TripOption == null || ViewModel.Order.TripOption.Company == null)
            {
                await DisplayAlert(LocalizationHelper.GetLocalizedString("Error_UnableToLoadOfferData"), LocalizationHelper.GetLocalizedString("Error_TryAgain"), LocalizationHelper.GetLocalizedString("OK"));
                // Navigation back is awaited before the report is built, so the user has left the
                // page before reporting starts.
                await this.NavigateBackAsync(true);

                var exc = new ArgumentNullException("confirm order page");
                if(ViewModel.Order == null){
                    exc.AddDiagnosticData("order is null");
                }else if(ViewModel.Order.TripOption == null){
                    exc.AddDiagnosticData("trip option is null");
                }else if(ViewModel.Order.TripOption.Company == null){
                    exc.AddDiagnosticData("trip option company is null");
                }
                if(nullReason != null){
                    exc.AddDiagnosticData( String.Format("null reason: {0}", nullReason));
                }
                if(ViewModel.Order != null){
                    exc.AddDiagnosticData(String.Format("order date = {0}", ViewModel.Order.Date));
                    exc.AddDiagnosticData(String.Format("order addresses = {0}", ViewModel.Order.OrderDescription));
                    exc.AddDiagnosticData(String.Format("order properties = {0}", ViewModel.Order.Properties));
                    exc.AddDiagnosticData(String.Format("order passengers = {0}", ViewModel.Order.Passengers));
                }

                exc.ReportException(true);

                return;
            }

            // Orders that can be placed directly get the confirm label; otherwise the toolbar item
            // reads the localized call label followed by the company name, and OnDoneClicked dials
            // the company instead of booking.
            if (ViewModel.Order.TripOption.CanOrderDirectly)
            {
                ConfirmToolbarItem.Text = LocalizationHelper.GetLocalizedString("Label_ConfirmOrderButton");
            }
            else if (ViewModel.Order.TripOption.Company != null)
            {
                ConfirmToolbarItem.Text = String.Format("{0} {1}", LocalizationHelper.GetLocalizedString("Label_Call"), ViewModel.Order.TripOption.Company.Name);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // make sure the map is properly laid out because it needs to have non-zero-size
            // frame before we draw in it

			if (RouteMapView.Width > 0 && RouteMapView.IsVisible) {
				SetMapRoute ();
			} else {

				// These handlers are attached on each appearance; DidDisplayRoute keeps repeated
				// SizeChanged calls from setting the route up again.
				RouteMapView.SizeChanged += (sender, args) => {
					if (RouteMapView.Width > 0 && RouteMapView.IsVisible)
					{
						SetMapRoute();
					}
				};
			}
			// A Renderer property change calls SetMapRoute with force, bypassing DidDisplayRoute
			// so the map is set up again for the new renderer.
			RouteMapView.PropertyChanged += (sender, args) => {
				if (args.PropertyName == "Renderer")
				{
					SetMapRoute(true);
				}
			};

            // Fresh offers are requested every time the page appears, so the trip option reflects
            // the order as it stands at that moment.
            ReloadOrder();

        }

        void LoadPaymentOptionsSuccessallback()
        {
        }

        /// <summary>
        /// Shows a localized error alert about the payment list; it changes no state.
        /// </summary>
        async void LoadPaymentOptionsFailureCallback()
        {

            await DisplayAlert(LocalizationHelper.GetLocalizedString("Error"), LocalizationHelper.GetLocalizedString("Error_PaymentList"), LocalizationHelper.GetLocalizedString("OK"));

        }


        /// <summary>
        /// iOS only, called from the constructor. A Date of DateTime.MinValue means no advance
        /// booking, so nothing is shown. Otherwise the switch is turned on, and the picker row is
        /// created once and inserted directly under DateSwitchCell unless already present. If
        /// setting On raises OnChanged, ToggleDatePicker may insert the row first; the Contains
        /// check then prevents a second copy.
        /// </summary>
        void AddDatePickerIfNeeded(){

            if (ViewModel.Order.Date == DateTime.MinValue)
                return;

            DateSwitchCell.On = true;

            var tableSection = this.OrderProperties;

            if (DatePickerCell == null) { 
                // will modify order after this so need a local copy;

                DateTime pickerDate = DateTime.Now;
                // The picker starts at the order's date when one is set, else at the current time;
                // MinimumDate keeps earlier times out.
                if (ViewModel.Order.Date > DateTime.MinValue)
                {
                    pickerDate = ViewModel.Order.Date;
                }
                var datePicker = new GMDateTimePicker
                {
                     MinimumDate = DateTime.Now,
                    Date = pickerDate,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                // When the picker reports a value, the order takes the picker's date and offers
                // are reloaded for that time.
                datePicker.ValueSet += (o, e) => { 
                    ViewModel.Order.Date = datePicker.Date;
                    ReloadOrder();
                };
                 
                // The picker row uses a fixed height of 162.
                DatePickerCell = new ViewCell { 
                    View = new ContentView {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        Content = datePicker}, Height = 162
                };

            }
            if(!tableSection.Contains(DatePickerCell)){
                var switchCellIndex = tableSection.IndexOf(DateSwitchCell);
                tableSection.Insert(switchCellIndex + 1, DatePickerCell);
            }


        }

        /// <summary>
        /// iOS only, called from the constructor: orders with fewer than five passengers, or
        /// companies without a passenger switch, show no slider. For example, an order with 7
        /// passengers turns the switch on and inserts the slider row directly below it, reusing
        /// PassengersCell if it was already built.
        /// </summary>
        void AddPassengersSliderIfNeeded(){

            if (ViewModel.Order.Passengers < 5)
                return;

            if (PassengersSwitchCell == null)
                return;

            PassengersSwitchCell.On = true;

            var tableSection = this.OrderProperties;

            if (PassengersCell == null) {
                var passengersCount = ViewModel.Order.Passengers;
                // The slider is limited to 5 through 16 and its value is bound to
                // Order.Passengers, so moving it edits the order; ReloadOrder runs on the slider's
                // ValueSet event.
                var slider = new GMFixedNumberSlider{
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = ResourceHelper.GetStaticResource<Thickness>("PassengersSliderPadding", this),
                    MaxValue = 16, MinValue = 5,
                };
                slider.SetBinding(GMFixedNumberSlider.ValueProperty, "Order.Passengers");

                slider.ValueSet += (o, e) => { ReloadOrder(); };

                var label = new Label {
                    HorizontalOptions = LayoutOptions.Center,
                    FontSize = ResourceHelper.GetStaticResource<Double>("SmallFontSize"),
                    HorizontalTextAlignment = TextAlignment.Center,
                };
                // The label shows PassengersString through the localized Format_Passengers format
                // string.
                label.SetBinding(Label.TextProperty, new Binding("PassengersString", BindingMode.Default, null, null, LocalizationHelper.GetLocalizedString("Format_Passengers")));

                var content = new StackLayout {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Orientation = StackOrientation.Vertical,
                    Spacing = 0,
                    Padding = ResourceHelper.GetStaticResource<Thickness>("PassengersSliderCellPadding", this),
                    Children = {
                        label,
                        slider,
                    }
                };

                // The row height comes from the PassengersCellHeight resource.
                PassengersCell = new ViewCell { View = content, Height = ResourceHelper.GetStaticResource<Int32>("PassengersCellHeight", this)}; 
            }
            if(!tableSection.Contains(PassengersCell)){
                var switchCellIndex = tableSection.IndexOf(PassengersSwitchCell);
                tableSection.Insert(switchCellIndex + 1, PassengersCell);
            }
        }


        // Handles switch change on the picker, on iOS
        void ToggleDatePicker(object sender, EventArgs args)
        {
            // Senders that are not a SwitchCell are ignored, and the inner check limits the work
            // to iOS.
            if (sender is SwitchCell)
            {
                var switchCell = (SwitchCell)sender;

                if (Device.OS == TargetPlatform.iOS)
                {
                    var tableSection = this.OrderProperties;

                    // Turning on builds the picker row once and inserts it under the sender; if
                    // the row is already in the table the method returns without changes, so
                    // repeated On events do nothing. No reload happens here, because the order
                    // date only changes when the picker reports a value.
                    if (switchCell.On)
                    {                                 
                        if (DatePickerCell == null) { 
                            // will modify order after this so need a local copy;

                            DateTime pickerDate = DateTime.Now;
                            if (ViewModel.Order.Date > DateTime.MinValue)
                            {
                                pickerDate = ViewModel.Order.Date;
                            }
                            var datePicker = new GMDateTimePicker
                            {
                                MinimumDate = DateTime.Now,
                                Date = pickerDate,
                                HorizontalOptions = LayoutOptions.CenterAndExpand,
                                VerticalOptions = LayoutOptions.FillAndExpand
                            };

                            datePicker.ValueSet += (o, e) => { 
                                ViewModel.Order.Date = datePicker.Date;
                                ReloadOrder();
                            };

                            DatePickerCell = new ViewCell { 
                                View = new ContentView {
                                    HorizontalOptions = LayoutOptions.FillAndExpand,
                                    VerticalOptions = LayoutOptions.FillAndExpand,
                                    Content = datePicker}, Height = 162
                            };

                        }
                        if(!tableSection.Contains(DatePickerCell)){
                            var switchCellIndex = tableSection.IndexOf(switchCell);
                            tableSection.Insert(switchCellIndex + 1, DatePickerCell);
                        }
                        else
                            return;
                    }
                    else
                    {
                        // switch is turned off
                        if (DatePickerCell != null)
                        { // picker exists in view
                            // Turning off removes and discards the picker row, so the next
                            // switch-on builds a fresh picker starting from the current time.
                            if (tableSection.Contains(DatePickerCell))
                            {
                                tableSection.Remove(DatePickerCell);
                            }

                            DatePickerCell = null;
                        }
                        // reset date from viewmodel
                        ViewModel.Order.Date = DateTime.MinValue;
                        // Resetting Date to DateTime.MinValue marks the order as having no advance
                        // booking, and offers are reloaded for the changed order.
                        ReloadOrder();
                    }
                }

            }

        }

        /// <summary>
        /// Runs on every platform except Windows Phone, though only iOS creates the switch that
        /// raises it. Turning on lifts passengers to the slider minimum: an order with 2 passengers
        /// becomes 5, and offers reload before the slider row is built and inserted under the
        /// switch. Turning off removes and discards the row and resets passengers to 1, with
        /// another reload.
        /// </summary>
        void TogglePassengersNumber(object sender, EventArgs args)
        {
            if (sender is SwitchCell)
            {

                var switchCell = (SwitchCell)sender;

                if (Device.OS != TargetPlatform.WinPhone)
                {
                    var tableSection = this.OrderProperties;

                    if (switchCell.On)
                    {
                        // force the correct value whatever that is
                        if (ViewModel.Order.Passengers < 5 ) {
                            ViewModel.Order.Passengers = 5;
                            ReloadOrder();
                        }
                        if (PassengersCell == null) { 
                            // will modify order after this so need a local copy;


                            var passengersCount = ViewModel.Order.Passengers;

                            var slider = new GMFixedNumberSlider{
                                    HorizontalOptions = LayoutOptions.FillAndExpand,
                                    Padding = ResourceHelper.GetStaticResource<Thickness>("PassengersSliderPadding", this),
                                    MaxValue = 16, MinValue = 5,
                                };
                            slider.SetBinding(GMFixedNumberSlider.ValueProperty, "Order.Passengers");
                            slider.ValueSet += (o, e) => { 
                                ReloadOrder();
                            };
                            var label = new Label {
                                HorizontalOptions = LayoutOptions.Center,
                                FontSize = ResourceHelper.GetStaticResource<Double>("SmallFontSize"),
                                HorizontalTextAlignment = TextAlignment.Center,
                            };
                            label.SetBinding(Label.TextProperty, new Binding("PassengersString", BindingMode.Default, null, null, LocalizationHelper.GetLocalizedString("Format_Passengers")));

                            StackLayout content = new StackLayout {
                                    HorizontalOptions = LayoutOptions.FillAndExpand,
                                    VerticalOptions = LayoutOptions.CenterAndExpand,
                                    Orientation = StackOrientation.Vertical,
                                    Spacing = 0,
                                    Padding = ResourceHelper.GetStaticResource<Thickness>("PassengersSliderCellPadding", this),
                                    Children = {
                                        label,
                                        slider,
                                    }
                                };

                            PassengersCell = new ViewCell { View = content, Height = ResourceHelper.GetStaticResource<Int32>("PassengersCellHeight", this)}; 
                        }
                        // As with the date toggle, a row that is already present ends the handler
                        // early.
                        if(!tableSection.Contains(PassengersCell)){
                            var switchCellIndex = tableSection.IndexOf(switchCell);
                            tableSection.Insert(switchCellIndex + 1, PassengersCell);
                        }
                        else
                            return;
                    }
                    else
                    {
                        if (PassengersCell != null)
                        {
                            if (tableSection.Contains(PassengersCell))
                            {
                                tableSection.Remove(PassengersCell);
                            }

                            PassengersCell = null;
                        }
                        ViewModel.Order.Passengers = 1;
                        ReloadOrder();
                    }
                }

            }
        }

        /// <summary>
        /// Places the pickup marker and, when the destination has a position, the destination
        /// marker, then shows the route if the map has one or fits both points into view. Without a
        /// destination it moves the map to the pickup point. Apart from forced calls it runs only
        /// once per page, tracked by DidDisplayRoute.
        /// </summary>
        void SetMapRoute(bool force = false)
        {

            if (DidDisplayRoute && !force)
                return;

            DidDisplayRoute = true;

            RouteMapView.SetFromMarker(ViewModel.Order.PickUpPoint.Position);


            if (ViewModel.Order.Destination != null && ViewModel.Order.Destination.Position != null) { 
                
                RouteMapView.SetToMarker(ViewModel.Order.Destination.Position);

                if(RouteMapView.HasRoute()){
                    RouteMapView.DisplayRoute(true);
                }else{
                    RouteMapView.FitAndShowPoints(ViewModel.Order.PickUpPoint.Position, ViewModel.Order.Destination.Position);
                }

            } else {

				RouteMapView.MoveToPosition (false, ViewModel.Order.PickUpPoint.Position, 11f);
            }

            // A hidden map fades from opacity 0 to 1 over 250 ms, stepping every 16 ms, and the
            // route spinner stops only when the animation finishes; an already visible map stops
            // the spinner at once.
            if (RouteMapView.Opacity == 0)
            {
                this.Animate("fadeInMap", (o) => { RouteMapView.Opacity = o; }, 0, 1, 16, 250, null, (d, b) => { 
                    RouteActivityIndicator.IsVisible = false;
                    RouteActivityIndicator.IsRunning = false;
                }, null);
                return;
            }

            RouteActivityIndicator.IsVisible = false;
            RouteActivityIndicator.IsRunning = false;

        }

        /// <summary>
        /// Replaces whatever is in ToolbarItems with the constructor snapshot, so items cleared
        /// during loading or booking reappear in their original order.
        /// </summary>
        void RestoreToolbarItems(){
            ToolbarItems.Clear();
            foreach (var item in OriginalToolbarItems)
            {
                ToolbarItems.Add(item);
            }
        }

        /// <summary>
        /// Ignored while the view model is saving; otherwise the closing work runs before PopAsync
        /// removes the page.
        /// </summary>
        async void OnCancelClicked(object sender, EventArgs args){
            if (ViewModel.IsSaving)
                return;
            OnClosing();
            await Navigation.PopAsync();
        }

        /// <summary>
        /// Ignored while offers load or a booking is saved. A trip option that can be ordered
        /// directly is booked: the toolbar and back button are hidden, the page goes busy, and
        /// BookOrderCallback finishes the job. Otherwise the company's phone number and name are
        /// handed to the platform helper to place a call.
        /// </summary>
        void OnDoneClicked(object sender, EventArgs args)
        {

            if (ViewModel.IsLoading || ViewModel.IsSaving)
                return;


            if (ViewModel.Order?.TripOption?.CanOrderDirectly == true)
            {

                ToolbarItems.Clear();
                NavigationPage.SetHasBackButton(this, false);
                IsBusy = true;
                this.ConfirmOrderButton.Opacity = 0;
                this.BackButton.Opacity = 0;
                OrderBusyIndicator.IsVisible = true;
                OrderBusyIndicator.IsRunning = true;
                OrderBusyIndicator.Opacity = 1;
                ViewModel.BookOrder(BookOrderCallback);

            }
            else
            {

                var company = ViewModel.Order.TripOption.Company;
                
                App.Services.PlatformHelper.CallCompany(company.PhoneNumber, company.Name);
            }
        }

        /// <summary>
        /// Shared by cancel and the back button: copies a true dirty flag to the order, then runs
        /// PageClosingAction if one is set.
        /// </summary>
        void OnClosing()
        {
            if (wasOrderDirty)
            {
                ViewModel.Order.IsDirty = true;
            }

            if (PageClosingAction != null)
            {
                PageClosingAction();
            }
        }

        /// <summary>
        /// While saving, the back press returns Constants.PreventBackButtonActionValue and skips
        /// OnClosing; otherwise the closing work runs and the base handling decides.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (ViewModel.IsSaving)
                return Constants.PreventBackButtonActionValue;

            OnClosing();
            return base.OnBackButtonPressed();
        }

        /// <summary>
        /// On success the busy spinner gives way to the success icon, an order-summary action is
        /// queued when ReferenceID is non-empty, and after a 750 ms pause the app returns to the
        /// root. Only then is a fresh current order installed. On failure the confirm button,
        /// toolbar and back button come back so the user can try again.
        /// </summary>
        async void BookOrderCallback(Boolean success)
        {
            IsBusy = false;

			if (success) {

                OrderBusyIndicator.Opacity = 0;
                OrderBusyIndicator.IsVisible = false;
                OrderBusyIndicator.IsRunning = false;

                SuccessIcon.Opacity = 1;

                if (!String.IsNullOrEmpty(ViewModel.Order.ReferenceID))
                {
                    var action = new GMShowOrderSummaryUserAction { Order = ViewModel.Order };
                    App.Services.UserDataService.QueuedActions.Add(action);
                }
                await Task.Delay(750);
                BackButton.Opacity = 1;


                await this.NavigateToRootAsync(true);

                // The new order keeps only the pickup point and starts with one passenger;
                // ViewModel.Order itself is left as it was and stays referenced by the queued
                // action.
                var newOrder = new GMOrder ();
                newOrder.Passengers = 1;
                newOrder.PickUpPoint = ViewModel.Order.PickUpPoint;
                App.CurrentUser.CurrentOrder = newOrder;
                

            } else {

                BackButton.Opacity = 1;

                OrderBusyIndicator.Opacity = 0;
                OrderBusyIndicator.IsVisible = false;
                OrderBusyIndicator.IsRunning = false;
                ConfirmOrderButton.Opacity = 1;

                RestoreToolbarItems();
				NavigationPage.SetHasBackButton(this, true);

            }
        }


        /// <summary>
        /// Taps on option rows are ignored while the view model loads or saves, so the order is not
        /// opened for editing mid-request.
        /// </summary>
        async void MessageToCarTapped(object sender, EventArgs args){

            if (ViewModel.IsLoading || ViewModel.IsSaving)
                return;
            await Navigation.PushAsync (new AdditionalPropertiesMessageToCarPage ());

        }


        async void CampaignCodeTapped(object sender, EventArgs args){

            if (ViewModel.IsLoading || ViewModel.IsSaving)
                return;
            await Navigation.PushAsync (new AdditionalPropertiesCampainPage ());

        }


        async void MoreOptionsTapped(object sender, EventArgs args){
            
            if (ViewModel.IsLoading || ViewModel.IsSaving)
                return;
            await Navigation.PushAsync (new AdditionalPropertiesExtraPage ());

        }


        /// <summary>
        /// Notifies bindings of order changes, then requests offers. CompanyListCallback receives
        /// the results, and the second action passed to LoadOffers puts the page into its loading
        /// state: it marks the order dirty, hides the price and confirm button, clears the toolbar
        /// and shows both spinners.
        /// </summary>
        void ReloadOrder()
        {
            

            ViewModel.NotifyChangesManual();


            ViewModel.LoadOffers(CompanyListCallback, () =>
            {
                wasOrderDirty = true;
                IsBusy = true;
                ToolbarItems.Clear();
                PriceValueLabel.Opacity = 0;
                PriceActivityIndicator.IsVisible = true;
                PriceActivityIndicator.IsRunning = true;
                OrderBusyIndicator.IsVisible = true;
                OrderBusyIndicator.IsRunning = true;
                ConfirmOrderButton.Opacity = 0;
                OrderBusyIndicator.Opacity = 1;
            });
        }
        /// <summary>
        /// Clears the busy flag, then keeps the offer from the same company as before. No results,
        /// results without any company, or no previous company ID leave tripOption null. The trip
        /// option is then cleared and UpdateViewAfterOrderChange gets a reason such as "VM error =
        /// timeout" followed by "received 0 trip options", which leads to the alert and navigation
        /// back.
        /// </summary>
        void CompanyListCallback(List<GMTripOption> results, String error)
        {
            IsBusy = false;

            if (results == null || results.Count == 0)
            {
                ViewModel.Order.TripOption = null;
                RestoreToolbarItems();
                UpdateViewAfterOrderChange(String.Format("VM error = {0}\nreceived {1} trip options", error, results != null? "0" : "null"));
                return;
            }
                
            GMTripOption tripOption = null;

            // The previous company ID is read before TripOption is replaced, since it is the key
            // for matching the new results.
            var companyID = ViewModel.Order?.TripOption?.Company?.ID;


            var hasNullCompany = results.All(o => o.Company == null);
            if(!hasNullCompany && companyID != null)
            {
                tripOption = results.FirstOrDefault(o => o.Company != null && o.Company.ID == companyID);
            }



            if (tripOption == null)
            {
                ViewModel.Order.TripOption = null;
                RestoreToolbarItems();
                UpdateViewAfterOrderChange(String.Format("VM error = {0}\ncould not find a trip option with the selected company ID", error));
                return;
            }
            else
            {
                // On a match the trip option is replaced and bindings are notified again so the
                // page shows the new offer; error is passed on but used only in diagnostics when
                // data is missing.
                ViewModel.Order.TripOption = tripOption;
                ViewModel.NotifyChangesManual();
                RestoreToolbarItems();
                UpdateViewAfterOrderChange(error);
            }
        }



        /// <summary>
        /// Applies the same guard as OnDoneClicked, which checks it again.
        /// </summary>
        void ConfirmOrderTapped(object sender, EventArgs args){

            if (ViewModel.IsLoading || ViewModel.IsSaving)
                return;

            OnDoneClicked(sender, args);

        }

        /// <summary>
        /// Android rows push separate editing pages; when such a page is popped, OnAppearing
        /// reloads offers for the edited order.
        /// </summary>
        async void ChangeDateTapped(object sender, EventArgs args){
            await Navigation.PushAsync (new AdditionalPropertiesDateAndTimePage ());

        }

        async void ChangePassengersTapped(object sender, EventArgs args){
            await Navigation.PushAsync (new AdditionalPropertiesNumberOfPassangersPage ());

        }

    }
}
