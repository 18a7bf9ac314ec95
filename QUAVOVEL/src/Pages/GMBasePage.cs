using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using QUAVOVEL.Core;
using QUAVOVEL.Resources;
using QUAVOVEL.ViewModels;

namespace QUAVOVEL.Pages
{
    /// <summary>
    /// Base class for all content pages.  All other pages inherits from this.
    /// This class provides common functionalities needed within all pages of this app.
    /// </summary>
    public class GMBasePage : ContentPage
    {
        /// <summary>
        /// Indicates if this page should have the menu button or not.
        /// Override to returns false if the page doesn't need a menu button.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance should show menu button; otherwise, <c>false</c>.
        /// </value>
        public virtual bool HidesMenuButton { get { return false; } }

        /// <summary>
        /// Pages with a dark background override this to get a light status bar.
        /// </summary>
        public virtual bool NeedsLightStatusBar { get { return false; } }

        /// <summary>
        /// Pages that must become the root screen override this; see ClearNavigationStackIfNeeded.
        /// </summary>
        public virtual bool ClearsNavigationStack { get { return false; } }

        /// <summary>
        /// True while the page is shown, from OnAppearing to OnDisappearing.
        /// </summary>
        public bool IsActive { get; private set; }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            IsActive = true;
        }

        protected override void OnDisappearing()
        {
            IsActive = false;
            base.OnDisappearing();
        }

        /// <summary>
        /// Releases what the page holds when it leaves the app for good: its notification
        /// subscriptions and its view model's.
        /// </summary>
        public virtual void TearDown()
        {
            (this as IGMNotificationSubscriber)?.TearDownSubscriptions();
            (BindingContext as GMBaseViewModel)?.TearDown();
        }

        /// <summary>
        /// When this page clears the navigation stack, removes every page below it except keepPage.
        /// </summary>
        public void ClearNavigationStackIfNeeded(Page keepPage)
        {
            if (!ClearsNavigationStack || Navigation == null)
                return;

            foreach (var page in Navigation.NavigationStack.Where(p => p != this && p != keepPage).ToList())
            {
                Navigation.RemovePage(page);
            }
        }

        public T GetStaticResource<T>(string key)
        {
            return ResourceHelper.GetStaticResource<T>(key, this);
        }

        public void UpdateStatusBar()
        {
            App.Services.PlatformHelper.UpdateStatusBarForPage(this, true);
        }

        #region Navigation bar and toolbar

        /// <summary>
        /// Shows the navigation bar; the cancel button is the bar's back button.
        /// </summary>
        public void DisplayNavigationBar(bool showCancelButton = true, bool showActionButton = true, bool showNextButtonAsCheckmark = false)
        {
            NavigationPage.SetHasNavigationBar(this, true);
            NavigationPage.SetHasBackButton(this, showCancelButton);
        }

        /// <summary>
        /// Forms sets the bar without animation in any case.
        /// </summary>
        public void DisplayNavigationBarWithoutAnimation(bool showCancelButton, bool showActionButton, bool showNextButtonAsCheckmark)
        {
            DisplayNavigationBar(showCancelButton, showActionButton, showNextButtonAsCheckmark);
        }

        /// <summary>
        /// Keeps the close, done and save items asked for and removes the others.
        /// </summary>
        public void DisplayToolbarItems(bool showClose = true, bool showDone = true, bool showSave = true)
        {
            RemovePrimaryToolbarItems(!showClose, !showDone, !showSave);
        }

        /// <summary>
        /// Primary items are told apart by their x:Name, which XAML copies into StyleId: a close
        /// item is named with Close or Cancel, a done item with Done or Confirm, a save item with
        /// Save.
        /// </summary>
        public void RemovePrimaryToolbarItems(bool hideClose, bool hideDone, bool hideSave)
        {
            var words = new List<string>();
            if (hideClose) words.AddRange(new[] { "Close", "Cancel" });
            if (hideDone) words.AddRange(new[] { "Done", "Confirm" });
            if (hideSave) words.Add("Save");

            RemoveToolbarItems(ToolbarItems.Where(i => i.Order != ToolbarItemOrder.Secondary
                && i.StyleId != null && words.Any(w => i.StyleId.Contains(w))));
        }

        public void RemoveToolbarItems(IEnumerable<ToolbarItem> items)
        {
            foreach (var item in items.ToList())
            {
                ToolbarItems.Remove(item);
            }
        }

        #endregion
    }
}
