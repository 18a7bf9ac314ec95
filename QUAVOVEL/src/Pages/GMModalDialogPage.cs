/*
 * A transparent modal page that declares a slide transition for presenting and dismissing, both
 * overridable. Dismissal pops the modal at most once per page.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace QUAVOVEL.Pages
{
	public class GMModalDialogPage : GMResultPage
	{
		public enum GMModalTransitionType
		{
			Slide,
			SlideHorizontal,
			Fade,
			ScaleAndBounce,
		}

		public virtual GMModalTransitionType PresentTransitionType
		{ get { return GMModalTransitionType.Slide; } }

		public virtual GMModalTransitionType DismissTransitionType
		{ get { return GMModalTransitionType.Slide; } }

		/// <summary>
		/// Set to true by the constructor; subclasses may turn it off.
		/// </summary>
		protected bool CanDismissWithBackButton;

		public GMModalDialogPage()
			: base()
		{
			this.BackgroundColor = Color.Transparent;
			this.CanDismissWithBackButton = true;
			this.IsDismissed = false;
		}

        /// <summary>
        /// Dismisses the dialog
        /// </summary>
        protected async Task<bool> DismissDialogAsync()
        {
			// The flag is set before the await, so a second call made while the pop is still
			// running returns false instead of popping another modal.
			if (this.IsDismissed) {
				return false;
			}
			this.IsDismissed = true;

			await this.Navigation.PopModalAsync ();
			return true;
        }
    }
}
