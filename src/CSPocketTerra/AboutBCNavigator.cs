/*
 * Shows a fixed about text in a scrolling text box and hides the owner control while the form is
 * open. The constructor stores the owner, the Load handler hides it, and the Closed handler makes
 * it visible again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CSPocketTerra
{
	public class AboutBCNavigator : System.Windows.Forms.Form
	{
		internal System.Windows.Forms.TextBox TextBox1;
		private Control m_formParent = null;

		/// <summary>
		/// ctrlParent must not be null, because both the Load and Closed handlers set its Visible
		/// property.
		/// </summary>
		public AboutBCNavigator( Control ctrlParent)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            TextBox1.Text = "BackCountryNavigator is a GPS and mapping product from CaldaTec Software. www.outdoor-maps.example\r\n\r\n";
			TextBox1.Text += "Thanks to Microsoft and the USGS for the Terraserver web service which provides the maps used in this program. \r\n\r\n";
			TextBox1.Text += "Please send suggestions for the improvement of this program to support@outdoor-maps.example.\r\n\r\n";
			TextBox1.Text += "Enjoy the program!  \r\n";
			m_formParent = ctrlParent;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.TextBox1 = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// TextBox1
			// 
			this.TextBox1.BackColor = System.Drawing.Color.White;
			this.TextBox1.Location = new System.Drawing.Point(0, 2);
			this.TextBox1.Multiline = true;
			this.TextBox1.Name = "TextBox1";
			this.TextBox1.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.TextBox1.Size = new System.Drawing.Size(240, 222);
			this.TextBox1.TabIndex = 0;
			// 
			// AboutBCNavigator
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.ClientSize = new System.Drawing.Size(240, 294);
			this.Controls.Add(this.TextBox1);
			this.Name = "AboutBCNavigator";
			this.Text = "BackCountryNavigator";
			this.Load += new System.EventHandler(this.AboutBCNavigator_Load);
			this.Closed += new System.EventHandler(this.AboutBCNavigator_Closed);
			this.ResumeLayout(false);

		}


		private void AboutBCNavigator_Load(object sender, System.EventArgs e)
		{
			this.m_formParent.Visible = false;
		}
		private void AboutBCNavigator_Closed(object sender, System.EventArgs e)
		{
			this.m_formParent.Visible = true;
		}
	}
}
