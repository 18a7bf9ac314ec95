using Xamarin.Forms;

namespace QUAVOVEL.Views
{
    /// <summary>
    /// Uses ImageCell with no changes of its own.
    /// </summary>
    public class GMPaymentCardCell : ImageCell
    {
        public GMPaymentCardCell()
        {
        }
    }
}
