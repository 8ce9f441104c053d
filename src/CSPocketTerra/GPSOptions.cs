/*
 * Builds the serial-port list for a GPS options dialog. The constructor reads active drivers from
 * the registry and adds each COM device with a descriptive label. It then pads the list with plain
 * COM1 to COM19 entries not already present, selecting the entry whose device name equals the port
 * argument. Any failure is logged and shown in a message box, leaving whatever entries were
 * already added. The dialog hides the parent control on load and shows it again when closed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using OpenNETCF.Win32;

namespace CSPocketTerra
{
	/// <summary>
	/// Summary description for GPSOptions.
	/// </summary>
	public class GPSOptions : Form
	{
		public GPSOptions(string port, string speed, Control ctrlParent)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			m_formParent = ctrlParent;

			bool portFound = false;

			RegistryKey driverKeys = null ;
			try
			{
				driverKeys = Registry.LocalMachine.OpenSubKey("Drivers\\Active", false);
				string[] driverKeyNames = driverKeys.GetSubKeyNames();
				foreach(string driverKeyName in driverKeyNames)
				{
					string name = driverKeyName.Trim();
					// Trailing NUL characters are trimmed from registry strings here and below
					// before they are used as key names or labels.
					string keyName = name.TrimEnd("\0".ToCharArray());

					RegistryKey key = driverKeys.OpenSubKey(keyName);
					if(key != null)
					{
						string deviceName = (string)key.GetValue("Name");
						if ( deviceName != null && deviceName.StartsWith("COM") )
						{
							// A name such as "COM3:" is cut to "COM3" so it can match the port
							// argument and the fallback names.
							if ( deviceName.IndexOf(':') != -1 )
								deviceName = deviceName.Substring(0, deviceName.IndexOf(':'));

							string display = deviceName + ": ";

							// The label suffix comes from PnpId if present, else from the
							// FriendlyName of the hardware key named by Key, else from the last
							// path segment of Key itself.
							string pnpID = (string)key.GetValue("PnpId");
							if ( pnpID != null )
								display+=pnpID.TrimEnd("\0".ToCharArray());
							else
							{
								string keyVal = (string)key.GetValue("Key");

								if ( keyVal != null )
								{
									keyVal = keyVal.TrimEnd("\0".ToCharArray());
									RegistryKey hwKey = Registry.LocalMachine.OpenSubKey(keyVal, false);
									if ( hwKey != null )
									{
										object friendlyName = hwKey.GetValue("FriendlyName");

										if ( friendlyName != null)
										{
											string s = friendlyName.ToString();
											display+=s.TrimEnd("\0".ToCharArray());
								
										}
										hwKey.Close();
									}
									else
									{
										if ( keyVal.LastIndexOf("\\") >= 0 )
											keyVal = keyVal.Substring( keyVal.LastIndexOf("\\") + 1 );

										display+=keyVal;
									}
								}
							}
							// PortChoice keeps the label for display and the bare device name as
							// Data, which the fallback loop compares against.
							int indx = CommPort.Items.Add(new PortChoice(display, deviceName ));
							if ( deviceName.Equals( port ) )
							{
								CommPort.SelectedIndex = indx;
								portFound = true;
							}
						}
						key.Close();
					}
				}

				// now fill in any port not found from the registry
				for ( int nComPort = 1; nComPort < 20; nComPort++ )
				{
					string comName = "COM" + nComPort ;
					string display = comName + ":";

					bool listed = false;
					foreach ( PortChoice choice in CommPort.Items )
						listed |= choice.Data.Equals(comName);
					if ( listed )
						continue;
					int indx = CommPort.Items.Add( new PortChoice(display, comName) );

					// A fallback entry is selected only when the registry pass found no match, so
					// a listed device keeps priority.
					if ( !portFound && comName.Equals(port) )
						CommPort.SelectedIndex = indx;
				}
				// Index 0 is the "Automatic" entry.
				COMMSPEED.SelectedIndex = 0;
			}
			catch ( Exception ex )
			{
				Logger.E(GetType(), "Setting Up GPS Options dialog", ex);
				MessageBox.Show(ex.Message + " ," + ex.ToString(), "Problem");
				driverKeys = null ;
			}
			finally
			{
				if ( driverKeys != null )
					driverKeys.Close() ;
			}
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
		internal ListBox COMMSPEED;
		internal Label Label1;
		internal Label LabelSpeed;
		private Label labelDeviceOptionsHeading;
		public CheckBox checkBoxAutomaticReConnect;
		private Label labelTimeout;
		private Label labelMilliseconds;
		public NumericUpDown numericUpDownConnectionTimeOut;
		private Label labelMaxRetries;
		public NumericUpDown numericUpDownRetries;
		internal ListBox CommPort;
		private Control m_formParent ;

		private void InitializeComponent()
		{
			this.LabelSpeed = new System.Windows.Forms.Label();
			this.COMMSPEED = new System.Windows.Forms.ListBox();
			this.Label1 = new System.Windows.Forms.Label();
			this.CommPort = new System.Windows.Forms.ListBox();
			this.labelDeviceOptionsHeading = new System.Windows.Forms.Label();
			this.checkBoxAutomaticReConnect = new System.Windows.Forms.CheckBox();
			this.labelTimeout = new System.Windows.Forms.Label();
			this.numericUpDownConnectionTimeOut = new System.Windows.Forms.NumericUpDown();
			this.labelMilliseconds = new System.Windows.Forms.Label();
			this.labelMaxRetries = new System.Windows.Forms.Label();
			this.numericUpDownRetries = new System.Windows.Forms.NumericUpDown();
			this.SuspendLayout();
			this.LabelSpeed.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.LabelSpeed.Location = new System.Drawing.Point(4, 127);
			this.LabelSpeed.Name = "LabelSpeed";
			this.LabelSpeed.Size = new System.Drawing.Size(134, 16);
			this.LabelSpeed.Text = "BaudRate: Automatic";
			this.COMMSPEED.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
			this.COMMSPEED.Items.Add("Automatic");
			this.COMMSPEED.Items.Add("4800");
			this.COMMSPEED.Items.Add("9600");
			this.COMMSPEED.Items.Add("38400");
			this.COMMSPEED.Items.Add("57600");
			this.COMMSPEED.Location = new System.Drawing.Point(134, 126);
			this.COMMSPEED.Name = "COMMSPEED";
			this.COMMSPEED.Size = new System.Drawing.Size(80, 15);
			this.COMMSPEED.TabIndex = 8;
			this.COMMSPEED.Visible = false;
			this.Label1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.Label1.Location = new System.Drawing.Point(4, 24);
			this.Label1.Name = "Label1";
			this.Label1.Size = new System.Drawing.Size(64, 16);
			this.Label1.Text = "Port";
			this.CommPort.DisplayMember = "Display";
			this.CommPort.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
			this.CommPort.Location = new System.Drawing.Point(4, 40);
			this.CommPort.Name = "CommPort";
			this.CommPort.Size = new System.Drawing.Size(232, 67);
			this.CommPort.TabIndex = 10;
			this.CommPort.ValueMember = "Value";
			this.labelDeviceOptionsHeading.Font = new System.Drawing.Font("Times New Roman", 11.25F, (System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline));
			this.labelDeviceOptionsHeading.Location = new System.Drawing.Point(3, 0);
			this.labelDeviceOptionsHeading.Name = "labelDeviceOptionsHeading";
			this.labelDeviceOptionsHeading.Size = new System.Drawing.Size(232, 20);
			this.labelDeviceOptionsHeading.Text = "Gps Device Options";
			this.checkBoxAutomaticReConnect.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.checkBoxAutomaticReConnect.Location = new System.Drawing.Point(2, 149);
			this.checkBoxAutomaticReConnect.Name = "checkBoxAutomaticReConnect";
			this.checkBoxAutomaticReConnect.Size = new System.Drawing.Size(212, 16);
			this.checkBoxAutomaticReConnect.TabIndex = 5;
			this.checkBoxAutomaticReConnect.Text = "Attempt Auto Reconnect";
			this.labelTimeout.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.labelTimeout.Location = new System.Drawing.Point(5, 171);
			this.labelTimeout.Name = "labelTimeout";
			this.labelTimeout.Size = new System.Drawing.Size(108, 16);
			this.labelTimeout.Text = "Connect Timeout";
			this.numericUpDownConnectionTimeOut.Increment = new System.Decimal(new int[] {
                    1000,
                    0,
                    0,
                    0});
			this.numericUpDownConnectionTimeOut.Location = new System.Drawing.Point(114, 169);
			this.numericUpDownConnectionTimeOut.Maximum = new System.Decimal(new int[] {
                    20000,
                    0,
                    0,
                    0});
			this.numericUpDownConnectionTimeOut.Minimum = new System.Decimal(new int[] {
                    3000,
                    0,
                    0,
                    0});
			this.numericUpDownConnectionTimeOut.Name = "numericUpDownConnectionTimeOut";
			this.numericUpDownConnectionTimeOut.Size = new System.Drawing.Size(66, 22);
			this.numericUpDownConnectionTimeOut.TabIndex = 3;
			this.numericUpDownConnectionTimeOut.Value = new System.Decimal(new int[] {
                    6000,
                    0,
                    0,
                    0});
			this.labelMilliseconds.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.labelMilliseconds.Location = new System.Drawing.Point(182, 171);
			this.labelMilliseconds.Name = "labelMilliseconds";
			this.labelMilliseconds.Size = new System.Drawing.Size(50, 18);
			this.labelMilliseconds.Text = "millisec";
			this.labelMaxRetries.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.labelMaxRetries.Location = new System.Drawing.Point(4, 193);
			this.labelMaxRetries.Name = "labelMaxRetries";
			this.labelMaxRetries.Size = new System.Drawing.Size(108, 16);
			this.labelMaxRetries.Text = "Maximum Retries";
			this.numericUpDownRetries.Location = new System.Drawing.Point(114, 191);
			this.numericUpDownRetries.Maximum = new System.Decimal(new int[] {
                    12,
                    0,
                    0,
                    0});
			this.numericUpDownRetries.Name = "numericUpDownRetries";
			this.numericUpDownRetries.Size = new System.Drawing.Size(66, 22);
			this.numericUpDownRetries.TabIndex = 0;
			this.numericUpDownRetries.Value = new System.Decimal(new int[] {
                    10,
                    0,
                    0,
                    0});
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(240, 294);
			this.Controls.Add(this.numericUpDownRetries);
			this.Controls.Add(this.labelMaxRetries);
			this.Controls.Add(this.labelMilliseconds);
			this.Controls.Add(this.numericUpDownConnectionTimeOut);
			this.Controls.Add(this.labelTimeout);
			this.Controls.Add(this.checkBoxAutomaticReConnect);
			this.Controls.Add(this.labelDeviceOptionsHeading);
			this.Controls.Add(this.LabelSpeed);
			this.Controls.Add(this.COMMSPEED);
			this.Controls.Add(this.Label1);
			this.Controls.Add(this.CommPort);
			this.Name = "GPSOptions";
			this.Text = "BackCountryNavigator";
			this.Closed += new System.EventHandler(this.GPSOptions_Closed);
			this.Load += new System.EventHandler(this.GPSOptions_Load);
			this.ResumeLayout(false);
		}
		#endregion

		private void GPSOptions_Load(object sender, EventArgs e)
		{
			m_formParent.Visible = false ;
		}

		private void GPSOptions_Closed(object sender, EventArgs e)
		{
			m_formParent.Visible = true ;
		}

	}
}
