/*
 * Supplies the shared base for view models: change-notifying loading flags, a lazily created load
 * command, a bag of common display values, and helpers that log, report and show errors. A
 * subclass replaces LoadDataCommand with its real loader, and LoadIfNeeded runs it only while
 * IsLoaded is false, so the subclass must set IsLoaded once loading succeeds. Error alerts are
 * posted to the main thread, so the helpers can be called from background work.
 */
using System;

using Xamarin.Forms;

using QUAVOVEL.UI;
using QUAVOVEL.Utils;
using QUAVOVEL.Models;
using QUAVOVEL.Services;
using static QUAVOVEL.Core.AppServiceAccessors;

namespace QUAVOVEL.ViewModels
{
    public abstract class GMBaseViewModel : GMBaseModel
    {
        #region Nested classes

        /// <summary>
        /// Values computed once per view model in the constructor and exposed through Common for
        /// bindings.
        /// </summary>
        public class GMCommonVMProperties
        {
            public bool IsCompanyApp { get; set; }

            public double OnePixel { get; set; }

        }

        #endregion

        #region Private fields

        private const string OrganisationID = "YOUR_ORGANISATION_ID";

        GMCommonVMProperties common;

        bool isLoading;
        bool isLoaded;

        Command loadDataCommand;

        #endregion

        #region Public properties

        public GMCommonVMProperties Common
        {
            get { return common; }
            private set
            {
                if (common != value)
                {
                    common = value;
                    NotifyPropertyChanged(nameof(Common));
                }
            }
        }

        public ContentPage ParentPage { get; set; }


        public bool IsLoading
        {
            get { return isLoading; }
            set
            {
                if (isLoading != value)
                {
                    isLoading = value;
                    NotifyPropertyChanged(nameof(IsLoading));
                }
            }
        }

        public bool IsLoaded
        {
            get { return isLoaded; }
            set
            {
                if (isLoaded != value)
                {
                    isLoaded = value;
                    NotifyPropertyChanged(nameof(IsLoaded));
                }
            }
        }

		public virtual Command LoadDataCommand
		{
            get
            {
                // The command is created on first access and then cached. Its default body does
                // nothing, so LoadIfNeeded has no effect unless a subclass overrides this
                // property.
                return this.loadDataCommand ?? (this.loadDataCommand = new Command(() =>
                {
                }));
            }
		}

        /// <summary>
        /// commandParameter is passed straight to the command, and nothing runs once IsLoaded is
        /// true.
        /// </summary>
        public void LoadIfNeeded(object commandParameter = null)
        {
            if (!this.IsLoaded)
                this.LoadDataCommand.Execute(commandParameter);
        }
        #endregion
        #region Constructors

        public GMBaseViewModel()
            : this(null)
        {
        }

        public GMBaseViewModel(ContentPage parent)
            : base()
        {
            ParentPage = parent;
            // IsCompanyApp is true whenever OrganisationID is non-empty. OnePixel is the size of
            // one device pixel in layout units: if PointsToPixels(1) returns 2, OnePixel is 0.5.
            Common = new GMCommonVMProperties
            {
                IsCompanyApp = !string.IsNullOrEmpty(OrganisationID),
                OnePixel = 1.0 / PlatformHelper.PointsToPixels(1),
            };
        }

        #endregion

        #region Error handling

        /// <summary>
        /// Every exception is written to the log. useInsights can turn off reporting, and silent
        /// can turn off the alert. A null errorMessage falls back to the localized retry text.
        /// </summary>
        protected void ReportAndShowError(Exception ex, string errorTitle, string errorMessage = null,
                bool useInsights = true, bool silent = false)
        {
            GMLog.Log("{0}", ex);

            if (useInsights)
                InsightsHelper.ReportException(ex);

            if (silent)
                return;

            ContentPage page = ParentPage ?? new ContentPage();

            string title = errorTitle;
            string content = errorMessage ?? LocalizationHelper.GetLocalizedString("Error_TryAgain");

            // The alert is queued on the main thread, and the method returns without waiting for
            // it.
            Device.BeginInvokeOnMainThread( async () =>
                {
                    await PlatformHelper.DisplayNativeAlert(title, content, LocalizationHelper.GetLocalizedString("OK"));
                });
        }

        /// <summary>
        /// Unlike ReportAndShowError, this always reports the exception and always shows an alert.
        /// The two option labels and resultCallback are handed to the platform dialog helper.
        /// </summary>
        protected void ReportAndShowErrorWithFeedback(Exception ex, string errorTitle, string errorMessage,
            string affirmativeOption, string destructiveOption, Action<bool> resultCallback)
        {
            GMLog.Log("{0}", ex);

            InsightsHelper.ReportException(ex);

            ContentPage page = ParentPage ?? new ContentPage();

            string title = errorTitle;
            string content = errorMessage ?? LocalizationHelper.GetLocalizedString("Error_TryAgain");

            Device.BeginInvokeOnMainThread(async () =>
            {
                await PlatformHelper.DisplayNativeAlertWithFeedback(title, content, affirmativeOption, 
                    destructiveOption, resultCallback);
            });
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Empty hooks that subclasses may override.
        /// </summary>
        public virtual void SetUp()
        {
        }

        public virtual void TearDown()
        {
        }

        #endregion

    }
}
