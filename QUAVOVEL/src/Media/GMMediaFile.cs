/*
 * Carries a media file's location as a single settable path string.
 */
using QUAVOVEL.Models;
using QUAVOVEL.Core;
using Xamarin.Forms;

namespace QUAVOVEL.Media
{
    public class GMMediaFile
    {
        public string Path { get; set; }
    }
}
