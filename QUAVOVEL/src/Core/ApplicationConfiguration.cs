namespace QUAVOVEL.Core
{
    using System;

    using QUAVOVEL.Models;

    /// <summary>
    /// Application configuration
    /// </summary>
    public class ApplicationConfiguration
    {
        /// <summary>
        /// Compile-time switch: code branching on it is fixed at build time, so changing it needs a
        /// rebuild.
        /// </summary>
        public const bool UseParseForPush = true; 
        public const bool UseGATracking = false;

        /// <summary>
        /// Build-wide codename constant; code comparing against it is fixed at compile time like
        /// the flags above.
        /// </summary>
        public const AppCodename AppCodename = Models.AppCodename.El_Paso;

        /// <summary>
        /// Insights application key
        /// </summary>
        public const string InsightsAppKey = "YOUR_INSIGHTS_APP_KEY";

        /// <summary>
        /// GTM container identifier.
        /// </summary>
        public const string GTContainerID = "YOUR_GTM_CONTAINER_ID";

        /// <summary>
        /// Google Analytics tracking identifier
        /// </summary>
        public const string GATrackingID = "YOUR_GA_TRACKING_ID";

        /// <summary>
        /// Google analytics tracking interval in seconds
        /// </summary>
        public const int GATrackingInterval = 30;

        public const string GMapsiOSKey = "YOUR_GOOGLE_MAPS_IOS_KEY";

        /// <summary>
        /// App ID parse.com
        /// </summary>
        public const string ParseAppID = "YOUR_PARSE_APP_ID";

        /// <summary>
        /// The parse key.
        /// </summary>
        public const string ParseKey = "YOUR_PARSE_KEY";

        /// <summary>
        /// Company identifier
        /// </summary>
        public const string CompanyID = "YOUR_COMPANY_ID";

        /// <summary>
        /// Scheme suffix.
        /// Need to add this parameter to iOS scheme in order to open our app when payment is complete
        /// </summary>
        public const string CompanyAppSchemeSuffix = "examplecab";

        /// <summary>
        /// Privacy policy URL
        /// </summary>
        public const string PrivacyURL = "https://app.example/legal";

        /// <summary>
        /// FAQ URL
        /// </summary>
        public const string FAQUrl = "https://app.example/faq";

        /// <summary>
        /// Register FAQ URL
        /// </summary>
        public const string RegisterFAQUrl = "https://app.example/faq#register";

        /// <summary>
        /// SMS code registration URL
        /// </summary>
        public const string SMSCodeUrl = "https://app.example/code";

        /// <summary>
        /// Facebook share URL
        /// </summary>
        public const string FacebookShareURL = "http://www.examplecab.example/";

        /// <summary>
        /// TimeSpan cannot be const, so this is static readonly; 12.5 seconds is 12500 milliseconds
        /// between tracking updates.
        /// </summary>
        public static readonly TimeSpan TrackingInterval = TimeSpan.FromSeconds(12.5);

        public const bool UseGlobalResources = true;

        /// <summary>
        /// Fallback locale code used alongside UseGlobalResources.
        /// </summary>
        public const string DefaultLocale = "en";

        /// <summary>
        /// Gets the value whether is company app deployment type.
        /// </summary>
        public static readonly bool IsCompanyApp = !string.IsNullOrEmpty(CompanyID);

        /// <summary>
        /// Compile-time flag; branches testing it are resolved at build, like the other const
        /// switches.
        /// </summary>
        public const bool IsFlexx = false;

        /// <summary>
        /// If true location data will be searched by native geo coder
        /// If false location data will be searched by Google Search (geocoder disabled)
        /// </summary>
        public const bool UseNativeGeoCoder = false;

        /// <summary>
        /// Instance field defaulting to false, so payments stay off on each new configuration until
        /// EnablePayments is called.
        /// </summary>
        public bool PaymentsEnabled;
        public void DisablePayments()
        {
            this.PaymentsEnabled = false;
        }
        public void EnablePayments()
        {
            this.PaymentsEnabled = true;
        }
    }
}
