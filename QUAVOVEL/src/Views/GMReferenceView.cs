/*
 * View subclass holding a tag and two level offsets, with no behavior.
 */
using Xamarin.Forms;

using QUAVOVEL.Resources;

namespace QUAVOVEL.Views
{
	public class GMReferenceView:View
	{
		public int Tag { get; set; } 
		public ushort ParentLevelOffset { get; set; }
		public ushort ChildLevelOffset { get; set; }


	}
}
