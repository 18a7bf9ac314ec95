/*
 * Declares one method that implementers use to receive a font file name and Xamarin.Forms font
 * attributes.
 */
using Xamarin.Forms;

namespace QUAVOVEL.Droid.Renderers
{
    public interface ISupportsCustomFont
    {
        void SetCustomFont(string fileName, FontAttributes fallbackAttributes);
    }
}
