namespace QUAVOVEL.Droid {

	/// <summary>
	/// Resource names the code uses that the generated designer files do not list; each names the
	/// existing resource that serves it.
	/// </summary>
	public partial class Resource {

		public partial class Drawable {
			public const int close = CloseIcon;
			public const int listActivatedHolo = cell_background;
			public const int map_pick_location = map_pin;
			public const int marker_car = in_car;
			public const int marker_destination = DestinationIcon;
			public const int notificationsmall = Icon;
		}

		public partial class Layout {
			public const int GMCalendar = tscalendar;
			public const int UserRatingLayout = tripratingbar;
		}

		public partial class Raw {
			public const int sound_notification = selvino;
		}
	}
}
