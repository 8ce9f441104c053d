// Replacement of GeoFramework (GeoFramework.Controls), written from the project's callers.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace GeoFramework.Controls
{
	/// <summary>
	/// A compass dial turned by Rotation (that direction is drawn at the top) with a needle
	/// pointing at Value.
	/// </summary>
	public class Compass : PolarControl
	{
		private Azimuth value = Azimuth.North;
		private Azimuth rotation = Azimuth.North;

		public Compass()
		{
			AngleLabelFont = Font;
			AngleLabelColor = DirectionTickColor = Color.Black;
			NorthNeedleFillColor = Color.Red;
			SouthNeedleFillColor = Color.White;
			NorthNeedleOutlineColor = SouthNeedleOutlineColor = Color.Black;
			MaximumR = 100F;
		}

		/// <summary>The direction the needle points at.</summary>
		public Azimuth Value
		{
			get { return value; }
			set { this.value = value; Invalidate(); }
		}

		/// <summary>The direction drawn at the top of the dial.</summary>
		public Azimuth Rotation
		{
			get { return rotation; }
			set { rotation = value; Invalidate(); }
		}

		public Color AngleLabelColor { get; set; }
		public Font AngleLabelFont { get; set; }
		public Color DirectionTickColor { get; set; }
		public Color NorthNeedleFillColor { get; set; }
		public Color NorthNeedleOutlineColor { get; set; }
		public Color SouthNeedleFillColor { get; set; }
		public Color SouthNeedleOutlineColor { get; set; }

		/// <summary>Kept for the designer: the dial is drawn on the UI thread as Value and Rotation change.</summary>
		public bool IsUsingRealTimeData { get; set; }

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Graphics g = e.Graphics;
			g.SmoothingMode = SmoothingMode.AntiAlias;
			PointF center;
			float radius;
			if (!Dial(out center, out radius))
				return;

			using (Pen ring = new Pen(DirectionTickColor))
				g.DrawEllipse(ring, center.X - radius, center.Y - radius, 2 * radius, 2 * radius);
			string[] directions = { "N", "E", "S", "W" };
			for (int angle = 0; angle < 360; angle += 5)
			{
				bool direction = angle % 90 == 0, major = angle % 30 == 0;
				Color color = direction ? DirectionTickColor : major ? MajorTickColor : MinorTickColor;
				float length = radius * (direction ? 0.16F : major ? 0.11F : 0.06F);
				using (Pen pen = new Pen(color, direction ? 2F : 1F))
					g.DrawLine(pen, Turned(center, angle, radius), Turned(center, angle, radius - length));
				if (direction)
					DrawLabel(g, directions[angle / 90], DirectionLabelFont, DirectionLabelColor, Turned(center, angle, radius * 0.68F));
				else if (major)
					DrawLabel(g, angle.ToString(), AngleLabelFont, AngleLabelColor, Turned(center, angle, radius * 0.7F));
			}

			double needle = (double)value;
			float width = radius * 0.09F;
			PointF tip = Turned(center, needle, radius * 0.55F), tail = Turned(center, needle + 180, radius * 0.55F);
			PointF left = Turned(center, needle - 90, width), right = Turned(center, needle + 90, width);
			DrawNeedleHalf(g, new[] { tip, left, right }, NorthNeedleFillColor, NorthNeedleOutlineColor);
			DrawNeedleHalf(g, new[] { tail, left, right }, SouthNeedleFillColor, SouthNeedleOutlineColor);
		}

		/// <summary>The point at distance from center in compass direction degrees, dial turned by Rotation.</summary>
		private PointF Turned(PointF center, double degrees, float distance)
		{
			return At(center, degrees - (double)rotation, distance);
		}

		private static void DrawLabel(Graphics g, string text, Font font, Color color, PointF at)
		{
			SizeF size = g.MeasureString(text, font);
			using (Brush brush = new SolidBrush(color))
				g.DrawString(text, font, brush, at.X - size.Width / 2, at.Y - size.Height / 2);
		}

		private static void DrawNeedleHalf(Graphics g, PointF[] points, Color fill, Color outline)
		{
			using (Brush brush = new SolidBrush(fill))
				g.FillPolygon(brush, points);
			using (Pen pen = new Pen(outline))
				g.DrawPolygon(pen, points);
		}
	}
}
