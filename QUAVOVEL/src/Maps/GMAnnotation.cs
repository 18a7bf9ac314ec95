/*
 * Map marker models: an abstract base holds a marker's title, subtitle, image name and position,
 * and each subclass fixes a kind tag and a marker image for one kind of marker (start point,
 * destination, nearby car, tracked car, route stop). Setters raise property-change notifications
 * only when the value actually changes. Each subclass reads its image name once from static
 * resources into a static field. Equality decides whether two markers are the same marker. The
 * base compares only Tag, so any two markers of one kind match. The car, tracking and stop
 * subclasses instead compare car ID, car ID, and title plus subtitle. CopyFrom updates an existing
 * marker in place from another one, but it never copies Tag.
 */
using QUAVOVEL.Location;
using QUAVOVEL.Models;
using System;
using System.Text;
using QUAVOVEL.Resources;

namespace QUAVOVEL.Maps
{
    public abstract class GMAnnotation : GMBaseModel, IEquatable<GMAnnotation>
    {
        /// <summary>
        /// One distinct tag per marker kind. The base Equals compares nothing but this tag, so the
        /// tags must stay unique.
        /// </summary>
        public const ushort CarTrackingTag = 101;
        public const ushort FromTag = 102;
        public const ushort ToTag = 103;
        public const ushort NearbyCarTag = 104;
        public const ushort CustomImageTag = 105;
        public const ushort FlexxStopTag = 106;

        public GMAnnotation()
        {
        }

        private string title;
        /// <summary>
        /// Left at 0 unless a subclass constructor assigns one of the tag constants.
        /// </summary>
        public ushort Tag { get; set; }
        public string Title
        {
            get { return title; }
            set
            {
                if (title != value)
                {
                    title = value;
                    this.NotifyPropertyChanged("Title");
                }
            }
        }
        private string subtitle;
        public string Subtitle
        {
            get { return subtitle; }
            set
            {
                if (subtitle != value)
                {
                    subtitle = value;
                    this.NotifyPropertyChanged("Subtitle");
                }
            }
        }
        private string imageName;
        public string ImageName
        {
            get { return imageName; }
            set
            {
                if (imageName != value)
                {
                    imageName = value;
                    this.NotifyPropertyChanged("ImageName");
                }
            }
        }
        private GMPosition position;
        public GMPosition Position
        {
            get { return position; }
            set
            {
                if (position != value)
                {
                    position = value;
                    this.NotifyPropertyChanged("Position");
                }
            }
        }

        /// <summary>
        /// Copies only the visible fields, through the setters, so each field that changes raises
        /// its own notification. Tag and subclass data stay as they are unless an override copies
        /// them.
        /// </summary>
        public virtual void CopyFrom(GMAnnotation other)
        {
            this.Title = other.Title;
            this.Subtitle = other.Subtitle;
            this.ImageName = other.ImageName;
            this.Position = other.Position;
        }

        public virtual bool Equals(GMAnnotation other)
        {
            if (other == null)
            {
                return false;
            }

            bool equals = this.Tag.Equals(other.Tag);
            return equals;
        }

        /// <summary>
        /// An annotation goes to the virtual typed Equals, so subclass overrides apply. Any other
        /// object falls back to the inherited comparison.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is GMAnnotation)
            {
                return this.Equals(obj as GMAnnotation);
            }

            return base.Equals(obj);
        }
    }

    public class GMFromAnnotation : GMAnnotation
    {
        private static readonly string MarkerFileName = ResourceHelper.GetStaticResource<string>("MapFromMarker");

        public GMFromAnnotation()
        {
            this.Tag = FromTag;
            this.ImageName = MarkerFileName;
        }
    }

    public class GMToAnnotation : GMAnnotation
    {
        private static readonly string MarkerFileName = ResourceHelper.GetStaticResource<string>("MapToMarker");

        public GMToAnnotation()
        {
            this.Tag = ToTag;
            this.ImageName = MarkerFileName;
        }
    }

    public class GMCarAnnotation : GMAnnotation
    {
        private static readonly string MarkerFileName = ResourceHelper.GetStaticResource<string>("CarMarker");

        public GMCar Car { get; private set; }

        /// <summary>
        /// Position is taken from the car once, here. Later moves of the car are not reflected
        /// until Position is set again. A null car throws at this point.
        /// </summary>
        public GMCarAnnotation(GMCar car)
        {
            this.Car = car;
            this.Tag = NearbyCarTag;
            this.ImageName = MarkerFileName;

            this.Position = Car.Position;
        }

        /// <summary>
        /// Only another car marker can match, so a car marker never equals a tracking marker for
        /// the same car. A missing car or CarID on either side makes the result false.
        /// </summary>
        public override bool Equals(GMAnnotation other)
        {
            GMCarAnnotation car = other as GMCarAnnotation;
            if (car == null)
            {
                return false;
            }

            if (this.Car == null || this.Car.CarID == null)
            {
                return false;
            }

            if (car.Car == null || car.Car.CarID == null)
            {
                return false;
            }

            bool equals = this.Car.CarID.Equals(car.Car.CarID);
            return equals;
        }
    }

    public class GMTrackingAnnotation : GMAnnotation
    {
        private static readonly string MarkerFileName = ResourceHelper.GetStaticResource<string>("CarMarker");

        public string CarID { get; private set; }

        public GMTrackingAnnotation()
        {
            this.Tag = CarTrackingTag;
            this.ImageName = MarkerFileName;
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so the tag and image are set before the
        /// ID, title and position.
        /// </summary>
        public GMTrackingAnnotation(string carID, GMPosition position)
            : this()
        {
            this.CarID = carID;
            this.Title = carID;
            this.Position = position;
        }

        public GMTrackingAnnotation(GMTracking trackingData)
            : this(trackingData.CarID, trackingData.Position)
        {

        }

        /// <summary>
        /// After the base copy, the car ID is also taken over when the source is a tracking marker.
        /// Any other source leaves CarID unchanged.
        /// </summary>
        public override void CopyFrom(GMAnnotation other)
        {
            base.CopyFrom(other);

            GMTrackingAnnotation a = other as GMTrackingAnnotation;
            if (a != null)
            {
                this.CarID = a.CarID;
            }
        }

        public override bool Equals(GMAnnotation other)
        {
            GMTrackingAnnotation tracking = other as GMTrackingAnnotation;
            if (tracking == null)
            {
                return false;
            }

            // A marker made with the parameterless constructor has a null CarID. It therefore
            // equals nothing, not even itself.
            if (this.CarID == null || tracking.CarID == null)
            {
                return false;
            }

            bool equals = this.CarID.Equals(tracking.CarID);
            return equals;
        }
    }

    public class GMFlexxStopAnnotation : GMAnnotation
    {
        private static readonly string MarkerFileName = ResourceHelper.GetStaticResource<string>("FlexxStopMarker");

        public string RouteColorString { get; private set; }
        public System.Collections.Generic.List<string> Routes { get; private set; }

        /// <summary>
        /// Used to show flexx routes stops on map
        /// </summary>
        /// <param name="stop">Route stop.</param>
        public GMFlexxStopAnnotation(GMRouteStop stop)
        {
            Tag = FlexxStopTag;
            Position = stop.Position;
            Title = stop.StopName;
            // Subtitle starts as an empty string rather than null, because Equals treats a null
            // subtitle as never equal.
            Subtitle = String.Empty;
            ImageName = MarkerFileName;
            // Starts empty and is filled elsewhere through the list itself, since the setter is
            // private.
            Routes = new System.Collections.Generic.List<string>();
        }

        /// <summary>
        /// Writes each route followed by a line break. For example, routes "A" and "B" give "A",
        /// newline, "B", newline. An empty list gives an empty string.
        /// </summary>
        public string PrintRoutes()
        {
            StringBuilder sb = new StringBuilder();
            foreach (var p in Routes)
            {
                sb.AppendLine(p);
            }
            return sb.ToString();
        }

        public GMAddress GetStopAddress()
        {
            GMAddress address = new GMAddress(Position);
            address.RouteStopName = Title;

            return address;
        }

        /// <summary>
        /// Two stops match only when both titles and both subtitles are non-null and equal,
        /// compared ordinally and case-sensitively. Two stops titled "X" with empty subtitles
        /// match. If either subtitle is null, they do not.
        /// </summary>
        public override bool Equals(GMAnnotation other)
        {
            GMFlexxStopAnnotation flexxStop = other as GMFlexxStopAnnotation;
            if (flexxStop == null)
            {
                return false;
            }

            if (Title == null || flexxStop.Title == null)
            {
                return false;
            }

            bool subtitleEquals = false;

            if (Subtitle != null && flexxStop.Subtitle != null)
            {
                subtitleEquals = Subtitle.Equals(flexxStop.Subtitle);
            }

            bool equals = subtitleEquals && Title.Equals(flexxStop.Title);
            return equals;
        }

    }
}
