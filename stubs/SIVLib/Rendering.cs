// Plain stand-in for the rendering part of the third-party map library (SIVLib), which cannot be
// had: the view draws nothing. It keeps the state it is given and converts linearly between map
// units and pixels around its centre at the current scale, so that the map control's code runs.
using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using SIVLib.Geocoding;

namespace SIVLib.Fleet
{
    /// <summary>
    /// The fleet manager handed to the view; this stand-in holds no fleet.
    /// </summary>
    public class FleetMgr
    {
    }
}

namespace SIVLib.Rendering
{
    /// <summary>
    /// The chart of a view: how it zooms.
    /// </summary>
    public class GraphicChart
    {
        public enum ZoomModes
        {
            Manual,
            Automatic
        }

        public ZoomModes ZoomMode { get; set; } = ZoomModes.Manual;
    }

    public class ViewEventArgs : EventArgs
    {
        public ViewEventArgs(int value)
        {
            Value = value;
        }

        public int Value { get; }
    }
}

namespace SIVLib.Rendering.WPF
{
    /// <summary>
    /// The map view. One pixel holds CurrentScale * Factor map units; Y grows to the north.
    /// </summary>
    public class UIView : FrameworkElement, IDisposable
    {
        private const float DefaultFactor = 10;

        private GeoPoint m_center;
        private int m_zAngle;

        public event EventHandler<Rendering.ViewEventArgs> ViewChanged;

        public Rendering.GraphicChart Chart { get; private set; } = new Rendering.GraphicChart();

        public float CurrentScale { get; private set; } = 1;

        public float Factor { get; private set; } = DefaultFactor;

        public float InitFactor { get; } = DefaultFactor;

        public GeoPoint RealCenterPoint
        {
            get { return m_center; }
        }

        public int ZAngle
        {
            get { return m_zAngle; }
            set { m_zAngle = value; OnViewChanged(); }
        }

        /// <summary>
        /// The loaded maps' extent.
        /// </summary>
        public GeoRect InitialRealRect { get; private set; }

        /// <summary>
        /// What the view's size shows.
        /// </summary>
        public GeoRect RealRect
        {
            get { return new GeoRect(DeProject(new Point(0, 0)), DeProject(new Point(ActualWidth, ActualHeight))); }
        }

        private double UnitsPerPixel
        {
            get { return CurrentScale * Factor; }
        }

        public void Initialize(SVSMgr svsMgr, Rendering.GraphicChart chart, Fleet.FleetMgr fleetMgr, ushort maxNbTexts, bool redraw, bool drawTexts)
        {
            Chart = chart;
            InitialRealRect = svsMgr.Extent;
            ZoomInitial(redraw);
        }

        public Point Project(GeoPoint point)
        {
            return new Point(ActualWidth / 2 + (point.X - m_center.X) / UnitsPerPixel, ActualHeight / 2 - (point.Y - m_center.Y) / UnitsPerPixel);
        }

        public Rect Project(GeoRect rect)
        {
            return new Rect(Project(rect.Min), Project(rect.Max));
        }

        public GeoPoint DeProject(Point pixel)
        {
            return new GeoPoint((int)Math.Round(m_center.X + (pixel.X - ActualWidth / 2) * UnitsPerPixel),
                                (int)Math.Round(m_center.Y - (pixel.Y - ActualHeight / 2) * UnitsPerPixel));
        }

        public void Zoom(float scale, bool redraw)
        {
            Zoom(scale, m_center, redraw);
        }

        public void Zoom(float scale, GeoPoint center, bool redraw)
        {
            CurrentScale = scale;
            m_center = center;
            OnViewChanged();
        }

        /// <summary>
        /// Centres on the rectangle and takes the scale at which it fits the view.
        /// </summary>
        public void Zoom(GeoRect rect, bool redraw)
        {
            double fit = Math.Max((rect.Max.X - rect.Min.X) / Math.Max(ActualWidth, 1), (rect.Max.Y - rect.Min.Y) / Math.Max(ActualHeight, 1)) / Factor;
            Zoom(fit > 0 ? (float)fit : CurrentScale, new GeoPoint((rect.Min.X + rect.Max.X) / 2, (rect.Min.Y + rect.Max.Y) / 2), redraw);
        }

        public bool ZoomIn(bool redraw)
        {
            Factor /= 2;
            OnViewChanged();
            return true;
        }

        public bool ZoomOut(bool redraw)
        {
            Factor *= 2;
            OnViewChanged();
            return true;
        }

        /// <summary>
        /// Back to the initial factor, at scale 1, on the centre of the maps' extent.
        /// </summary>
        public void ZoomInitial(bool redraw)
        {
            Factor = InitFactor;
            Zoom(1, new GeoPoint((InitialRealRect.Min.X + InitialRealRect.Max.X) / 2, (InitialRealRect.Min.Y + InitialRealRect.Max.Y) / 2), redraw);
        }

        /// <summary>
        /// Moves the map with the pointer from one pixel to another.
        /// </summary>
        public void Move(Point from, Point to, bool redraw)
        {
            m_center = new GeoPoint(m_center.X - (int)Math.Round((to.X - from.X) * UnitsPerPixel),
                                    m_center.Y + (int)Math.Round((to.Y - from.Y) * UnitsPerPixel));
        }

        /// <summary>
        /// Nothing is drawn.
        /// </summary>
        public void Redraw(bool full = true)
        {
        }

        /// <summary>
        /// Writes a blank image of the view's size in the format named (Bmp, Png, Jpeg, Gif, Tiff).
        /// </summary>
        public void ToImage(Stream stream, string format)
        {
            BitmapEncoder encoder = format.ToLowerInvariant() switch
            {
                "bmp" => new BmpBitmapEncoder(),
                "png" => new PngBitmapEncoder(),
                "jpeg" => new JpegBitmapEncoder(),
                "gif" => new GifBitmapEncoder(),
                "tiff" => new TiffBitmapEncoder(),
                _ => throw new NotSupportedException(format)
            };
            int width = Math.Max(1, (int)ActualWidth);
            int height = Math.Max(1, (int)ActualHeight);
            encoder.Frames.Add(BitmapFrame.Create(BitmapSource.Create(width, height, 96, 96, PixelFormats.Bgr32, null, new byte[width * height * 4], width * 4)));
            encoder.Save(stream);
        }

        public void Dispose()
        {
            // Nothing is held.
        }

        /// <summary>
        /// Raised when the scale, the centre or the angle is set; moving the map with the pointer
        /// does not raise it.
        /// </summary>
        private void OnViewChanged()
        {
            ViewChanged?.Invoke(this, new Rendering.ViewEventArgs(0));
        }
    }
}
