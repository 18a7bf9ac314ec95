/*
 * Presents an order's reference on a summary screen, either for an order passed in or, with the
 * parameterless constructor, for whatever the base view model supplies. The Order override prefers
 * the stored order, and the reference label and reference info string are rebuilt from it on each
 * read. IsSaving is a notifying flag for bound views and raises its event only when the value
 * actually changes.
 */
using System;
using QUAVOVEL.Models;
using QUAVOVEL.Services;
using Flurl.Http;
using QUAVOVEL.UI;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Xamarin.Forms;
using QUAVOVEL.Resources;

namespace QUAVOVEL.ViewModels
{
    public class GMOrderSummaryViewModel : GMOrderViewModel
    {
        private GMOrder order;
        private bool isSaving;

        public override GMOrder Order
        {
            get
            {
                // Falls back to the base order only when no order was passed in.
                return this.order ?? base.Order;
            }
        }

        public bool IsSaving
        {
            get
            {
                return this.isSaving;
            }
            set
            {
                if (this.isSaving != value)
                {
                    this.isSaving = value;
                    NotifyPropertyChanged("IsSaving");
                }
            }
        }

		public string ReferenceInfoString
		{
			get
			{
                // Reads ReferenceID, while OrderReferenceLabel reads ReferenceIdentifier. An empty
                // value yields the pending text; otherwise it yields the upper-cased reference
                // heading.
                return string.IsNullOrEmpty(this.Order.ReferenceID) ? LocalizationHelper.GetLocalizedString("Order_YourReference_Pending") : LocalizationHelper.GetLocalizedString("Order_YourReference").ToUpper();
			}
		}

        public FormattedString OrderReferenceLabel
        {
            get
            {
                var formattedLabel = new FormattedString();
                var fontName = QUAVOVEL.Resources.ResourceHelper.GetStaticResource<string>("RegularFontName");

                // Without a reference, one tiny span shows the waiting text. With one, a tiny
                // caption is followed by the identifier in a larger bold span.
                if (string.IsNullOrEmpty(this.Order.ReferenceIdentifier))
                {
                    formattedLabel.Spans.Add(new Span() { Text = LocalizationHelper.GetLocalizedString("Label_OrderReferenceWaiting"), FontSize = QUAVOVEL.Resources.ResourceHelper.GetStaticResource<double>("TinyFontSize"), ForegroundColor = QUAVOVEL.Resources.ResourceHelper.GetStaticResource<Color>("TextColor"), FontFamily = fontName});
                }
                else
                {
                    formattedLabel.Spans.Add(new Span() { Text = string.Format("{0}: ", LocalizationHelper.GetLocalizedString("Label_OrderReference")), FontSize = QUAVOVEL.Resources.ResourceHelper.GetStaticResource<double>("TinyFontSize"), ForegroundColor = QUAVOVEL.Resources.ResourceHelper.GetStaticResource<Color>("TextColor"), FontFamily = fontName});
					formattedLabel.Spans.Add(new Span() { Text = this.Order.ReferenceIdentifier, FontSize = QUAVOVEL.Resources.ResourceHelper.GetStaticResource<double>("SmallFontSize"), ForegroundColor = QUAVOVEL.Resources.ResourceHelper.GetStaticResource<Color>("TextColor"), FontAttributes = FontAttributes.Bold, FontFamily = fontName});
                }

                return formattedLabel;
            }
        }

        /// <summary>
        /// existingOrder must be non-null, since its NotifyChangesManual is called directly. The
        /// order is stored before the notifications so that listeners read it through the Order
        /// override.
        /// </summary>
        public GMOrderSummaryViewModel(GMOrder existingOrder):base(null)  
        {
            this.order = existingOrder;
			this.NotifyPropertyChanged("Order");
			this.order.NotifyChangesManual();
            this.NotifyChangesManual();
        }

		public GMOrderSummaryViewModel():base(null)
		{
			// Leaving the field null makes the Order getter return base.Order.
			this.order = null;
		}
    }
}
