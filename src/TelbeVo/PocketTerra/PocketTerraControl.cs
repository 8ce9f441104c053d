/*
 * Draws a scrollable, zoomable map as a Windows Forms control by stacking the layers of a
 * LayerCollection, and turns mouse and scrollbar gestures into pans, zooms and spatial queries.
 * When RegenFlag is set, the static layers are rendered once into OffScreenBitmap. Later paints
 * reuse that bitmap, shift or scale it as drag feedback, and draw moving layers on top. Each
 * gesture raises a flag and records a start point on mouse down, updates offsets and invalidates
 * on mouse move, and on mouse up changes Center and MapScale and sets RegenFlag. Circle and
 * polygon queries paint a black mask, briefly re-center the view for a query paint, restore it and
 * raise GeoQuery; point queries raise EntityInfo. Pixel and UTM positions are converted around
 * Center, with MapScale as meters per pixel.
 */
#region

using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using CaldaTec.BackCountryNavigator.DB;
using CaldaTec.BackCountryNavigator.NControl;
using CaldaTec.BackCountryNavigator.Terraserver;
using CSPocketTerra;
using GeoFramework;
using org.geotools.proj4j;
using Bitmap = System.Drawing.Bitmap;
using Graphics = System.Drawing.Graphics;
using TerraScale = CaldaTec.BackCountryNavigator.Terraserver.Scale;

#endregion

namespace TelbeVo.PocketTerra
{
    /// <summary>
    /// This is the class that draws the map.  PocketTerra is essentially a UI and  the interface between
    /// different GIS servers. Terraserver is currently the only GIS server supported. However, here the  same
    /// is done by providing a list of layers that should be drawn.
    /// </summary>
    public class PocketTerraControl : Control
    {
        #region Utility Structures

        /// <summary>
        /// One view pushed by each full regeneration in OnPaint; GoBack reads the second-to-last
        /// entry to return to the view drawn before the current one.
        /// </summary>
        private class GoBackEntry //used to store previous maps
        {
            public Position Center;
            public double Scale;
            public Bitmap SavedBitmap;
        }

        #endregion

        #region Overhead Methods/Events

        #region New Delegates

        public delegate void BeforeDrawMapHandler(object sender, EventArgs e);

        public delegate void AfterDrawMapHandler(object sender, EventArgs e);

        /// <summary>
        /// Raised by EntityInfoQuery once per query, carrying either the entity that was hit or
        /// defaults with EntityID "-1".
        /// </summary>
        public delegate void EntityInfoEventHandler(object sender, EntityInfoEventArgs e);

        /// <summary>
        /// Raised at the end of CircleQuery and PolygonQuery with the result table of the topmost
        /// query-enabled layer.
        /// </summary>
        public delegate void GeoQueryEventHandler(object sender, GeoQueryEventArgs e);

        /// <summary>
        /// Selects how the mouse handlers read a gesture; Quiet matches no case in them, so in that
        /// mode clicks and drags only reach the base handlers.
        /// </summary>
        public enum UIModeEnum
        {
            Quiet,
            Zoom,
            ZoomBox,
            Pan,
            Info,
            CircleInfo,
            PolygonInfo
        }

        /// <summary>
        /// Specifies what GIS Server to retrieve map images. Currently only Terra Server
        /// is supported. In the future, possibly others may be supported.
        /// </summary>
        public enum GISServerTypeEnum
        {
            /// <summary>
            /// Only Valid Value at the moment.
            /// </summary>
            TerraServer,
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Builds the child controls before the real size is known: the scrollbars and zoom control
        /// are placed from the size at construction, and OnResize later re-sizes them and sets each
        /// scrollbar's Maximum to twice the matching dimension. The scroll timer starts disabled;
        /// the scrollbar handlers re-arm it.
        /// </summary>
        public PocketTerraControl()
        {
            // This call is required by the Windows Form Designer.
            EvalFlag = true;
            InitializeComponent();
            // Both scrollbars start with Maximum 91 until OnResize sets their real range from the
            // size.
            ScrollbarHorz = new HScrollBar();
            ScrollbarHorz.Maximum = 91;
            ScrollbarHorz.Height = 12;
            ScrollbarHorz.Width = Width;
            ScrollbarHorz.Location = new Point(0, Height - 30);
            Controls.Add(ScrollbarHorz);
            ScrollbarHorz.ValueChanged += ScrollbarHorz_ValueChanged;
            ScrollbarVert = new VScrollBar();
            ScrollbarVert.Maximum = 91;
            ScrollbarVert.Height = Height;
            ScrollbarVert.Width = 12;
            ScrollbarVert.Location = new Point(Width - 12, 0);
            Controls.Add(ScrollbarVert);
            ScrollbarVert.ValueChanged += ScrollbarVert_ValueChanged;
            uIFeedbackColor = Color.Red;
            ZoomControl = new ScaleControl1();
            ZoomControl.BackColor = Color.White;
            ZoomControl.ForeColor = Color.Silver;
            ZoomControl.RuleColor = Color.Blue;
            ZoomControl.NotchColor = Color.Orange;
            ZoomControl.Index = 4; //We want the default to be Middle
            ZoomControl.Location = new Point((Width - 144)/2, 12);
            // OnResize recomputes the zoom control's size and position from the final size.
            ZoomControl.Width = Width > 288 ? 288 : 144;
            ZoomControl.Height = Width > 288 ? 24 : 12;
            Controls.Add(ZoomControl);
            ZoomControl.BringToFront();
            ZoomControl.ScaleChanged += scaleControl_ScaleChanged;
            // A zero-sized control cannot back a Bitmap, so the offscreen buffer waits for
            // OnResize, which always creates one.
            if (Width > 0 && Height > 0)
            {
                OffScreenBitmap = new Bitmap(Width, Height); //drawn each time - copied otherwise!
            }
            // Forces the first paint to render all static layers into the buffer.
            RegenFlag = true;
            GoBackList = new ArrayList();
            // One-second timer that fires after the last scrollbar change; its Tick turns the
            // accumulated scroll offset into a new Center.
            ScrollTimer = new Timer();
            ScrollTimer.Enabled = false;
            ScrollTimer.Interval = 1000;
            ScrollTimer.Tick += ScrollTimer_Tick;
        }

        private void InitializeComponent()
        {
        }

        #endregion

        #region scaleControl_ScaleChanged

        /// <summary>
        /// Any scale change from the zoom control discards the cached bitmap, so the next paint
        /// re-renders at the new scale.
        /// </summary>
        private void scaleControl_ScaleChanged(object sender, PropertyChangedEventArgs e)
        {
            RegenFlag = true;
            Invalidate();
        }

        #endregion

        #region Constants

        /// <summary>
        /// Theme codes assigned to RasterLayer.TheTheme by GISServerType: topo for the DRG layers,
        /// photo for the DOQ layers.
        /// </summary>
        public const int THEMEPHOTO = 1;
        public const int THEMETOPO = 2;
        public const int THEMERELIEF = 3;
        public const int THEMEURBANAREA = 4;
        /// <summary>
        /// Compared against the squared drag distance, so a pan begins only once the pointer is 5
        /// pixels from the press; for example, dx 3 and dy 4 give 25.
        /// </summary>
        private const int PANTHRESHOLD = 25;

        #endregion

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #endregion

        #region Events

        public event BeforeDrawMapHandler BeforeDrawMap;
        public event AfterDrawMapHandler AfterDrawMap;
        public event EntityInfoEventHandler EntityInfo;
        public event GeoQueryEventHandler GeoQuery;

        #endregion

        #endregion

        #region Map Drawing

        /// <summary>
        /// Causes the map to be fully generated instead of using existing maps.
        /// For instance, this is used when the window size changes.
        /// </summary>
        public bool RegenFlag
        {
            get { return regenFlag; }
            // Setting it does not repaint on its own; callers pair it with Invalidate.
            set { regenFlag = value; }
        }

        /// <summary>
        /// Re-lays out the child controls and replaces the offscreen buffer with one of the new
        /// size. Each scrollbar's Maximum becomes twice the control dimension with the thumb in the
        /// middle, and the scroll handlers treat that middle value as no offset. A 240-pixel-wide
        /// control gets Maximum 480 and a resting Value of 240.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            ScrollbarHorz.Width = Width - 12;
            ScrollbarHorz.Location = new Point(0, Height - 12);
            ScrollbarHorz.Maximum = Width*2;
            ScrollbarHorz.Value = ScrollbarHorz.Maximum/2;
            ScrollbarVert.Height = Height - 12;
            ScrollbarVert.Location = new Point(Width - 12, 0);
            ScrollbarVert.Maximum = Height*2;
            ScrollbarVert.Value = ScrollbarVert.Maximum/2;
            // The zoom control grows to 288 by 24 only above 324 pixels; the constructor uses a
            // 288 threshold instead.
            ZoomControl.Width = Width > 324 ? 288 : 144;
            ZoomControl.Height = Width > 324 ? 24 : 12;
            ZoomControl.Location = new Point((Width - ZoomControl.Width)/2, 0);
            // The old buffer is disposed before it is replaced, and a zero dimension still gets a
            // 10 by 10 bitmap, so OnPaint has a bitmap after any resize.
            if (OffScreenBitmap != null)
                OffScreenBitmap.Dispose();
            if (Height > 0 && Width > 0)
            {
                OffScreenBitmap = new Bitmap(Width, Height); //drawn each time - copied otherwise!
            }
            else
            {
                OffScreenBitmap = new Bitmap(10, 10);
            }
            // The new buffer starts white, and RegenFlag is set so the next paint fills it with
            // the layers.
            Graphics og = Graphics.FromImage(OffScreenBitmap);
            using (var white = new SolidBrush(Color.White))
                og.FillRectangle(white, 0, 0, Width, Height);
            og.Dispose();
            RegenFlag = true;
            base.OnResize(e);
        }

        /// <summary>
        /// Erases the background only during a pan, when the strip left uncovered by the shifted
        /// bitmap needs the background color; otherwise the background is left unpainted.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (PanFlag)
            {
                base.OnPaintBackground(e);
            }
        }

        /// <summary>
        /// Takes one of three paths. With RegenFlag clear, it shows the cached buffer plus live
        /// gesture feedback or moving layers. With RegenFlag and GeoQueryFlag both set, it lets
        /// query-enabled layers draw against GeoQueryBitmap. With only RegenFlag set, it re-renders
        /// the static layers into the buffer, records a GoBackEntry, clears RegenFlag and
        /// invalidates, so a second paint shows the result.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                // Restricts drawing on the target Graphics to the invalidated rectangle.
                e.Graphics.Clip = new Region(e.ClipRectangle);
                if (!RegenFlag)
                {
                    if (PanFlag)
                    {
                        // Shifts the buffer by the drag distance; for a press at (100,100) and the
                        // pointer at (130,90), the map is drawn 30 pixels right and 10 up.
                        e.Graphics.DrawImage(OffScreenBitmap, PanCenterX - PanStartX, PanCenterY - PanStartY);
                    }
                    else if (ZoomFlag)
                    {
                        // Zoom the bitmap by the amount that they've specified in the ZoomOffset variable.
                        var r = new Rectangle(0, 0, Width, Height);
                        // The source rectangle is grown by ZoomOffsetY on every side, centered on
                        // the buffer, and squeezed into the control. With Width 240 and an offset
                        // of 20, the source is 280 wide starting at -20, so the map shrinks to
                        // 240/280 of its size as a preview of zooming out; a negative offset crops
                        // and enlarges instead.
                        var r2 = new Rectangle((Width - (Width + ZoomOffsetY*2))/2, (Height - (Height + ZoomOffsetY*2))/2,
                                               Width + ZoomOffsetY*2, Height + ZoomOffsetY*2);
                        e.Graphics.DrawImage(OffScreenBitmap, r, r2, GraphicsUnit.Pixel);
                    }
                    else if (ZoomBoxFlag)
                    {
                        e.Graphics.DrawImage(OffScreenBitmap, 0, 0);
                        // Min and Abs normalize the box, so dragging up or left from the start
                        // point still gives a positive width and height.
                        var r = new Rectangle(Math.Min(ZoomStartX, ZoomStartX + ZoomOffsetX), Math.Min(ZoomStartY, ZoomStartY + ZoomOffsetY),
                                              Math.Abs(ZoomOffsetX), Math.Abs(ZoomOffsetY));
                        e.Graphics.DrawRectangle(new Pen(uIFeedbackColor), r);
                    }
                    else if (CircleInfoFlag)
                    {
                        e.Graphics.DrawImage(OffScreenBitmap, 0, 0);
                        // The circle is centered on the press point, with the radius tracked in
                        // OnMouseMove.
                        var r = new Rectangle(CircleInfoStartX - CircleInfoRadius, CircleInfoStartY - CircleInfoRadius,
                                              CircleInfoRadius*2, CircleInfoRadius*2);
                        e.Graphics.DrawEllipse(new Pen(uIFeedbackColor), r);
                    }
                    else if (PolygonInfoFlag)
                    {
                        e.Graphics.DrawImage(OffScreenBitmap, 0, 0);
                        // PolygonPointList holds every point seen since the press, drawn as a
                        // closed outline.
                        var r = ((Point[]) (PolygonPointList.ToArray(typeof (Point))));
                        e.Graphics.DrawPolygon(new Pen(uIFeedbackColor), r);
                    }
                    else
                    {
                        // Idle view: the cached static layers, then each visible moving layer
                        // drawn straight onto the screen on every paint, so moving layers never
                        // enter the buffer.
                        e.Graphics.DrawImage(OffScreenBitmap, 0, 0);
                        int cnt;
                        // A failing Layers.Count, such as on a null collection, is treated as no
                        // layers.
                        try
                        {
                            cnt = Layers.Count;
                        }
                        catch
                        {
                            cnt = 0;
                        }
                        if (cnt > 0)
                        {
                            foreach (Layer aLayer in Layers.OrderedValues)
                            {
                                if (aLayer.Visible && aLayer.MovingLayer)
                                {
                                    aLayer.Draw(e.Graphics, e.Graphics, this, false, 0, 0, null, false);
                                }
                            }
                        }
                    }
                }
                else if (GeoQueryFlag)
                {
                    // Query paint: only visible layers with EnableGeoQuery draw, each given
                    // GeoQueryBitmap as the mask. The buffer and GoBackList are left untouched,
                    // and the caller resets the flags.
                    Cursor.Current = Cursors.WaitCursor;
                    foreach (Layer aLayer in Layers.OrderedValues)
                    {
                        if (aLayer.Visible && aLayer.EnableGeoQuery)
                        {
                            aLayer.Draw(e.Graphics, e.Graphics, this, true, 0, 0, GeoQueryBitmap, false);
                        }
                    }
                    Cursor.Current = Cursors.Default;
                }
                else
                {
                    Cursor.Current = Cursors.WaitCursor;
                    Graphics ig = Graphics.FromImage(OffScreenBitmap); //must dispose
                    try
                    {
                        // The buffer is erased to white, then each visible non-moving layer is
                        // drawn in Layers.OrderedValues order.
                        ig.FillRectangle(new SolidBrush(Color.White), 0, 0, Width, Height); //erase canvas
                        foreach (Layer aLayer in Layers.OrderedValues)
                        {
                            if (aLayer.Visible && !aLayer.MovingLayer)
                            {
                                // Each layer receives both the screen Graphics and the buffer
                                // Graphics.
                                aLayer.Draw(e.Graphics, ig, this, false, 0, 0, null, false);
                            }
                        }
                    }
                    finally
                    {
                        if (ig != null)
                            ig.Dispose();
                    }
                    Cursor.Current = Cursors.Default;
                    // Every completed regeneration pushes the view it drew, so the last entry in
                    // GoBackList is the most recently drawn view.
                    var gbe = new GoBackEntry();
                    gbe.Center = Center;
                    gbe.Scale = MapScale;
                    GoBackList.Add(gbe);
                    // Clearing RegenFlag before Invalidate makes the follow-up paint take the
                    // cached path instead of regenerating again.
                    RegenFlag = false;
                    Invalidate();
                }
            }
            catch (Exception ex)
            {
                // On any failure the cursor is restored and RegenFlag is cleared, so the next
                // paint shows the buffer as it stands rather than retrying the render.
                Logger.E(GetType(), "OnPaint", ex);
                Cursor.Current = Cursors.Default;
                Cursor.Show();
                RegenFlag = false;
            }
            base.OnPaint(e);
        }

        #endregion

        #region The map and its Properties

        /// <summary>
        /// Backs the Layers property; GISServerType, SetupLayersFromDatabase and the queries read
        /// it, some through the property and some directly.
        /// </summary>
        private LayerCollection layers = new LayerCollection();

        public LayerCollection Layers
        {
            get { return layers; }
            set { layers = value; }
        }

        /// <summary>
        /// Setting TerraServer registers seven raster layers that share the database connection
        /// string: topo (DRG) and photo (DOQ) layers at 64 m, 16 m and 4 m, plus a 1 m photo layer.
        /// A layer whose name is already present is left as it is, so setting the property twice
        /// adds nothing new. Any exception is logged, and the remaining layers are skipped.
        /// </summary>
        public GISServerTypeEnum GISServerType
        {
            get { return gISServerType; }
            set
            {
                gISServerType = value;
                if (gISServerType == GISServerTypeEnum.TerraServer)
                {
                    try
                    {
                        var layers = Layers;
                        // A null Layers is replaced by a new collection, which is assigned back at
                        // the end of the block.
                        if (layers == null)
                        {
                            layers = new LayerCollection();
                        }
                        RasterLayer rl;
                        //RasterLayer is most common type
                        string dataSource = DBConnect.Instance.DataSourceString;
                        rl = new RasterLayer();
                        rl.ConnectionString = dataSource;
                        rl.Name = "64MDRG";
                        rl.Visible = true;
                        rl.GISTable = "RAS_64MDRG";
                        // Display ranges chain by resolution: 64 m layers cover 1600 to 20000, 16
                        // m layers 400 to 1600, and 4 m layers 0 to 400, so neighbouring bands
                        // meet at their ends.
                        rl.DisplayMinimumScale = 1600;
                        rl.DisplayMaximumScale = 20000;
                        rl.TheTheme = THEMETOPO;
                        rl.TheScale = TerraScale.Scale64m;
                        rl.TileSize = 200;
                        if (layers[rl.Name] == null)
                        {
                            layers.Add(rl);
                        }

                        rl = new RasterLayer();
                        rl.ConnectionString = dataSource;
                        rl.Name = "64MDOQ";
                        rl.Visible = true;
                        rl.GISTable = "RAS_64MDOQ";
                        rl.DisplayMinimumScale = 1600;
                        rl.DisplayMaximumScale = 20000;
                        rl.TheTheme = THEMEPHOTO;
                        rl.TheScale = TerraScale.Scale64m;
                        rl.TileSize = 200;
                        if (layers[rl.Name] == null)
                        {
                            layers.Add(rl);
                        }

                        rl = new RasterLayer();
                        rl.ConnectionString = dataSource;
                        rl.Name = "16MDRG";
                        rl.Visible = true;
                        rl.GISTable = "RAS_16MDRG";
                        rl.DisplayMinimumScale = 400;
                        rl.DisplayMaximumScale = 1600;
                        rl.TheTheme = THEMETOPO;
                        rl.TheScale = TerraScale.Scale16m;
                        rl.TileSize = 200;
                        if (layers[rl.Name] == null)
                        {
                            layers.Add(rl);
                        }

                        rl = new RasterLayer();
                        rl.ConnectionString = dataSource;
                        rl.Name = "16MDOQ";
                        rl.Visible = true;
                        rl.GISTable = "RAS_16MDOQ";
                        rl.DisplayMinimumScale = 400;
                        rl.DisplayMaximumScale = 1600;
                        rl.TheTheme = THEMEPHOTO;
                        rl.TheScale = TerraScale.Scale16m;
                        rl.TileSize = 200;
                        if (layers[rl.Name] == null)
                        {
                            layers.Add(rl);
                        }

                        rl = new RasterLayer();
                        rl.ConnectionString = dataSource;
                        rl.Name = "4MDRG";
                        rl.Visible = true;
                        rl.GISTable = "RAS_4MDRG";
                        rl.DisplayMinimumScale = 0;
                        rl.DisplayMaximumScale = 400;
                        rl.TheTheme = THEMETOPO;
                        rl.TheScale = TerraScale.Scale4m;
                        rl.TileSize = 200;
                        if (layers[rl.Name] == null)
                        {
                            layers.Add(rl);
                        }
                        rl = new RasterLayer();
                        rl.ConnectionString = dataSource;
                        rl.Name = "4MDOQ";
                        rl.Visible = true;
                        rl.GISTable = "RAS_4MDOQ";
                        rl.DisplayMinimumScale = 0;
                        rl.DisplayMaximumScale = 400;
                        rl.TheTheme = THEMEPHOTO;
                        rl.TheScale = TerraScale.Scale4m;
                        rl.TileSize = 200;
                        if (layers[rl.Name] == null)
                        {
                            layers.Add(rl);
                        }

                        rl = new RasterLayer();
                        rl.ConnectionString = dataSource;
                        rl.Name = "1MDOQ";
                        rl.Visible = true;
                        rl.GISTable = "RAS_1MDOQ";
                        rl.DisplayMinimumScale = 0;
                        // The 1 m photo layer's band of 0 to 150 lies inside the 4 m band, so both
                        // qualify at scales up to 150.
                        rl.DisplayMaximumScale = 150;
                        rl.TheTheme = THEMEPHOTO;
                        rl.TheScale = TerraScale.Scale1m;
                        rl.TileSize = 200;
                        if (layers[rl.Name] == null)
                        {
                            layers.Add(rl);
                        }
                        Layers = layers;
                    }
                    catch (Exception ex)
                    {
                        Logger.E(GetType(), "GISServerType", ex);
                    }
                }
            }
        }

        /// <summary>
        /// A double. The number of units per pixel
        /// </summary>
        public double MapScale
        {
            // Stored in the zoom control rather than in this class, so the zoom control and the
            // map read the same value.
            get { return ZoomControl.Scaling; }
            set { ZoomControl.Scaling = value; }
        }

        public string LicenseKey
        {
            get { return licenseKey; }
            set
            {
                licenseKey = value;
                // Only a key equal to this string clears EvalFlag; any other value, including
                // null, sets it.
                if (licenseKey == "LICENSE_KEY_PLACEHOLDER")
                {
                    EvalFlag = false;
                }
                else
                {
                    EvalFlag = true;
                }
            }
        }

        /// <summary>
        /// This is the center of the map.
        /// </summary>
        public Position Center
        {
            get { return center; }
            set { center = value; }
        }

        /// <summary>
        /// Walks from Center half the view width west and half the height south, in meters; with
        /// Width 240 and MapScale 4 that is 480 m west. MaxPos goes the same distances east and
        /// north.
        /// </summary>
        public Position MinPos
        {
            get
            {
                return Center.TranslateTo(Azimuth.West, new Distance(Width/2d*MapScale, DistanceUnit.Meters))
                    .TranslateTo(Azimuth.South, new Distance(Height/2d*MapScale, DistanceUnit.Meters));
            }
        }

        public Position MaxPos
        {
            get
            {
                return Center.TranslateTo(Azimuth.East, new Distance(Width/2d*MapScale, DistanceUnit.Meters))
                    .TranslateTo(Azimuth.North, new Distance(Height/2d*MapScale, DistanceUnit.Meters));
            }
        }

        /// <summary>
        /// This and the three properties below give the view edges as plain easting and northing
        /// meters taken from Center. For example, easting 500000, Width 240 and MapScale 4 give
        /// 499520 to 500480.
        /// </summary>
        public double UTMXMin
        {
            get
            {
                Distance dx = Center.Easting;
                return (dx.ToMeters().Value) - (Width/2d*MapScale);
            }
        }

        public double UTMXMax
        {
            get
            {
                Distance dx = Center.Easting;
                return (dx.ToMeters().Value) + (Width/2d*MapScale);
            }
        }

        public double UTMYMin
        {
            get
            {
                Distance dx = Center.Northing;
                return (dx.ToMeters().Value) - (Height/2d*MapScale);
            }
        }

        public double UTMYMax
        {
            get
            {
                Distance dx = Center.Northing;
                return (dx.ToMeters().Value) + (Height/2d*MapScale);
            }
        }

        /// <summary>
        /// Determines whether the larger or smaller epxlorer icons will be used.
        /// </summary>
        public bool LargeIcons
        {
            get { return largeIcons; }
            set { largeIcons = value; }
        }

        public UIModeEnum UIMode
        {
            get { return uIMode; }
            set { uIMode = value; }
        }

        /// <summary>
        /// Double, this is the width in local map in UTM
        /// </summary>
        public double UserWidth
        {
            // Width of the view in meters; the setter divides by Width, so a zero Width gives an
            // infinite or NaN scale.
            get { return Width*MapScale; }
            set { MapScale = value/Width; }
        }

        /// <summary>
        /// Double, this is the height in local map in UTM
        /// </summary>
        public double UserHeight
        {
            // Same as UserWidth, measured along Height.
            get { return Height*MapScale; }
            set { MapScale = value/Height; }
        }

        /// <summary>
        /// The current UTM zone of the current map
        /// </summary>
        public int UTMZone
        {
            // Zone of Center; EntityInfoQuery uses it to tag the UtmPt it passes to UTMToLonLat.
            get { return Center.ZoneNumber; }
        }

        #endregion

        #region Misc. Properties

        /// <summary>
        /// Shows or hides both scrollbars together; their handlers stay attached either way.
        /// </summary>
        public bool ScrollBars
        {
            get { return scrollBars; }
            set
            {
                scrollBars = value;
                ScrollbarHorz.Visible = value;
                ScrollbarVert.Visible = value;
            }
        }

        public HScrollBar ScrollbarHorz
        {
            get { return scrollbarHorz; }
            set { scrollbarHorz = value; }
        }

        public VScrollBar ScrollbarVert
        {
            get { return scrollbarVert; }
            set { scrollbarVert = value; }
        }

        public ScaleControl1 ZoomControl
        {
            get { return scaleControl; }
            set { scaleControl = value; }
        }

        public Color UIFeedbackColor
        {
            get { return uIFeedbackColor; }
            set { uIFeedbackColor = value; }
        }

        #endregion

        #region Private Variables

        private Timer ScrollTimer;
        private GISServerTypeEnum gISServerType;
        /// <summary>
        /// Default view center at latitude 45 and longitude -119; ZoomToExtent returns to the same
        /// point when no layer has an extent.
        /// </summary>
        private Position center = new Position(new Latitude(45), new Longitude(-119));
        private bool EvalFlag;
        private string licenseKey;
        private bool largeIcons;
        private UIModeEnum uIMode;
        /// <summary>
        /// Cached render of the static layers, sized to the control; rebuilt in OnResize and
        /// refilled on each regeneration.
        /// </summary>
        public Bitmap OffScreenBitmap;
        private bool regenFlag;
        private bool scrollBars;
        private HScrollBar scrollbarHorz;
        private VScrollBar scrollbarVert;
        private ScaleControl1 scaleControl;
        private Color uIFeedbackColor;
        /// <summary>
        /// PanStart holds the press point or the scrollbar midpoint, and PanCenter the current
        /// pointer or scroll position; their difference is the offset OnPaint shifts the buffer by.
        /// </summary>
        private int PanCenterX;
        private int PanCenterY;
        private int PanStartX;
        private int PanStartY;
        private int ZoomStartY;
        private int ZoomStartX;
        /// <summary>
        /// ZoomOffsetY serves both Zoom (start minus current Y, positive when dragging up) and
        /// ZoomBox (current minus start Y, the signed box height).
        /// </summary>
        private int ZoomOffsetY;
        private int ZoomOffsetX;
        /// <summary>
        /// Holds GoBackEntry objects, one per full regeneration; GoBack removes two at a time.
        /// </summary>
        private ArrayList GoBackList;

        #endregion

        #region UI Control Variables

        /// <summary>
        /// Set once a drag passes the pan threshold or a scrollbar leaves its midpoint; while it is
        /// set, OnPaint shows the shifted buffer.
        /// </summary>
        public bool PanFlag;
        private bool ZoomFlag;
        private bool ZoomBoxFlag;
        private bool CircleInfoFlag;
        private int CircleInfoStartY;
        private int CircleInfoStartX;
        private int CircleInfoRadius;
        private bool GeoQueryFlag;
        /// <summary>
        /// Mask bitmap that exists only during CircleQuery or PolygonQuery and is disposed and
        /// nulled at their end.
        /// </summary>
        private Bitmap GeoQueryBitmap;
        private bool PolygonInfoFlag;
        private ArrayList PolygonPointList;
        /// <summary>
        /// Records a press in Pan mode, so moves without a prior press cannot start a pan.
        /// </summary>
        private bool bPanStarted;

        #endregion

        #region User Interface

        #region Mouse Events

        /// <summary>
        /// Records where a gesture starts and raises its flag; Info mode queries at once instead of
        /// waiting for mouse up.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            switch (UIMode)
            {
                case UIModeEnum.Info:
                    // The 9-pixel cross is drawn straight to the screen as feedback and is erased
                    // by the Invalidate after the query.
                    Graphics g = CreateGraphics();
                    var p = new Pen(uIFeedbackColor);
                    g.DrawLine(p, e.X - 4, e.Y, e.X + 4, e.Y);
                    g.DrawLine(p, e.X, e.Y - 4, e.X, e.Y + 4);
                    g.Dispose();
                    var current = new Point(e.X, e.Y); //remember this is the center of the map
                    EntityInfoQuery(PixelsToUser(current));
                    Invalidate();
                    break;
                case UIModeEnum.Pan:
                    bPanStarted = true;
                    PanStartX = e.X;
                    PanStartY = e.Y;
                    break;
                case UIModeEnum.Zoom:
                    ZoomFlag = true; //First a range is needed
                    ZoomStartY = e.Y;
                    break;
                case UIModeEnum.ZoomBox:
                    ZoomBoxFlag = true;
                    ZoomStartY = e.Y;
                    ZoomStartX = e.X;
                    break;
                case UIModeEnum.CircleInfo:
                    CircleInfoFlag = true;
                    CircleInfoStartY = e.Y;
                    CircleInfoStartX = e.X;
                    break;
                case UIModeEnum.PolygonInfo:
                    PolygonInfoFlag = true;
                    // A fresh list for each press, so each polygon starts from the press point.
                    PolygonPointList = new ArrayList();
                    PolygonPointList.Add(new Point(e.X, e.Y));
                    break;
            }
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Updates the gesture state started on mouse down and invalidates, leaving the drawing to
        /// OnPaint.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            switch (UIMode)
            {
                case UIModeEnum.Pan:
                    if (bPanStarted && e.Button != MouseButtons.None) // no button: the press ended elsewhere (in a context menu)
                    {
                        if (!PanFlag) //This is because there are spurious mouse move events that need to be filtered out
                        {
                            int deltaX, deltaY, Dist2;
                            deltaX = e.X - PanStartX;
                            deltaY = e.Y - PanStartY;
                            Dist2 = deltaX*deltaX + deltaY*deltaY;
                            if (Dist2 >= PANTHRESHOLD)
                            {
                                PanFlag = true;
                            }
                            else
                            {
                                PanFlag = false;
                            }
                        }
                    }
                    // Runs whenever PanFlag is set, including a pan started by a scrollbar, where
                    // the pointer position then replaces the scroll offset.
                    if (PanFlag)
                    {
                        PanCenterX = e.X;
                        PanCenterY = e.Y;
                        Invalidate();
                    }
                    break;
                case UIModeEnum.Zoom:
                    if (ZoomFlag)
                    {
                        ZoomOffsetY = ZoomStartY - e.Y; //range is from (0-150)
                        Invalidate();
                    }
                    break;
                case UIModeEnum.ZoomBox:
                    if (ZoomBoxFlag)
                    {
                        ZoomOffsetY = e.Y - ZoomStartY; //range is from (0-150)
                        ZoomOffsetX = e.X - ZoomStartX; //range is from (0-150)
                        Invalidate();
                    }
                    break;
                case UIModeEnum.CircleInfo:
                    if (CircleInfoFlag)
                    {
                        // The radius is the straight-line pixel distance from the press; for
                        // example, a move of 30 right and 40 down gives 50.
                        CircleInfoRadius =
                            Convert.ToInt32(Math.Sqrt(Math.Pow(e.X - CircleInfoStartX, 2) +
                                                      Math.Pow(e.Y - CircleInfoStartY, 2)));
                        Invalidate();
                    }
                    break;
                case UIModeEnum.PolygonInfo:
                    if (PolygonInfoFlag)
                    {
                        // Every move event adds a vertex, so the outline follows the pointer's
                        // path.
                        PolygonPointList.Add(new Point(e.X, e.Y));
                        Invalidate();
                    }
                    break;
            }
            base.OnMouseMove(e);
        }

        /// <summary>
        /// Turns the finished gesture into a map change or a query; the base handlers run first,
        /// before the view changes.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            switch (UIMode)
            {
                case UIModeEnum.Pan:
                    if (PanFlag)
                    {
                        // cx and cy are the drag distance in pixels, positive to the right and
                        // down.
                        int cx = e.X - PanStartX;
                        int cy = e.Y - PanStartY;

                        var p = new Point(Width/2 - cx, Height/2 - cy);
                        PixelsToUser(p);

                        // Convert pixels to UTM units of map
                        double nx = cx*MapScale;
                        double ny = cy*MapScale;

                        // Move map in positive direction. Be careful here, moving map positively
                        // means that map is moving down and left.
                        // The coordinates for the center remains the same but our units are moved
                        // out in the +x and +y directions.

                        center = center.TranslateTo(Azimuth.West, new Distance(nx, DistanceUnit.Meters));
                        // Moving Center west by the drag distance makes the content follow the
                        // pointer: at MapScale 4, a 10-pixel drag to the right moves Center 40 m
                        // west. Dragging down (cy positive) moves Center north.
                        center = center.TranslateTo(Azimuth.North, new Distance(ny, DistanceUnit.Meters));
                        PanFlag = false;
                        bPanStarted = false;
                        // RegenFlag is set before the Invalidate calls below, so the paint they
                        // trigger re-renders at the new Center.
                        RegenFlag = true;
                        if (cx < 0) //shifting to the left, show more on the right
                        {
                            Invalidate(new Rectangle(Width + cx, 0, -cx, Height));
                        }
                        else if (cx > 0) //shifing to the right, show more of the left
                        {
                            Invalidate(new Rectangle(0, 0, cx, Height));
                        }
                        if (cy < 0) //shifting up, more of the bottom
                        {
                            Invalidate(new Rectangle(0, Height + cy, Width, -cy));
                        }
                        else if (cy > 0) //shifting down, more of the top
                        {
                            Invalidate(new Rectangle(0, 0, Width, cy));
                        }
                    }
                    else
                    {
                        // A press released before the threshold only ends the pan and leaves the
                        // map untouched.
                        bPanStarted = false;
                    }
                    break;
                case UIModeEnum.Zoom:
                    if (ZoomFlag)
                    {
                        // The scale grows by the same ratio as the preview: Width 240 and an
                        // offset of 20 give a factor of 280/240, zooming out. A downward drag
                        // gives a negative offset and zooms in.
                        MapScale = MapScale*(Width + ZoomOffsetY*2d)/Width;
                        ZoomFlag = false;
                        RegenFlag = true;
                        Invalidate();
                    }
                    break;
                case UIModeEnum.ZoomBox:
                    if (ZoomBoxFlag)
                    {
                        // Default for a box under 5 pixels in either direction: half the scale, a
                        // 2x zoom around the box center.
                        double NewWidth = MapScale/2;
                        double NewHeight = MapScale/2;
                        if ((Math.Abs(ZoomOffsetX) >= 5) && (Math.Abs(ZoomOffsetY) >= 5))
                        {
                            // The scale that makes the box fill the control is computed for each
                            // direction, and the larger is kept so the whole box fits. With Width
                            // 240, Height 320, a 60 by 40 box and MapScale 8, this gives 2 and 1,
                            // so MapScale becomes 2.
                            NewWidth = MapScale*((double) Math.Abs(ZoomOffsetX)/(double) Width);
                            NewHeight = MapScale*((double) Math.Abs(ZoomOffsetY)/(double) Height);
                        }
                        // We need to recenter here on the NewCenter position.
                        var p = new Point((int) (ZoomStartX + ZoomOffsetX/2d), (int) (ZoomStartY + ZoomOffsetY/2d));
                        // The new center is computed before MapScale changes, since PixelsToUser
                        // uses the current scale.
                        Position NewPos = PixelsToUser(p);
                        if (NewWidth > NewHeight)
                        {
                            MapScale = NewWidth;
                        }
                        else
                        {
                            MapScale = NewHeight;
                        }
                        Center = NewPos;
                        ZoomBoxFlag = false;
                        RegenFlag = true;
                        Invalidate();
                    }
                    break;
                case UIModeEnum.CircleInfo:
                    if (CircleInfoFlag)
                    {
                        CircleInfoFlag = false;
                        var p = new Point(CircleInfoStartX, CircleInfoStartY);
                        // The radius converts from pixels to meters at the current scale, and the
                        // press point becomes the circle's center.
                        CircleQuery(CircleInfoRadius*MapScale, PixelsToUser(p));
                        Invalidate();
                    }
                    break;
                case UIModeEnum.PolygonInfo:
                    if (PolygonInfoFlag)
                    {
                        PolygonInfoFlag = false;
                        var vertices = new Position[PolygonPointList.Count];
                        for (int j = 0; j < PolygonPointList.Count; j++)
                        {
                            // Vertices are converted now, while Center and MapScale still match
                            // the screen the user drew on.
                            vertices[j] = PixelsToUser((Point) PolygonPointList[j]);
                        }
                        PolygonQuery(vertices);
                        Invalidate();
                    }
                    break;
                case UIModeEnum.Info:
                    break;
            }
        }

        #endregion

        #region ScrollBar Events

        /// <summary>
        /// Just overriding the Refresh method so that the map will be regenerated when the encompassing
        /// frame is refreshed.
        /// </summary>
        public override void Refresh()
        {
            // With RegenFlag set the normal refresh is used; otherwise OnPaint runs directly on a
            // new Graphics covering the whole client area.
            if (RegenFlag)
            {
                base.Refresh();
            }
            else //Refresh won't cause onpaint on a control without the focus (on pocket pc)
            {
                Graphics gg = CreateGraphics();
                OnPaint(new PaintEventArgs(gg, ClientRectangle));
                gg.Dispose();
            }
        }

        /// <summary>
        /// Treats a horizontal scroll as a pan. The midpoint is the no-offset value, so the reset
        /// in ScrollTimer_Tick returns here at once. PanCenterX mirrors the thumb: with Maximum 480
        /// and Value 260 it is 220, and OnPaint shifts the buffer by 220 - 240 = -20, which is 20
        /// pixels left.
        /// </summary>
        private void ScrollbarHorz_ValueChanged(object sender, EventArgs e)
        {
            if (ScrollbarHorz.Value == ScrollbarHorz.Maximum/2)
            {
                return;
            }
            if (!PanFlag)
            {
                PanFlag = true;
                PanStartX = ScrollbarHorz.Maximum/2;
                PanStartY = ScrollbarVert.Maximum/2;
            }
            PanCenterX = ScrollbarHorz.Maximum - ScrollbarHorz.Value;
            PanCenterY = ScrollbarVert.Maximum/2;
            // Disabling and then enabling restarts the interval, so the view is committed one
            // second after the last change.
            ScrollTimer.Enabled = false;
            ScrollTimer.Enabled = true;
            Invalidate();
        }

        private void ScrollbarVert_ValueChanged(object sender, EventArgs e)
        {
            if (ScrollbarVert.Value == ScrollbarVert.Maximum/2)
            {
                return;
            }
            if (!PanFlag)
            {
                PanFlag = true;
                PanStartX = ScrollbarHorz.Maximum/2;
                PanStartY = ScrollbarVert.Maximum/2;
            }
            // The vertical handler puts PanCenterX back at the midpoint, so the preview shows only
            // the latest bar's offset, while ScrollTimer_Tick reads both bars.
            PanCenterX = ScrollbarHorz.Maximum/2;
            PanCenterY = ScrollbarVert.Maximum - ScrollbarVert.Value;
            ScrollTimer.Enabled = false;
            ScrollTimer.Enabled = true;
            Invalidate();
        }

        private void ScrollTimer_Tick(object sender, EventArgs e)
        {
            // Recomputes each bar's offset from its current Value, then moves Center to the pixel
            // that offset would bring to the middle; for example, an offset of -20 makes the point
            // 20 pixels right of center the new Center.
            int cx = ScrollbarHorz.Maximum - ScrollbarHorz.Value - PanStartX;
            int cy = ScrollbarVert.Maximum - ScrollbarVert.Value - PanStartY;
            var p = new Point(Width/2 - cx, Height/2 - cy);
            Center = PixelsToUser(p);
            PanFlag = false;
            ScrollTimer.Enabled = false;
            RegenFlag = true;
            // Resetting both bars to the midpoint fires their handlers, which return at once
            // because the value equals the no-offset midpoint.
            ScrollbarHorz.Value = ScrollbarHorz.Maximum/2;
            ScrollbarVert.Value = ScrollbarVert.Maximum/2;
            Invalidate();
        }

        #endregion

        #endregion

        #region Public Methods

        /// <summary>
        /// Searches for a locations that are in an intersection with a central
        /// point and an occlusionRadius
        /// </summary>
        /// <param name="Radius">The radius of the circle area.</param>
        /// <param name="CCenter">The center of the circle area.</param>
        /// <returns>void, events are used to return a DataSet of Results.</returns>
        public void CircleQuery(double Radius, Position CCenter)
        {
            // Builds a query mask: a white bitmap the size of the control holding a black disk,
            // drawn after the view is briefly centered on CCenter and scaled so the disk's
            // diameter spans the shorter side.
            GeoQueryBitmap = new Bitmap(Width, Height); //drawn each time - copied otherwise!
            Graphics g = Graphics.FromImage(GeoQueryBitmap);
            g.FillRectangle(new SolidBrush(Color.White), 0, 0, Width, Height);
            var e = new PaintEventArgs(g, ClientRectangle);
            Position CenterOld = Center; //RememberOld
            double MapScaleOld = MapScale; //Remember Old
            Center = CCenter;
            int CircleRadius = 0;
            // The scale is set along the shorter dimension: Width 240 and Height 320 give
            // UserWidth = 2 * Radius and a 120-pixel disk radius, so a 600 m Radius means MapScale
            // 1200 / 240 = 5.
            if (Width >= Height)
            {
                UserHeight = Radius*2;
                CircleRadius = (Height/2);
            }
            else
            {
                UserWidth = Radius*2;
                CircleRadius = (Width/2);
            }
            // Create a filled black circle. Then get the query results
            var ellipseRect = new Rectangle((Width/2) - CircleRadius, (Height/2) - CircleRadius, CircleRadius*2,
                                            CircleRadius*2);
            g.FillEllipse(new SolidBrush(Color.Black), ellipseRect);
            // The fields are set directly, and OnPaint is called with the mask's Graphics, so it
            // takes the query branch; both flags are cleared right after, so later paints behave
            // normally.
            GeoQueryFlag = true;
            regenFlag = true;
            OnPaint(e);
            regenFlag = false;
            GeoQueryFlag = false;
            // Center and MapScale are restored before the event is raised, so handlers see the
            // original view.
            Center = CenterOld; //SetBack
            MapScale = MapScaleOld; //SetBack.
            var gqr = new GeoQueryEventArgs();
            gqr.LayerName = "";
            gqr.EntityDataTable = null;
            // Scans from the last ordered layer downward and takes the first with EnableGeoQuery;
            // if none qualifies, the event carries an empty name and a null table.
            ArrayList ordered = new ArrayList(layers.OrderedValues);
            for (int ind = layers.Count - 1; ind >= 0; ind--)
            {
                Layer aLayer = (Layer) ordered[ind];
                if (aLayer.EnableGeoQuery)
                {
                    gqr.LayerName = aLayer.Name;
                    gqr.EntityDataTable = aLayer.FoundDataTable;
                    break;
                }
            }
            g.Dispose();
            GeoQueryBitmap.Dispose();
            GeoQueryBitmap = null;
            if (GeoQuery != null)
                GeoQuery(this, gqr);
        }

        /// <summary>
        /// Given a series of positions representing a polygon, find all entities within the polygon.
        /// </summary>
        public void PolygonQuery(Position[] Vertices)
        {
            // Fewer than two vertices make the upper bound 0 or -1, and the query ends without
            // raising GeoQuery.
            if (Vertices.GetUpperBound(0) <= 0)
            {
                return;
            }
            GeoQueryBitmap = new Bitmap(Width, Height); //drawn each time - copied otherwise!
            Graphics g = Graphics.FromImage(GeoQueryBitmap);
            g.FillRectangle(new SolidBrush(Color.White), 0, 0, Width, Height);
            var e = new PaintEventArgs(g, ClientRectangle);
            Position CenterOld = Center; //RememberOld
            double MapScaleOld = MapScale; //Remember Old
            // Re-centers the view on the middle of the vertices' easting/northing box, kept in
            // Center's zone.
            RectangleF BB = CalculateBoundingRectangle(Vertices);
            Center = new Position(Center.ZoneLetter, Center.ZoneNumber,
                                  new Distance(BB.Left + (BB.Right - BB.Left)/2, DistanceUnit.Meters),
                                  new Distance(BB.Top + (BB.Bottom - BB.Top)/2, DistanceUnit.Meters));
            double w = 0;
            // The longer box side is fitted along the shorter control side, so the whole polygon
            // falls inside the mask: a 900 by 600 m box on a 240 by 320 control gives UserWidth
            // 900 and MapScale 3.75.
            if (BB.Width > BB.Height)
            {
                w = BB.Width;
            }
            else
            {
                w = BB.Height;
            }
            if (Width <= Height)
            {
                UserWidth = w;
            }
            else
            {
                UserHeight = w;
            }
            var pixels = new Point[Vertices.Length];
            for (int i = 0; i < Vertices.Length; i++)
            {
                // Vertices are converted after the re-centering, so their pixels fall within the
                // temporary view.
                pixels[i] = UserToPixels(Vertices[i]);
            }
            // Create a filled black polygon. Then get the query results
            g.FillPolygon(new SolidBrush(Color.Black), pixels);
            GeoQueryFlag = true;
            regenFlag = true;
            OnPaint(e);
            regenFlag = false;
            GeoQueryFlag = false;
            Center = CenterOld; //SetBack
            MapScale = MapScaleOld; //SetBack.
            var gqr = new GeoQueryEventArgs();
            gqr.LayerName = "";
            gqr.EntityDataTable = null;
            // The result is picked the same way as in CircleQuery.
            ArrayList ordered = new ArrayList(layers.OrderedValues);
            for (int ind = layers.Count - 1; ind >= 0; ind--)
            {
                Layer aLayer = (Layer) ordered[ind];
                if (aLayer.EnableGeoQuery)
                {
                    gqr.LayerName = aLayer.Name;
                    gqr.EntityDataTable = aLayer.FoundDataTable;
                    break;
                }
            }
            g.Dispose();
            GeoQueryBitmap.Dispose();
            GeoQueryBitmap = null;
            if (GeoQuery != null)
                GeoQuery(this, gqr);
        }

        /// <summary>
        /// Hit-tests one point against the query-enabled layers, from the last ordered layer down.
        /// Each layer draws into a fresh control-sized bitmap with the hit flag and the point's
        /// pixel coordinates, and the first whose FoundEntityID differs from "-1" supplies the
        /// result. EntityInfo is raised at most once, only when subscribed: with that hit, or with
        /// EntityID "-1", an empty layer name and a null table.
        /// </summary>
        public void EntityInfoQuery(Position InfoPoint)
        {
            int ind;
            int cnt = Layers.Count;
            var ip = UserToPixels(InfoPoint);
            var eiea = new EntityInfoEventArgs();
            eiea.X = ip.X;
            eiea.Y = ip.Y;
            eiea.EntityID = "-1";
            eiea.LayerName = "";
            eiea.EntityDataTable = null;
            eiea.UTMLocation = new UtmPt();
            eiea.UTMLocation.X = InfoPoint.Easting.ToMeters().Value;
            eiea.UTMLocation.Y = InfoPoint.Northing.ToMeters().Value;
            eiea.UTMLocation.Zone = UTMZone;
            eiea.LONLATLocation = new LonLatPt();
            // Latitude and longitude come from UTMToLonLat using Center's zone, since UTMZone
            // reads Center.
            eiea.LONLATLocation = UTMToLonLat(eiea.UTMLocation);
            bool foundit = false;
            ArrayList ordered = new ArrayList(Layers.OrderedValues);
            for (ind = cnt - 1; ind >= 0; ind--)
            {
                Layer aLayer = (Layer) ordered[ind];
                if (aLayer.EnableGeoQuery)
                {
                    var queryBitmap = new Bitmap(Width, Height); //drawn each time - copied otherwise!
                    Graphics ig = Graphics.FromImage(queryBitmap);
                    aLayer.Draw(ig, ig, this, true, eiea.X, eiea.Y, queryBitmap, true);
                    ig.Dispose();
                    queryBitmap.Dispose();
                    // Layers report no hit as "-1", matching the default set above.
                    if (aLayer.FoundEntityID != "-1")
                    {
                        eiea.EntityID = aLayer.FoundEntityID;
                        eiea.LayerName = aLayer.Name;
                        eiea.EntityDataTable = aLayer.FoundDataTable;
                        if (EntityInfo != null)
                            EntityInfo(this, eiea);
                        foundit = true;
                        break;
                    }
                }
            }
            if (!foundit && EntityInfo != null)
            {
                EntityInfo(this, eiea);
            }
        }

        /// <summary>
        /// Scans eastings and northings in meters; top holds the smallest northing and bottom the
        /// largest, so the rectangle's Top is the southern edge. For example, (500100, 5000200) and
        /// (500400, 5000800) give a rectangle at (500100, 5000200) with size 300 by 600. Sentinels
        /// of ±1e38 let the first vertex set all four edges; an empty array leaves right - left at
        /// about -2e38.
        /// </summary>
        public RectangleF CalculateBoundingRectangle(Position[] Vertices)
        {
            float left, right, top, bottom;
            left = (float) (1.0E+38); //the furthest left we've seen
            right = (float) (-1.0E+38); //the furthest right we've seen
            top = (float) (1.0E+38); //the furthers up we've seen
            bottom = (float) (-1.0E+38); //the furthest down we've seen

            foreach (var p in Vertices)
            {
                if (p.Easting.ToMeters().Value < left)
                {
                    left = (float) p.Easting.ToMeters().Value;
                }
                if (p.Easting.ToMeters().Value > right)
                {
                    right = (float) p.Easting.ToMeters().Value;
                }
                if (p.Northing.ToMeters().Value < top)
                {
                    top = (float) p.Northing.ToMeters().Value;
                }
                if (p.Northing.ToMeters().Value > bottom)
                {
                    bottom = (float) p.Northing.ToMeters().Value;
                }
            }
            return new RectangleF(left, top, right - left, bottom - top);
        }

        /// <summary>
        /// Converts from the Pixels used to specify distances on the screen
        /// to the coordinate used to specify UTM distances.
        /// </summary>
        /// <param name="Pixels">The point on the control, in pixels.</param>
        /// <returns>Position in UTM Local Map</returns>
        public Position PixelsToUser(Point Pixels)
        {
            //subtract width/2 for translation ZeroPosition into thew center of the display region
            double cx = (Pixels.X) - (Width/2);
            //Note that since the Ypoints count down, they must be reversed for proper calculation
            //The first part of the subtraction is what sets the zero position to teh center of the area.
            //becuase the y direction flips. Note that the Center is the center and does not get
            //changed.
            double cy = (Height/2) - Pixels.Y;
            //Gotta remember that these distances are in UTM! Thus they fall into the
            //ordinary arimetric mathmatical coordinate sysem and are not like the above
            //section where the direction changes.
            double dx = cx*MapScale;
            double dy = cy*MapScale;
            // For example, with Width 240, Height 320, MapScale 2 and pixel (140, 100), cx = 20
            // and cy = 60, giving a position 40 m east and 120 m north of Center. The result keeps
            // Center's zone.
            return new Position(Center.ZoneLetter, Center.ZoneNumber, Center.Easting.Add(dx), Center.Northing.Add(dy));
        }

        /// <summary>
        /// Converts from the UTM coordinates of a position to the Pixel
        /// coordinates of the control.
        /// </summary>
        public Point UserToPixels(Position UserXY)
        {
            // Inverts PixelsToUser by subtracting Center's easting and northing and dividing by
            // MapScale, with Y flipped so north is up.
            var pixel = new Point();
            double x, y, mx, my, kxmax, kymax, kxmin, kymin, kx, ky;
            Distance easting = UserXY.Easting;
            Distance eastingInMeters = easting.ToMeters();
            //backwards from the other one
            x = (eastingInMeters.Value - (center.Easting.ToMeters().Value));
            y = ((center.Northing.ToMeters().Value) - (UserXY.Northing.ToMeters().Value));
            mx = x/MapScale;
            my = y/MapScale;
            /* Remember that the top location, [0,0] is actually up and a little to the left of
           * the center
           */
            pixel.X = (int) ((Width/2) + mx);
            pixel.Y = (int) ((Height/2) + my);
            // The pixel is instead interpolated linearly in degrees between MinPos and MaxPos; a
            // longitude a quarter of the way from the west edge on a 240-wide view gives X 60.
            if (UserXY.ZoneNumber != Center.ZoneNumber)
            {
                //This position has "drifted" into a different Kruger/UTM zone,
                //so a latitude/longitude calculation must be performed
                kxmin = MinPos.Longitude.DecimalDegrees;
                kxmax = MaxPos.Longitude.DecimalDegrees;
                kymin = MinPos.Latitude.DecimalDegrees;
                kymax = MaxPos.Latitude.DecimalDegrees;
                kx = UserXY.Longitude.DecimalDegrees;
                ky = UserXY.Latitude.DecimalDegrees;
                pixel.X = (int) (((kx - kxmin)/(kxmax - kxmin))*Width);
                pixel.Y = (int) (((kymax - ky)/(kymax - kymin))*Height);
            }
            return pixel;
        }

        #endregion

        #region Map Generation and Management

        /// <summary>
        /// Goes back to a previous view of the map. Retrieves the last
        /// map (using the goBackList).
        /// </summary>
        public void GoBack()
        {
            // The last entry is the current view, so the one before it is restored. Both are
            // removed because the regeneration that follows pushes the restored view again: [A, B]
            // becomes [A]. With fewer than two entries, GetValue throws and the catch leaves
            // everything unchanged.
            try
            {
                Array entries = GoBackList.ToArray();
                GoBackEntry gbe = (GoBackEntry) entries.GetValue(entries.Length - 2);
                Center = gbe.Center;
                MapScale = gbe.Scale;
                GoBackList.RemoveAt(entries.Length - 1);
                GoBackList.RemoveAt(entries.Length - 2);
                RegenFlag = true;
                Invalidate();
            }
            catch
            {
                //bury it and do nothing
            }
        }

        /// <summary>
        /// Attempts to draw the entire map using the existing properties.
        /// If the map is empty...
        /// </summary>
        public void ZoomToExtent()
        {
            //Setting Center to the midpoint of the Layers.
            GeographicRectangle ge = Extent;
            // With no extent from any layer, the view returns to the default point at scale 16;
            // otherwise it centers on the extent and always uses scale 64.
            if (ge.IsEmpty)
            {
                Center = new Position(new Latitude(45), new Longitude(-119));
                MapScale = 16; //16m - it'll adjust so don't worry...
            }
            else
            {
                Center = ge.Center;
                Distance adx = ge.MedianWidth;
                Distance mdx = adx.ToMeters();
                double ellrx = (mdx.Value)/Width; //rx =>Newdistance/pixeldis
                Distance ady = ge.MedianHeight;
                Distance mdy = ady.ToMeters();
                double ellry = (mdy.Value)/Height; //ry => newdistance/pixels
                //we will always be safe in making the first entry into 64m covers the region
                MapScale = 64; //16 * 4 * 4
            }
        }

        /// <summary>
        /// Returns a geographic extent for the current map. Not layer based, rather by map.
        /// </summary>
        public GeographicRectangle Extent
        {
            get
            {
                // Unions the extents of RasterLayer instances whose CheckforExistence returns
                // true; empty extents are skipped, and if none contributes, the result stays
                // GeographicRectangle.Empty.
                GeographicRectangle TheRect = GeographicRectangle.Empty;
                double MaxDisplayScale = 0;
                foreach (Layer aLayer in Layers.Values)
                {
                    if (aLayer is RasterLayer)
                    {
                        var thelayer = aLayer as RasterLayer;
                        if (thelayer.CheckforExistence())
                        {
                            GeographicRectangle extent = aLayer.GetUTMExtent();
                            if (!extent.IsEmpty)
                            {
                                if (TheRect.IsEmpty)
                                {
                                    TheRect = extent;
                                }
                                else
                                {
                                    TheRect = TheRect.UnionWith(extent);
                                }
                            }
                            if (!extent.IsEmpty)
                            {
                                if (aLayer.DisplayMaximumScale > MaxDisplayScale)
                                {
                                    MaxDisplayScale = aLayer.DisplayMaximumScale;
                                }
                            }
                        }
                    }
                }
                return TheRect;
            }
        }

        #endregion

        #region Management of Layers

        /// <summary>
        /// Adds a RasterLayer for each raster table registered in the
        /// Geometry_Columns table of the SQLite database.
        /// </summary>
        public void SetupLayersFromDatabase(bool DeleteCurrentLayers)
        {
            // dr is declared outside the using blocks so the finally can close it if an exception
            // leaves it open.
            IDataReader dr = null;
            string sql = "SELECT Geometry_Type,SRID,G_TABLE_NAME FROM Geometry_Columns";
            try
            {
                using (var conn = DBConnect.Instance.CreateConnection())
                {
                    using (var cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = sql;
                        cmd.CommandType = CommandType.Text;
                        dr = cmd.ExecuteReader();
                        // Old raster layers are collected first and removed in a second pass, so
                        // the collection is not changed while its values are enumerated.
                        if (DeleteCurrentLayers)
                        {
                            //Go thru and remove all layers that are RasterLayers.
                            //First, make a list...
                            var RasterList = new ArrayList();
                            foreach (var lay in Layers.Values)
                            {
                                var rl = lay as RasterLayer;
                                if (rl != null)
                                {
                                    RasterList.Add(rl);
                                }
                            }
                            //now remove them
                            foreach (RasterLayer rl in RasterList)
                            {
                                Layers.Remove(rl.Name);
                            }
                        }
                        //The SRID column is actually the target column of the data...
                        while (dr.Read())
                        {
                            int InternalType = dr.GetInt32(dr.GetOrdinal("Geometry_Type"));
                            int TargetCol = dr.GetInt32(dr.GetOrdinal("SRID"));
                            string tablename = dr.GetString(dr.GetOrdinal("G_TABLE_NAME"));
                            // Only rows whose Geometry_Type is 20 become layers, each named after
                            // its table; no display scales are set here, and
                            // CalculateMinMaxDisplayScales can fill them.
                            if (InternalType == 20)
                            {
                                //Ok this is a registered raster type, and yes we should have it in there
                                var rl = new RasterLayer();
                                rl.ConnectionString = DBConnect.Instance.DataSourceString;
                                rl.GISTable = tablename;
                                rl.Name = tablename;
                                rl.TileSize = 200;
                                rl.Visible = true;
                                layers.Add(rl);
                            }
                        }
                        dr.Close(); //before the connection is disposed
                    }
                }
                //connection is closed...
            }
            catch(Exception ex)
            {
                // Errors are logged and swallowed, so a failed read can leave the old raster
                // layers removed and the new set only partly added.
                Logger.E(GetType(), "Reading layers from database", ex);
            }
            finally
            {
                if (dr != null && !dr.IsClosed)
                {
                    dr.Close();
                }
            }
        }

        /// <summary>
        /// This is a convenience function that make each of the RasterLayers have the same scheme for
        /// their Min/Max Display Scale. Most suited for an interface/wizard that makes geotiles and wants
        /// uniformity, not necessler for a GIS that provides its own config file, and is some sort of central
        /// set of layers. It would be within ones jurisdiction not to use it.
        /// </summary>
        public void CalculateMinMaxDisplayScales()
        {
            double currentdisplaymin = 1.0E+99;
            double currentdisplaymax = -1.0E+99;
            string MinLayerName = "";
            string MaxLayerName = "";
            double MaxDisplayScale, MinDisplayScale;
            //First, assign the Min/Max Display Scale of each layer.
            foreach (Layer thelayer in Layers.Values)
            {
                // GetType equality limits this to exact RasterLayer instances, unlike the is test
                // in Extent; invisible layers keep their scales.
                if (thelayer.GetType() == typeof (RasterLayer))
                {
                    if (thelayer.Visible)
                    {
                        MaxDisplayScale = -1;
                        MinDisplayScale = -1;
                        // Both bounds start at -1 and are overwritten with whatever the layer
                        // prefers.
                        thelayer.GetPreferredDisplayScale(ref MinDisplayScale, ref MaxDisplayScale);
                        thelayer.DisplayMaximumScale = MaxDisplayScale;
                        thelayer.DisplayMinimumScale = MinDisplayScale;
                    }
                }
            }
            //NEXT, find the layers with the smallest minimum and largest maximum Display Scale
            foreach (Layer thelayer in Layers.Values)
            {
                if (thelayer.GetType() == typeof (RasterLayer))
                {
                    if (thelayer.Visible)
                    {
                        // Strict comparisons keep the first layer seen when two share the extreme
                        // value.
                        if (thelayer.DisplayMinimumScale < currentdisplaymin)
                        {
                            MinLayerName = thelayer.Name;
                            currentdisplaymin = thelayer.DisplayMinimumScale;
                        }
                        if (thelayer.DisplayMaximumScale > currentdisplaymax)
                        {
                            MaxLayerName = thelayer.Name;
                            currentdisplaymax = thelayer.DisplayMaximumScale;
                        }
                    }
                }
            }
            // The finest layer's minimum drops to 0 and the coarsest layer's maximum rises to
            // 1e99; bands of 0–400, 400–1600 and 1600–20000 become 0–400, 400–1600 and 1600–1e99.
            if ((MinLayerName != "") && (MaxLayerName != ""))
            {
                var MinLayer = (Layer) Layers[MinLayerName];
                MinLayer.DisplayMinimumScale = 0;
                {
                    var MaxLayer = (Layer) Layers[MaxLayerName];
                    MaxLayer.DisplayMaximumScale = 1.0E+99;
                }
            }
        }

        #endregion

        #region Coordinate Conversions

        /// <summary>
        /// Original proj4j converter method
        /// </summary>
        /// <param name="UTMPoint"></param>
        /// <returns></returns>
        public LonLatPt UTMToLonLat(UtmPt UTMPoint)
        {
            // The zone's central meridian comes from 183 - 6 * zone, negated and multiplied by
            // π/180: zone 11 gives 117, and then about -2.042 is passed as lon_0.
            double centralmeridian = 183 - (UTMPoint.Zone*6);
            centralmeridian = -(centralmeridian/180)*3.141592654;
            // An inverse (-I) transverse Mercator on WGS84 with scale factor 0.9996 and a 500000 m
            // false easting; the invariant culture keeps a period as the decimal separator in
            // every locale.
            string[] args = {
                                "PROJ", "-I", "+proj=tmerc", "+ellps=WGS84", "+lon_0=" + centralmeridian.ToString(CultureInfo.InvariantCulture),
                                "+lat_0=0", "+k=0.9996000", "+x_0=500000", "+y_0=0", "+units=m"
                            };
            // A new projection is built on each call; easting and northing go in, and the result's
            // x is read as longitude and y as latitude.
            var projection = new Proj(args);
            var source = new XY(UTMPoint.X, UTMPoint.Y);
            XY dest = projection.ProcessXY(source);
            var newll = new LonLatPt();
            newll.Lat = dest.y;
            newll.Lon = dest.x;
            return newll;
        }

        /// <summary>
        /// Original proj4j converter method
        /// </summary>
        /// <param name="LonLatPoint"></param>
        /// <returns></returns>
        public UtmPt LonLatToUTM(LonLatPt LonLatPoint, int UTMZone)
        {
            // Same parameters as UTMToLonLat without -I, so longitude and latitude go in and
            // easting and northing come out for the given zone.
            double centralmeridian = 183 - (UTMZone*6);
            centralmeridian = -(centralmeridian/180)*3.141592654;
            string[] args = {
                                "PROJ", "+proj=tmerc", "+ellps=WGS84", "+lon_0=" + centralmeridian.ToString(CultureInfo.InvariantCulture), "+lat_0=0",
                                "+k=0.9996000", "+x_0=500000", "+y_0=0", "+units=m"
                            };
            var projection = new Proj(args);
            var source = new XY(LonLatPoint.Lon, LonLatPoint.Lat);
            XY dest = projection.ProcessXY(source);
            var newUTM = new UtmPt();
            newUTM.Y = dest.y;
            newUTM.X = dest.x;
            newUTM.Zone = UTMZone;
            return newUTM;
        }

        public UtmPt LonLatToUTM(LonLatPt LonLatPoint)
        {
            // The zone is taken from longitude: -119 gives 61 / 6 truncated to 10, plus 1, which
            // is zone 11; this zone is also stored on the result.
            int leftzone = (int) ((LonLatPoint.Lon + 180)/6) + 1; //leftmost
            double centralmeridian = 183 - (leftzone*6);
            centralmeridian = -(centralmeridian/180)*3.141592654;
            string[] args = {
                                "PROJ", "+proj=tmerc", "+ellps=WGS84", "+lon_0=" + centralmeridian.ToString(CultureInfo.InvariantCulture), "+lat_0=0",
                                "+k=0.9996000", "+x_0=500000", "+y_0=0", "+units=m"
                            };
            var projection = new Proj(args);
            var source = new XY(LonLatPoint.Lon, LonLatPoint.Lat);
            XY dest = projection.ProcessXY(source);
            var newUTM = new UtmPt();
            newUTM.Y = dest.y;
            newUTM.X = dest.x;
            newUTM.Zone = leftzone;
            return newUTM;
        }

        /// <summary>
        /// Scans the GEOMETRY_COLUMNS to pull out the SRID value of the loaded layers in order
        /// to determine, definitively, the source UTM Zone of the database.
        /// </summary>
        /// <param name="ConnectionString">A string. Should be a connectionstring consistent with the provider: IDB, OLEDB, ODBC...
        /// If the database connection object is already initialized with the connection string, that can be used as its value.
        /// </param>
        /// <returns>An integer. Is between 0 and 60, where 0 indicates failure to determine a standard UTM zone from geocoolumn data</returns>
        public int CalculateUTMZoneFromDatabase(string ConnectionString)
        {
            // Reads every SRID row; each value from 32600 to 32660 sets zonevalue to SRID - 32600
            // (32611 gives 11), so the last matching row wins and 0 means none matched.
            string sql = "SELECT SRID from GEOMETRY_COLUMNS";
            using (var conn = DBConnect.Instance.CreateConnection())
            {
                using (var cmd = conn.CreateCommand())
                {
                    cmd.CommandText = sql;
                    cmd.CommandType = CommandType.Text;
                    using (var dr = cmd.ExecuteReader())
                    {
                        bool hasrows = true;
                        hasrows = dr.Read();
                        int zonevalue = 0;
                        while (hasrows)
                        {
                            int SRID = dr.GetInt32(dr.GetOrdinal("SRID"));
                            if ((SRID - 32600 >= 0) && (SRID - 32600 <= 60))
                            {
                                //valid UTM zone WSG-84
                                zonevalue = SRID - 32600;
                            }
                            hasrows = dr.Read();
                        }
                        return zonevalue;
                    }
                }
            }
        }

        #endregion
    }
}
