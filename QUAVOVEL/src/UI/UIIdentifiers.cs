/*
 * Shared UI markers: numeric tags and string identifiers. The transformation-scale entries appear
 * both as tags and as identifiers, so they can be matched by number or by name.
 */
namespace QUAVOVEL.UI
{
	public enum Tags
	{
		/// <summary>
		/// Tag values are spaced apart rather than consecutive; zero stands for no tag.
		/// </summary>
		None = 0,
		Vibrancy = 66,
		PreserveTransformationScale = 100,    
		AnimateTransformationScale = 1000
	}

	public static class Identifiers
	{
		public const string BorderlessEntryID = "BorderlessEntry";
		public const string HorizontallyCenteredEntryID = "HorizontallyCenteredEntry";
		public const string SystemAddItemID = "SystemAddItem";
		public const string SetDefaultDisabledColorID = "SetDefaultDisabledColor";
		public const string CellWithCheckMarkID = "CellWithCheckMark";
		public const string CellWithDetailsID = "CellWithDetails";
		public const string PreserveTransformationScaleID =    "PreserveTransformationScale";
		public const string AnimateTransformationScaleID =     "AnimateTransformationScale";
		public const string RoundedCornersID =                 "RoundedCorners";
		public const string RoundedCornersTopOnlyID =          "RoundedCornersTopOnly";
		public const string SelectableCellID =                 "SelectableCell";
	}
}
