/*
 * Searches the Places data by name and state, lists the matches in a grid, and shows the latitude
 * and longitude of the selected row. The Find button loads the Places schema into a fresh DataSet,
 * has PlaceGrabber fill it, and binds it to the grid. Moving the grid cursor re-runs RowPick
 * against that same DataSet. While this form is active its parent control is hidden, and it is
 * shown again once the form closes. When Insertion is set and the dialog was not cancelled,
 * closing writes the selected row into the Places table.
 */
namespace CSPocketTerra
{
	using System;
	using System.Windows.Forms;
	using System.Data;

	using CaldaTec.BackCountryNavigator;
	using System.Windows.Forms.Design;
	using System.ComponentModel;
	using CaldaTec.BackCountryNavigator.DB;
	using System.Data.Common;
	using CaldaTec.BackCountryNavigator.NControl;


	public class PlaceFinder : System.Windows.Forms.Form
	{
		internal System.Windows.Forms.Label LongitudeLabel;
		public System.Windows.Forms.TextBox Longitude;
		internal System.Windows.Forms.Label LatitudeLabel;
		public System.Windows.Forms.TextBox PlaceName;
		internal System.Windows.Forms.Label PlaceNameLabel;
		internal System.Windows.Forms.Label StateLabel;
		public System.Windows.Forms.ComboBox State;
		private System.Windows.Forms.Button FindButton;
		internal System.Windows.Forms.DataGrid PlaceDataGrid;
		private Microsoft.WindowsCE.Forms.InputPanel inputPanel1;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.DataGridTableStyle dataGridTableStylePlaces;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn1;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn2;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn3;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn4;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn5;
		public System.Windows.Forms.TextBox Latitude;
		private System.Windows.Forms.Label labelTitle;
		private System.Data.DataSet dsetDB;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonOK;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ctrlParent">Parent control to suspend</param>
        public PlaceFinder(Control ctrlParent)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            m_formParent = ctrlParent;
            PlaceDataGrid.DataSource = new DataTable(); // Mono's DataGrid throws on losing focus without a data source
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
			this.LongitudeLabel = new System.Windows.Forms.Label();
			this.Longitude = new System.Windows.Forms.TextBox();
			this.LatitudeLabel = new System.Windows.Forms.Label();
			this.Latitude = new System.Windows.Forms.TextBox();
			this.PlaceName = new System.Windows.Forms.TextBox();
			this.PlaceNameLabel = new System.Windows.Forms.Label();
			this.StateLabel = new System.Windows.Forms.Label();
			this.State = new System.Windows.Forms.ComboBox();
			this.FindButton = new System.Windows.Forms.Button();
			this.PlaceDataGrid = new System.Windows.Forms.DataGrid();
			this.dataGridTableStylePlaces = new System.Windows.Forms.DataGridTableStyle();
			this.dataGridTextBoxColumn1 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn2 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn3 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn4 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn5 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.inputPanel1 = new Microsoft.WindowsCE.Forms.InputPanel();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.labelTitle = new System.Windows.Forms.Label();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// LongitudeLabel
			// 
			this.LongitudeLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
			this.LongitudeLabel.Location = new System.Drawing.Point(120, 32);
			this.LongitudeLabel.Name = "LongitudeLabel";
			this.LongitudeLabel.Size = new System.Drawing.Size(32, 16);
			this.LongitudeLabel.Text = "Lon";
			// 
			// Longitude
			// 
			this.Longitude.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
			this.Longitude.Location = new System.Drawing.Point(156, 28);
			this.Longitude.Name = "Longitude";
			this.Longitude.ReadOnly = true;
			this.Longitude.Size = new System.Drawing.Size(82, 20);
			this.Longitude.TabIndex = 8;
			// 
			// LatitudeLabel
			// 
			this.LatitudeLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
			this.LatitudeLabel.Location = new System.Drawing.Point(8, 32);
			this.LatitudeLabel.Name = "LatitudeLabel";
			this.LatitudeLabel.Size = new System.Drawing.Size(28, 12);
			this.LatitudeLabel.Text = "Lat";
			// 
			// Latitude
			// 
			this.Latitude.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
			this.Latitude.Location = new System.Drawing.Point(40, 28);
			this.Latitude.Name = "Latitude";
			this.Latitude.ReadOnly = true;
			this.Latitude.Size = new System.Drawing.Size(76, 20);
			this.Latitude.TabIndex = 10;
			// 
			// PlaceName
			// 
			this.PlaceName.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
			this.PlaceName.Location = new System.Drawing.Point(80, 50);
			this.PlaceName.Name = "PlaceName";
			this.PlaceName.Size = new System.Drawing.Size(148, 20);
			this.PlaceName.TabIndex = 6;
			this.PlaceName.LostFocus += new System.EventHandler(this.PlaceName_LostFocus);
			this.PlaceName.GotFocus += new System.EventHandler(this.PlaceName_GotFocus);
			// 
			// PlaceNameLabel
			// 
			this.PlaceNameLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
			this.PlaceNameLabel.Location = new System.Drawing.Point(6, 54);
			this.PlaceNameLabel.Name = "PlaceNameLabel";
			this.PlaceNameLabel.Size = new System.Drawing.Size(68, 16);
			this.PlaceNameLabel.Text = "Place Name";
			// 
			// StateLabel
			// 
			this.StateLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
			this.StateLabel.Location = new System.Drawing.Point(8, 78);
			this.StateLabel.Name = "StateLabel";
			this.StateLabel.Size = new System.Drawing.Size(48, 16);
			this.StateLabel.Text = "State";
			// 
			// State
			// 
			this.State.DisplayMember = "Text";
			this.State.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
			this.State.Items.Add("AK");
			this.State.Items.Add("AL");
			this.State.Items.Add("AR");
			this.State.Items.Add("AZ");
			this.State.Items.Add("CA");
			this.State.Items.Add("CO");
			this.State.Items.Add("CT");
			this.State.Items.Add("DC");
			this.State.Items.Add("DE");
			this.State.Items.Add("FL");
			this.State.Items.Add("GA");
			this.State.Items.Add("HI");
			this.State.Items.Add("ID");
			this.State.Items.Add("IL");
			this.State.Items.Add("IN");
			this.State.Items.Add("IA");
			this.State.Items.Add("KS");
			this.State.Items.Add("KY");
			this.State.Items.Add("LA");
			this.State.Items.Add("MA");
			this.State.Items.Add("MD");
			this.State.Items.Add("ME");
			this.State.Items.Add("MI");
			this.State.Items.Add("MN");
			this.State.Items.Add("MO");
			this.State.Items.Add("MS");
			this.State.Items.Add("MT");
			this.State.Items.Add("NC");
			this.State.Items.Add("ND");
			this.State.Items.Add("NE");
			this.State.Items.Add("NH");
			this.State.Items.Add("NJ");
			this.State.Items.Add("NM");
			this.State.Items.Add("NV");
			this.State.Items.Add("NY");
			this.State.Items.Add("OH");
			this.State.Items.Add("OK");
			this.State.Items.Add("OR");
			this.State.Items.Add("PA");
			this.State.Items.Add("RI");
			this.State.Items.Add("SC");
			this.State.Items.Add("SD");
			this.State.Items.Add("TN");
			this.State.Items.Add("TX");
			this.State.Items.Add("UT");
			this.State.Items.Add("VA");
			this.State.Items.Add("VT");
			this.State.Items.Add("WA");
			this.State.Items.Add("WI");
			this.State.Items.Add("WV");
			this.State.Items.Add("WY");
			this.State.Location = new System.Drawing.Point(80, 76);
			this.State.Name = "State";
			this.State.Size = new System.Drawing.Size(52, 21);
			this.State.TabIndex = 3;
			// 
			// FindButton
			// 
			this.FindButton.Location = new System.Drawing.Point(152, 74);
			this.FindButton.Name = "FindButton";
			this.FindButton.Size = new System.Drawing.Size(56, 24);
			this.FindButton.TabIndex = 2;
			this.FindButton.Text = "Find";
			this.FindButton.Click += new System.EventHandler(this.FindButton_Click);
			// 
			// PlaceDataGrid
			// 
			this.PlaceDataGrid.Anchor = (AnchorStyles.Left | AnchorStyles.Right)
				| (AnchorStyles.Bottom | AnchorStyles.Top);
			this.PlaceDataGrid.BackgroundColor = System.Drawing.Color.FromArgb(128, 128, 128);
			this.PlaceDataGrid.Location = new System.Drawing.Point(0, 102);
			this.PlaceDataGrid.Name = "PlaceDataGrid";
			this.PlaceDataGrid.SelectionBackColor = System.Drawing.SystemColors.WindowFrame;
			this.PlaceDataGrid.SelectionForeColor = System.Drawing.Color.Lime;
			this.PlaceDataGrid.Size = new System.Drawing.Size(240, 163);
			this.PlaceDataGrid.TabIndex = 1;
			this.PlaceDataGrid.TableStyles.Add(this.dataGridTableStylePlaces);
			this.PlaceDataGrid.CurrentCellChanged += new System.EventHandler(this.PlaceDataGrid_CurrentCellChanged);
			// 
			// dataGridTableStylePlaces
			// 
			this.dataGridTableStylePlaces.GridColumnStyles.Add(this.dataGridTextBoxColumn1);
			this.dataGridTableStylePlaces.GridColumnStyles.Add(this.dataGridTextBoxColumn2);
			this.dataGridTableStylePlaces.GridColumnStyles.Add(this.dataGridTextBoxColumn3);
			this.dataGridTableStylePlaces.GridColumnStyles.Add(this.dataGridTextBoxColumn4);
			this.dataGridTableStylePlaces.GridColumnStyles.Add(this.dataGridTextBoxColumn5);
			this.dataGridTableStylePlaces.MappingName = "Places";
			// 
			// dataGridTextBoxColumn1
			// 
			this.dataGridTextBoxColumn1.Format = "";
			this.dataGridTextBoxColumn1.FormatInfo = null;
			this.dataGridTextBoxColumn1.HeaderText = "Name";
			this.dataGridTextBoxColumn1.MappingName = "NM";
			this.dataGridTextBoxColumn1.NullText = "";
			this.dataGridTextBoxColumn1.Width = 150;
			// 
			// dataGridTextBoxColumn2
			// 
			this.dataGridTextBoxColumn2.Format = "";
			this.dataGridTextBoxColumn2.FormatInfo = null;
			this.dataGridTextBoxColumn2.HeaderText = "Type";
			this.dataGridTextBoxColumn2.MappingName = "TF";
			this.dataGridTextBoxColumn2.NullText = "";
			this.dataGridTextBoxColumn2.Width = 40;
			// 
			// dataGridTextBoxColumn3
			// 
			this.dataGridTextBoxColumn3.Format = "";
			this.dataGridTextBoxColumn3.FormatInfo = null;
			this.dataGridTextBoxColumn3.HeaderText = "County";
			this.dataGridTextBoxColumn3.MappingName = "County";
			this.dataGridTextBoxColumn3.NullText = "";
			this.dataGridTextBoxColumn3.Width = 60;
			// 
			// dataGridTextBoxColumn4
			// 
			this.dataGridTextBoxColumn4.Format = "";
			this.dataGridTextBoxColumn4.FormatInfo = null;
			this.dataGridTextBoxColumn4.HeaderText = "Quad";
			this.dataGridTextBoxColumn4.MappingName = "Quadname";
			this.dataGridTextBoxColumn4.NullText = "";
			this.dataGridTextBoxColumn4.Width = 80;
			// 
			// dataGridTextBoxColumn5
			// 
			this.dataGridTextBoxColumn5.Format = "";
			this.dataGridTextBoxColumn5.FormatInfo = null;
			this.dataGridTextBoxColumn5.HeaderText = "Elev";
			this.dataGridTextBoxColumn5.MappingName = "EL";
			this.dataGridTextBoxColumn5.NullText = "";
			this.dataGridTextBoxColumn5.Width = 30;
			// 
			// labelTitle
			// 
			this.labelTitle.Font = new System.Drawing.Font("Times New Roman", 11.25F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline);
			this.labelTitle.Location = new System.Drawing.Point(4, 4);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new System.Drawing.Size(99, 22);
			this.labelTitle.Text = "PlaceFinder";
			// 
			// buttonCancel
			// 
			this.buttonCancel.Location = new System.Drawing.Point(182, 5);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(56, 17);
			this.buttonCancel.TabIndex = 11;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// buttonOK
			// 
			this.buttonOK.Location = new System.Drawing.Point(120, 5);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(43, 17);
			this.buttonOK.TabIndex = 17;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// PlaceFinder
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.labelTitle);
			this.Controls.Add(this.PlaceDataGrid);
			this.Controls.Add(this.FindButton);
			this.Controls.Add(this.State);
			this.Controls.Add(this.StateLabel);
			this.Controls.Add(this.PlaceNameLabel);
			this.Controls.Add(this.PlaceName);
			this.Controls.Add(this.LongitudeLabel);
			this.Controls.Add(this.Longitude);
			this.Controls.Add(this.LatitudeLabel);
			this.Controls.Add(this.Latitude);
			this.Menu = this.mainMenu1;
			this.Name = "PlaceFinder";
			this.Text = "BackCountryNavigator";
			this.Closed += new System.EventHandler(this.PlaceFinder_Closed);
			this.Activated += new System.EventHandler(this.PlaceFinder_Load);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.PlaceFinder_Closing);
			this.ResumeLayout(false);

		}
		#endregion


		#region Properties
		public bool Insertion
		{
			get
			{
				return insertion;
			}
			set
			{
				insertion = value;
			}
		}
		#endregion

		private void FindButton_Click(object sender, System.EventArgs e)
		{
			Cursor.Current = Cursors.WaitCursor;
			try
			{
				// Only the schema of this query is used here. FillSchema creates an empty "Places"
				// table with the mapped columns. PlaceGrabber.FindPlaces then receives that
				// DataSet together with the state and name text.
				using(DbDataAdapter dbda = DBConnect.Instance.CreateDataAdapter("Select * FROM Places"))
				{
					dsetDB = new DataSet("Choices");

					dbda.MissingMappingAction = MissingMappingAction.Passthrough;
					
					using(DbCommandBuilder cb = DBConnect.Instance.CreateCommandBuilder(dbda))
					{
						dbda.FillSchema(dsetDB, SchemaType.Mapped, "Places");
						PlaceGrabber.FindPlaces(dsetDB, "Places", State.Text, PlaceName.Text );
						DataTable dtbMod = dsetDB.Tables["Places"];

						PlaceDataGrid.DataSource = dtbMod;
						// Selecting row 0 and calling RowPick directly shows the first match's
						// coordinates at once, without waiting for the user to move the cursor.
						if (dtbMod.Rows.Count > 0)
						{
							PlaceDataGrid.CurrentRowIndex = 0;
							RowPick();
							PlaceDataGrid.Refresh();
						}
						else
							MessageBox.Show("No places found starting with '" +
									PlaceName.Text + "' in " + State.Text
									+ ". Try another name.", "No Places Found");

					}
				}
			}
			catch(Exception ex)
			{
				Logger.E(this.GetType(), "Selecting places for finder " + PlaceName.Text + "," + State.Text, ex);
				MessageBox.Show( "Places retrieval failed. : " + ex.Message );
			}
			// Runs after both the success path and the catch block, so the wait cursor is cleared
			// even when the query fails.
			Cursor.Current = Cursors.Default;
		}

		private void PlaceDataGrid_CurrentCellChanged(object sender, System.EventArgs e)
		{
			RowPick();
		}

		private void RowPick()
		{
			// Reads from dsetDB, so it relies on a search having already filled the Places table.
			// Y1 becomes the latitude and X1 the longitude, and each must hold a double or the
			// cast throws.
			int RowIndex = PlaceDataGrid.CurrentRowIndex;
			DataRow dr = dsetDB.Tables["Places"].Rows[RowIndex];
			GeoFramework.Position pos = new GeoFramework.Position( 
							new GeoFramework.Latitude((double)dr["Y1"]),   
							new GeoFramework.Longitude((double)dr["X1"])); 
			Longitude.Text = pos.Longitude.ToString(Formatter.DegreeFormat); 
			Latitude.Text = pos.Latitude.ToString(Formatter.DegreeFormat); 
		}
		private void PlaceName_GotFocus(object sender, System.EventArgs e)
		{
			// InputPanel is the Windows CE soft keyboard; it is enabled only while the place name
			// box has focus.
			inputPanel1.Enabled = true;
		}

		private void PlaceName_LostFocus(object sender, System.EventArgs e)
		{
			inputPanel1.Enabled = false;
		}

		private void PlaceFinder_Load(object sender, System.EventArgs e)
		{
            // Wired to Activated rather than Load, so the parent is hidden each time this form is
            // activated.
            m_formParent.Visible = false;
		}


		private void PlaceFinder_Closed(object sender, System.EventArgs e)
		{
            m_formParent.Visible = true;
		}

		private void pictureBox1_Click(object sender, System.EventArgs e)
		{
		
		}



		private void PlaceFinder_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Writes only for an Insertion dialog that has run at least one search and closed
			// without Cancel. The OK button and any other close count as acceptance.
			if (Insertion && !Cancelled && dsetDB != null)
			{
				DataTable dtbMod = dsetDB.Tables["Places"];
				if (dtbMod.Rows.Count > 0)
				{
					int selectedRow = PlaceDataGrid.CurrentRowIndex;
					// CurrentRowIndex can be -1 or outside the current table, so the index is
					// checked before the row is read.
					if (selectedRow >= 0 && selectedRow < dtbMod.Rows.Count)
					{
						DataRow drCur = dsetDB.Tables["Places"].Rows[selectedRow];

						using (DbConnection cnct = DBConnect.Instance.CreateConnection())
						using (DbCommand cmd = cnct.CreateCommand())
						{
							// INSERT OR IGNORE skips a row that would conflict with an existing
							// one instead of failing.
							cmd.CommandText = "INSERT OR IGNORE INTO Places (PlaceID,NM,TF,County,Quadname,State,X1,Y1,X2,Y2,EL) " +
								"VALUES (@PlaceID,@NM,@TF,@County,@QuadName,@State,@X1,@Y1,@X2,@Y2,@EL)";
							// Each result column becomes a parameter named "@" plus its column
							// name. The values reach the VALUES placeholders by matching names,
							// not by position.
							foreach (DataColumn dc in dtbMod.Columns)
							{
								string name = dc.ColumnName;
								DbParameter p = cmd.CreateParameter();
								p.ParameterName = "@" + name;
								p.Value = drCur[name];
								cmd.Parameters.Add(p);
							}
							cmd.ExecuteNonQuery();
						}
					}
				}
			}
		}
		public bool Cancelled
		{
			get
			{
				return cancelled;
			}
			set
			{
				cancelled = value;
			}
		}
		private bool insertion;
		private bool cancelled;

        private System.Windows.Forms.Control m_formParent;

		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			// Set before Close so the Closing handler sees it and skips the insert.
			Cancelled = true;
			Close();
		}

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			Close();
		}
	}
}
