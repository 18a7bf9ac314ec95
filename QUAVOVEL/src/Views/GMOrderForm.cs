/*
 * Order panel that slides by TranslationY from pick-up point selection to destination selection,
 * where up to two directly orderable offers appear inline. Forward and Back change steps through
 * 250 ms animations guarded by IsAnimatingAddressControls, and each frame passes an offset to
 * GoogleLogoAnimationAction so a logo can follow the panel. Reset reads Height and row bounds, so
 * it needs a finished layout, and its first call fixes InitialTranslation, the rest position both
 * navigation methods test. OffersViewModel calls BeforeOfferLoad and then OffersLoaded, which
 * filters, sorts and binds the offers before FitOffers shifts the panel for one or two.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using QUAVOVEL.Models;
using QUAVOVEL.ViewModels;
using QUAVOVEL.Resources;

namespace QUAVOVEL.Views
{
    public partial class GMOrderForm : Grid
    {
        /// <summary>
        /// The tap handlers below re-raise these unchanged, keeping the original sender.
        /// </summary>
        public event EventHandler SearchPickUpPointClicked;
        public event EventHandler SearchDestinationClicked;
        public event EventHandler UseMyPositionClicked;
        public event EventHandler RemoveDestinationClicked;
        public event EventHandler NavigateToOffersList;
        public event EventHandler<GMTripOption> OfferSelected;

        /// <summary>
        /// Null whenever the binding context is not a GMMapOrderViewModel; the setter replaces
        /// BindingContext itself.
        /// </summary>
        GMMapOrderViewModel ViewModel { get { return BindingContext as GMMapOrderViewModel; } set { BindingContext = value; } }
        GMOffersListViewModel OffersViewModel { get; set; }

        /// <summary>
        /// Set when either address animation starts and cleared only in its finish callback, so a
        /// second Forward or Back during those 250 ms is refused.
        /// </summary>
        bool IsAnimatingAddressControls;
        /// <summary>
        /// NaN until the first Reset; while NaN, NavigateToDestination always returns false,
        /// because no TranslationY compares equal to NaN.
        /// </summary>
        double InitialTranslation = double.NaN;
        /// <summary>
        /// Takes the GridLength value of the last row, which is a pixel height only for an absolute
        /// row.
        /// </summary>
        double LastRowHeight { get { return RowDefinitions.Last().Height.Value; } }


        /// <summary>
        /// Receives Height minus TranslationY at Reset, and on each animation frame a base offset
        /// minus the distance moved so far.
        /// </summary>
        public Action<double> GoogleLogoAnimationAction { get; set; }
        /// <summary>
        /// Read once at the start of FitOffers as the logo offset to animate from; it is invoked
        /// without a null check, so it must be assigned before offers load.
        /// </summary>
        public Func<double> GetGoogleLogoOffset { get; set; }
        /// <summary>
        /// Changes only in Reset and in the finish callbacks of the address animations, never when
        /// they start.
        /// </summary>
        public FormStep Step { get; private set; }


        public GMOrderForm()
        {
            InitializeComponent();

            // Created with a null argument; LoadOffers fetches the two inline offers through it.
            OffersViewModel = new GMOffersListViewModel(null);

            // Setup touch proxies
            PickUpPointTouchView.AddTarget(PickUpPointSearchIcon);
            PickUpPointTouchView.AddTarget(PickUpPointHeaderLabel);
            PickUpPointTouchView.AddTarget(PickUpPointValueLabel);

            DestinationTouchView.AddTarget(DestinationSearchIcon);
            DestinationTouchView.AddTarget(DestinationAddressLabel);
            DestinationTouchView.AddTarget(DestinationHeaderLabel);

            FirstOfferView.AssociateTouchInterceptingView(FirstOfferTouchView);
            SecondOfferView.AssociateTouchInterceptingView(SecondOfferTouchView);
        }

        /// <summary>
        /// Returns true only when the destination animation starts; in the destination step it
        /// raises NavigateToOffersList and still returns false, and any other step does nothing.
        /// </summary>
        public bool Forward()
        {
            switch (Step)
            {
                case FormStep.PickUpPointSelection: return NavigateToDestination();
                case FormStep.DestinationSelection:
                    NavigateToOffersList?.Invoke(this, new EventArgs());
                    break;
            }

            return false;
        }

        /// <summary>
        /// Only the destination step can go back; the result says whether the return animation
        /// started.
        /// </summary>
        public bool Back()
        {
            switch (Step)
            {
                case FormStep.DestinationSelection: return NavigateBackToPickUpPoint();
                default: return false;
            }
        }

        /// <summary>
        /// Called when the destination animation completes and when an address is found; the first
        /// two offers are shown only in the destination step.
        /// </summary>
        public void LoadOffers()
        {
            // Step becomes DestinationSelection only when the animation finishes, so an address
            // found mid-animation loads nothing here, and the finish callback's own call fetches
            // the offers.
            if (Step == FormStep.DestinationSelection)
                OffersViewModel.LoadOffers(OffersLoaded, BeforeOfferLoad);
        }

        public void Reset()
        {
            Step = FormStep.PickUpPointSelection;

            // Same loading state as BeforeOfferLoad: spinner shown, offers and the no-offers view
            // hidden.
            OffersGrid.Opacity = 0;
            NoOffersView.Opacity = 0;
            OfferLoadingContainer.Opacity = 1;
            OfferLoadingContainer.IsVisible = true;

            // Computed once, so later size changes do not move the rest position.
            if (double.IsNaN(InitialTranslation))
            {
                // With Height 600, a last row of 100 and a from-address row 60 high,
                // InitialTranslation is 600 - 100 - 60 = 440.
                InitialTranslation = Height - LastRowHeight - FromAddressRow.Bounds.Height;
            }

            TranslationY = InitialTranslation;

            MyPositionTouchView.IsVisible = true;
            MyPositionFGImage.Opacity = 1f;

            // Logo offset for the rest position, 600 - 440 = 160 in the example above.
            var translation_value = Height - TranslationY;
            GoogleLogoAnimationAction?.Invoke(translation_value);
        }

        // Internal API

        #region Navigation

        bool NavigateToDestination()
        {
            // Refuses to start while another address animation runs.
            if (IsAnimatingAddressControls)
            {
                return false;
            }

            // Starts only from the exact rest position.
            if (TranslationY != InitialTranslation)
            {
                return false;
            }

            IsAnimatingAddressControls = true;

            MyPositionFGImage.Opacity = 1;
            MyPositionTouchView.IsVisible = false;
            // With Height 600, last row 100 and ToAddressRow bottom at 140, the target is 360, a
            // delta of -80 from 440.
            var target_translation = Height - LastRowHeight - ToAddressRow.Bounds.Bottom;
            var initial_translation = TranslationY;

            double translation_delta = target_translation - initial_translation;

            // The guard above makes this equal Height minus the current translation; each frame
            // subtracts t, so with the numbers above the offset goes from 160 to 200 at v = 0.5.
            var goole_logo_offset_value = Height - InitialTranslation;
            double t = 0;
            // Runs v from 0 to 1 every 16 ms over 250 ms with cubic easing, fading the my-position
            // image out as the panel rises.
            this.Animate("showDestinationControls", v =>
            {
                t = translation_delta * v;
                TranslationY = initial_translation + t;
                MyPositionFGImage.Opacity = 1 - v;
                GoogleLogoAnimationAction?.Invoke(goole_logo_offset_value - t);

            }, 0, 1, 16, 250, Easing.CubicInOut, (d, b) =>
            {
                // Pins the exact end values, then asks for offers now that the step is
                // DestinationSelection.
                Step = FormStep.DestinationSelection;
                IsAnimatingAddressControls = false;
                TranslationY = target_translation;
                MyPositionFGImage.Opacity = 0;
                MyPositionTouchView.IsVisible = false;
                LoadOffers();
            });


            return true;
        }

        bool NavigateBackToPickUpPoint()
        {
            if (IsAnimatingAddressControls)
            {
                return false;
            }

            // Already at rest means there is nothing to undo.
            if (TranslationY == InitialTranslation)
            {
                return false;
            }

            IsAnimatingAddressControls = true;
            MyPositionTouchView.IsVisible = false;
            MyPositionFGImage.Opacity = 0;

            var target_translation = InitialTranslation;
            var initial_translation = TranslationY;

            double translation_delta = target_translation - initial_translation;

            // Uses the current translation as the base, which may differ from the forward target
            // after FitOffers moved the panel.
            var goole_logo_offset_value = Height - initial_translation;
            double t = 0;
            // Mirror of the forward animation: the panel returns to InitialTranslation and the
            // my-position image fades back to opacity 1.
            this.Animate("hideDestinationControls", v =>
            {
                t = translation_delta * v;
                TranslationY = initial_translation + t;
                MyPositionFGImage.Opacity = v;
                GoogleLogoAnimationAction?.Invoke(goole_logo_offset_value - t);

            }, 0, 1, 16, 250, Easing.CubicInOut, (d, b) =>
            {
                // Offers are hidden and the my-position control is enabled again only once the
                // panel is back.
                Step = FormStep.PickUpPointSelection;
                OffersGrid.Opacity = 0;
                IsAnimatingAddressControls = false;
                TranslationY = InitialTranslation;
                MyPositionTouchView.IsVisible = true;
            });


            return true;
        }

        #endregion

        // Event handlers

        #region Event Handlers

        void SearchPickUpPointClickHandler(object sender, EventArgs args)
        {
            SearchPickUpPointClicked?.Invoke(sender, args);
        }

        void SearchDestinationClickHandler(object sender, EventArgs args)
        {
            SearchDestinationClicked?.Invoke(sender, args);
        }

        void RemoveDestinationClickHandler(object sender, EventArgs args)
        {
            RemoveDestinationClicked?.Invoke(sender, args);
        }

        void UseMyPositionClickHandler(object sender, EventArgs args)
        {
            UseMyPositionClicked?.Invoke(sender, args);
        }

        /// <summary>
        /// No event when the slot has no GMOfferViewModel bound, as for the second slot after a
        /// single offer.
        /// </summary>
        void FirstOfferSelected(object sender, EventArgs args)
        {
            var vm = FirstOfferView.BindingContext as GMOfferViewModel;
            if (vm != null)
            {
                OfferSelected?.Invoke(sender, vm.Offer);
            }
        }

        void SecondOfferSelected(object sender, EventArgs args)
        {
            var vm = SecondOfferView.BindingContext as GMOfferViewModel;
            if (vm != null)
            {
                OfferSelected?.Invoke(sender, vm.Offer);
            }
        }

        /// <summary>
        /// Run by OffersViewModel before fetching; shows only the loading container.
        /// </summary>
        void BeforeOfferLoad()
        {
            OffersGrid.Opacity = 0;
            NoOffersView.Opacity = 0;
            OfferLoadingContainer.Opacity = 1;
            OfferLoadingContainer.IsVisible = true;
        }

        void OffersLoaded(List<GMTripOption> offers)
        {
            // Null or empty results show the no-offers view instead of the spinner.
            if (offers == null || offers.Count() == 0)
            {
                OffersGrid.Opacity = 0;
                NoOffersView.Opacity = 1;
                OfferLoadingContainer.Opacity = 0;
                OfferLoadingContainer.IsVisible = false;
                return;
            }

            // Only offers with CanOrderDirectly are shown inline; the query is lazy and is
            // evaluated again by each Count call.
            var delivery_offers = offers.Where(o => o.CanOrderDirectly);
            List<GMOfferViewModel> offersList = new List<GMOfferViewModel>();

            // Based on order offers
            if (delivery_offers.Count() != 0)
            {
                if (delivery_offers.Count() > 1)
                {
                    // Priced offers come first, cheapest first, and offers with no cost or a zero
                    // price go last: prices 0, 12 and 8 give 8, 12, 0.
                    delivery_offers =
                        delivery_offers
                        .OrderByDescending(o => (o.Cost?.Price ?? 0) != 0)
                        .ThenBy(o => o.Cost?.Price ?? 0);
                }
            }

            offersList = delivery_offers.Select(o => new GMOfferViewModel(o, true)).ToList();

            // Reached when offers exist but none can be ordered directly, which again shows the
            // no-offers view.
            if (offersList.Count == 0)
            {
                OffersGrid.Opacity = 0;
                NoOffersView.Opacity = 1;
                OfferLoadingContainer.Opacity = 0;
                OfferLoadingContainer.IsVisible = false;
                return;
            }


            // Fill view models

            var first = offersList.First();
            // Only the first two offers are shown; a single offer leaves the second view with a
            // null context.
            var second = offersList.Count > 1 ? offersList[1]:null;


            FirstOfferView.BindingContext = first;
            SecondOfferView.BindingContext = second;

            FitOffers(offersList.Count == 1 ? 1 : 2);

            OfferLoadingContainer.Opacity = 0;
            OfferLoadingContainer.IsVisible = false;
            OffersGrid.Opacity = 1;
        }

        void FitOffers(int offersCount)
        {
            var min_target = 0d;
            // Two offers use translation 0, while one offer shifts the panel down by the
            // OfferRowHeight resource.
            var max_target = ResourceHelper.GetStaticResource<double>("OfferRowHeight", this);

            var target = offersCount == 2 ? min_target : max_target;

            // Already in place: no animation and no logo update.
            if (TranslationY == target)
            {
                return;
            }

            var initial_translation = TranslationY;
            double translation_delta = target - initial_translation;

            // The logo moves from its current offset by the same t as the panel, keeping the two
            // in step.
            var translation_value = GetGoogleLogoOffset();
            var goole_logo_offset_value = translation_value;
            double t = 0;
            this.Animate("animateOffers", v =>
            {
                t = translation_delta * v;
                TranslationY = initial_translation + t;
                GoogleLogoAnimationAction?.Invoke(goole_logo_offset_value - t);
            }, 0, 1, 16, 250, Easing.CubicInOut, (d, b) => { });
        }

        void DidSelectOffer(object sender, GMTripOption offer)
        {
            OfferSelected?.Invoke(sender, offer);
        }

        /// <summary>
        /// Opens a fixed feedback page through Device.OpenUri.
        /// </summary>
        void NoOffersViewClicked(object sender, EventArgs e)
        {
            Device.OpenUri(new Uri("http://feedback.example/tellus"));
        }

        #endregion


        /// <summary>
        /// Steps of the form; Forward and Back only act on the first two.
        /// </summary>
        public enum FormStep
        {
            PickUpPointSelection,
            DestinationSelection,
            OfferDetails
        }

    }
}
