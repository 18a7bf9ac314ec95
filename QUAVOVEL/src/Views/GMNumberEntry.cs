/*
 * Entry subclass whose empty constructor adds no behavior of its own.
 */
using Xamarin.Forms;

namespace QUAVOVEL.Views
{
    public class GMNumberEntry : Entry
    {
        public GMNumberEntry() : base()
        {

        }
    }
}
