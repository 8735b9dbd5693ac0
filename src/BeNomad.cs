using System;
using System.Drawing.Imaging;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Lantedor.Mapping.Interface;
using Lantedor.Mapping.Interface.Utils;
using Lantedor.Geolocation;
using System.Collections.Generic;
using Lantedor.Geometry;
using System.Linq;
using System.ComponentModel;
using SIVLib.Geocoding;
using SIVLib.Rendering;
using SIVLib.Rendering.WPF;
using SIVLib.Fleet;
using SIVLib;

namespace Lantedor.Mapping.Engine.BeNomad
{
    [MappingType(MappingType.FreeRoam, "{AEF66392-87A1-4F8B-A281-AB12691FB8EE}", "BeNomad")]
    public partial class BeNomad : System.Windows.Controls.UserControl, IBeNomadEngine
    {
        /// <summary>
        /// Smallest scale the control zooms to; in this engine's units a smaller scale shows more
        /// detail, so ZoomIn divides the scale and stops here.
        /// </summary>
        private const float MinScaleZoom = 0.5f;

        #region Fields
        private bool m_isMapRotating;
        private bool m_isMouseDown;
        private Point m_lastPoint;
        private double m_previousRotation;
        private ActiveState m_state;
        private readonly BeNomadView m_map;
        private List<Coordinate> m_lazyZoomCoordinates;
        /// <summary>
        /// Set while the pending fit runs at load time, so the view changes it causes are not sent
        /// to the host.
        /// </summary>
        private bool m_ignoreViewChanged;

        #endregion        
        #region Constructor

        static BeNomad()
        {
            // Runs once per type, before any instance, so the map library can be resolved before
            // BeNomadView is created.
            MapAssemblyResolver.Initialize();
        }

        /// <summary>
        /// Only stored and returned; GetZoomLevel returns it when the scale has reached the lower
        /// bound.
        /// </summary>
        private int m_maxZoomLevel = 22;

        /// <summary>
        /// The view must be added to m_grid after InitializeComponent, because m_grid is created by
        /// the markup.
        /// </summary>
        public BeNomad()
        {
            this.InitializeComponent();
            m_map = new BeNomadView();
            m_grid.Children.Add(m_map);

            this.Loaded += OnLoaded;
            m_map.ViewChanged += OnMapViewChanged;
            m_map.RenderSizeChanged += OnRenderSizeChanged;
            m_map.SizeChanged += OnSizeChanged;

            // Initializes the map engine for this control once the view and its event handlers
            // exist.
            MapsManager mapMgr = new MapsManager();
            mapMgr.InitMapEngine(this);
        }

        #endregion
        #region IDisposable Members

        /// <summary>
        /// Detaches every handler before disposing the view, so no event from the view reaches this
        /// control later; any error thrown by the view's Dispose is swallowed.
        /// </summary>
        public void Dispose()
        {
            this.Loaded -= OnLoaded;
            if (m_map != null)
            {
                m_map.ViewChanged -= OnMapViewChanged;
                m_map.RenderSizeChanged -= OnRenderSizeChanged;
                m_map.SizeChanged -= OnSizeChanged;
                m_grid.Children.Remove(m_map);
                try
                {
                    m_map.Dispose();
                }
                catch(Exception)
                {
                    //Do nothing
                }
            }
        }
        #endregion

        #region Protected methods

        /// <summary>
        /// Ignores changes if panning.
        /// </summary>       
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            // Subscribers to MouseDown can mark the press as handled; a handled press never starts
            // a pan.
            if (MouseDown != null)
            {
                HandledEventArgs handledEventArgs = new HandledEventArgs(e.Handled);
                this.MouseDown(this, handledEventArgs);

                e.Handled = handledEventArgs.Handled;
            }

            if (!e.Handled)
            {
                m_isMouseDown = true;
            }
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);

            // The button was released outside the control, so the pending press or pan is ended
            // here.
            if (!e.LeftButton.Equals(MouseButtonState.Pressed) && m_isMouseDown)
            {
                DoMouseUp();
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // The first move with the left button down only enters panning and records the start
            // point; each later move shifts the map by the offset from the previous point.
            if (m_isMouseDown) // mouse button down event was invoked but not handled
            {
                if (e.LeftButton.Equals(MouseButtonState.Pressed))
                {
                    if (m_state == ActiveState.Default)
                    {
                        m_state = ActiveState.Panning;
                        this.Cursor = Cursors.SizeAll;
                        if (this.StartPan != null)
                        {
                            this.StartPan(this, EventArgs.Empty);
                        }
                        m_lastPoint = e.GetPosition(this);
                    }
                    else if (m_state == ActiveState.Panning)
                    {
                        Point current = e.GetPosition(this);                       
                            // Redraw(false) is passed to the view on every move; the full refresh
                            // and view-change notice come once, on mouse up.
                            m_map.Move(m_lastPoint, current, false);
                            m_map.Redraw(false);
                            m_lastPoint = current;
                            OnRefreshed();
                    }
                }
            }

            // Moves are always marked handled, whether or not a pan is in progress.
            e.Handled = true;
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);

            DoMouseUp(e.ChangedButton);
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            // A zero delta counts as a zoom out.
            if (e.Delta > 0)
            {
                ZoomIn();
            }
            else
            {
                ZoomOut();
            }
        }

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            // Left double-click zooms in; any other button zooms out.
            if (e.ChangedButton == MouseButton.Left)
            {
                ZoomIn();
            }
            else
            {
                ZoomOut();
            }

            e.Handled = true;
        }

        /// <summary>
        /// Raised by BeNomadView when its render size changes; the host gets both Refreshed and
        /// ViewChanged.
        /// </summary>
        protected void OnRenderSizeChanged(object sender, EventArgs eventArgs)
        {
            this.OnRefreshed();
            if (ViewChanged != null)
            {
                ViewChanged(this, eventArgs);
            }
        }
        #endregion
        #region Callback methods

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the control is re-parented; only the first time counts.
            if (IsMapLoaded)
            {
                return;
            }

            IsMapLoaded = true;
            // A fit asked for before load was stored, and is applied now that the view has a size.
            if (m_lazyZoomCoordinates != null)
            {
                // OptimizeMapView will trigger OnMapViewChanged, so ignore it (since it wasnt a real "viewChanged" - we optimized the view at the init)
                try
                {
                    m_ignoreViewChanged = true;
                    this.OptimizeMapView(m_lazyZoomCoordinates);
                }
                finally
                {
                    m_ignoreViewChanged = false;
                    m_lazyZoomCoordinates = null;
                }
            }

            if (this.MapLoaded != null)
            {
                this.MapLoaded(this, EventArgs.Empty);
            }
        }

        private void OnMapViewChanged(object sender, ViewEventArgs eventArgs)
        {
            // Changes made during a rotation or the load-time fit are not sent to the host.
            if (m_ignoreViewChanged || m_isMapRotating)
            {
                return;
            }

            if (ViewChanged != null)
            {
                ViewChanged(this, eventArgs);
            }
        }

        private void OnRefreshed()
        {
            // Refreshes during a rotation are not reported to the host.
            if (m_isMapRotating)
            {
                return;
            }

            if (Refreshed != null)
            {
                Refreshed(this, EventArgs.Empty);
            }
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs sizeChangedEventArgs)
        {
            if (this.SizeChanged != null)
            {
                this.SizeChanged(this, sizeChangedEventArgs);
            }
        }
        #endregion

        #region Public methods

        public IMapEngineFeaturesSet FeaturesSet
        {
            get; private set;
        }

        /// <summary>
        /// Clears all custom entities and all custom overlays from the map.
        /// </summary>
        public void Clear()
        {
            // NOTHING TO CLEAR (MAP EMPTY)
        }

        public Coordinate PixelToWorldCoordinate(Point pixel)
        {
            return PixelToCoordinate(pixel);
        }

        public Point? CoordinateToPixel(Coordinate coordinate)
        {
            // Decimal degrees are turned into the map's integer units with MapGeoScale; the pixel
            // is whatever m_map.Project returns for that point.
            int geoX = GPSMeasure.DDtoWGS84(coordinate.Longitude, MapGeoScale);
            int geoY = GPSMeasure.DDtoWGS84(coordinate.Latitude, MapGeoScale);
            GeoPoint pt = new GeoPoint(geoX, geoY);

            return m_map.Project(pt);
        }

        /// <summary>
        /// Gets the pixel scale.
        /// </summary>
        /// <returns>
        /// The scale of a pixel at the specified zoom and latitude, in meters / pixels.
        /// </returns>
        public double GetPixelScale(int zoom, double latitude)
        {
            // Meters per pixel of a 256-pixel tile pyramid at the equator's radius of 6378137 m,
            // scaled by cos(latitude). Example: zoom 0 at latitude 0 gives about 156543 m per
            // pixel; each zoom step halves it.
            return Math.Cos(latitude * Math.PI / 180) * 2 * Math.PI * 6378137 / (256 * Math.Pow(2, zoom));
        }

        /// <summary>
        /// Returns pixels per meter across the top edge of the control, measured at the given
        /// latitude, or 0 if the edge spans no distance.
        /// </summary>
        public double GetScale(double latitude)
        {
            double scale = 0;

            // We get the size
            double width = this.ActualWidth;

            // We get the coordinates
            var leftCoord = this.PixelToCoordinate(new Point(0, 0));
            var rightCoord = this.PixelToCoordinate(new Point(width, 0));

            // We compute the distance
            double deltaWidth = GeoTools.GetDistanceInMeters(latitude, rightCoord.Longitude, latitude, leftCoord.Longitude);

            // Avoids a division by zero when the view has no width or both edges map to the same
            // longitude.
            if (deltaWidth != 0)
            {
                scale = width / deltaWidth;
            }

            return scale;
        }

        public Size GetMapControlSize()
        {
            return new System.Windows.Size(this.ActualWidth, this.ActualHeight);
        }

        public System.Windows.Media.ImageSource DrawToImage()
        {
            System.Windows.Media.Imaging.BitmapImage bitmapImage = new System.Windows.Media.Imaging.BitmapImage();
            // CacheOption OnLoad makes the bitmap read all data in EndInit, so the stream can be
            // disposed when the using block ends.
            using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
            {
                m_map.ToImage(stream, ImageFormat.Bmp.ToString());
                // The view writes to the stream first, so it is rewound before the bitmap reads
                // it.
                stream.Position = 0;

                bitmapImage.BeginInit();
                bitmapImage.StreamSource = stream;
                bitmapImage.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                bitmapImage.EndInit();
            }
            return bitmapImage;
        }

        //End continuous pan
        public void EndContinuousPan()
        {
            //Not supported
        }

        /// <summary>
        /// Sets the focus to the map.
        /// </summary>
        public void Focus()
        {
        }

        public void SetMaxZoomLevel(int zoomLevel)
        {
            this.m_maxZoomLevel = zoomLevel;
        }

        public int GetMaxZoomLevel()
        {
            return this.m_maxZoomLevel;
        }

        public void ForwardEvent(RoutedEventArgs e)
        {
            this.RaiseEvent(e);
        }

        /// <summary>
        /// Every key is accepted.
        /// </summary>
        public bool TestLicenseKey(string license)
        {
            return true;
        }

        public void RaiseEventOnMap(RoutedEventArgs eventArgs)
        {
            // We want to send the mouse event directly to the map, without going through the current view and the controls
            m_map.RaiseEvent(eventArgs);
        }

        public void ZoomOnCoordinate(Coordinate coordinate)
        {
            // Only the zoom changes; the map is not centered on the coordinate.
            if (!coordinate.IsEmpty)
            {
                // A value in this engine's scale units.
                SetZoomLevel(1.4280498027801514);
            }
        }
        #endregion

        public GeoReference GeoReference
        {
            get { return null; }
            set { }
        }

        // We define the unit in meter of the maps;
        public bool IsGeoLocalized
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// IsMapLoaded.
        /// </summary>
        /// <value>
        /// Return whether the map is loaded.
        /// </value>
        /// <remarks>
        /// Used to know if the map is loaded and IMapEngine methods can be called.
        /// </remarks>
        public bool IsMapLoaded { get; private set; }

        /// <summary>
        /// Number of map units per decimal degree; every conversion in this class multiplies or
        /// divides by it, so it must be set before any coordinate is converted.
        /// </summary>
        public uint MapGeoScale { get; set; }

        public int MinAngleToRotateMap { get; set; }

        /// <summary>
        /// Gets or sets whether the map's heading will snap to North, East, South or West when MinAngleToRotateMap degrees are within at least one of those directions.
        /// </summary>
        public bool SnapMapRotationTo90Degrees { get; set; }

        public RotateTransform RotateTransform
        {
            get { return null; }
        }

        public ScaleTransform ScaleTransform
        {
            get { return null; }
        }

        /// <summary>
        /// Gets a value indicating whether the user is currently panning the map
        /// </summary>
        /// <value>
        /// Returns true if the users is panning, otherwise false.
        /// </value>
        public bool IsPanning
        {
            get
            {
                return this.m_state == ActiveState.Panning;
            }
        }

        /// <summary>
        /// Returns the underlying map Object (ex: MapWindow for Mapinfo, gMapControl for Google). This not must not be used if not absolutely necessary as it would obviously break the link with the Lantedor SDK interfaces.
        /// </summary>
        public object UnderlyingMapControl
        {
            get { return m_map; }
        }

        public event EventHandler<CenterPointChangedEventArgs> CenterPointChanged;

        public event EventHandler<PanningEventArgs> EndPan;

        public event EventHandler EndZoom;

        public event EventHandler Zooming;

        public event EventHandler MapLoaded;

        public event EventHandler<RotationEventArgs> MapRotated;

        public event EventHandler MapStyleChanged;
        /// <summary>
        /// Gets the ModeInitialized event.
        /// </summary>
        /// <value>
        /// Event's name.
        /// </value>
        public event EventHandler ModeInitialized;


        public event EventHandler<ModeNotAvailableEventArgs> ModeNotAvailable;

        /// <summary>
        /// MouseDown.
        /// </summary>
        /// <value>
        /// Return the MouseDown event.
        /// </value>
        public event EventHandler<HandledEventArgs> MouseDown;

        /// <summary>
        /// MouseMove.
        /// </summary>
        /// <value>
        /// Return the MouseMove event.
        /// </value>
        public event EventHandler<MapMouseEventArgs> MouseMove;

        /// <summary>
        /// MouseUp.
        /// </summary>
        /// <value>
        /// Return the MouseUp event.
        /// </value>
        public event EventHandler<MapMouseEventArgs> MouseUp;

        public event EventHandler<PanningProgressEventArgs> PanningProgress;

        public event EventHandler Ready;
        /// <summary>
        /// Refreshed.
        /// </summary>
        /// <value>
        /// Event's name.
        /// </value>
        public event EventHandler Refreshed;


        public event EventHandler<SizeChangedEventArgs> SizeChanged;

        /// <summary>
        /// StartPan event handler
        /// </summary>
        public event EventHandler StartPan;

        public event EventHandler StartZoom;

        public event EventHandler ViewChanged;

        public Lantedor.Geometry.Coordinate GetCenter()
        {
            // The view's center is converted from map units to degrees with MapGeoScale.
            return GeoPointsToCoordinates(m_map.RealCenterPoint);
        }

        public double GetHeading()
        {
            return m_map.ZAngle;
        }

        public MapMode GetMapMode()
        {
            return MapMode.Road;
        }

        public MapStyle? GetMapStyle()
        {
            return MapStyle.Monochrome;
        }

        public int GetOrientationRotationOffset()
        {
            return 0;
        }

        /// <summary>
        /// The map rectangle is read as X = longitude and Y = latitude; the top-left corner uses
        /// the largest latitude and smallest longitude.
        /// </summary>
        public LatLngRectangle GetViewArea(bool withProjectionCorrection)
        {
            LatLngRectangle area = new LatLngRectangle();

            var xMin = Wgs84ToDd(m_map.RealRect.Min.X);
            var xMax = Wgs84ToDd(m_map.RealRect.Max.X);
            var yMin = Wgs84ToDd(m_map.RealRect.Min.Y);
            var yMax = Wgs84ToDd(m_map.RealRect.Max.Y);

            area.BottomRight = new Coordinate(yMin, xMax);
            area.TopLeft = new Coordinate(yMax, xMin);

            return area;
        }

        /// <summary>
        /// Scales are reported as is. When one more ZoomIn step (divide by 1.3) would go below
        /// MinScaleZoom, the stored maximum zoom level is returned instead.
        /// </summary>
        public double GetZoomLevel()
        {
            // NOTE: It's better to return MaxZoomLevel instead of 0, if we return 0 it will make BeNomad crash (bug #65969 in Benomad and 56894 in 2.5.2)
            if (m_map.CurrentScale / 1.3f < MinScaleZoom)
                return GetMaxZoomLevel();

            return m_map.CurrentScale;
        }

        public void HideDashboard()
        {
        }

        public void Initialize(SVSMgr svsMgr, GraphicChart chart, FleetMgr fleetMgr, ushort maxNbTexts, bool redraw, bool drawTexts)
        {
            m_map.Initialize(svsMgr, chart, fleetMgr, maxNbTexts, redraw, drawTexts);
        }

        public bool IsPositionVisible(Coordinate coordinate)
        {
            // The visible map rectangle is projected to pixels and the coordinate's pixel is
            // tested against it.
            var rectangle = m_map.Project(m_map.RealRect);
            Point? pt = this.CoordinateToPixel(coordinate);

            return pt != null && rectangle.Contains(pt.Value);
        }

        public bool IsSegmentVisible(ITrajectorySegment segment)
        {
            GeoPoint end = this.CoordinateToGeoPoint(segment.End.ToCoordinate());
            GeoPoint start = this.CoordinateToGeoPoint(segment.Start.ToCoordinate());

            // True only when both ends are inside the visible map rectangle.
            return m_map.RealRect.Contains(start) && m_map.RealRect.Contains(end);
        }

        /// <summary>
        /// Load the map Control and draws it.
        /// </summary>
        /// <value>
        /// MapControl.
        /// </value>
        /// <remarks>
        /// The IMapEngine cannot be used before calling this Load method since it is necessary to use the underlying map. After that, the map can be loaded.  
        /// </remarks>
        public void Load()
        {
            // No need to load, we simply raise the MapLoaded event.
            if (MapLoaded != null)
            {
                MapLoaded(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Fits the view to all coordinates. An empty or null list does nothing. Before load, a
        /// copy is kept and applied in OnLoaded. A single point is centered at scale 1.3.
        /// </summary>
        public void OptimizeMapView(List<Coordinate> coordinates)
        {
            if (coordinates == null || coordinates.Count == 0)
            {
                return;
            }

            if (!IsMapLoaded)
            {
                m_lazyZoomCoordinates = new List<Coordinate>(coordinates);
                return;
            }

            if (coordinates.Count == 1)
            {
                SetCenter(coordinates[0]);
                SetZoomLevel(1.3);
                return;
            }

            // Resets the view to its initial factor before the new bounds are applied.
            if (m_map.InitFactor != m_map.Factor)
            {
                m_map.ZoomInitial(false);
            }

            
            double xMin = coordinates.Min(c => c.Longitude);
            double xMax = coordinates.Max(c => c.Longitude);
            
            double yMin = coordinates.Min(c => c.Latitude);
            double yMax = coordinates.Max(c => c.Latitude);
            
            // If every coordinate is (0,0), the view is reset to the map's initial rectangle.
            if (yMin.Equals(0) && xMin.Equals(0) && yMax.Equals(0) && xMax.Equals(0))
            {
                m_map.Zoom(m_map.InitialRealRect, false);
                this.RefreshAll();
                return;
            }

            // Convert to Geo Point
            GeoPoint min = this.CoordinateToGeoPoint(new Coordinate(yMin, xMin));
            GeoPoint max = this.CoordinateToGeoPoint(new Coordinate(yMax, xMax));
            m_map.Zoom(new GeoRect(min, max), false);

            // all waypoints should be visible in the current map view
            LatLngRectangle mapArea = GetViewArea(false);

            // Zoom keeps zooming out until the full bounding box fits inside the view.
            while (yMax > mapArea.TopLeft.Latitude || xMin < mapArea.TopLeft.Longitude ||
                   yMin < mapArea.BottomRight.Latitude || xMax > mapArea.BottomRight.Longitude)
            {
                ZoomOut();
                
                LatLngRectangle oldArea = mapArea;
                mapArea = GetViewArea(false);

                // We make sure that we do not zoom indefinitely out ... (it seems that BeNomad does not give any error in such case)
                if (oldArea == mapArea)
                    break;
            }

            // After the fit, if one more ZoomIn step would go below the lower bound, the scale is
            // set to MinScaleZoom.
            float currentScale = m_map.CurrentScale / 1.3f;
            if (currentScale < MinScaleZoom)
            {
                m_map.Zoom(MinScaleZoom, false);
            }

            RefreshAll();
        }

        public void Pan(int horizontal, int vertical)
        {
        }


        /// <summary>
        /// Convert a screen point to map coordinate
        /// </summary>
        /// <param name="pixel">The screen pixel</param>
        /// <returns>The coordinates for the map point</returns>
        public Coordinate PixelToCoordinate(Point pixel)
        {
            var geoPoint = m_map.DeProject(pixel);

            return GeoPointsToCoordinates(geoPoint);
        }

        /// <summary>
        /// Converts a point from the engine logical to the control coordinates
        /// (i.e. aligned to the upper left corner of the control, used for control 
        /// parenting and for tail alignment in info windows).
        /// </summary>
        /// <param name="logical">Engine logical coordinates</param>
        /// <returns>The converted point</returns>
        /// <remarks>Engine with projection utilization, e.g. Bing, should
        /// override this method to perform conversion from their projection.</remarks>
        public Point LogicalToPixel(Point logical)
        {
            return logical;
        }

        /// <summary>
        /// Converts a point from the control coordinates to the engine logical
        /// units.
        /// </summary>
        /// <param name="pixel">Pixel coordinates</param>
        /// <returns>The converted point</returns>
        /// <remarks>
        /// Engine with projection utilization, e.g. Bing, should
        /// override this method to perform conversion to their projection.
        /// </remarks>
        public Point PixelToLogical(Point pixel)
        {
            return pixel;
        }

        public SegmentVisibility SegmentToPixel(Coordinate from, Coordinate to, out Point? startPoint, out Point? endPoint)
        {
            throw new NotSupportedException();
        }

        public void SetBackgroundColor(System.Windows.Media.Color color)
        {
            this.Background = new System.Windows.Media.SolidColorBrush(color);
        }

        public void SetMapInformation(IMapInformation info)
        {
        }

        public void SetCenter(Coordinate coordinate)
        {
            GeoPoint pt = this.CoordinateToGeoPoint(coordinate);

            // Moves the center while keeping the current scale.
            m_map.Zoom(m_map.CurrentScale, pt, false);
            this.RefreshAll();
        }

        public void SetCenterAndZoomLevelFromMeters(Coordinate coordinate, double meters)
        {
        }

        public void SetHeading(Heading heading)
        {
            RotateMap(heading);
            RefreshAll();
        }

        public void SetZoomLevel(double level)
        {
            // A level of 22, the SDK's maximum, becomes this engine's smallest scale. Any other
            // value is used directly as a scale.
            if (Math.Abs(level - 22.0) < double.Epsilon)
                level = MinScaleZoom;

            m_map.Zoom((float)level, false);
         
            // The zoom levels of BeNomad are different than the one of the Lantedor SDK and of the MapInfo implementation
            // In BeNomad, the level of zoom is int he range [0.5;1.5].

            this.RefreshAll();
        }

        public void ShowDashboard()
        {
        }

        /// <summary>
        /// Starts the continuous map pan.
        /// </summary>
        /// <param name="horizontal">The horizontal.</param>
        /// <param name="vertical">The vertical.</param>
        /// <returns>None</returns>
        public void StartContinuousPan(double horizontal, double vertical)
        {
            //Not supported
        }

        /// <summary>
        /// In manual zoom mode the scale is divided by 1.3, so 1.3 becomes 1.0, with MinScaleZoom
        /// as the lower limit. Nothing is refreshed if the scale did not change. In any other mode
        /// the zoom step is left to the view.
        /// </summary>
        public void ZoomIn()
        {
            bool hasZoom = false;
            // zoom smoothly only if we are in manual zoom mode of BeNomad
            if (m_map.Chart.ZoomMode == GraphicChart.ZoomModes.Manual)
            {
                float newScale = m_map.CurrentScale / 1.3f;

                if (newScale < MinScaleZoom)
                {
                    newScale = MinScaleZoom;
                }

                if (Math.Abs(newScale - m_map.CurrentScale) > float.Epsilon)
                {
                    m_map.Zoom(newScale, false); // zoom to the centre of the map
                    hasZoom = true;
                }
            }
            else
            {
                hasZoom = m_map.ZoomIn(false); // zoom for automatic (ZoomLevel is changed for each zoom)
            }

            if (hasZoom)
                this.RefreshAll();
        }

        /// <summary>
        /// In manual mode the scale is multiplied by 1.3 with no upper limit, for example 1.0
        /// becomes 1.3. The map is always refreshed.
        /// </summary>
        public void ZoomOut()
        {
            if (m_map.Chart.ZoomMode == GraphicChart.ZoomModes.Manual)
            {
                float newScale = m_map.CurrentScale * 1.3f;
                m_map.Zoom(newScale, false); // zoom to the centre of the map
            }
            else
            {
                m_map.ZoomOut(false); // zoom for automatic (ZoomLevel is changed for each zoom)
            }

            this.RefreshAll();
        }
       
        private GeoPoint CoordinateToGeoPoint(Coordinate coordinate)
        {
            return new GeoPoint(GPSMeasure.DDtoWGS84(coordinate.Longitude, MapGeoScale), GPSMeasure.DDtoWGS84(coordinate.Latitude, MapGeoScale));
        }
        /// <summary>
        /// Called with no button when the button was released outside the control. Ending a pan
        /// raises EndPan with null arguments, then a view change, then a refresh.
        /// </summary>
        private void DoMouseUp(MouseButton? mouseButton = null)
        {
            m_isMouseDown = false;
            if (m_state == ActiveState.Panning) // map was panning
            {
                m_state = ActiveState.Default;
                this.Cursor = Cursors.Arrow;
                if (EndPan != null)
                {
                    EndPan(this, null);
                }
                // Force ViewChange so that anyone can use it to listen to AND to EndPan
                this.OnMapViewChanged(this, new ViewEventArgs(-1));
                this.RefreshAll();
            }

            if (MouseUp != null)
            {
                MouseUp(this, new MapMouseEventArgs(mouseButton));
            }
        }

        /// <summary>
        /// Converte a geopoint to a Coordonnate
        /// </summary>
        private Coordinate GeoPointsToCoordinates(GeoPoint point)
        {
            // X holds the longitude; Coordinate takes the latitude first.
            var longitude = Wgs84ToDd(point.X);
            return new Coordinate(Wgs84ToDd(point.Y), longitude);
        }

        private void RefreshAll()
        {
            m_map.Redraw();
            this.OnRefreshed();
        }
        /// <summary>
        /// m_isMapRotating is reset in the finally block so that an exception does not leave view
        /// and refresh events blocked.
        /// </summary>
        private void RotateMap(Heading heading)
        {
            try
            {
                m_isMapRotating = true;
                Angle minAngleToRotateMap = new Angle(this.MinAngleToRotateMap);
                if (SnapMapRotationTo90Degrees)
                {
                    // When snapping is on, a heading within MinAngleToRotateMap of a compass point
                    // snaps the map to it. The map angle is the negated heading, so a heading of
                    // 90 gives -90.
                    if ((heading - new Heading(0)).GetAbsolute() <= minAngleToRotateMap)
                    {
                        m_map.ZAngle = 0;
                    }
                    if ((heading - new Heading(90)).GetAbsolute() <= minAngleToRotateMap)
                    {
                        m_map.ZAngle = -90;
                    }
                    if ((heading - new Heading(180)).GetAbsolute() <= minAngleToRotateMap)
                    {
                        m_map.ZAngle = -180;
                    }
                    if ((heading - new Heading(270)).GetAbsolute() <= minAngleToRotateMap)
                    {
                        m_map.ZAngle = -270;
                    }
                }
                // The map rotates only when the heading differs from the current angle by more
                // than MinAngleToRotateMap, which keeps small heading jitter from turning the map.
                if ((new Heading(-m_map.ZAngle, AngleUnit.Degree) - heading).GetAbsolute() > minAngleToRotateMap)
                {
                    m_map.ZAngle = (int)-heading.MapDegree;
                }
                // The delta is measured from the last heading that was passed in, even when the
                // map was not rotated.
                var deltaAngle = heading.MapDegree - this.m_previousRotation;

                if (this.MapRotated != null)
                {
                    this.MapRotated(this, new RotationEventArgs(deltaAngle, heading.MapDegree));
                }

                this.m_previousRotation = heading.MapDegree;
            }
            finally
            {
                m_isMapRotating = false;
            }
        }

        /// <summary>
        /// convertie WGS84 dd
        /// </summary>
        private double Wgs84ToDd (double pos) 
        {
            // Divides by MapGeoScale; if MapGeoScale is 0, the double division gives infinity or
            // NaN instead of throwing.
            return pos / MapGeoScale;
        }

        /// <summary>
        /// Adds a size-change event so the outer control can refresh and raise ViewChanged.
        /// </summary>
        private sealed class BeNomadView : UIView
        {
            public event EventHandler RenderSizeChanged;

            protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
            {
                base.OnRenderSizeChanged(sizeInfo);

                EventHandler handler = RenderSizeChanged;
                if (handler != null) handler(this, EventArgs.Empty);
            }
        }
    }
}
