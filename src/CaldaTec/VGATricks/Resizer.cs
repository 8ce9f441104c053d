/*
 * Doubles the layout of forms wider than 400 pixels, scaling each control's size and position by
 * two and recursing through child controls.
 */
using System;
using System.Windows.Forms;

// Convert.. stretch.. HALF-VGA apps to full screen 2x stretch.

namespace CaldaTec.VGATricks
{
	public class Resizer
	{
		public Resizer()
		{
		}

		public static void ExpandIfVGA(Form form)
		{
			// form.Width == 240 is implicit... we assume using PocketPC.
			if(form.Width > 400)
			{
				foreach(Control c in form.Controls)
				{
					ExpandControl(c);
				}
			}
		}

		public static void ExpandControl(Control c)
		{
			c.Size = new System.Drawing.Size(2*c.Size.Width, 2*c.Size.Height);
			c.Location = new System.Drawing.Point(2*c.Location.X, 2*c.Location.Y);

			// The children of a DataGrid are not visited; its column widths are doubled instead.
			// Each call doubles again, e.g. size 100x30 at (10,20) becomes 200x60 at (20,40).
			DataGrid d = c as DataGrid;
			if(d != null)
			{
				foreach(DataGridTableStyle ts in d.TableStyles)
				{
					foreach(DataGridColumnStyle cs in ts.GridColumnStyles)
					{
						cs.Width = 2*cs.Width;
					}
				}
			}
			else
			{
				foreach(Control child in c.Controls)
				{
					ExpandControl(child);
				}
			}
		}
	}
}
