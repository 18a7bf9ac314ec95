/*
 * Renders the app's search bar as an Android text field without a background and with a sized
 * clear button drawn as its right compound drawable. The first element set wires up handlers for
 * text changes, focus and house-number placeholder editing, and the renderer applies the custom
 * font at setup and when font properties change. Typed text goes to the element as search text,
 * except while the text ends with the house-number placeholder. A street name is shown with the
 * placeholder appended and selected, so that typing replaces it.
 */
using System;
using System.Text;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

using Android;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;

using QUAVOVEL;
using QUAVOVEL.Droid;
using QUAVOVEL.Droid.Renderers;
using QUAVOVEL.Resources;
using QUAVOVEL.UI;
using QUAVOVEL.Utils;
using QUAVOVEL.Views;

[assembly: ExportRenderer(typeof(QUAVOVEL.Views.GMSearchBar), typeof(QUAVOVEL.Droid.Renderers.GMSearchBarRenderer))]

namespace QUAVOVEL.Droid.Renderers
{
    // Custom search bar renderer with different clear button position and fixed placeholder color
    public class GMSearchBarRenderer : EntryRenderer, ISupportsCustomFont
    {
        /// <summary>
        /// The Forms element and native field are stored once, when the first element is set, and
        /// every handler below uses them.
        /// </summary>
        private GMSearchBar formsElement;

        private EntryEditText nativeElement;

        private Drawable clearButtonDrawable;

        // Android customization and event handlers
        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
             
            base.OnElementChanged(e);

            if (Element == null)
            {
                return;
            }

            // Wiring runs only for the first element, so the handlers are not attached twice.
            if (e.OldElement == null)
            {
                formsElement = e.NewElement as GMSearchBar;
                nativeElement = Control;
                nativeElement.Background = null;

                // Colors, text and hint/placeholder
                nativeElement.SetTextColor(formsElement.TextColor.ToAndroid());
                nativeElement.SetHintTextColor(formsElement.PlaceholderColor.ToAndroid());
                nativeElement.Text = formsElement.Text;
                nativeElement.Hint = formsElement.Placeholder;

                // custom clear button as part of the compound drawable of the native element, which is rendered after the native text box
                if (clearButtonDrawable == null)
                {
                    // Loaded once and reused; its bounds define the tap area checked in
                    // OnInterceptTouchEvent.
                    clearButtonDrawable = Resources.GetDrawable(QUAVOVEL.Droid.Resource.Drawable.close);
                }

                // Width and height both come from the ClearButtonSize resource, truncated to whole
                // pixels.
                var clearButtonSize = (int)ResourceHelper.GetStaticResource<double>("ClearButtonSize");
                var iw = clearButtonSize;
                var ih = clearButtonSize;
                clearButtonDrawable.SetBounds(0, 0, iw, ih);
                nativeElement.SetCompoundDrawables(GetCompoundDrawableAtIndex(0), GetCompoundDrawableAtIndex(1), clearButtonDrawable, GetCompoundDrawableAtIndex(3));

                // On a focus request, the cursor moves to the end of the text unless the field is
                // selected.
                formsElement.FocusRequested += (object sender, EventArgs args) =>
                {
                    if (!nativeElement.Selected)
                    {
                        var len = nativeElement.Text.Length;
                        nativeElement.SetSelection(len);
                    }
                };

                // event handlers
                nativeElement.AfterTextChanged += (object sender, Android.Text.AfterTextChangedEventArgs args) =>
                {
                    // Text ending in the house-number placeholder is not reported, so inserting
                    // the placeholder does not start a search.
                    var housenumberPlaceholder = LocalizationHelper.GetLocalizedString("Placeholder_HouseNumber");

                    if (!nativeElement.Text.EndsWith(housenumberPlaceholder))
                    {
                        formsElement.OnSearchTextChanged(nativeElement.Text);
                    }
                };

                // placeholder and search handling
                formsElement.SetStreetNameWithPlaceholder = (streetName) =>
                {
                    // Waits 300 ms, posted through an Android Handler, before inserting the street
                    // name and placeholder.
                    var dl = TimeSpan.FromMilliseconds(300);
                    var handler = new Handler();
                    handler.PostDelayed(() =>
                    {
                        AddStreetNumberPlaceholder(streetName);
                    }, Convert.ToInt64(dl.TotalMilliseconds));
                };

                // Removes the placeholder only when the field has focus and the current selection
                // is exactly the placeholder. The new text then passes through AfterTextChanged
                // like any edit.
                formsElement.RemoveHouseNumberPlaceholder = () =>
                {
                    if (nativeElement.IsFocused)
                    {
                        if (nativeElement.SelectionStart != nativeElement.SelectionEnd)
                        {
                            var s = nativeElement.Text.Substring(nativeElement.SelectionStart, nativeElement.SelectionEnd - nativeElement.SelectionStart);
                            var housenumberPlaceholder = LocalizationHelper.GetLocalizedString("Placeholder_HouseNumber");
                            
                            if (s.Equals(housenumberPlaceholder))
                            {
                                var sb = new StringBuilder(nativeElement.Text);
                                // The replacement is limited to the range that starts at the
                                // selection, so matching text elsewhere stays.
                                sb.Replace(housenumberPlaceholder, string.Empty, nativeElement.SelectionStart, housenumberPlaceholder.Length);
                                nativeElement.Text = sb.ToString();
                            }
                        }
                    }
                };

                // The end of the selection is index + length.
                formsElement.SelectText = (index, length) =>
                {
                    nativeElement.SetSelection(index, index + length);
                };
            }

            SetCustomFont(Element.FontFamily, Element.FontAttributes);

        }

        /// <summary>
        /// Writes "street placeholder", focuses the field and selects the placeholder. For "Main
        /// St" and a 3-character placeholder, the text has 11 characters and characters 8 to 11 are
        /// selected.
        /// </summary>
        private void AddStreetNumberPlaceholder(string streetName)
        {
            var housenumberPlaceholder = LocalizationHelper.GetLocalizedString("Placeholder_HouseNumber");
            var combinedText = string.Format("{0} {1}", streetName, housenumberPlaceholder);
            nativeElement.Text = combinedText;
            nativeElement.RequestFocus();
            var index = combinedText.Length - housenumberPlaceholder.Length;
            formsElement.SelectText(index, housenumberPlaceholder.Length);
        }

        /// <summary>
        /// On finger-up, a touch right of width - right padding - button width empties the text;
        /// the event then continues to the base method.
        /// </summary>
        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            if (ev.Action == MotionEventActions.Up)
            {
                var drawable = GetCompoundDrawableAtIndex(2);
                // With a 300 pixel field, 10 pixels of padding and a 24 pixel button, any x above
                // 266 clears.
                if (drawable != null && ev.GetX() > nativeElement.Width - nativeElement.PaddingRight - clearButtonDrawable.Bounds.Width())
                {
                    nativeElement.Text = string.Empty;
                }
            }
            return base.OnInterceptTouchEvent(ev);
        }

        private Drawable GetCompoundDrawableAtIndex(int index)
        {
            var drawables = nativeElement.GetCompoundDrawables();
            if (drawables != null && drawables.Length > index)
            {
                return drawables[index];
            }
            return null;
        }

        /// <summary>
        /// Turns the bold and italic flags into a typeface style. A font file name is required:
        /// with no name, the typeface stays unchanged.
        /// </summary>
        public void SetCustomFont(string fileName, FontAttributes fallbackAttributes)
        {
            if (Control == null)
            {
                return;
            }

            var styleParam = TypefaceStyle.Normal;
            var boldParam = fallbackAttributes.HasFlag(FontAttributes.Bold);
            var italicParam = fallbackAttributes.HasFlag(FontAttributes.Italic);
            if (boldParam && italicParam)
            {
                styleParam = TypefaceStyle.BoldItalic;
            }
            else if (boldParam)
            {
                styleParam = TypefaceStyle.Bold;
            }
            else if (italicParam)
            {
                styleParam = TypefaceStyle.Italic;
            }

            var typeFace = Typeface.DefaultFromStyle(styleParam);
            // When loading the asset fails, the error is logged and the default typeface with the
            // computed style is applied.
            if (!string.IsNullOrEmpty(fileName))
            {
                try
                {
                    typeFace = Typeface.CreateFromAsset(Xamarin.Forms.Forms.Context.Assets, fileName);
                }
                catch (Exception ex)
                {
                    ErrorHelper.LogError(string.Format("Unable to set custom font {0}", fileName), "{0}: {1}", fileName, ex);
                }
            }
            else
            {
                return;
            }

            Control.Typeface = typeFace;
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // Only font family and font attribute changes reapply the font.
            if (e.PropertyName == SearchBar.FontFamilyProperty.PropertyName ||
                e.PropertyName == SearchBar.FontAttributesProperty.PropertyName)
            {

                SetCustomFont(Element.FontFamily, Element.FontAttributes);
            }
        }
    }
}
