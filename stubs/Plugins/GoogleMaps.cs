// Stand-in for the Xamarin.Forms.GoogleMaps package, which no registry here serves. The map keeps
// its pins, its region and the selected pin; a renderer's finger reaches it through SendPinClicked
// and SendMapClicked.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Xamarin.Forms.GoogleMaps
{
    public enum MapType { Street, Satellite, Hybrid, Terrain, None }

    public struct Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }
        public double Longitude { get; }
    }

    public struct Distance
    {
        Distance(double meters)
        {
            Meters = meters;
        }

        public double Meters { get; }

        public static Distance FromMiles(double miles) => new Distance(miles * 1609.344);
    }

    public sealed class Bounds
    {
        public Bounds(Position southWest, Position northEast)
        {
            SouthWest = southWest;
            NorthEast = northEast;
        }

        public Position SouthWest { get; }
        public Position NorthEast { get; }
    }

    public sealed class MapSpan
    {
        public MapSpan(Position center, double latitudeDegrees, double longitudeDegrees)
        {
            Center = center;
            LatitudeDegrees = latitudeDegrees;
            LongitudeDegrees = longitudeDegrees;
        }

        public Position Center { get; }
        public double LatitudeDegrees { get; }
        public double LongitudeDegrees { get; }

        // A degree of latitude is about 111.32 km; a degree of longitude shrinks with the cosine
        // of the latitude.
        public static MapSpan FromCenterAndRadius(Position center, Distance radius)
        {
            double latitudeDegrees = 2 * radius.Meters / 111320.0;
            return new MapSpan(center, latitudeDegrees, latitudeDegrees / Math.Cos(center.Latitude * Math.PI / 180));
        }

        // The span runs from the south-west corner to the north-east one, so corners given the
        // wrong way round make it negative.
        public static MapSpan FromBounds(Bounds bounds)
        {
            var center = new Position((bounds.SouthWest.Latitude + bounds.NorthEast.Latitude) / 2, (bounds.SouthWest.Longitude + bounds.NorthEast.Longitude) / 2);
            return new MapSpan(center, bounds.NorthEast.Latitude - bounds.SouthWest.Latitude, bounds.NorthEast.Longitude - bounds.SouthWest.Longitude);
        }
    }

    public sealed class BitmapDescriptor
    {
        internal BitmapDescriptor(View view)
        {
            View = view;
        }

        public View View { get; }
    }

    public static class BitmapDescriptorFactory
    {
        /// <summary>
        /// Keeps the view as it is; the library renders it to a marker bitmap for the map.
        /// </summary>
        public static BitmapDescriptor FromView(View view) => new BitmapDescriptor(view);
    }

    public class Pin : BindableObject
    {
        public static readonly BindableProperty PositionProperty = BindableProperty.Create(nameof(Position), typeof(Position), typeof(Pin), default(Position));
        public static readonly BindableProperty LabelProperty = BindableProperty.Create(nameof(Label), typeof(string), typeof(Pin), default(string));
        public static readonly BindableProperty IconProperty = BindableProperty.Create(nameof(Icon), typeof(BitmapDescriptor), typeof(Pin), default(BitmapDescriptor));

        public Position Position
        {
            get => (Position)GetValue(PositionProperty);
            set => SetValue(PositionProperty, value);
        }

        public string Label
        {
            get => (string)GetValue(LabelProperty);
            set => SetValue(LabelProperty, value);
        }

        public BitmapDescriptor Icon
        {
            get => (BitmapDescriptor)GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }
    }

    public sealed class UiSettings
    {
        public bool ZoomControlsEnabled { get; set; } = true;
        public bool ScrollGesturesEnabled { get; set; } = true;
    }

    public sealed class PinClickedEventArgs : EventArgs
    {
        internal PinClickedEventArgs(Pin pin)
        {
            Pin = pin;
        }

        public Pin Pin { get; }
        public bool Handled { get; set; }
    }

    public sealed class SelectedPinChangedEventArgs : EventArgs
    {
        internal SelectedPinChangedEventArgs(Pin selectedPin)
        {
            SelectedPin = selectedPin;
        }

        public Pin SelectedPin { get; }
    }

    public sealed class MapClickedEventArgs : EventArgs
    {
        internal MapClickedEventArgs(Position point)
        {
            Point = point;
        }

        public Position Point { get; }
    }

    public sealed class CameraMoveStartedEventArgs : EventArgs
    {
        public bool IsGesture { get; internal set; }
    }

    public class Map : View
    {
        Pin selectedPin;

        public MapType MapType { get; set; }
        public IList<Pin> Pins { get; } = new ObservableCollection<Pin>();
        public UiSettings UiSettings { get; } = new UiSettings();
        /// <summary>
        /// Null until code calls MoveToRegion in this stub; with the library the renderer sets it
        /// once the map shows and after each camera move, gestures included.
        /// </summary>
        public MapSpan VisibleRegion { get; private set; }

        public event EventHandler<PinClickedEventArgs> PinClicked;
        public event EventHandler<SelectedPinChangedEventArgs> SelectedPinChanged;
        public event EventHandler<MapClickedEventArgs> MapClicked;
        public event EventHandler<CameraMoveStartedEventArgs> CameraMoveStarted;

        public Pin SelectedPin
        {
            get => selectedPin;
            set
            {
                if (selectedPin == value)
                    return;
                selectedPin = value;
                SelectedPinChanged?.Invoke(this, new SelectedPinChangedEventArgs(value));
            }
        }

        // A move made by code, not by a gesture.
        public void MoveToRegion(MapSpan mapSpan, bool animate = true)
        {
            // IsGesture is always false here and animate is ignored, with the region taking the
            // new span at once; the library moves the camera, animated if asked, and a finger's
            // pan raises this event with IsGesture true.
            CameraMoveStarted?.Invoke(this, new CameraMoveStartedEventArgs());
            VisibleRegion = mapSpan;
        }

        // A finger on a pin: the click comes first, and selects the pin unless a handler took it.
        public void SendPinClicked(Pin pin)
        {
            var args = new PinClickedEventArgs(pin);
            PinClicked?.Invoke(this, args);
            if (!args.Handled)
                SelectedPin = pin;
        }

        // A finger on the map away from the pins clears the selection.
        public void SendMapClicked(Position point)
        {
            SelectedPin = null;
            MapClicked?.Invoke(this, new MapClickedEventArgs(point));
        }
    }
}
