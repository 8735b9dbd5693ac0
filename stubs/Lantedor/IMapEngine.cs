// Stand-in for the host mapping SDK's map engine interface (Lantedor.Mapping.Interface), which
// cannot be had: the members that the host calls on the plug-in's map control.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using Lantedor.Geolocation;
using Lantedor.Geometry;

namespace Lantedor.Mapping.Interface
{
    public interface IMapEngine : IDisposable
    {
        IMapEngineFeaturesSet FeaturesSet { get; }
        GeoReference GeoReference { get; set; }
        bool IsGeoLocalized { get; }
        bool IsMapLoaded { get; }
        int MinAngleToRotateMap { get; set; }
        bool SnapMapRotationTo90Degrees { get; set; }
        RotateTransform RotateTransform { get; }
        ScaleTransform ScaleTransform { get; }
        bool IsPanning { get; }
        object UnderlyingMapControl { get; }

        event EventHandler<CenterPointChangedEventArgs> CenterPointChanged;
        event EventHandler<PanningEventArgs> EndPan;
        event EventHandler EndZoom;
        event EventHandler Zooming;
        event EventHandler MapLoaded;
        event EventHandler<RotationEventArgs> MapRotated;
        event EventHandler MapStyleChanged;
        event EventHandler ModeInitialized;
        event EventHandler<ModeNotAvailableEventArgs> ModeNotAvailable;
        event EventHandler<HandledEventArgs> MouseDown;
        event EventHandler<MapMouseEventArgs> MouseMove;
        event EventHandler<MapMouseEventArgs> MouseUp;
        event EventHandler<PanningProgressEventArgs> PanningProgress;
        event EventHandler Ready;
        event EventHandler Refreshed;
        event EventHandler<SizeChangedEventArgs> SizeChanged;
        event EventHandler StartPan;
        event EventHandler StartZoom;
        event EventHandler ViewChanged;

        void Clear();
        Coordinate PixelToWorldCoordinate(Point pixel);
        Point? CoordinateToPixel(Coordinate coordinate);
        double GetPixelScale(int zoom, double latitude);
        double GetScale(double latitude);
        Size GetMapControlSize();
        ImageSource DrawToImage();
        void EndContinuousPan();
        void Focus();
        void SetMaxZoomLevel(int zoomLevel);
        int GetMaxZoomLevel();
        void ForwardEvent(RoutedEventArgs e);
        bool TestLicenseKey(string license);
        void RaiseEventOnMap(RoutedEventArgs eventArgs);
        void ZoomOnCoordinate(Coordinate coordinate);
        Coordinate GetCenter();
        double GetHeading();
        MapMode GetMapMode();
        MapStyle? GetMapStyle();
        int GetOrientationRotationOffset();
        LatLngRectangle GetViewArea(bool withProjectionCorrection);
        double GetZoomLevel();
        void HideDashboard();
        bool IsPositionVisible(Coordinate coordinate);
        bool IsSegmentVisible(ITrajectorySegment segment);
        void Load();
        void OptimizeMapView(List<Coordinate> coordinates);
        void Pan(int horizontal, int vertical);
        Coordinate PixelToCoordinate(Point pixel);
        Point LogicalToPixel(Point logical);
        Point PixelToLogical(Point pixel);
        SegmentVisibility SegmentToPixel(Coordinate from, Coordinate to, out Point? startPoint, out Point? endPoint);
        void SetBackgroundColor(Color color);
        void SetMapInformation(IMapInformation info);
        void SetCenter(Coordinate coordinate);
        void SetCenterAndZoomLevelFromMeters(Coordinate coordinate, double meters);
        void SetHeading(Heading heading);
        void SetZoomLevel(double level);
        void ShowDashboard();
        void StartContinuousPan(double horizontal, double vertical);
        void ZoomIn();
        void ZoomOut();
    }
}
