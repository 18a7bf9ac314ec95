/*
 * Shows one order's details in a table loaded from XAML and lets the user cancel the order, email
 * its receipt or call the company. The constructor binds a GMOrderDetailsViewModel. OnAppearing
 * asks it to load the details, and LoadSuccessCallback then inserts whichever cells the loaded
 * data supports into the XAML sections. On iOS the cancel, email and call actions are table cells;
 * on other platforms they are toolbar items. Cancel and email each run as a chain of confirm,
 * view-model call and callback that toggles an indicator, a success icon and the button's opacity.
 * IsBusy is true during each of these steps, and OnBackButtonPressed checks it.
 */
using System;
using Xamarin.Forms;

namespace QUAVOVEL.Pages
{
	public class OrderDetailsPage : GMResultPage
	{
		/// <summary>
		/// Called with the order's ID after a successful cancellation, once the user has dismissed
		/// the confirmation alert.
		/// </summary>
		public System.Action<string> PostCancelAction { get; set; }

		/// <summary>
		/// Set on the first Success result so that any later Success callback returns early,
		/// without a second alert or a second PostCancelAction call.
		/// </summary>
		bool wasCancelationAlertShown;

		/// <summary>
		/// These are created only by GetCancelButtonCell and GetEmailReceiptCell, which run only on
		/// iOS. On other platforms they stay null, so every handler null-checks them before use.
		/// </summary>
		Xamarin.Forms.ActivityIndicator CancelActionIndicator;
		Xamarin.Forms.ActivityIndicator EmailActionIndicator;
		Xamarin.Forms.Button CancelOrderButton;
		Xamarin.Forms.Button EmailReceiptButton;
		Xamarin.Forms.Image CancelSuccessIcon;
		Xamarin.Forms.Image EmailSuccessIcon;

		/// <summary>
		/// Reads BindingContext through an 'as' cast, so it yields null if the context is ever
		/// replaced by an object of another type.
		/// </summary>
		private QUAVOVEL.ViewModels.GMOrderDetailsViewModel ViewModel
		{
			get { return BindingContext as QUAVOVEL.ViewModels.GMOrderDetailsViewModel; }
			set { BindingContext = value; }
		}

		public OrderDetailsPage(QUAVOVEL.Models.GMOrder order)
		{
			// Must run first, because it loads the XAML and fills DetailsTable, MainSection,
			// DateCell and ActionSection, which the load callback inserts into.
			InitializeComponent();

			// Assigning the view model sets BindingContext, which every string binding path in the
			// cell builders resolves against.
			ViewModel = new QUAVOVEL.ViewModels.GMOrderDetailsViewModel(order);

			// Uses the reference ID as the page title only when it is non-empty; otherwise the
			// title set by the XAML or base page stays.
			if (!string.IsNullOrEmpty(order.ReferenceID))
            {
				Title = order.ReferenceID; 
            }
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			// The details request is made only while the view model reports IsLoaded as false.
			// IsBusy is raised first so the back button is blocked until one of the two callbacks
			// clears it.
			if (!ViewModel.IsLoaded)
			{
				IsBusy = true;

				ViewModel.LoadDetails(LoadSuccessCallback, LoadFailureCallback);
			}
		}

		/// <summary>
		/// Builds a row with a fixed caption on the left and, right-aligned, a bound header line
		/// plus an optional smaller footer line. Both value lines take their text from binding
		/// paths on the view model, not from literal strings.
		/// </summary>
		private Xamarin.Forms.ViewCell GetAddressCell(
			string headerBindingKey,
			string footerBindingKey,
			string labelString
		)
		{
			var layout = new Xamarin.Forms.StackLayout
			{
				Orientation = Xamarin.Forms.StackOrientation.Horizontal,
				HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand,
				VerticalOptions = Xamarin.Forms.LayoutOptions.Center,
				Padding = QUAVOVEL.Resources.ResourceHelper.GetStaticResource<Xamarin.Forms.Thickness>("DefaultCellPadding", this)
			};

			var titleLabel = new Xamarin.Forms.Label
			{
				Text = labelString,
				VerticalOptions = Xamarin.Forms.LayoutOptions.Center,
				HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Start
			};

			layout.Children.Add(titleLabel);

			var valueLayout = new Xamarin.Forms.StackLayout
			{
				Orientation = Xamarin.Forms.StackOrientation.Vertical,
				Spacing = 0,
				HorizontalOptions = Xamarin.Forms.LayoutOptions.EndAndExpand,
				VerticalOptions = Xamarin.Forms.LayoutOptions.CenterAndExpand
			};

			var headerLabel = new QUAVOVEL.Views.GMLabel
			{
				TextColor = QUAVOVEL.Resources.ResourceHelper.GetStaticResource<Xamarin.Forms.Color>("DetailsLabelColor", this),
				HorizontalOptions = Xamarin.Forms.LayoutOptions.EndAndExpand,
				HorizontalTextAlignment = Xamarin.Forms.TextAlignment.End,
				FontSize = QUAVOVEL.Resources.ResourceHelper.GetStaticResource<double>("NormalFontSize"),
				MinimumFontSize = QUAVOVEL.Resources.ResourceHelper.GetStaticResource<double>("MicroFontSize")
			};

			headerLabel.SetBinding(Xamarin.Forms.Label.TextProperty, headerBindingKey);

			valueLayout.Children.Add(headerLabel);

			// A null or empty footer key leaves the value column with just the header label, which
			// the caller uses when the footer string is empty.
			if (!string.IsNullOrEmpty(footerBindingKey))
			{
				var valueLabel = new Xamarin.Forms.Label
				{
					TextColor = QUAVOVEL.Resources.ResourceHelper.GetStaticResource<Xamarin.Forms.Color>("DetailsLabelColor", this),
					HorizontalOptions = Xamarin.Forms.LayoutOptions.EndAndExpand,
					HorizontalTextAlignment = Xamarin.Forms.TextAlignment.End,
					FontSize = QUAVOVEL.Resources.ResourceHelper.GetStaticResource<double>("MicroFontSize")
				};

				valueLabel.SetBinding(Xamarin.Forms.Label.TextProperty, footerBindingKey);

				valueLayout.Children.Add(valueLabel);
			}

			layout.Children.Add(valueLayout);

			return new Xamarin.Forms.ViewCell
			{
				Height = QUAVOVEL.Resources.ResourceHelper.GetStaticResource<double>("DefaultTableRowHeight", this),
				View = layout
			};
		}

		/// <summary>
		/// Like GetAddressCell, but the caption can be bound (labelBinding makes labelString a
		/// binding path), and a non-null valueString is shown as literal text instead of binding
		/// headerBindingKey. The emphasize flag bolds both caption and value and leaves the value
		/// in its default colour.
		/// </summary>
		private Xamarin.Forms.ViewCell GetValueCell(
			string headerBindingKey,
			string footerBindingKey,
			string labelString,
			bool labelBinding = false,
			string valueString = null,
			bool emphasize = false
		)
		{
			var layout = new Xamarin.Forms.StackLayout
			{
				Orientation = Xamarin.Forms.StackOrientation.Horizontal,
				HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand,
				VerticalOptions = Xamarin.Forms.LayoutOptions.Center,
				Padding = QUAVOVEL.Resources.ResourceHelper.GetStaticResource<Xamarin.Forms.Thickness>("DefaultCellPadding", this)
			};

			var titleLabel = new Xamarin.Forms.Label
			{
				VerticalOptions = Xamarin.Forms.LayoutOptions.Center,
				HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Start
			};

			if (!labelBinding)
			{
				titleLabel.Text = labelString;
			}
			else
			{
				titleLabel.SetBinding(Xamarin.Forms.Label.TextProperty, labelString);
			}

			if (emphasize)
			{
				titleLabel.FontAttributes = Xamarin.Forms.FontAttributes.Bold;
			}

			layout.Children.Add(titleLabel);

			var valueLayout = new Xamarin.Forms.StackLayout
			{
				Orientation = Xamarin.Forms.StackOrientation.Vertical,
				Spacing = 0,
				HorizontalOptions = Xamarin.Forms.LayoutOptions.EndAndExpand,
				VerticalOptions = Xamarin.Forms.LayoutOptions.CenterAndExpand
			};

			var headerLabel = new QUAVOVEL.Views.GMLabel
			{
				HorizontalOptions = Xamarin.Forms.LayoutOptions.EndAndExpand,
				HorizontalTextAlignment = Xamarin.Forms.TextAlignment.End,
				FontSize = QUAVOVEL.Resources.ResourceHelper.GetStaticResource<double>("NormalFontSize"),
				MinimumFontSize = QUAVOVEL.Resources.ResourceHelper.GetStaticResource<double>("MicroFontSize")
			};

			// An emphasized value drops DetailsLabelColor, so only non-emphasized rows get the
			// muted detail colour.
			if (!emphasize)
			{
				headerLabel.TextColor = QUAVOVEL.Resources.ResourceHelper.GetStaticResource<Xamarin.Forms.Color>("DetailsLabelColor", this);
			}
			else
			{
				headerLabel.FontAttributes = Xamarin.Forms.FontAttributes.Bold;
			}

			// Any non-null valueString, even an empty one, replaces the binding, and
			// headerBindingKey is then ignored.
			if (valueString != null)
			{
				headerLabel.Text = valueString;
			}
			else
			{
				headerLabel.SetBinding(Xamarin.Forms.Label.TextProperty, headerBindingKey);
			}

			valueLayout.Children.Add(headerLabel);

			if (!string.IsNullOrEmpty(footerBindingKey))
			{
				var valueLabel = new Xamarin.Forms.Label
				{
					TextColor = QUAVOVEL.Resources.ResourceHelper.GetStaticResource<Xamarin.Forms.Color>("DetailsLabelColor", this),
					HorizontalOptions = Xamarin.Forms.LayoutOptions.EndAndExpand,
					HorizontalTextAlignment = Xamarin.Forms.TextAlignment.End,
					FontSize = QUAVOVEL.Resources.ResourceHelper.GetStaticResource<double>("MicroFontSize")
				};

				valueLabel.SetBinding(Xamarin.Forms.Label.TextProperty, footerBindingKey);

				valueLayout.Children.Add(valueLabel);
			}

			layout.Children.Add(valueLayout);

			return new Xamarin.Forms.ViewCell
			{
				Height = QUAVOVEL.Resources.ResourceHelper.GetStaticResource<double>("DefaultTableRowHeight", this),
				View = layout
			};
		}

		/// <summary>
		/// Builds a row with the formatted rating and a highlighted rating image on the left and
		/// the user's feedback text, word-wrapped and right-aligned, on the right. Both texts are
		/// bound to Receipt members.
		/// </summary>
		private Xamarin.Forms.ViewCell GetRatingCell()
		{
			var layout = new Xamarin.Forms.StackLayout
			{
				Orientation = Xamarin.Forms.StackOrientation.Horizontal,
				HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand,
				VerticalOptions = Xamarin.Forms.LayoutOptions.Fill,
				Padding = QUAVOVEL.Resources.ResourceHelper.GetStaticResource<Xamarin.Forms.Thickness>("DefaultCellPadding", this)
			};

			var ratingDesc = new Xamarin.Forms.StackLayout
			{
				Orientation = Xamarin.Forms.StackOrientation.Horizontal,
				HorizontalOptions = Xamarin.Forms.LayoutOptions.StartAndExpand,
				VerticalOptions = Xamarin.Forms.LayoutOptions.Center
			};

			var ratingLabel = new Xamarin.Forms.Label
			{
				TextColor = QUAVOVEL.Resources.ResourceHelper.GetStaticResource<Xamarin.Forms.Color>("SecondaryAccentColor"),
				FontSize = QUAVOVEL.Resources.ResourceHelper.GetStaticResource<double>("NormalFontSize"),
				VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center,
				VerticalOptions = Xamarin.Forms.LayoutOptions.Center
			};

			// The binding path comes from GetKeyPathString applied to a lambda over the view
			// model. The localized Format_Rating string is used as the binding's stringFormat for
			// the numeric rating.
			ratingLabel.SetBinding(Xamarin.Forms.Label.TextProperty,
				new Xamarin.Forms.Binding(QUAVOVEL.Utils.Utilities.GetKeyPathString((QUAVOVEL.ViewModels.GMOrderDetailsViewModel vm) => vm.Receipt.Rating), stringFormat: QUAVOVEL.UI.LocalizationHelper.GetLocalizedString("Format_Rating"))
			);

			ratingDesc.Children.Add(ratingLabel);

			var ratingImage = new Xamarin.Forms.Image
			{
				WidthRequest = QUAVOVEL.Resources.ResourceHelper.GetStaticResource<double>("RatingHeight", this),
				HeightRequest = QUAVOVEL.Resources.ResourceHelper.GetStaticResource<double>("RatingHeight", this),
				Source = Xamarin.Forms.ImageSource.FromFile(QUAVOVEL.Resources.ResourceHelper.GetStaticResource<string>("RatingItemHighlightedImageSource")),
				VerticalOptions = Xamarin.Forms.LayoutOptions.Center
			};

			ratingDesc.Children.Add(ratingImage);

			var ratingFeedback = new Xamarin.Forms.Label
			{
				LineBreakMode = Xamarin.Forms.LineBreakMode.WordWrap,
				HorizontalOptions = Xamarin.Forms.LayoutOptions.End,
				TextColor = QUAVOVEL.Resources.ResourceHelper.GetStaticResource<Xamarin.Forms.Color>("DetailsLabelColor", this),
				VerticalOptions = Xamarin.Forms.LayoutOptions.Fill,
				HorizontalTextAlignment = Xamarin.Forms.TextAlignment.End,
				VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center,
				FontSize = QUAVOVEL.Resources.ResourceHelper.GetStaticResource<double>("TinyFontSize"),
			};

			ratingFeedback.SetBinding(Xamarin.Forms.Label.TextProperty, new Xamarin.Forms.Binding(QUAVOVEL.Utils.Utilities.GetKeyPathString((QUAVOVEL.ViewModels.GMOrderDetailsViewModel vm) => vm.Receipt.UserFeedback)));

			layout.Children.Add(ratingDesc);
			layout.Children.Add(ratingFeedback);

			return new Xamarin.Forms.ViewCell
			{
				Height = QUAVOVEL.Resources.ResourceHelper.GetStaticResource<double>("DefaultTableRowHeight", this),
				View = layout
			};
		}

		/// <summary>
		/// Stacks the activity indicator, the success icon and the cancel button in the single cell
		/// of a one-row, one-column grid. They overlap, and the handlers switch between them by
		/// changing visibility and opacity.
		/// </summary>
		private Xamarin.Forms.ViewCell GetCancelButtonCell(string buttonLabel)
		{
			var layout = new Xamarin.Forms.Grid
			{
				HorizontalOptions = Xamarin.Forms.LayoutOptions.Fill,
				VerticalOptions = Xamarin.Forms.LayoutOptions.Fill,
				HeightRequest = QUAVOVEL.Resources.ResourceHelper.GetStaticResource<double>("DefaultTableRowHeight", this)
			};

			layout.RowDefinitions.Add(new Xamarin.Forms.RowDefinition { Height = new Xamarin.Forms.GridLength(1, Xamarin.Forms.GridUnitType.Star) });
			layout.ColumnDefinitions.Add(new Xamarin.Forms.ColumnDefinition { Width = new Xamarin.Forms.GridLength(1, Xamarin.Forms.GridUnitType.Star) });

			CancelActionIndicator = new Xamarin.Forms.ActivityIndicator
			{
				HorizontalOptions = QUAVOVEL.Resources.ResourceHelper.GetStaticResource<Xamarin.Forms.LayoutOptions>("ActivityIndicatorHorizontalOptions"),
				VerticalOptions = Xamarin.Forms.LayoutOptions.Center,
				IsVisible = false,
				IsRunning = false
			};

			Xamarin.Forms.Grid.SetRow(CancelActionIndicator, 0);
			Xamarin.Forms.Grid.SetColumn(CancelActionIndicator, 0);

			layout.Children.Add(CancelActionIndicator);

			// Starts fully transparent; CancelationCallback sets its opacity to 1 when the cancel
			// succeeds.
			CancelSuccessIcon = new Xamarin.Forms.Image
			{
				Source = Xamarin.Forms.ImageSource.FromFile(QUAVOVEL.Resources.ResourceHelper.GetStaticResource<string>("SuccessImageSource")),
				Opacity = 0,
				HorizontalOptions = Xamarin.Forms.LayoutOptions.Center,
				VerticalOptions = Xamarin.Forms.LayoutOptions.Center
			};

			Xamarin.Forms.Grid.SetRow(CancelSuccessIcon, 0);
			Xamarin.Forms.Grid.SetColumn(CancelSuccessIcon, 0);

			layout.Children.Add(CancelSuccessIcon);

			CancelOrderButton = new Xamarin.Forms.Button
			{
				Text = buttonLabel,
				HorizontalOptions = Xamarin.Forms.LayoutOptions.Fill,
				VerticalOptions = Xamarin.Forms.LayoutOptions.Center,
				TextColor = QUAVOVEL.Resources.ResourceHelper.GetStaticResource<Xamarin.Forms.Color>("NativeDestructiveForegroundColor"),
			};

			// Flattens the button's border on every platform except WinPhone.
			if (Xamarin.Forms.Device.OS != Xamarin.Forms.TargetPlatform.WinPhone)
			{
				CancelOrderButton.BorderWidth = 0;
				CancelOrderButton.BorderRadius = 0;
				CancelOrderButton.BorderColor = Xamarin.Forms.Color.Transparent;
			}

			// Wires the same handler that the non-iOS toolbar item calls, so both paths share the
			// confirm-and-cancel flow.
			CancelOrderButton.Clicked += CancelOrderClicked;

			Xamarin.Forms.Grid.SetRow(CancelOrderButton, 0);
			Xamarin.Forms.Grid.SetColumn(CancelOrderButton, 0);

			layout.Children.Add(CancelOrderButton);

			return new Xamarin.Forms.ViewCell
			{
				Height = QUAVOVEL.Resources.ResourceHelper.GetStaticResource<double>("DefaultTableRowHeight", this),
				View = layout
			};
		}

		/// <summary>
		/// Same overlay as the cancel cell: indicator, success icon and button all sit in row 0,
		/// column 0 by default. The button, added last, is drawn on top.
		/// </summary>
		private Xamarin.Forms.ViewCell GetEmailReceiptCell()
		{
			var cellHeight = QUAVOVEL.Resources.ResourceHelper.GetStaticResource<double>("DefaultTableRowHeight", this);

			var layout = new Xamarin.Forms.Grid
			{
				HorizontalOptions = Xamarin.Forms.LayoutOptions.Fill,
				VerticalOptions = Xamarin.Forms.LayoutOptions.Fill,
				HeightRequest = cellHeight
			};

			layout.RowDefinitions.Add(new Xamarin.Forms.RowDefinition { Height = new Xamarin.Forms.GridLength(1, Xamarin.Forms.GridUnitType.Star) });
			layout.ColumnDefinitions.Add(new Xamarin.Forms.ColumnDefinition { Width = new Xamarin.Forms.GridLength(1, Xamarin.Forms.GridUnitType.Star) });

			EmailActionIndicator = new Xamarin.Forms.ActivityIndicator
			{
				HorizontalOptions = QUAVOVEL.Resources.ResourceHelper.GetStaticResource<Xamarin.Forms.LayoutOptions>("ActivityIndicatorHorizontalOptions", this),
				VerticalOptions = Xamarin.Forms.LayoutOptions.Center,
				IsVisible = false,
				IsRunning = false
			};

			layout.Children.Add(EmailActionIndicator);

			EmailSuccessIcon = new Xamarin.Forms.Image
			{
				Source = Xamarin.Forms.ImageSource.FromFile(QUAVOVEL.Resources.ResourceHelper.GetStaticResource<string>("SuccessImageSource", this)),
				Opacity = 0,
				HorizontalOptions = Xamarin.Forms.LayoutOptions.Center,
				VerticalOptions = Xamarin.Forms.LayoutOptions.Center
			};

			layout.Children.Add(EmailSuccessIcon);

			EmailReceiptButton = new Xamarin.Forms.Button
			{
				BorderColor = Xamarin.Forms.Color.Transparent,
				BorderRadius = 0,
				BorderWidth = 0,
				HorizontalOptions = Xamarin.Forms.LayoutOptions.Fill,
				VerticalOptions = Xamarin.Forms.LayoutOptions.Center,
				Text = QUAVOVEL.UI.LocalizationHelper.GetLocalizedString("Label_SendReceipt"),
			};

			// The button's visibility is bound to CanEmailReceipt on the view model, so it can be
			// hidden even though the cell exists.
			EmailReceiptButton.SetBinding(Xamarin.Forms.VisualElement.IsVisibleProperty, "CanEmailReceipt");

			EmailReceiptButton.Clicked += EmailReceiptClicked;

			layout.Children.Add(EmailReceiptButton);

			return new Xamarin.Forms.ViewCell
			{
				Height = cellHeight,
				View = layout
			};
		}

		/// <summary>
		/// The button's caption is bound to the given view-model path. A click dials through
		/// CallCompanyClicked.
		/// </summary>
		private Xamarin.Forms.ViewCell GetCallCompanyButtonCell(string bindingKey)
		{
			var callCompanyButton = new Xamarin.Forms.Button
			{
				HorizontalOptions = Xamarin.Forms.LayoutOptions.Fill,
				VerticalOptions = Xamarin.Forms.LayoutOptions.Center,
				BorderWidth = 0,
				BorderRadius = 0,
				BorderColor = Xamarin.Forms.Color.Transparent
			};

			callCompanyButton.Clicked += CallCompanyClicked;

			callCompanyButton.SetBinding(Xamarin.Forms.Button.TextProperty, bindingKey);

			return new Xamarin.Forms.ViewCell
			{
				Height = QUAVOVEL.Resources.ResourceHelper.GetStaticResource<double>("DefaultTableRowHeight", this),
				View = callCompanyButton
			};
		}

		/// <summary>
		/// Clears IsBusy and then builds the dynamic rows. Reference, pick-up and destination cells
		/// are inserted at the top of MainSection in that order, each one after the previous. The
		/// amount and rating cells are appended after that, the action controls are added, and the
		/// table fades in.
		/// </summary>
		void LoadSuccessCallback()
		{
			IsBusy = false;

			// Counts the cells inserted so far, so each new top cell goes right after the previous
			// one. For example, with a reference and a pick-up point the indexes are 0 and 1, and
			// the destination would go at 2.
			var mainSectionInsertIndex = 0;

			if (!string.IsNullOrEmpty(ViewModel.Order?.ReferenceIdentifier))
			{
				var referenceCell = GetValueCell(QUAVOVEL.Utils.Utilities.GetKeyPathString((QUAVOVEL.ViewModels.GMOrderViewModel vm) => vm.Order.ReferenceIdentifier), null, QUAVOVEL.UI.LocalizationHelper.GetLocalizedString("Order"));
				MainSection.Insert(mainSectionInsertIndex, referenceCell);
				mainSectionInsertIndex++;
			}

			if (!string.IsNullOrEmpty(ViewModel.FromAddressHeaderString))
			{
				// The footer binding key is passed only when the footer string is non-empty, so
				// the row shows one line instead of an empty second one.
				var fromCell = GetAddressCell("FromAddressHeaderString", !string.IsNullOrEmpty(ViewModel.FromAddressFooterString) ? "FromAddressFooterString" : null, QUAVOVEL.UI.LocalizationHelper.GetLocalizedString("Label_PickUpPoint"));
				MainSection.Insert(mainSectionInsertIndex, fromCell);
				mainSectionInsertIndex++;
			}

			if (!string.IsNullOrEmpty(ViewModel.ToAddressHeaderString))
			{
				var destCell = GetAddressCell("ToAddressHeaderString", !string.IsNullOrEmpty(ViewModel.ToAddressFooterString) ? "ToAddressFooterString" : null, QUAVOVEL.UI.LocalizationHelper.GetLocalizedString("Label_Destination"));
				MainSection.Insert(mainSectionInsertIndex, destCell);
			}

			// IndexOf returns -1 or an index below Count, so this maximum is always Count. The
			// amount and rating cells are therefore appended after every cell already in the
			// section, including DateCell.
			mainSectionInsertIndex = Math.Max(MainSection.IndexOf(DateCell), MainSection.Count);

			if (!string.IsNullOrEmpty(ViewModel.PriceValueString))
			{
				var amountCell = GetValueCell("PriceValueString", null, QUAVOVEL.UI.LocalizationHelper.GetLocalizedString("Receipt_Amount"), emphasize: true);
				MainSection.Insert(mainSectionInsertIndex, amountCell);
				mainSectionInsertIndex++;
			}

			// A null receipt or a null rating counts as 0, so the rating row appears only for a
			// positive rating.
			if ((ViewModel.Receipt?.Rating ?? 0f) > 0)
			{
				var ratingCell = GetRatingCell();
				MainSection.Insert(mainSectionInsertIndex, ratingCell);
			}

			// A missing order means no cancel action. The email action depends only on whether a
			// receipt exists.
			var canCancel = ViewModel.Order?.CanCancel ?? false;
			var canEmailReceipt = ViewModel.Receipt != null;

			// iOS puts the actions in the table's ActionSection as cells; every other platform
			// uses toolbar items. The call-company action is added on both paths unconditionally.
			if (Xamarin.Forms.Device.OS == Xamarin.Forms.TargetPlatform.iOS)
			{
				var actionSectionInsertIndex = 0;

				if (canCancel)
				{
					var cancelOrderCell = GetCancelButtonCell(QUAVOVEL.UI.LocalizationHelper.GetLocalizedString("Label_CancelOrder"));
					ActionSection.Insert(actionSectionInsertIndex, cancelOrderCell);
					actionSectionInsertIndex++;
				}

				if (canEmailReceipt)
				{
					var emailReceiptCell = GetEmailReceiptCell();
					ActionSection.Insert(actionSectionInsertIndex, emailReceiptCell);
					actionSectionInsertIndex++;
				}
				
				var callCompanyCell = GetCallCompanyButtonCell("CallCompanyString");
				ActionSection.Insert(actionSectionInsertIndex, callCompanyCell);
			}
			else
			{
				if (canCancel)
				{
					// Only WinPhone gives the toolbar item an icon file; other platforms pass null
					// and show the text label.
					var cancelIconPath = Xamarin.Forms.Device.OS == Xamarin.Forms.TargetPlatform.WinPhone ? QUAVOVEL.Resources.ResourceHelper.GetStaticResource<Xamarin.Forms.FileImageSource>("CancelToolbarIconSource").File : null;
					// The toolbar callbacks pass the page as the sender and new event args, so
					// they run the same handlers as the iOS buttons.
					var cancelOrderToolbarItem = new Xamarin.Forms.ToolbarItem(QUAVOVEL.UI.LocalizationHelper.GetLocalizedString("Label_CancelOrder"), cancelIconPath, () => CancelOrderClicked(this, new EventArgs()), Xamarin.Forms.ToolbarItemOrder.Primary);

					ToolbarItems.Add(cancelOrderToolbarItem);
				}

				if (canEmailReceipt)
				{
					var cancelOrderToolbarItem = new Xamarin.Forms.ToolbarItem(QUAVOVEL.UI.LocalizationHelper.GetLocalizedString("Label_EmailReceipt"), null, () => EmailReceiptClicked(this, new EventArgs()), Xamarin.Forms.ToolbarItemOrder.Primary);
					ToolbarItems.Add(cancelOrderToolbarItem);
				}

				var callIconPath = Xamarin.Forms.Device.OS == Xamarin.Forms.TargetPlatform.WinPhone ? QUAVOVEL.Resources.ResourceHelper.GetStaticResource<string>("CallItemIconSource", this) : null;
				var callCompanyToolbarItem = new Xamarin.Forms.ToolbarItem(QUAVOVEL.UI.LocalizationHelper.GetLocalizedString("Label_Call"), callIconPath, () => CallCompanyClicked(this, new EventArgs()), Xamarin.Forms.ToolbarItemOrder.Primary);
				ToolbarItems.Add(callCompanyToolbarItem);
			}

			// Fades the table in only if the XAML left it fully transparent; the animation
			// callback receives values from 0 to 1 and writes them to Opacity.
			if (DetailsTable.Opacity == 0)
			{
				this.Animate("fadeInDetails", o => DetailsTable.Opacity = o, finished: null);
			}
		}

		/// <summary>
		/// A failed load only clears IsBusy. No cells are inserted and the table's opacity is left
		/// unchanged.
		/// </summary>
		void LoadFailureCallback()
		{
			IsBusy = false;
		}

		/// <summary>
		/// Asks for confirmation first; the order is cancelled only when the user picks Yes. On iOS
		/// the indicator is shown and the button hidden before the view-model request, and IsBusy
		/// blocks the back button until CancelationCallback clears it.
		/// </summary>
		async void CancelOrderClicked(object sender, EventArgs args)
		{
			var shouldCancel = await DisplayAlert(QUAVOVEL.UI.LocalizationHelper.GetLocalizedString("Order_ConfirmCancel"), string.Empty, QUAVOVEL.UI.LocalizationHelper.GetLocalizedString("Yes"), QUAVOVEL.UI.LocalizationHelper.GetLocalizedString("No"));

			if (shouldCancel)
			{
				if (CancelActionIndicator != null)
				{
					CancelActionIndicator.IsVisible = true;
					CancelActionIndicator.IsRunning = true;
				}

				if (CancelOrderButton != null)
				{
					CancelOrderButton.Opacity = 0;
				}

				IsBusy = true;

				ViewModel.CancelOrder(CancelationCallback);
			}
		}

		/// <summary>
		/// Reads the phone number and name from ViewModel.Company each time, and hands both to the
		/// platform helper.
		/// </summary>
		void CallCompanyClicked(object sender, EventArgs args)
		{
			QUAVOVEL.Core.App.Services.PlatformHelper.CallCompany(ViewModel.Company.PhoneNumber, ViewModel.Company.Name);
		}

		/// <summary>
		/// While IsBusy is true, the shared constant is returned instead of the base result. This
		/// applies during the load, a pending cancel or a pending receipt email.
		/// </summary>
		protected override bool OnBackButtonPressed()
		{
			if (IsBusy)
			{
				return QUAVOVEL.UI.Constants.PreventBackButtonActionValue;
			}

			return base.OnBackButtonPressed();
		}

		/// <summary>
		/// Handles the three cancel outcomes the code checks. It always stops the indicator first.
		/// On Success it shows the icon and an alert, runs PostCancelAction, and clears IsBusy
		/// after a delay. On the two error results it clears IsBusy at once, shows an alert
		/// (offering a call when a phone number exists), and makes the cancel button visible again.
		/// </summary>
		async void CancelationCallback(QUAVOVEL.ViewModels.OrderCancelResult result)
		{
			if (CancelActionIndicator != null)
			{
				CancelActionIndicator.IsRunning = false;
				CancelActionIndicator.IsVisible = false;
			}

			if (result == QUAVOVEL.ViewModels.OrderCancelResult.Success)
			{
				if (wasCancelationAlertShown)
				{
					return;
				}

				wasCancelationAlertShown = true;

				if (CancelSuccessIcon != null)
				{
					CancelSuccessIcon.Opacity = 1;
				}

				await DisplayAlert("", QUAVOVEL.UI.LocalizationHelper.GetLocalizedString("Order_Canceled"), QUAVOVEL.UI.LocalizationHelper.GetLocalizedString("OK"));

				if (PostCancelAction != null)
				{
					PostCancelAction(ViewModel.Order.ID);
				}

				// IsBusy stays true for 750 ms after PostCancelAction returns, so the back button
				// stays blocked for that interval.
				await System.Threading.Tasks.Task.Delay(750);

				IsBusy = false;
			}
			else if (result == QUAVOVEL.ViewModels.OrderCancelResult.TooCloseToPickupTime)
			{
				IsBusy = false;

				var platformHelper = QUAVOVEL.Core.App.Services.PlatformHelper;
				var errorTitle = QUAVOVEL.UI.LocalizationHelper.GetLocalizedString("Error_CancelOrder");
				// The error text is built by inserting the company name into the localized format
				// string at its first placeholder.
				var errorMessage = string.Format(QUAVOVEL.UI.LocalizationHelper.GetLocalizedString("Error_TooCloseToPickupTime_Format"), ViewModel.Company.Name);
				var cancelLabel = QUAVOVEL.UI.LocalizationHelper.GetLocalizedString("OK");

				// With a phone number, the alert gets a second button reading "Call" plus the
				// company name. Without one, only OK is offered.
				if (!string.IsNullOrEmpty(ViewModel.Company.PhoneNumber))
				{
					var shouldCallCompanyButtonLabel = string.Format("{0} {1}", QUAVOVEL.UI.LocalizationHelper.GetLocalizedString("Label_Call"), ViewModel.Company.Name);
					var shouldCallCompany = await DisplayAlert(errorTitle, errorMessage, shouldCallCompanyButtonLabel, cancelLabel);

					if (shouldCallCompany)
					{
						// The call is not made directly; it is scheduled through the platform
						// helper 450 ms after the alert returns.
						platformHelper.InvokeAfter(TimeSpan.FromMilliseconds(450), () => { platformHelper.CallCompany(ViewModel.Company.PhoneNumber, ViewModel.Company.Name); }, true);
					}
				}
				else
				{
					await DisplayAlert(errorTitle, errorMessage, cancelLabel);
				}

				// Restores the cancel button so the user can try again after the error.
				if (CancelOrderButton != null)
				{
					CancelOrderButton.Opacity = 1;
				}
			}
			else if (result == QUAVOVEL.ViewModels.OrderCancelResult.OtherError)
			{
				IsBusy = false;

				var platformHelper = QUAVOVEL.Core.App.Services.PlatformHelper;
				var errorTitle = QUAVOVEL.UI.LocalizationHelper.GetLocalizedString("Error_CancelOrder");
				var cancelLabel = QUAVOVEL.UI.LocalizationHelper.GetLocalizedString("OK");

				// Same choice as for the pickup-time error, but the alert has no message body and
				// the call is scheduled after 300 ms.
				if (!string.IsNullOrEmpty(ViewModel.Company.PhoneNumber))
				{
					var callCompanyButtonLabel = string.Format("{0} {1}", QUAVOVEL.UI.LocalizationHelper.GetLocalizedString("Label_Call"), ViewModel.Company.Name);
					var shouldCallCompany = await DisplayAlert(errorTitle, null, callCompanyButtonLabel, cancelLabel);

					if (shouldCallCompany)
					{
						platformHelper.InvokeAfter(TimeSpan.FromMilliseconds(300), () => { platformHelper.CallCompany(ViewModel.Company.PhoneNumber, ViewModel.Company.Name); }, true);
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

		/// <summary>
		/// Without an email address on the current user, it only shows an alert and sends nothing.
		/// Otherwise it raises IsBusy, swaps the iOS button for its indicator and asks the view
		/// model to send the receipt, with EmailSendCallback as the continuation.
		/// </summary>
		async void EmailReceiptClicked(object sender, EventArgs args)
		{
			if (string.IsNullOrEmpty(QUAVOVEL.Core.App.CurrentUser.Email))
			{
				await DisplayAlert(
					QUAVOVEL.UI.LocalizationHelper.GetLocalizedString("Error_NoEmail_Title"),
					QUAVOVEL.UI.LocalizationHelper.GetLocalizedString("Error_NoEmail_Message"),
					QUAVOVEL.UI.LocalizationHelper.GetLocalizedString("OK")
				);
			}
			else
			{
				IsBusy = true;

				if (EmailActionIndicator != null)
				{
					EmailActionIndicator.IsRunning = true;
					EmailActionIndicator.IsVisible = true;
				}

				if (EmailReceiptButton != null)
				{
					EmailReceiptButton.Opacity = 0;
				}

				ViewModel.SendReceipt(EmailSendCallback);
			}
		}

		/// <summary>
		/// Always clears IsBusy and stops the indicator. Success reveals the check icon and leaves
		/// the button hidden; failure restores the button and shows a try-again alert.
		/// </summary>
		async void EmailSendCallback(bool success)
		{
			IsBusy = false;

			if (EmailActionIndicator != null)
			{
				EmailActionIndicator.IsRunning = false;
				EmailActionIndicator.IsVisible = false;
			}

			if (success)
			{
				if (EmailSuccessIcon != null)
				{
					EmailSuccessIcon.Opacity = 1;
				}
			}
			else
			{
				if (EmailReceiptButton != null)
				{
					EmailReceiptButton.Opacity = 1;
				}

				await DisplayAlert(QUAVOVEL.UI.LocalizationHelper.GetLocalizedString("Error_SendReceipt"), QUAVOVEL.UI.LocalizationHelper.GetLocalizedString("Error_TryAgain"), QUAVOVEL.UI.LocalizationHelper.GetLocalizedString("OK"));
			}
		}

		/// <summary>
		/// These are filled by InitializeComponent from names in the XAML and stay null until it
		/// runs.
		/// </summary>
		QUAVOVEL.Views.GMTableView DetailsTable;
		Xamarin.Forms.TableSection MainSection;
		Xamarin.Forms.ViewCell DateCell;
		Xamarin.Forms.TableSection ActionSection;
		Xamarin.Forms.ActivityIndicator LoadingIndicator;

		/// <summary>
		/// Loads this page's XAML into the instance, then looks up each named element by its XAML
		/// name into the matching field.
		/// </summary>
		void InitializeComponent()
		{
			Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(OrderDetailsPage));

			DetailsTable = Xamarin.Forms.NameScopeExtensions.FindByName<QUAVOVEL.Views.GMTableView>(this, "DetailsTable");
			MainSection = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.TableSection>(this, "MainSection");
			DateCell = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.ViewCell>(this, "DateCell");
			ActionSection = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.TableSection>(this, "ActionSection");
			LoadingIndicator = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.ActivityIndicator>(this, "LoadingIndicator");
		}
	}
}
