/*
 * Renders master-detail pages through the standard Android renderer. Each time the renderer is
 * attached to a window, it writes a text dump of the activity's decor view hierarchy to the log.
 * It does nothing when the context is not an Activity.
 */
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

using Android;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using QUAVOVEL;
using QUAVOVEL.Utils;
using QUAVOVEL.Droid;
using QUAVOVEL.Droid.Renderers;
using QUAVOVEL.Views;
 
using Android.Text;
using System.Text;
 

[assembly: ExportRenderer(typeof(MasterDetailPage), typeof(QUAVOVEL.Droid.Renderers.GMMasterDetailPageRenderer))]

namespace QUAVOVEL.Droid.Renderers
{
    public class GMMasterDetailPageRenderer : MasterDetailRenderer
    {
        #region implementation of custom GMMasterDetailPage renderer for Android platform

        public GMMasterDetailPageRenderer() : base()
        {
        }

        /// <summary>
        /// The dump runs after the base attach, so the hierarchy includes this renderer's views.
        /// </summary>
        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            MoveDrawerToTop();
        }

        private void MoveDrawerToTop()
        {
            var activity = this.Context as Android.App.Activity;
            if (activity == null)
            {
                return;
            }

            // Logs nothing when the decor view is not a ViewGroup.
            var view = activity.Window.DecorView as ViewGroup;
            if (view != null)
            {
                var sb = new StringBuilder();
                GetSubviews(view, 0, ref sb);
                GMLog.Log("decor view dump:\n{0}", sb);
            }
        }

        /// <summary>
        /// Walks the tree depth-first and writes one line per view. The root group starts with "=",
        /// a group at level n starts with n "&gt;" characters and a space, and a leaf at level n
        /// starts with n+1 "&gt;" characters and no space; a leaf directly under the root gets
        /// "&gt;&gt;".
        /// </summary>
        private void GetSubviews(Android.Views.View v, int level, ref StringBuilder sb)
        {
            if (v is ViewGroup)
            {
                if (level > 0)
                {
                    sb.Append('>', level);
                }
                else
                {
                    sb.Append("=");
                }
                sb.AppendFormat(" {0}", v);
                sb.AppendLine();

                var vgv = v as ViewGroup;
                var count = vgv.ChildCount;
                for (int index = 0; index < count; index++)
                {
                    var child = vgv.GetChildAt(index);
                    GetSubviews(child, level + 1, ref sb);
                }
            }
            else
            {
                sb.Append('>', level + 1);
                sb.AppendFormat("{0}", v);
                sb.AppendLine();
            }
        }

        #endregion
    }

}
