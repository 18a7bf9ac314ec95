/*
 * Label subclass that only adds plain badge offset, corner radius and color properties.
 */
using Xamarin.Forms;

namespace QUAVOVEL.Views
{
	public class GMBadgeLabel : Label
	{
		public Point Offset{ get; set; }
		public double CornerRadius{ get; set; }
		public Color Color{ get; set; }
	}
}
