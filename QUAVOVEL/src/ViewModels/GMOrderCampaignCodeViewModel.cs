/*
 * Lets the user enter a campaign code, checks it with GMDiscountsService in the background and
 * stores it on the order if the service accepts it. State lives in four fields whose setters raise
 * change events for themselves and, for the three flags, for the two derived status labels too, so
 * any change to verifying, visibility or validity refreshes the status text and smiley.
 * VerifyCodeCommand runs VerifyCode, which toggles those flags on the main thread around a call to
 * ValidateDiscountCode. A null result from that call hides the status instead of marking the code
 * invalid.
 */
using System;
using System.Threading.Tasks;
using QUAVOVEL.Models;
using QUAVOVEL.Services;
using QUAVOVEL.UI;
using Xamarin.Forms;

namespace QUAVOVEL.ViewModels
{
    public class GMOrderCampaignCodeViewModel : GMOrderViewModel
    {
        private bool isVerifyingCode;
        private bool isCodeStatusVisible;
        private string enteredCode;
        /// <summary>
        /// Null means no verdict yet. True and false come only from a service answer or from
        /// VerifyCode rejecting a null code.
        /// </summary>
        private bool? isCodeValid;

        private Command verifyCodeCommand;

        public bool IsVerifyingCode
        {
            get
            {
                return isVerifyingCode;
            }
            set
            {
                if (isVerifyingCode != value)
                {
                    isVerifyingCode = value;
                    NotifyPropertyChanged("IsVerifyingCode");
                    NotifyPropertyChanged("VerificationStatusLabel");
                    NotifyPropertyChanged("VerificationSmileyLabel");
                }
            }
        }

        public bool IsCodeStatusVisible
        {
            get
            {
                return isCodeStatusVisible;
            }
            set
            {
                if (isCodeStatusVisible != value)
                {
                    isCodeStatusVisible = value;
                    NotifyPropertyChanged("IsCodeStatusVisible");
                    NotifyPropertyChanged("VerificationStatusLabel");
                    NotifyPropertyChanged("VerificationSmileyLabel");
                }
            }
        }

        public string EnteredCode
        {
            get
            {
                return enteredCode;
            }
            set
            {
                if (enteredCode != value)
                {
                    enteredCode = value;
                    NotifyPropertyChanged("EnteredCode");
                }
            }
        }

        public bool? IsCodeValid
        {
            get
            {
                return isCodeValid;
            }
            set
            {
                if (isCodeValid != value)
                {
                    isCodeValid = value;
                    NotifyPropertyChanged("IsCodeValid");
                    NotifyPropertyChanged("VerificationStatusLabel");
                    NotifyPropertyChanged("VerificationSmileyLabel");
                }
            }
        }

        /// <summary>
        /// The verifying state takes precedence over a verdict, and with neither the label is
        /// empty. VerificationSmileyLabel follows the same order, showing "..." while verifying.
        /// </summary>
        public string VerificationStatusLabel
        {
            get
            {
                if (this.IsVerifyingCode)
                {
                    return LocalizationHelper.GetLocalizedString("Label_VerifyingCode");
                }

                if (this.IsCodeValid.HasValue)
                {
                    return this.IsCodeValid.Value ? LocalizationHelper.GetLocalizedString("Label_CodeValid") : LocalizationHelper.GetLocalizedString("Label_CodeInvalid");
                }

                return string.Empty;
            }
        }

        public string VerificationSmileyLabel
        {
            get
            {
                if (this.IsVerifyingCode)
                {
                    return "...";
                }

                if (this.IsCodeValid.HasValue)
                {
                    return this.IsCodeValid.Value ? LocalizationHelper.GetLocalizedString("Label_Smiley") : LocalizationHelper.GetLocalizedString("Label_SmileySad");
                }

                return string.Empty;
            }
        }

        public Command VerifyCodeCommand
        {
            get
            {
                // Created on first read and reused afterwards, so bindings see the same command
                // instance.
                return this.verifyCodeCommand ?? (this.verifyCodeCommand = new Command(this.VerifyCode));
            }
        }

        void VerifyCode()
        {
            var code = this.EnteredCode;
            // A null code is rejected at once without calling the service. An empty or whitespace
            // code goes on to ValidateDiscountCode, which returns null for it, so the status ends
            // up hidden rather than shown as invalid.
            if (code == null)
            {
                this.IsCodeStatusVisible = true;
                this.IsCodeValid = false;
                return;
            }

            //create a copy to account for background verification delays
            //leading to possibility that the user might change the contents of EnteredCode
            code = string.Format("{0}", this.EnteredCode);
            // Flag changes are marshalled to the main thread because they raise property-changed
            // events for bound views, while the service call itself runs on the thread pool.
            Task.Run(async () =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    this.IsCodeStatusVisible = true;
                    this.IsVerifyingCode = true;
                });

                var result = await this.ValidateDiscountCode(code);

                Device.BeginInvokeOnMainThread(() =>
                {
                    this.IsVerifyingCode = false;

                    // Only an accepted code is written to Order.CampaignCode. A rejected code
                    // leaves any earlier campaign code on the order unchanged.
                    if (result.HasValue)
                    {
                        // set this value if we ever get a response from the service
                        this.IsCodeValid = result.Value;
                        if (this.IsCodeValid.Value)
                        {
                            this.Order.CampaignCode = code;
                        }
                    }
                    else
                    {
                        this.IsCodeStatusVisible = false;
                    }
                });
            });
        }

        /// <summary>
        /// Returns true when CheckCode completes and false when it throws with a last status of
        /// 404. Returns null for blank input, for other failures, or when IsVerifyingCode is no
        /// longer set once the call finishes.
        /// </summary>
        async Task<bool?> ValidateDiscountCode(string code)
        {
            if (string.IsNullOrWhiteSpace(code))
            {
                return null;
            }

            bool? result = null;
            var service = new GMDiscountsService();
            try
            {
                await service.CheckCode(code);
                result = true;
            }
            catch (Exception ex)
            {
                string customErrorMessage = null;
                bool allowCancel = true;
                if ((int)service.LastStatusCode == 404)
                {
                    allowCancel = false;
                    customErrorMessage = LocalizationHelper.GetLocalizedString("Error_InvalidCode");
                    result = false;
                }
                else if (this.IsVerifyingCode)
                {
                    // Other failures are reported only while verification is still in progress,
                    // with a null custom message and cancel allowed. The result stays null, so the
                    // caller hides the status.
                    this.ReportAndShowError(ex, LocalizationHelper.GetLocalizedString("Error"), customErrorMessage, allowCancel);
                }
            }

            return this.IsVerifyingCode ? result : null;
        }
    }
}
