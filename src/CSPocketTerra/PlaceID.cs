/*
 * A Windows CE form that shows one row of the Places table and lets the user edit its elevation
 * and comment. The caller builds it with a parent control, then calls EditPlace to load the row
 * before showing it. Activation hides the parent, closing writes the edits back through the data
 * adapter, and the Closed event shows the parent again. The soft input panel is on only while one
 * of the two text boxes has focus.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Data.Common;
using Microsoft.WindowsCE.Forms;

using CaldaTec.BackCountryNavigator.DB;

namespace CSPocketTerra
{
	/// <summary>
	/// Summary description for PlaceID.
	/// </summary>
	public class PlaceID : System.Windows.Forms.Form
	{
		internal System.Windows.Forms.Label Label4;
		internal System.Windows.Forms.TextBox GNISComment;
		internal System.Windows.Forms.Label Label3;
		internal System.Windows.Forms.TextBox GNISElevation;
		private System.Windows.Forms.MainMenu mainMenu1;
		private Microsoft.WindowsCE.Forms.InputPanel inputPanel1;

		/// <summary>
		/// ds, da, cb and tab are set in EditPlace and used again in PlaceID_Closing, so EditPlace
		/// has to run before the form closes.
		/// </summary>
		private System.Data.DataSet ds;
		private System.Data.Common.DbDataAdapter da;
		private System.Windows.Forms.Label labelTitle;
		private System.Data.DataTable tab;
		internal System.Windows.Forms.Label LabelType;
		internal System.Windows.Forms.Label labelCounty;
		internal System.Windows.Forms.Label labelQuad;
		private System.Windows.Forms.Control m_formParent;
		/// <summary>
		/// Generates the update commands that da.Update uses when the form closes.
		/// </summary>
		private System.Data.Common.DbCommandBuilder cb;

		public PlaceID(Control ctrlParent)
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
		private void InitializeComponent()
		{
			this.Label4 = new System.Windows.Forms.Label();
			this.GNISComment = new System.Windows.Forms.TextBox();
			this.Label3 = new System.Windows.Forms.Label();
			this.GNISElevation = new System.Windows.Forms.TextBox();
			this.LabelType = new System.Windows.Forms.Label();
			this.labelCounty = new System.Windows.Forms.Label();
			this.inputPanel1 = new Microsoft.WindowsCE.Forms.InputPanel();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.labelTitle = new System.Windows.Forms.Label();
			this.labelQuad = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// Label4
			// 
			this.Label4.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
			this.Label4.Location = new System.Drawing.Point(176, 86);
			this.Label4.Name = "Label4";
			this.Label4.Size = new System.Drawing.Size(64, 16);
			this.Label4.Text = "Comments:";
			// 
			// GNISComment
			// 
			this.GNISComment.AcceptsReturn = true;
			this.GNISComment.AcceptsTab = true;
			this.GNISComment.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.GNISComment.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
			this.GNISComment.Location = new System.Drawing.Point(0, 112);
			this.GNISComment.Multiline = true;
			this.GNISComment.Name = "GNISComment";
			this.GNISComment.Size = new System.Drawing.Size(240, 153);
			this.GNISComment.TabIndex = 3;
			this.GNISComment.LostFocus += new System.EventHandler(this.GNISComment_LostFocus);
			this.GNISComment.GotFocus += new System.EventHandler(this.GNISComment_GotFocus);
			// 
			// Label3
			// 
			this.Label3.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
			this.Label3.Location = new System.Drawing.Point(6, 86);
			this.Label3.Name = "Label3";
			this.Label3.Size = new System.Drawing.Size(64, 16);
			this.Label3.Text = "Elevation:";
			// 
			// GNISElevation
			// 
			this.GNISElevation.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
			this.GNISElevation.Location = new System.Drawing.Point(73, 86);
			this.GNISElevation.Name = "GNISElevation";
			this.GNISElevation.Size = new System.Drawing.Size(96, 20);
			this.GNISElevation.TabIndex = 5;
			this.GNISElevation.LostFocus += new System.EventHandler(this.GNISElevation_LostFocus);
			this.GNISElevation.GotFocus += new System.EventHandler(this.GNISElevation_GotFocus);
			// 
			// LabelType
			// 
			this.LabelType.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.LabelType.ForeColor = System.Drawing.Color.DarkGreen;
			this.LabelType.Location = new System.Drawing.Point(4, 25);
			this.LabelType.Name = "LabelType";
			this.LabelType.Size = new System.Drawing.Size(228, 13);
			this.LabelType.Text = "Type";
			// 
			// labelCounty
			// 
			this.labelCounty.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
			this.labelCounty.Location = new System.Drawing.Point(7, 65);
			this.labelCounty.Name = "labelCounty";
			this.labelCounty.Size = new System.Drawing.Size(227, 17);
			this.labelCounty.Text = "Skamania County, WA";
			// 
			// labelTitle
			// 
            this.labelTitle.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline);
			this.labelTitle.Location = new System.Drawing.Point(4, 3);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new System.Drawing.Size(234, 22);
			this.labelTitle.Text = "Place";
			// 
			// labelQuad
			// 
			this.labelQuad.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
			this.labelQuad.Location = new System.Drawing.Point(6, 44);
			this.labelQuad.Name = "labelQuad";
			this.labelQuad.Size = new System.Drawing.Size(227, 17);
			this.labelQuad.Text = "Gifford Peak Quadrangle";
			// 
			// PlaceID
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.labelQuad);
			this.Controls.Add(this.labelTitle);
			this.Controls.Add(this.Label4);
			this.Controls.Add(this.GNISComment);
			this.Controls.Add(this.Label3);
			this.Controls.Add(this.GNISElevation);
			this.Controls.Add(this.LabelType);
			this.Controls.Add(this.labelCounty);
			this.Menu = this.mainMenu1;
			this.Name = "PlaceID";
			this.Text = "BackcountryNavigator";
			this.Closed += new System.EventHandler(this.PlaceID_Closed);
			this.Activated += new System.EventHandler(this.PlaceID_Load);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.PlaceID_Closing);
			this.ResumeLayout(false);
		}
		#endregion

		private void GNISComment_GotFocus(object sender, System.EventArgs e)
		{
			// Brings up the on-screen keyboard for typing; the matching LostFocus handler turns it
			// off again.
			inputPanel1.Enabled = true;
		}

		private void GNISComment_LostFocus(object sender, System.EventArgs e)
		{
			inputPanel1.Enabled = false;
		}

		private void GNISElevation_GotFocus(object sender, System.EventArgs e)
		{
			inputPanel1.Enabled = true;
		}

		private void GNISElevation_LostFocus(object sender, System.EventArgs e)
		{
			inputPanel1.Enabled = false;
		}

		private void pictureBox1_ParentChanged(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Wired to Activated, not Load, so the parent is hidden each time this form is activated.
		/// </summary>
		private void PlaceID_Load(object sender, System.EventArgs e)
		{
			m_formParent.Visible = false;
		}

		public void EditPlace(MapDatabase mapDB, long PlaceId)
		{
		    this.ds = new DataSet();
            // Selects the single place with this ID; the result becomes table 0 of a fresh
            // DataSet.
            this.da = DBConnect.Instance.CreateDataAdapter("SELECT * FROM Places WHERE PlaceID = " + PlaceId);
            this.cb = DBConnect.Instance.CreateCommandBuilder(this.da); 
            da.Fill(ds);
			this.tab = ds.Tables[0];
			EstablishBindings();
		}


		private void EstablishBindings()
		{
			// Takes the first row, so the query must return one. Read-only fields are copied into
			// labels, for example County "Skamania" and State "WA" give "Skamania County, WA".
			System.Data.DataRow row = this.tab.Rows[0];

			this.labelTitle.Text = (string)row["NM"];
			this.LabelType.Text = (string)row["TF"];
            this.labelCounty.Text = (string)row["County"] + " County, " + (string)row["State"];
            this.labelQuad.Text = (string)row["Quadname"] + " Quadrangle";

			// Two-way bindings, so text typed into these boxes flows back into the row's EL and
			// Comment columns.
			this.GNISElevation.DataBindings.Add("Text", this.tab, "EL");
			this.GNISComment.DataBindings.Add("Text", this.tab, "Comment");
		}

		private void PlaceID_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (e.Cancel) return;	// a field failed validation: the form stays open
			// Pushes any pending text-box value into the row before Update; without it the last
			// edit could be lost.
			this.BindingContext[this.tab].EndCurrentEdit();
		    this.da.Update(this.ds);
		    this.cb.Dispose();
            this.da.Dispose();
		}

		private void PlaceID_Closed(object sender, System.EventArgs e)
		{
			// Restores the parent that was hidden on activation.
			m_formParent.Visible = true;
		}
	}
}
