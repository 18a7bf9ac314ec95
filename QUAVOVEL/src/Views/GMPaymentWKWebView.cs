/*
 * Payment web view subclass that adds nothing beyond its base constructor.
 */
using Xamarin.Forms;
using System.Net.Http;
using QUAVOVEL.Services;

namespace QUAVOVEL.Views
{
    public class GMPaymentWKWebView : GMPaymentWebView
    {
        public GMPaymentWKWebView() : base() { }


    }
}
