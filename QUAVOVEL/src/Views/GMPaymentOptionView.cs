/*
 * Grid that shows one payment card, built from a card, a view model or nothing, and raises Tapped
 * with the bound card.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using QUAVOVEL.ViewModels;
using QUAVOVEL.Models;

namespace QUAVOVEL.Views
{
    public partial class GMPaymentOptionView : Grid
    {
        public event EventHandler<GMCreditCard> Tapped;

        QUAVOVEL.ViewModels.GMPaymentOptionViewModel ViewModel { get { return BindingContext as GMPaymentOptionViewModel; } set { BindingContext = value; } }

        public GMPaymentOptionView() : this((GMPaymentOptionViewModel)null) { }
        public GMPaymentOptionView(GMCreditCard card) : this(new GMPaymentOptionViewModel(card)) { }

        public GMPaymentOptionView(GMPaymentOptionViewModel vm)
        {
            InitializeComponent();

            // A null view model leaves BindingContext untouched, so an inherited context stays in
            // place.
            if (vm != null)
            {
                ViewModel = vm;
            }

            TouchView.AddTarget(Icon);
        }

        void CardTapped(object sender, EventArgs args)
        {
            // Tapped carries null when no GMPaymentOptionViewModel is bound.
            Tapped?.Invoke(sender, ViewModel?.Card);
        }

    }
}
