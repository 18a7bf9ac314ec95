/*
 * Shows the user's saved payment cards and lets them add one, delete one or make one the default.
 * Each time the page appears it asks the view model to fetch the cards, and the fetch callbacks
 * switch the loading and no-cards overlays. LayoutChildren places the no-cards view over the
 * list's frame so it covers the list rather than sitting beside it. Delete and set-default
 * requests raise IsBusy, and their success or failure callbacks clear it, with each failure
 * showing a localized alert. A page built with canEdit false loses its close, done and save
 * toolbar items.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using QUAVOVEL.UI;
using QUAVOVEL.ViewModels;
using QUAVOVEL.Models;

namespace QUAVOVEL.Pages
{
    public partial class PaymentInfoPage : GMResultPage
    {
        /// <summary>
        /// Set once in the constructor; false strips the close, done and save items so the page is
        /// view-only.
        /// </summary>
        bool IsForEditing;

        /// <summary>
        /// Typed view of BindingContext: the getter yields null if the context holds any other
        /// type, so every handler relies on the constructor's assignment.
        /// </summary>
        QUAVOVEL.ViewModels.GMPaymentInfoViewModel ViewModel
        {
            get { return this.BindingContext as QUAVOVEL.ViewModels.GMPaymentInfoViewModel; }
            set { this.BindingContext = value; }
        }

        /// <summary>
        /// Instantiates a new instance of the <see cref="PaymentInfoPage"/> class.
        /// </summary>
        public PaymentInfoPage()
            : this(true)
        { }


        /// <summary>
        /// Instantiates a new instance of the <see cref="PaymentInfoPage"/> class.
        /// </summary>
        public PaymentInfoPage(bool canEdit)
        {
            this.InitializeComponent();

            // The Contains check keeps Remove from running on Windows Phone when the close item is
            // absent.
            if (Device.OS == TargetPlatform.WinPhone && this.ToolbarItems.Contains(this.CloseItem))
                this.ToolbarItems.Remove(this.CloseItem);

            this.IsForEditing = canEdit;

            // Stays hidden until a fetch reports zero cards, so the empty message never shows
            // before data arrives.
            this.NoCardsView.IsVisible = false;

            if (!IsForEditing)
                this.RemovePrimaryToolbarItems(hideClose: true, hideDone: true, hideSave: true);

            this.ViewModel = new QUAVOVEL.ViewModels.GMPaymentInfoViewModel();
            NavigationPage.SetHasNavigationBar(this, true);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            this.IsBusy = true;
            this.NoCardsView.IsVisible = false;
            // The spinner shows only while the view model has no data; on a later visit with cards
            // already loaded, the list stays visible during the refresh.
            this.LoadingView.IsVisible = !this.ViewModel.HasData;

            // The fetch runs on every appearance, so coming back from the add-card page reloads
            // the list.
            this.ViewModel.FetchCards(FetchCardsSuccessCallback, FetchCardsFailureCallback);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            this.NoCardsView.IsVisible = false;
        }

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            base.LayoutChildren(x, y, width, height);

            // Lay out the no results content over the cards list.
            if (CardsListView.Width > 0 && CardsListView.Height > 0)
            {
                var frame = CardsListView.Bounds;
                this.NoCardsView.Layout(frame);
            }
        }

        protected override bool OnBackButtonPressed()
        {
            return base.OnBackButtonPressed();
        }

        void FetchCardsSuccessCallback()
        {
            this.IsBusy = false;
            this.LoadingView.IsVisible = false;

            // A null list and an empty list both count as having no cards.
            if (this.ViewModel.Cards == null || this.ViewModel.Cards.Count == 0)
            {
                this.NoCardsView.IsVisible = true;
            }
            else
            {
                this.NoCardsView.IsVisible = false;
            }
        }

        async void FetchCardsFailureCallback()
        {
            this.IsBusy = false;
            this.LoadingView.IsVisible = false;

            await DisplayAlert(
                LocalizationHelper.GetLocalizedString("Error_LoadingCards"),
                LocalizationHelper.GetLocalizedString("Error_TryAgain"),
                LocalizationHelper.GetLocalizedString("OK")
            );
        }

        async void AddCardClicked(object sender, EventArgs args)
        {
            var addCardDetailPage = new PaymentWindowPage(false);

            // The handler captures the new page, which navigates itself back once it reports it is
            // finished.
            addCardDetailPage.PaymentWindowFinished += async (object o, EventArgs e) =>
            {
                await addCardDetailPage.NavigateBackAsync(animated: true);
            };

            await this.Navigation.PushAsync(addCardDetailPage);
        }

        void DeleteCardClicked(object sender, EventArgs args)
        {
            // The menu item's CommandParameter must be a GMCreditCard; any other sender or
            // parameter type throws InvalidCastException here.
            var card = (GMCreditCard)((MenuItem)sender).CommandParameter;
            this.IsBusy = true;
            this.ViewModel.DeleteCard(card.Id, DeleteCardSuccess, DeleteCardFailure);
        }

        void OnDoneClicked(object sender, EventArgs args)
        {
            // The page that opened this one closes it, modal or pushed, as it opened it.
            OnDone(this, args);
        }

        void CardSelected(object sender, SelectedItemChangedEventArgs args)
        {
            // The list raises this event with null when its selection is cleared, and that case is
            // ignored.
            if (args.SelectedItem == null)
                return;

            var withdrawal = args.SelectedItem as GMCreditCardViewModel;
            if (withdrawal == null)
                return;

            // Tapping the card that is already selected sends no request.
            if (withdrawal.IsSelected)
                return;

            this.IsBusy = true;
            this.ViewModel.SetCardAsDefault(withdrawal.Card, this.SelectDefaultCardSuccess, this.SelectDefaultCardFailure);
        }

        void DeleteCardSuccess()
        {
            this.IsBusy = false;
            // HasData decides whether the empty overlay returns; for example, if HasData reports
            // false after the last card is removed, the overlay shows.
            this.NoCardsView.IsVisible = !this.ViewModel.HasData;
        }

        async void DeleteCardFailure()
        {
            this.IsBusy = false;

            await this.DisplayAlert(
                LocalizationHelper.GetLocalizedString("Error_DeletingCard"),
                LocalizationHelper.GetLocalizedString("Error_TryAgain"),
                LocalizationHelper.GetLocalizedString("OK")
            );
        }

        void SelectDefaultCardSuccess()
        {
            this.IsBusy = false;
        }

        async void SelectDefaultCardFailure()
        {
            this.IsBusy = false;

            await this.DisplayAlert(
                LocalizationHelper.GetLocalizedString("Error_SettingDefaultCard"),
                LocalizationHelper.GetLocalizedString("Error_TryAgain"),
                LocalizationHelper.GetLocalizedString("OK")
            );
        }
    }
}
