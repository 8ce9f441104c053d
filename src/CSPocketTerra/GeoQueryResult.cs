using System;
using System.Windows.Forms;
using System.Drawing;

namespace CSPocketTerra
{
	/// <summary>
	/// Summary description for GeoQueryResult.
	/// </summary>
	public class GeoQueryResult : Form
	{
		public GeoQueryResult(Control ctrlParent)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			m_formParent = ctrlParent;
			
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		internal DataGrid DataGrid1;
		private Control m_formParent;

		private void InitializeComponent()
		{
			this.DataGrid1 = new System.Windows.Forms.DataGrid();
			// 
			// DataGrid1
			// 
			this.DataGrid1.Location = new System.Drawing.Point(0, 8);
			this.DataGrid1.Size = new System.Drawing.Size(240, 200);
			this.DataGrid1.Text = "DataGrid1";
			// 
			// GeoQueryResult
			// 
			this.Controls.Add(this.DataGrid1);
			this.Text = "GeoQueryResult";
			this.Load += new System.EventHandler(this.GeoQueryResult_Load);
			this.Closed += new System.EventHandler(this.GeoQueryResult_Closed);

		}

		#endregion

		private void GeoQueryResult_Load(object sender, EventArgs e)
		{
			m_formParent.Visible = false;
		}

		private void GeoQueryResult_Closed(object sender, EventArgs e)
		{
			m_formParent.Visible = true;
		}
	}
}
