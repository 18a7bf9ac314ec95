/*
 * A XAML-defined grid showing one trip offer that turns taps into FavoriteClicked, OrderClicked
 * and CallClicked events carrying the offer of the bound GMOfferViewModel. Nothing is raised while
 * the BindingContext is not such a view model.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using QUAVOVEL;
using QUAVOVEL.Models;
using QUAVOVEL.ViewModels;

namespace QUAVOVEL.Views
{	
	public partial class GMOfferView : Grid
	{
        bool hideActionLabel;

        public event EventHandler<GMTripOption> FavoriteClicked;
        public event EventHandler<GMTripOption> OrderClicked;
        public event EventHandler<GMTripOption> CallClicked;


        /// <summary>
        /// The setter only stores the value; no other code here uses it.
        /// </summary>
        public bool HideActionLabel 
        {
            get
            {
                return hideActionLabel;
            }
            set
            {
                if (hideActionLabel != value)
                {
                    hideActionLabel = value;
                }
            }
        }

		public GMOfferView ()
		{
			this.InitializeComponent ();

            // The icon, price and rating elements are all registered with the one ActionTouchView;
            // these fields exist only after InitializeComponent.
            ActionTouchView.AddTarget(ActionIcon);
            ActionTouchView.AddTarget(PriceLabel);
            ActionTouchView.AddTarget(RatingLabel);
            ActionTouchView.AddTarget(RatingIcon);
            ActionTouchView.AddTarget(NoRatingLabel);
            ActionTouchView.AddTarget(NoRatingIcon);
		}

        void ToggleFavoriteClicked(object sender, EventArgs args)
        {
            // The offer is read from the bound view model at tap time, so a rebound view raises
            // its newer offer.
            var viewModel = this.BindingContext as GMOfferViewModel;
            if (viewModel != null && FavoriteClicked != null)
            {
                FavoriteClicked(this, viewModel.Offer);
            }
        }

        void CallCompanyClicked(object sender, EventArgs args)
        {
            var viewModel = this.BindingContext as GMOfferViewModel;
            if (viewModel != null && this.CallClicked != null)
            {
                this.CallClicked(this, viewModel.Offer);
            }
        }

        /// <summary>
        /// Orders when the offer can be ordered directly and otherwise falls back to calling;
        /// unlike the other handlers it passes the tapped element as sender rather than this view.
        /// </summary>
        void ActionClicked(object sender, EventArgs args)
        {
            var viewModel = this.BindingContext as GMOfferViewModel;
            if (viewModel != null)
            {
                if (viewModel.CanOrderDirectly)
                {
                    this.OrderClicked?.Invoke(sender, viewModel.Offer);
                    return;
                }

                this.CallClicked?.Invoke(sender, viewModel.Offer);
            }
        }

        void DirectOrderClicked(object sender, EventArgs args)
        {
            var viewModel = this.BindingContext as GMOfferViewModel;
            if (viewModel != null && this.OrderClicked != null)
            {
                this.OrderClicked(this, viewModel.Offer);
            }
        }

        /// <summary>
        /// Adds no target: this view is not IHighlightable, so the touch view highlights itself.
        /// </summary>
        public void AssociateTouchInterceptingView(GMTouchInterceptingView touchView)
        {
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
        }
	}
}
