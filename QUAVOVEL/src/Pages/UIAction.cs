namespace QUAVOVEL.Pages
{
	/// <summary>
	/// A UI action sent with the "PerformUIAction" notification; the low byte of ActionID is the UIEffect.
	/// </summary>
	public class UIAction
	{
		public int ActionID { get; private set; }

		public UIAction(int actionID)
		{
			ActionID = actionID;
		}
	}
}
