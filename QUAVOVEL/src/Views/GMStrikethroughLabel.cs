using Xamarin.Forms;

namespace QUAVOVEL.Views
{
	/// <summary>
	/// Label drawn struck through by the platform renderer.
	/// </summary>
	public class GMStrikethroughLabel : Label
	{
	}
}
