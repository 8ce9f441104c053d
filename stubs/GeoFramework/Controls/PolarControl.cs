// Replacement of GeoFramework (GeoFramework.Controls), written from the project's callers.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GeoFramework.Controls
{
	/// <summary>What the round dials (Compass, SatelliteViewer) share: the designer's dial properties
	/// and the dial's geometry.</summary>
	public abstract class PolarControl : Control
	{
		protected PolarControl()
		{
			DoubleBuffered = true;
			SetStyle(ControlStyles.ResizeRedraw, true);
			DirectionLabelFont = Font;
			DirectionLabelColor = MajorTickColor = MinorTickColor = Color.Black;
		}

		public Color DirectionLabelColor { get; set; }
		public Font DirectionLabelFont { get; set; }
		public Color MajorTickColor { get; set; }
		public Color MinorTickColor { get; set; }

		/// <summary>Kept for the designer: angles run clockwise, north at the top; the polar radius at
		/// the centre and at the dial's edge; the drawing is done on the UI thread.</summary>
		public PolarCoordinateOrientation Orientation { get; set; }
		public float CenterR { get; set; }
		public float MaximumR { get; set; }
		public System.Threading.ThreadPriority ThreadPriority { get; set; }

		/// <summary>The dial's centre and radius in the client area; false where it has no room.</summary>
		protected bool Dial(out PointF center, out float radius)
		{
			radius = Math.Min(ClientSize.Width, ClientSize.Height) / 2F - 1;
			center = new PointF(ClientSize.Width / 2F, ClientSize.Height / 2F);
			return radius > 0;
		}

		/// <summary>The point at distance from center in compass direction degrees (0 at the top).</summary>
		protected static PointF At(PointF center, double degrees, float distance)
		{
			double radians = degrees * Math.PI / 180;
			return new PointF(center.X + distance * (float)Math.Sin(radians), center.Y - distance * (float)Math.Cos(radians));
		}
	}
}
