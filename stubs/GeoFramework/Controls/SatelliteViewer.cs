// Replacement of GeoFramework (GeoFramework.Controls), written from the project's callers.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace GeoFramework.Controls
{
	/// <summary>
	/// The sky dial of a satellite view: horizon and 30/60 degree elevation rings, azimuth ticks
	/// and N/E/S/W. The program gives it no satellites, so none are drawn.
	/// </summary>
	public class SatelliteViewer : PolarControl
	{
		public SatelliteViewer()
		{
			PseudorandomNumberFont = Font;
			PseudorandomNumberColor = Color.Black;
			MaximumR = 90F;
		}

		/// <summary>Kept for the designer: colours and font of the satellites, which the program never gives.</summary>
		public Color ExcellentSignalFillColor { get; set; }
		public Color ExcellentSignalOutlineColor { get; set; }
		public Color GoodSignalFillColor { get; set; }
		public Color GoodSignalOutlineColor { get; set; }
		public Color ModerateSignalFillColor { get; set; }
		public Color ModerateSignalOutlineColor { get; set; }
		public Color PoorSignalFillColor { get; set; }
		public Color PoorSignalOutlineColor { get; set; }
		public Color NoSignalFillColor { get; set; }
		public Color NoSignalOutlineColor { get; set; }
		public Color FixColor { get; set; }
		public Color PseudorandomNumberColor { get; set; }
		public Font PseudorandomNumberFont { get; set; }

		/// <summary>Kept for the designer: elevation 0 at the edge.</summary>
		public RotationOrientation RotationOrientation { get; set; }

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Graphics g = e.Graphics;
			g.SmoothingMode = SmoothingMode.AntiAlias;
			PointF center;
			float radius;
			if (!Dial(out center, out radius))
				return;

			using (Pen major = new Pen(MajorTickColor), minor = new Pen(MinorTickColor))
			{
				for (int elevation = 0; elevation < 90; elevation += 30)
				{
					float r = radius * (90 - elevation) / 90F;
					g.DrawEllipse(elevation == 0 ? major : minor, center.X - r, center.Y - r, 2 * r, 2 * r);
				}
				for (int azimuth = 0; azimuth < 360; azimuth += 15)
				{
					float length = radius * (azimuth % 90 == 0 ? 1F : 0.08F);
					g.DrawLine(azimuth % 90 == 0 ? minor : major, At(center, azimuth, radius), At(center, azimuth, radius - length));
				}
			}
			string[] directions = { "N", "E", "S", "W" };
			using (Brush brush = new SolidBrush(DirectionLabelColor))
				for (int i = 0; i < 4; i++)
				{
					SizeF size = g.MeasureString(directions[i], DirectionLabelFont);
					PointF at = At(center, i * 90, radius - Math.Max(size.Width, size.Height) * 0.7F);
					g.DrawString(directions[i], DirectionLabelFont, brush, at.X - size.Width / 2, at.Y - size.Height / 2);
				}
		}
	}

	public enum RotationOrientation
	{
		CounterClockwise,
		Clockwise
	}
}
