/*
 * Holds the phone-registration state shared by registration screens: phone number and country,
 * entered SMS code, PIN, and the hash returned by the SMS request. BeginGetSMSCode fetches a code
 * from the auth service and stores the returned hash. BeginVerifySMSCode sends that hash with the
 * number and the entered code, so it must follow a successful code request. Both run the service
 * call on a worker task, deliver the callback on the main thread, and use IsLoading to turn away
 * overlapping requests. Service failures are logged, reported and mapped to AuthResponse values
 * instead of being thrown.
 */
using QUAVOVEL.Models;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Xamarin.Forms;
using QUAVOVEL.Utils;
using QUAVOVEL.Services;

namespace QUAVOVEL.ViewModels
{
    public class GMRegistrationBaseViewModel : GMBaseViewModel
    {
        public GMRegistrationBaseViewModel()
            : base()
        {
            this.PhoneNumber = string.Empty;
            // Assigned through the setter, so SetValidFormats runs on the empty country as well.
            this.PhoneCountry = GMCountry.Empty;
        }

        // view model data
        public string EnteredSMSCode { get; set; }
        public string PIN { get; set; }

        private string phoneNumber;
        public string PhoneNumber
        {
            get
            {
                return this.phoneNumber;
            }
            set
            {
                if (this.phoneNumber != value)
                {
                    this.phoneNumber = value;
                    NotifyPropertyChanged("PhoneNumber");
                }
            }
        }

        private GMCountry phoneCountry;
        public GMCountry PhoneCountry
        {
            get
            {
                return this.phoneCountry;
            }
            set
            {
                if (this.phoneCountry != value)
                {
                    this.phoneCountry = value;
                    // Runs on every change. Assigning null throws here.
                    this.phoneCountry.SetValidFormats();
                    NotifyPropertyChanged("PhoneCountry");
                }
            }
        }

        /// <summary>
        /// With phone code "44" and number "123456", this gives "+44123456", and the label gives
        /// "+44 123456".
        /// </summary>
        public string FullPhoneNumber
        {
            get
            {
                return string.Format("+{0}{1}", this.CountryPrefix, this.PhoneNumber);
            }
        }

        public string FullPhoneNumberLabel
        {
            get
            {
                return string.Format("+{0} {1}", this.CountryPrefix, this.PhoneNumber);
            }
        }

        /// <summary>
        /// Throws if PhoneCountry is null.
        /// </summary>
        public string CountryPrefix
        {
            get
            {
                return this.PhoneCountry.PhoneCode;
            }
        }

        public string CountryISOCode
        {
            get
            {
                return this.PhoneCountry.ISOCode;
            }
        }

        // control data
        protected string Hash;
        protected bool IsCountryDetected;

        public void DetectCountry(Action callback)
        {
            if (this.IsCountryDetected)
            {
                if (callback != null)
                {
                    callback();
                }
                
                return;
            }

            // The detected country goes through the PhoneCountry setter, so formats are set and
            // listeners notified before the callback runs.
            GMCountry.AutoDetectCountry((result) =>
            {
                this.IsCountryDetected = true;
                this.PhoneCountry = result;

                if (callback != null)
                {
                    callback();
                }
            });
        }

        private void beginInvokeSetIsLoadingCallback()
        {
            this.IsLoading = false;
        }

        public void BeginGetSMSCode(Action<SMSCodeResult> callback,
            bool force, bool allowExistingPhone)
        {
            // A busy view model returns without ever invoking the callback.
            if (this.IsLoading)
            {
                return;
            }

            if (!force && this.Hash != null)
            {
                if (callback != null)
                {
                    callback(SMSCodeResult.OKResult);
                }

                return;
            }

            this.IsLoading = true;
            Task.Run(async () =>
            {
                SMSCodeResult response = await this.FetchSMSCode(this.PhoneNumber,
                    this.CountryISOCode, allowExistingPhone);

                Device.BeginInvokeOnMainThread(() =>
                {
                    if (response != null)
                    {
                        // The new hash replaces any earlier one. It is what BeginVerifySMSCode
                        // sends later.
                        this.Hash = response.Hash;
                        if (callback != null)
                        {
                            callback(response);
                        }
                    }
                    else
                    {
                        if (callback != null)
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                callback(SMSCodeResult.OtherErrorResult);
                            });
                        }
                    }
                    
                    // Posted again, so IsLoading clears only after the callback queued above has
                    // run.
                    Device.BeginInvokeOnMainThread(this.beginInvokeSetIsLoadingCallback);
                });
            });
        }

        public void BeginVerifySMSCode(Action<AuthResponse> callback)
        {
            if (this.IsLoading)
            {
                return;
            }

            this.IsLoading = true;
            Task.Run(async () =>
            {
                // Reads the current property values when the task runs, not when the request was
                // made.
                AuthResponse response = await this.VerifySMSCode(this.PhoneNumber,
                    this.CountryISOCode, this.EnteredSMSCode, this.Hash);

                Device.BeginInvokeOnMainThread(() =>
                {
                    if (callback != null)
                    {
                        callback(response);
                    }

                    Device.BeginInvokeOnMainThread(this.beginInvokeSetIsLoadingCallback);
                });
            });
        }

        /// <summary>
        /// Hash and PhoneCountry are kept, so a later non-forced code request still reuses the old
        /// hash.
        /// </summary>
        public void ClearUserInputData()
        {
            this.PIN = "";
            this.EnteredSMSCode = "";
            this.PhoneNumber = "";
        }

        /// <summary>
        /// Copies number, country ISO code and PIN onto the given user. The user must not be null.
        /// </summary>
        protected void UpdateUserData(GMUser user)
        {
            user.Phone = this.PhoneNumber;
            user.PhoneCountryISOCode = this.CountryISOCode;
            user.PIN = this.PIN;
        }
        
        // webservice
        protected async Task<SMSCodeResult> FetchSMSCode(string phoneNumber, string countryCode, bool allowExistingPhone)
        {
            SMSCodeResult serviceResponse = null;
            AuthResponse response = AuthResponse.OK;
            GMAuthService service = new GMAuthService();

            try
            {
                serviceResponse = await service.GetSMSCode(phoneNumber, countryCode, allowExistingPhone);
            }
            catch (Exception ex)
            {
                response = AuthResponse.ServerError;
                if (service.UserAlreadyExists())
                {
                    response = AuthResponse.UserAlreadyExists;
                }

                // log
                ErrorHelper.LogError("sms fetch error", "Unable to fetch SMS code for number {0}: {1}", phoneNumber, ex);

                Utilities.AddDiagnosticData(ex, string.Format("phone number = {0}", phoneNumber));
                Utilities.AddDiagnosticData(ex, string.Format("country code = {0}", countryCode));
                InsightsHelper.ReportException(ex, false);
            }

            if (serviceResponse != null)
            {
                serviceResponse.AuthResponse = response;
            }
            else
            {
                serviceResponse = new SMSCodeResult(null, response, AccountType.Unknown);
            }
            
            return serviceResponse;
        }

        /// <summary>
        /// Returns OK when verification succeeds. An Unauthorized status maps to InvalidCode and
        /// any other failure to ServerError. Errors are not rethrown.
        /// </summary>
        protected async Task<AuthResponse> VerifySMSCode(string phoneNumber, string countryCode, string smsCode, string hash)
        {
            AuthResponse response = AuthResponse.OK;
            GMAuthService service = new GMAuthService();

            try
            {
                await service.VerifyPhone(phoneNumber, countryCode, smsCode, hash);
            }
            catch (Exception ex)
            {
                response = AuthResponse.ServerError;
                if (service.LastStatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    response = AuthResponse.InvalidCode;
                }

                // log
                ErrorHelper.LogError(string.Format("unable to verify phone"), "{0}", ex);

                Utilities.AddDiagnosticData(ex, string.Format("phone number = {0}", phoneNumber));
                Utilities.AddDiagnosticData(ex, string.Format("country code = {0}", countryCode));
                InsightsHelper.ReportException(ex, true);
            }

            return response;
        }

        /// <summary>
        /// PIN is an auto-property and FullPhoneNumberLabel is derived, so neither raises change
        /// notifications on its own. They are raised here together with PhoneNumber.
        /// </summary>
        public override void NotifyChangesManual()
        {
            base.NotifyChangesManual();
            this.NotifyPropertyChanged("PIN");
            this.NotifyPropertyChanged("PhoneNumber");
            this.NotifyPropertyChanged("FullPhoneNumberLabel");
        }
    }
}
