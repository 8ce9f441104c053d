using System;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.Drawing.Imaging;
using GeoFramework;
using CSPocketTerra;
using CaldaTec.BackCountryNavigator.DB;

namespace TelbeVo.PocketTerra
{
    /// <summary>
    /// Draws the rows of a table of points that lie inside the map, each with the symbol whose
    /// SymbolLinkValue is the row's SymbolLinkField value ("waypoint" when none is), and the value of
    /// LabelField as its label.  In a geoquery it finds the rows under the black pixels of the query
    /// bitmap, and in an entity info query the row whose symbol is under the pen.
    /// </summary>
    public class PointLayer : VectorLayer
    {
        // Properties

        private bool projectFromLatLong;
        /// <summary>True when the coordinate fields hold longitude and latitude, false when UTM metres in the map's zone</summary>
        public bool ProjectFromLatLong { get { return projectFromLatLong; } set { projectFromLatLong = value; } }

        private string pointXCoordField;
        public string PointXCoordField { get { return pointXCoordField; } set { pointXCoordField = value; } }

        private string pointYCoordField;
        public string PointYCoordField { get { return pointYCoordField; } set { pointYCoordField = value; } }

        private string symbolLinkField;
        public string SymbolLinkField { get { return symbolLinkField; } set { symbolLinkField = value; } }

        private SymbolCollection symbols;
        public SymbolCollection Symbols { get { return symbols; } set { symbols = value; } }

        private string labelField = "";
        /// <summary>The field drawn as the label of each point; "" for no labels</summary>
        public string LabelField { get { return labelField; } set { labelField = value; } }

        private Color labelColor = Color.Black;
        public Color LabelColor { get { return labelColor; } set { labelColor = value; } }

        private Color labelBackColor = Color.White;
        public Color LabelBackColor { get { return labelBackColor; } set { labelBackColor = value; } }

        private LabelAlignmentEnum labelAlignment = LabelAlignmentEnum.BottomCenter;
        public LabelAlignmentEnum LabelAlignment { get { return labelAlignment; } set { labelAlignment = value; } }

        private DataView dataSource = new DataTable().DefaultView;
        /// <summary>The rows read for the last drawing of the layer</summary>
        public DataView DataSource { get { return dataSource; } set { dataSource = value; } }

        Font lFont = new Font("Tahoma", 8, FontStyle.Regular);

        /// <summary>
        /// Constructor for PointLayer
        /// </summary>
        public PointLayer()
            : base()
        {
        }

        /// <summary>
        /// Draws the points inside the map, or with GeoQuery finds them: the rows whose point is black
        /// in QBitmap, or with EntityInfo the first row whose symbol covers X, Y.
        /// </summary>
        public override bool Draw(Graphics Screen, Graphics g, PocketTerraControl MainMap, bool GeoQuery, int X, int Y, Bitmap QBitmap, bool EntityInfo)
        {
            if (!base.Draw(Screen, g, MainMap, GeoQuery, X, Y, QBitmap, EntityInfo))
            {
                return false;
            }

            try
            {
                ReadPoints(MainMap);
            }
            catch (Exception ex)
            {
                Logger.E(this.GetType(), "Draw " + this.GISTable, ex);
                return false;
            }

            DataTable found = dataSource.Table.Clone();

            foreach (DataRowView row in dataSource)
            {
                if (row[PointXCoordField] == DBNull.Value || row[PointYCoordField] == DBNull.Value)
                {
                    continue;
                }
                double x = Convert.ToDouble(row[PointXCoordField]);
                double y = Convert.ToDouble(row[PointYCoordField]);
                Position pos = ProjectFromLatLong ? new Position(new Latitude(y), new Longitude(x))
                    : new Position(MainMap.Center.ZoneLetter, MainMap.Center.ZoneNumber, new Distance(x, DistanceUnit.Meters), new Distance(y, DistanceUnit.Meters));
                Point pt = MainMap.UserToPixels(pos);

                PointSymbol symbol = SymbolFor(Convert.ToString(row[SymbolLinkField]));
                Bitmap b = symbol.PointBitmap;
                Rectangle destrect;
                if (!MainMap.LargeIcons)
                {
                    destrect = new Rectangle(pt.X - b.Width / 2, pt.Y - b.Height / 2, b.Width, b.Height);
                }
                else
                {
                    destrect = new Rectangle(pt.X - b.Width, pt.Y - b.Height, b.Width * 2, b.Height * 2);
                }

                if (EntityInfo)
                {
                    if (destrect.Contains(X, Y))
                    {
                        FoundEntityID = Convert.ToString(row[UniqueIDField]);
                        found.ImportRow(row.Row);
                        break;
                    }
                }
                else if (GeoQuery)
                {
                    if (pt.X >= 0 && pt.Y >= 0 && pt.X < QBitmap.Width && pt.Y < QBitmap.Height
                        && QBitmap.GetPixel(pt.X, pt.Y).ToArgb() == Color.Black.ToArgb())
                    {
                        found.ImportRow(row.Row);
                    }
                }
                else
                {
                    using (ImageAttributes attr = new ImageAttributes())
                    {
                        attr.SetColorKey(symbol.TransparentColor, symbol.TransparentColor);
                        g.DrawImage(b, destrect, 0, 0, b.Width, b.Height, GraphicsUnit.Pixel, attr);
                    }

                    if (LabelField != "" && row[LabelField] != DBNull.Value)
                    {
                        // LabelAlignmentEnum.BottomCenter: centred under the symbol
                        string label = Convert.ToString(row[LabelField]);
                        SizeF size = g.MeasureString(label, lFont);
                        float lx = pt.X - size.Width / 2;
                        float ly = destrect.Bottom;
                        using (Brush backBrush = new SolidBrush(LabelBackColor))
                        {
                            g.FillRectangle(backBrush, lx, ly, size.Width, size.Height);
                        }
                        using (Brush textBrush = new SolidBrush(LabelColor))
                        {
                            g.DrawString(label, lFont, textBrush, lx, ly);
                        }
                    }
                }
            }

            if (GeoQuery)
            {
                FoundDataTable = found;
            }
            return true;
        }

        /// <summary>
        /// Reads into DataSource the rows of GISTable whose point is inside the map
        /// </summary>
        private void ReadPoints(PocketTerraControl MainMap)
        {
            double[] window;
            if (ProjectFromLatLong)
            {
                Position min = MainMap.MinPos;
                Position max = MainMap.MaxPos;
                window = new double[] { min.Longitude.DecimalDegrees, max.Longitude.DecimalDegrees, min.Latitude.DecimalDegrees, max.Latitude.DecimalDegrees };
            }
            else
            {
                window = new double[] { MainMap.UTMXMin, MainMap.UTMXMax, MainMap.UTMYMin, MainMap.UTMYMax };
            }

            using (DbConnection conn = DBConnect.Instance.CreateConnection())
            {
                using (DbCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "SELECT * FROM " + this.GISTable + " WHERE " +
                        PointXCoordField + " >= ? AND " + PointXCoordField + " <= ? AND " +
                        PointYCoordField + " >= ? AND " + PointYCoordField + " <= ?";
                    foreach (double d in window)
                    {
                        DbParameter parm = cmd.CreateParameter();
                        parm.DbType = DbType.Double;
                        parm.Value = d;
                        cmd.Parameters.Add(parm);
                    }

                    DataTable table = new DataTable(this.GISTable);
                    using (DbDataReader dr = cmd.ExecuteReader())
                    {
                        table.Load(dr);
                    }
                    DataSource = table.DefaultView;
                }
            }
        }

        /// <summary>
        /// The symbol whose SymbolLinkValue is the given value, else the "waypoint" symbol
        /// </summary>
        private PointSymbol SymbolFor(string linkValue)
        {
            foreach (PointSymbol s in Symbols)
            {
                if (s.SymbolLinkValue == linkValue)
                {
                    return s;
                }
            }
            return Symbols.Item(Symbols.IndexOf("waypoint"));
        }
    }
}
