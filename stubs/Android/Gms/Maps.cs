// Stand-in for Android.Gms.Maps (Google Play services maps): a map that keeps its camera and markers, no drawing.
// Screen points come from the Web Mercator projection at 256 px per world tile at zoom 0, as Google maps use.
using System;
using System.Collections.Generic;
using global::Android.Gms.Maps.Model;
using global::Android.Graphics;

// A namespace exists for other assemblies only through a type in it.
namespace Android.Gms.Common { sealed class NamespaceMarker { } }

namespace Android.Gms.Maps
{
	public sealed class CameraUpdate : Java.Lang.Object
	{
		internal LatLng Target;
		internal float? Zoom;
	}

	public sealed class CameraUpdateFactory : Java.Lang.Object
	{
		public static CameraUpdate NewLatLng(LatLng latLng) => new CameraUpdate { Target = latLng };
		public static CameraUpdate NewLatLngZoom(LatLng latLng, float zoom) => new CameraUpdate { Target = latLng, Zoom = zoom };
		public static CameraUpdate ZoomTo(float zoom) => new CameraUpdate { Zoom = zoom };
	}

	public sealed class UiSettings : Java.Lang.Object
	{
		public bool CompassEnabled { get; set; } = true;
		public bool IndoorLevelPickerEnabled { get; set; } = true;
		public bool MapToolbarEnabled { get; set; } = true;
		public bool MyLocationButtonEnabled { get; set; } = true;
		public bool RotateGesturesEnabled { get; set; } = true;
		public bool ScrollGesturesEnabled { get; set; } = true;
		public bool TiltGesturesEnabled { get; set; } = true;
		public bool ZoomControlsEnabled { get; set; } = true;
		public bool ZoomGesturesEnabled { get; set; } = true;
	}

	public sealed class GoogleMap : Java.Lang.Object
	{
		internal readonly List<Marker> Markers = new List<Marker>();
		/// <summary>
		/// The projection always uses this fixed 360 by 640 view. Google's projection uses the map
		/// view's real size.
		/// </summary>
		internal int ViewWidth = 360, ViewHeight = 640;

		public UiSettings UiSettings { get; } = new UiSettings();
		public CameraPosition CameraPosition { get; private set; } = new CameraPosition(new LatLng(0, 0), 2);
		public float MinZoomLevel => 2;
		public float MaxZoomLevel => 21;
		public Projection Projection => new Projection(this);

		public void MoveCamera(CameraUpdate update)
		{
			var zoom = Math.Clamp(update.Zoom ?? CameraPosition.Zoom, MinZoomLevel, MaxZoomLevel);
			CameraPosition = new CameraPosition(update.Target ?? CameraPosition.Target, zoom);
		}

		/// <summary>
		/// The camera moves at once here. Google animates it over time.
		/// </summary>
		public void AnimateCamera(CameraUpdate update) => MoveCamera(update);

		public Marker AddMarker(MarkerOptions options)
		{
			var marker = new Marker(options);
			Markers.Add(marker);
			return marker;
		}

		/// <summary>
		/// In this stub the polyline is neither kept nor drawn, and its Remove does nothing. Google
		/// draws it and removes it.
		/// </summary>
		public Polyline AddPolyline(PolylineOptions options) => new Polyline();

		public void Clear()
		{
			// Only markers are cleared here, because nothing else is stored. Google's Clear also
			// removes polylines and other shapes.
			Markers.Clear();
		}

		public event EventHandler<MarkerClickEventArgs> MarkerClick;

		/// <summary>A tap on a marker: the listeners first; unhandled, the map centres on the marker as Google maps do.</summary>
		internal void ClickMarker(Marker marker)
		{
			var args = new MarkerClickEventArgs(false, marker);
			MarkerClick?.Invoke(this, args);
			if (!args.Handled) MoveCamera(CameraUpdateFactory.NewLatLng(marker.Options.Position));
		}

		public sealed class MarkerClickEventArgs : EventArgs
		{
			public MarkerClickEventArgs(bool handled, Marker marker)
			{
				Handled = handled;
				Marker = marker;
			}

			public bool Handled { get; set; }
			public Marker Marker { get; }
		}
	}

	public sealed class Projection : Java.Lang.Object
	{
		readonly GoogleMap map;

		internal Projection(GoogleMap map) { this.map = map; }

		double Scale => 256 * Math.Pow(2, map.CameraPosition.Zoom);

		static double WorldX(double lng) => (lng + 180) / 360;
		static double WorldY(double lat)
		{
			var s = Math.Sin(lat * Math.PI / 180);
			return 0.5 - Math.Log((1 + s) / (1 - s)) / (4 * Math.PI);
		}

		public Point ToScreenLocation(LatLng location)
		{
			var c = map.CameraPosition.Target;
			return new Point((int)Math.Round((WorldX(location.Longitude) - WorldX(c.Longitude)) * Scale + map.ViewWidth / 2.0),
				(int)Math.Round((WorldY(location.Latitude) - WorldY(c.Latitude)) * Scale + map.ViewHeight / 2.0));
		}

		public LatLng FromScreenLocation(Point point)
		{
			var c = map.CameraPosition.Target;
			var x = WorldX(c.Longitude) + (point.X - map.ViewWidth / 2.0) / Scale;
			var y = WorldY(c.Latitude) + (point.Y - map.ViewHeight / 2.0) / Scale;
			var lat = 90 - 360 * Math.Atan(Math.Exp((y - 0.5) * 2 * Math.PI)) / Math.PI;
			return new LatLng(lat, x * 360 - 180);
		}

		public VisibleRegion VisibleRegion =>
			new VisibleRegion(new LatLngBounds(FromScreenLocation(new Point(0, map.ViewHeight)), FromScreenLocation(new Point(map.ViewWidth, 0))));
	}
}

namespace Android.Gms.Maps.Model
{
	public sealed class LatLng : Java.Lang.Object
	{
		public LatLng(double latitude, double longitude)
		{
			Latitude = latitude;
			Longitude = longitude;
		}

		public double Latitude { get; set; }
		public double Longitude { get; set; }
	}

	public sealed class LatLngBounds : Java.Lang.Object
	{
		public LatLngBounds(LatLng southwest, LatLng northeast)
		{
			Southwest = southwest;
			Northeast = northeast;
		}

		public LatLng Southwest { get; }
		public LatLng Northeast { get; }
	}

	public sealed class VisibleRegion : Java.Lang.Object
	{
		public VisibleRegion(LatLngBounds bounds) { LatLngBounds = bounds; }

		public LatLngBounds LatLngBounds { get; }
	}

	public sealed class CameraPosition : Java.Lang.Object
	{
		public CameraPosition(LatLng target, float zoom)
		{
			Target = target;
			Zoom = zoom;
		}

		public LatLng Target { get; }
		public float Zoom { get; }
	}

	public sealed class BitmapDescriptor : Java.Lang.Object
	{
		internal int ResourceId;
	}

	public sealed class BitmapDescriptorFactory : Java.Lang.Object
	{
		public static BitmapDescriptor FromResource(int resourceId) => new BitmapDescriptor { ResourceId = resourceId };
	}

	public sealed class MarkerOptions : Java.Lang.Object
	{
		internal LatLng Position;
		internal BitmapDescriptor Icon;
		internal string Title;

		public MarkerOptions SetPosition(LatLng latlng) { Position = latlng; return this; }
		/// <summary>
		/// Anchor, Draggable, Flat and SetRotation ignore their arguments in this stub. Google
		/// stores them and uses them for the marker.
		/// </summary>
		public MarkerOptions Anchor(float u, float v) => this;
		public MarkerOptions Draggable(bool draggable) => this;
		public MarkerOptions Flat(bool flat) => this;
		public MarkerOptions SetRotation(float rotation) => this;
		public MarkerOptions SetIcon(BitmapDescriptor icon) { Icon = icon; return this; }
		public MarkerOptions SetTitle(string title) { Title = title; return this; }
	}

	public sealed class Marker : Java.Lang.Object
	{
		internal readonly MarkerOptions Options;

		static int count;

		internal Marker(MarkerOptions options)
		{
			Options = options;
			Id = "m" + count++;
		}

		public string Id { get; }
	}

	public sealed class PolylineOptions : Java.Lang.Object
	{
		public PolylineOptions Add(params LatLng[] points) => this;
		public PolylineOptions InvokeColor(int color) => this;
		public PolylineOptions InvokeWidth(float width) => this;
	}

	public sealed class Polyline : Java.Lang.Object
	{
		internal Polyline() { }

		public void Remove() { }
	}
}
