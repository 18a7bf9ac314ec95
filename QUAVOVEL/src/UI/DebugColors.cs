/*
 * Fixed set of named colours, Debug0 through Debug6, that views can use to tint elements when
 * inspecting layout.
 */
using Xamarin.Forms;

namespace QUAVOVEL.UI
{
    public static class DebugColors
    {
        public static readonly Color Debug0 = Color.Maroon;
        public static readonly Color Debug1 = Color.Black;
        public static readonly Color Debug2 = Color.Blue;
        public static readonly Color Debug3 = Color.Red;
        public static readonly Color Debug4 = Color.Green;
        public static readonly Color Debug5 = Color.Violet;
        public static readonly Color Debug6 = Color.Yellow;
    }
}
