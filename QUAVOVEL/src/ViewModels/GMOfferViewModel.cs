/*
 * Wraps a single GMTripOption for display in an offer list or detail view. It turns the offer's
 * cost, company and ordering data into bindable strings, formatted spans, colors and image
 * sources. The resource-backed styling values are static and shared by all instances, and the
 * constructor calls Cache on most of them before storing the offer and the waiting-time flag. Each
 * display property is recomputed from Offer on every read, so those two values are the only stored
 * state. The computed properties raise no change events themselves, so NotifyChangesManual pushes
 * a refresh for the favourite icon, company naming, subtitle and action image after the offer
 * changes.
 */
using System;
using QUAVOVEL.Models;
using QUAVOVEL.UI;
using Xamarin.Forms;
using System.Globalization;
using System.Text.RegularExpressions;

namespace QUAVOVEL.ViewModels
{
    public class GMOfferViewModel : GMBaseViewModel
    {
		/// <summary>
		/// Matches the word flexx, then whitespace, then a run of digits anywhere in a company
		/// name, ignoring case. CompanyShortName keeps the matched text and
		/// CompanySupplementaryName keeps the rest.
		/// </summary>
		static readonly Regex FlexxRouteRegex = new Regex (@"flexx\s[0-9]+", RegexOptions.IgnoreCase);

        /// <summary>
        /// Styling values are looked up by resource key and assigned where a Color, double or
        /// string is expected, so GMResourceValue must convert to those types. Being static, they
        /// are shared by every offer row.
        /// </summary>
        static readonly GMResourceValue<Color> LightTextColor = new GMResourceValue<Color>("LightForegroundColor");
        static readonly GMResourceValue<Color> TextColor = new GMResourceValue<Color>("TextColor");
        static readonly GMResourceValue<Color> DarkTextColor = new GMResourceValue<Color>("DarkForegroundColor");

        static readonly GMResourceValue<double> PriceLabelFontSize = new GMResourceValue<double>("SmallFontSize");
        static readonly GMResourceValue<double> PriceFontSize = new GMResourceValue<double>("LargeFontSize");

        static readonly GMResourceValue<double> PriceLabelCompactFontSize = new GMResourceValue<double>("MicroFontSize");
        static readonly GMResourceValue<double> PriceCompactFontSize = new GMResourceValue<double>("TinyFontSize");

        static readonly GMResourceValue<string> FavoriteOnSource = new GMResourceValue<string>("FavoriteOnSource");
        static readonly GMResourceValue<string> FavoriteOffSource = new GMResourceValue<string>("FavoriteOffSource");

        static readonly GMResourceValue<Color> FavoriteOnTint = new GMResourceValue<Color>("PrimaryAccentColor");
        static readonly GMResourceValue<Color> FavoriteOffTint = new GMResourceValue<Color>("InactiveTextColor");

        static readonly GMResourceValue<string> FontFamilyName = new GMResourceValue<string>("RegularFontName");

        static readonly GMResourceValue<Color> CompanyDescriptionColor = new GMResourceValue<Color>("AppAccentColor");
        static readonly GMResourceValue<Color> CompanyMessageColor = new GMResourceValue<Color>("DestructiveForegroundColor");

		/// <summary>
		/// Fixed grey, used for the subtitle only when a supplementary name exists.
		/// </summary>
		static readonly Color CompanyNameColor = Color.FromHex("#4E4E4E");

        static readonly GMResourceValue<string> OfferDetailsImageSource = new GMResourceValue<string>("OfferDetailsImageSource");
        static readonly GMResourceValue<string> CallCompanyImageSource = new GMResourceValue<string>("CallCompanyImageSource");

        /// <summary>
        /// Set once by the constructor. Most getters below dereference Offer and Offer.Company
        /// without checks, so both must be non-null. Only CompanyMessageLabel,
        /// CompanyMessageLabelColor and CompanyLogoSource guard against a null Offer.
        /// </summary>
        public GMTripOption Offer { get; private set; }

        /// <summary>
        /// Builds "&lt;type&gt; &lt;price&gt; &lt;CURRENCY&gt;" in full sizes. Without Offer.Cost
        /// only the placeholder is shown.
        /// </summary>
        public FormattedString FormattedPriceLabel
        {
            get
            {
                // A price is shown when a cost exists and either the price is positive or a
                // pre-discount price is set. For example, Price 0 with PriceBeforeDiscount 150
                // still shows the type label and 0, while Price 0 with PriceBeforeDiscount 0 falls
                // to the placeholder.
                var showPrice = this.Offer.Cost != null && ((this.Offer.Cost.Price > 0) || (this.Offer.Cost.PriceBeforeDiscount != 0));
                var formattedLabel = new FormattedString();

                if (showPrice)
                {
                    formattedLabel.Spans.Add(new Span() { Text = string.Format("{0} ", this.Offer.Cost.PriceTypeLabel), FontSize = PriceLabelFontSize, ForegroundColor = LightTextColor, FontFamily = FontFamilyName});
                }

                if (showPrice)
                {
                    formattedLabel.Spans.Add(new Span() { Text = string.Format("{0}", this.Offer.Cost.Price), FontSize = PriceFontSize, FontFamily = FontFamilyName });
                }
                else
                {
                    // When no price is shown, a placeholder of a comma followed by a dash takes
                    // the price's place, in the large price size.
                    formattedLabel.Spans.Add(new Span() { Text = string.Format("{0}{1}", ',', '–'), FontSize = PriceFontSize, FontFamily = FontFamilyName});
                }

                // The currency span depends only on a known currency, not on showPrice, so a cost
                // with zero prices can render the placeholder followed by the upper-cased
                // currency.
                if (this.Offer.Cost != null && this.Offer.Cost.Currency != Currency.Unknown)
                {
                    formattedLabel.Spans.Add(new Span() { Text = string.Format(" {0}", this.Offer.Cost.CurrencyLabel.ToUpper()), FontSize = PriceLabelFontSize, ForegroundColor = LightTextColor, FontFamily = FontFamilyName});
                }

                return formattedLabel;
            }
        }

        /// <summary>
        /// Same span layout and rules as FormattedPriceLabel, but with the micro and tiny font
        /// sizes for a compact row.
        /// </summary>
        public FormattedString FormattedCompactPriceLabel
        {
            get
            {
                var showPrice = this.Offer.Cost != null && ((this.Offer.Cost.Price > 0) || (this.Offer.Cost.PriceBeforeDiscount != 0));
                var formattedLabel = new FormattedString();

                if (showPrice)
                {
                    formattedLabel.Spans.Add(new Span() { Text = string.Format("{0} ", this.Offer.Cost.PriceTypeLabel), FontSize = PriceLabelCompactFontSize, ForegroundColor = LightTextColor, FontFamily = FontFamilyName});
                }

                if (showPrice)
                {
                    formattedLabel.Spans.Add(new Span() { Text = string.Format("{0}", this.Offer.Cost.Price), FontSize = PriceCompactFontSize, FontFamily = FontFamilyName});
                }
                else
                {
                    formattedLabel.Spans.Add(new Span() { Text = string.Format("{0}{1}", ',', '–'), FontSize = PriceCompactFontSize, FontFamily = FontFamilyName});
                }

                if (this.Offer.Cost != null && this.Offer.Cost.Currency != Currency.Unknown)
                {
                    formattedLabel.Spans.Add(new Span() { Text = string.Format(" {0}", this.Offer.Cost.CurrencyLabel.ToUpper()), FontSize = PriceLabelCompactFontSize, ForegroundColor = LightTextColor, FontFamily = FontFamilyName});
                }

                return formattedLabel;
            }
        }

        /// <summary>
        /// Null when the offer cannot be ordered directly. Otherwise a Flexx name remainder takes
        /// precedence over the company message or description.
        /// </summary>
        public string CompanyNameSubtitle
        {
			get
			{
				if (!this.CanOrderDirectly)
				{
					return null;
				}
				return this.CompanySupplementaryName ?? this.CompanyMessageLabel;
			}
        }

        /// <summary>
        /// Chooses the color from CompanySupplementaryName alone, without checking
        /// CanOrderDirectly, so it pairs with whichever text CompanyNameSubtitle falls back to.
        /// </summary>
        public Color CompanyNameSubtitleColor
        {
			get
			{
				if (this.CompanySupplementaryName == null)
				{
					return this.CompanyMessageLabelColor;
				}

				return CompanyNameColor;
			}
        }

        /// <summary>
        /// ShouldDisplayCompanyDescription picks between the company's description and the offer's
        /// company message. CompanyMessageLabelColor follows the same switch, so text and color
        /// stay matched. Returns an empty string when no offer is set.
        /// </summary>
        public string CompanyMessageLabel
        {
            get
            {
                if (this.Offer != null)
                {
                    return this.Offer.ShouldDisplayCompanyDescription ? this.Offer.Company.Description : this.Offer.CompanyMessage;
                }

                return string.Empty;
            }
        }

        public Color CompanyMessageLabelColor
        {
            get
            {
                if (this.Offer!= null)
                {
                    return this.Offer.ShouldDisplayCompanyDescription ? CompanyDescriptionColor : CompanyMessageColor;
                }

                return Color.Transparent;
            }
        }

        /// <summary>
        /// Both this label and ActionImageSource branch on Offer.CanOrderDirectly: a call prompt
        /// and call icon when false, an order prompt and details icon when true.
        /// </summary>
        public string ActionLabel
        {
            get
            {
                if (!this.Offer.CanOrderDirectly)
                {
                    return LocalizationHelper.GetLocalizedString("Label_CallUs");
                }
                else
                {
                    return LocalizationHelper.GetLocalizedString("Label_OrderDirectly");
                }
            }
        }

        public string OriginalPriceLabel
        {
            get
            {
                // Only built for a discounted offer that has a cost. The currency label is used as
                // is here, whereas the price spans upper-case it.
                if (this.Offer.Cost != null && this.Offer.IsDiscounted)
                {
                    return string.Format("{0} {1} {2}", 
                        LocalizationHelper.GetLocalizedString("Order_OriginalPrice"), 
                        this.Offer.Cost.PriceBeforeDiscount, 
                        this.Offer.Cost.CurrencyLabel);
                }

                return null;
            }
        }

        public string DiscountLabel
        {
            get
            {
                if (this.Offer.Cost != null)
                {
                    // A percentage discount wins over a campaign discount: DiscountPercentage 10
                    // gives "10%", otherwise CampaignDiscount 50 gives "50" with no unit. Returns
                    // null when neither is positive or no cost exists.
                    if (this.Offer.Cost.DiscountPercentage > 0)
                    {
                        return string.Format("{0}%", this.Offer.Cost.DiscountPercentage);
                    }
                    else if (this.Offer.Cost.CampaignDiscount > 0)
                    {
                        return string.Format("{0}", this.Offer.Cost.CampaignDiscount);
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// FavoriteImageSource and FavoriteButtonTint both follow Company.IsFavorite and are
        /// evaluated on each read.
        /// </summary>
        public ImageSource FavoriteImageSource
        {
            get
            {
                if (this.Offer.Company.IsFavorite)
                {
                    return ImageSource.FromFile(FavoriteOnSource);
                }
                else
                {
                    return ImageSource.FromFile(FavoriteOffSource);
                }
            }
        }

        public ImageSource ActionImageSource
        {
            get
            {
                if (Offer.CanOrderDirectly)
                {
                    return ImageSource.FromFile(OfferDetailsImageSource);
                }
                else
                {
                    return ImageSource.FromFile(CallCompanyImageSource);
                }
            }
        }

        public Color FavoriteButtonTint
        {
            get
            {
                if (this.Offer.Company.IsFavorite)
                {
                    return FavoriteOnTint;
                }

                return FavoriteOffTint;
            }
        }

        /// <summary>
        /// Set by the constructor. WaitingTimeLabel returns an empty string while this is false.
        /// </summary>
        public bool ShowWaitingTime
        {
            get;
            set;
        }

        public string WaitingTimeLabel
        {
            get
            {
                if (this.ShowWaitingTime)
                {
                    // A non-empty company waiting time is shown verbatim, without the minutes unit
                    // appended.
                    if (!string.IsNullOrEmpty(Offer.Company.WaitingTime))
                    {
                        return Offer.Company.WaitingTime;
                    }

                    // The custom format "%:" yields only the current culture's time separator, so
                    // the placeholder is dash, separator, dash, such as "–:–", followed by the
                    // localized minutes word.
                    var noWaitingTimeLabel = string.Format("{0}{1}{0}", '–', DateTime.Now.ToString("%:", CultureInfo.CurrentUICulture.DateTimeFormat));
                    return string.Format("{0} {1}", noWaitingTimeLabel, LocalizationHelper.GetLocalizedString("Format_Minutes"));
                }

                return string.Empty;
            }
        }

        public string NoRatingLabel
        {
            get
            {
                // Dash, culture decimal separator, dash: "-.-" under a culture using a period and
                // "-,-" under one using a comma.
                return string.Format("-{0}-", CultureInfo.CurrentUICulture.NumberFormat.NumberDecimalSeparator);
            }
        }

        public string CompanyShortName
        {
            get
            {
                // For a Flexx company named "Flexx 12 North" this returns "Flexx 12". A non-Flexx
                // company, or a Flexx name without the route pattern, keeps its full name.
                var name = this.Offer.Company.Name;

                if (this.Offer.Company.IsFlexx)
                {
                    var match = FlexxRouteRegex.Match(name);
                    if (match!= null && match.Success)
                    {
                        return match.Value;
                    }
                }

                return name;
            }
        }

        public string CompanySupplementaryName
        {
            get
            {
				if (this.Offer.Company.IsFlexx)
				{
					var name = this.Offer.Company.Name;
					var match = FlexxRouteRegex.Match(name);
					if (match != null && match.Success)
					{
						// Continuing that example, removing "Flexx 12" and trimming leaves
						// "NORTH". Replace removes every occurrence of the matched text, not just
						// the first.
						return name.Replace(match.Value, string.Empty).Trim().ToUpper();
					}
				}

				// Null for non-Flexx names or names without the pattern, which lets
				// CompanyNameSubtitle fall back to the company message.
				return null;
            }
        }

        public ImageSource CompanyLogoSource
        {
            get
            {
				// Returns null rather than an image when no logo URL exists. A non-empty but
				// malformed URL makes the Uri constructor throw.
				if (this.Offer != null && this.Offer.Company != null && !string.IsNullOrEmpty(this.Offer.Company.LogoURL))
                {
                    return ImageSource.FromUri(new Uri(this.Offer.Company.LogoURL));
                }

				return null;
            }
        }

        public bool CanOrderDirectly
        {
            get
            {
                return this.Offer.CanOrderDirectly;
            }
        }

        public GMOfferViewModel(GMTripOption offer, bool showWaitingTime)
        {
            // Cache is called on the shared resource values before any getter reads them, and
            // repeats for every new instance.
            LightTextColor.Cache();
            TextColor.Cache();
            PriceLabelFontSize.Cache();
            PriceFontSize.Cache();
            DarkTextColor.Cache();
            FavoriteOnSource.Cache();
            FavoriteOffSource.Cache();
            FavoriteOnTint.Cache();
            FavoriteOffTint.Cache();
            FontFamilyName.Cache();
            CompanyDescriptionColor.Cache();
            CompanyMessageColor.Cache();
            OfferDetailsImageSource.Cache();
            CallCompanyImageSource.Cache();

            this.Offer = offer;
            this.ShowWaitingTime = showWaitingTime;
        }

        public override void NotifyChangesManual()
        {
            // The base notification runs first, and then only the properties listed here are
            // refreshed. The price, discount and waiting-time labels are not re-announced by this
            // override.
            base.NotifyChangesManual();
            this.NotifyPropertyChanged("FavoriteImageSource");

			// The logo is re-announced only on Windows Phone.
			if (Device.OS == TargetPlatform.WinPhone)
            {
                this.NotifyPropertyChanged("CompanyLogoSource");
            }

			this.NotifyPropertyChanged("CompanyNameSubtitle");
			this.NotifyPropertyChanged("CompanyNameSubtitleColor");

            this.NotifyPropertyChanged("CompanyShortName");
            this.NotifyPropertyChanged("CompanySupplementaryName");

            this.NotifyPropertyChanged("ActionImageSource");
        }
    }
}
