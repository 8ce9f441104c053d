/*
 * Displays the trial status, device ID and version, and lets the user enter and activate a code. A
 * caller sets Checker, then calls Check, which asks the trial checker for a status and shows the
 * form modally unless the status is -1 and the call is not forced. The code box is normalized and
 * checked on Validating. The Activate button sends the code with device and install data to the
 * web site, retrying up to three times, then unlocks, extends or reports failure based on the
 * first letter of the reply. The owner control is hidden when the form activates and shown again
 * when it closes.
 */
using System;
using System.Drawing;
using System.IO;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text;
using System.Reflection; // for getting assembly name
using System.Threading;  // to sleep down retries
using System.Web.Services.Protocols;
using CaldaTec.BackCountryNavigator.TrialVersion;// contains embedded version number

namespace CaldaTec.BackCountryNavigator
{
	public partial class TrialForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Label labelExplanation;
		private System.Windows.Forms.Label labelDaysRemaining;
		private System.Windows.Forms.Label labelNumberDays;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox textBoxCode;
		private System.Windows.Forms.Button buttonRegister;
		private System.Windows.Forms.Button buttonContinue;
		private System.Windows.Forms.Label labelTitle;
		private Microsoft.WindowsCE.Forms.InputPanel inputPanel1;
		private System.Windows.Forms.Label labelInstructions;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label labelDeviceID;
		private System.Windows.Forms.Label labelVersion;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.LinkLabel linkLabelLearnMore;
		private System.Windows.Forms.Button buttonBuy;
        private TrialVersionDotNet.TrialChecker trialchecker;
		private Control m_formParent = null;
		/// <summary>
		/// Last status from the trial checker; it is shown as the days remaining, and -1 hides the
		/// activation panel.
		/// </summary>
		int m_Status;
		/// <summary>
		/// Set only by textBoxCode_Validating, so it stays false until the code box has been
		/// validated once.
		/// </summary>
		private bool bValidCode;

		public TrialForm( Control ctrlParent )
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
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.labelTitle = new System.Windows.Forms.Label();
			this.labelExplanation = new System.Windows.Forms.Label();
			this.labelDaysRemaining = new System.Windows.Forms.Label();
			this.labelNumberDays = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.textBoxCode = new System.Windows.Forms.TextBox();
			this.buttonRegister = new System.Windows.Forms.Button();
			this.buttonContinue = new System.Windows.Forms.Button();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.inputPanel1 = new Microsoft.WindowsCE.Forms.InputPanel();
			this.labelInstructions = new System.Windows.Forms.Label();
			this.labelDeviceID = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.labelVersion = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.buttonBuy = new System.Windows.Forms.Button();
			this.linkLabelLearnMore = new System.Windows.Forms.LinkLabel();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// labelTitle
			// 
			this.labelTitle.Font = new System.Drawing.Font("Times New Roman", 11.25F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline);
			this.labelTitle.Location = new System.Drawing.Point(2, 2);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new System.Drawing.Size(106, 22);
			this.labelTitle.Text = "Version";
			// 
			// labelExplanation
			// 
			this.labelExplanation.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.labelExplanation.Location = new System.Drawing.Point(4, 23);
			this.labelExplanation.Name = "labelExplanation";
			this.labelExplanation.Size = new System.Drawing.Size(159, 19);
			this.labelExplanation.Text = "BackCountry Navigator v";
			// 
			// labelDaysRemaining
			// 
			this.labelDaysRemaining.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.labelDaysRemaining.Location = new System.Drawing.Point(1, 2);
			this.labelDaysRemaining.Name = "labelDaysRemaining";
			this.labelDaysRemaining.Size = new System.Drawing.Size(141, 18);
			this.labelDaysRemaining.Text = "Trial Days Remaining:";
			// 
			// labelNumberDays
			// 
			this.labelNumberDays.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
			this.labelNumberDays.Location = new System.Drawing.Point(147, 2);
			this.labelNumberDays.Name = "labelNumberDays";
			this.labelNumberDays.Size = new System.Drawing.Size(40, 17);
			this.labelNumberDays.Text = "30";
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
			this.label1.Location = new System.Drawing.Point(-1, 19);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(188, 18);
			this.label1.Text = "Enter Activation Code Below:";
			// 
			// textBoxCode
			// 
			this.textBoxCode.Location = new System.Drawing.Point(1, 36);
			this.textBoxCode.Name = "textBoxCode";
			this.textBoxCode.Size = new System.Drawing.Size(217, 21);
			this.textBoxCode.TabIndex = 5;
			this.textBoxCode.LostFocus += new System.EventHandler(this.AnythingTextual_LostFocus);
			this.textBoxCode.GotFocus += new System.EventHandler(this.AnythingTextual_GotFocus);
			this.textBoxCode.Validated += new System.EventHandler(this.textBoxCode_Validated);
			this.textBoxCode.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxCode_Validating);
			// 
			// buttonRegister
			// 
			this.buttonRegister.Location = new System.Drawing.Point(1, 59);
			this.buttonRegister.Name = "buttonRegister";
			this.buttonRegister.Size = new System.Drawing.Size(88, 22);
			this.buttonRegister.TabIndex = 4;
			this.buttonRegister.Text = "Activate...";
			this.buttonRegister.Click += new System.EventHandler(this.buttonRegister_Click);
			// 
			// buttonContinue
			// 
			this.buttonContinue.Location = new System.Drawing.Point(100, 59);
			this.buttonContinue.Name = "buttonContinue";
			this.buttonContinue.Size = new System.Drawing.Size(108, 22);
			this.buttonContinue.TabIndex = 3;
			this.buttonContinue.Text = "Skip";
			this.buttonContinue.Click += new System.EventHandler(this.buttonContinue_Click);
			// 
			// labelInstructions
			// 
			this.labelInstructions.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
			this.labelInstructions.Location = new System.Drawing.Point(1, 85);
			this.labelInstructions.Name = "labelInstructions";
			this.labelInstructions.Size = new System.Drawing.Size(168, 32);
			this.labelInstructions.Text = "Buy an Activation code at www.outdoor-maps.example.";
			// 
			// labelDeviceID
			// 
			this.labelDeviceID.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.labelDeviceID.Location = new System.Drawing.Point(4, 38);
			this.labelDeviceID.Name = "labelDeviceID";
			this.labelDeviceID.Size = new System.Drawing.Size(232, 16);
			this.labelDeviceID.Text = "019E0101-40E9-111C-0068-0050BFE45CE5";
			// 
			// label3
			// 
			this.label3.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
			this.label3.Location = new System.Drawing.Point(178, 22);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(59, 16);
			this.label3.Text = "Dev ID:";
			// 
			// labelVersion
			// 
			this.labelVersion.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.labelVersion.Location = new System.Drawing.Point(128, 23);
			this.labelVersion.Name = "labelVersion";
			this.labelVersion.Size = new System.Drawing.Size(44, 16);
			this.labelVersion.Text = "2.1.0";
			// 
			// panel1
			// 
			this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.panel1.Controls.Add(this.buttonBuy);
			this.panel1.Controls.Add(this.textBoxCode);
			this.panel1.Controls.Add(this.labelDaysRemaining);
			this.panel1.Controls.Add(this.labelNumberDays);
			this.panel1.Controls.Add(this.label1);
			this.panel1.Controls.Add(this.buttonRegister);
			this.panel1.Controls.Add(this.labelInstructions);
			this.panel1.Controls.Add(this.buttonContinue);
			this.panel1.Location = new System.Drawing.Point(3, 84);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(237, 119);
			// 
			// buttonBuy
			// 
			this.buttonBuy.BackColor = System.Drawing.Color.Blue;
			this.buttonBuy.ForeColor = System.Drawing.Color.Lime;
			this.buttonBuy.Location = new System.Drawing.Point(175, 87);
			this.buttonBuy.Name = "buttonBuy";
			this.buttonBuy.Size = new System.Drawing.Size(57, 29);
			this.buttonBuy.TabIndex = 10;
			this.buttonBuy.Text = "Buy!";
			this.buttonBuy.Click += new System.EventHandler(this.buttonBuy_Click);
			// 
			// linkLabelLearnMore
			// 
			this.linkLabelLearnMore.Location = new System.Drawing.Point(4, 54);
			this.linkLabelLearnMore.Name = "linkLabelLearnMore";
			this.linkLabelLearnMore.Size = new System.Drawing.Size(231, 32);
			this.linkLabelLearnMore.TabIndex = 7;
			this.linkLabelLearnMore.Text = "More info at www.outdoor-maps.example";
			this.linkLabelLearnMore.Click += new System.EventHandler(this.linkLabelLearnMore_Click);
			// 
			// TrialForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.linkLabelLearnMore);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.labelVersion);
			this.Controls.Add(this.labelDeviceID);
			this.Controls.Add(this.labelExplanation);
			this.Controls.Add(this.labelTitle);
			this.KeyPreview = true;
			this.Menu = this.mainMenu1;
			this.Name = "TrialForm";
			this.Text = "BackCountryNavigator";
			this.Closed += new System.EventHandler(this.TrialForm_Closed);
			this.Load += new System.EventHandler(this.TrialForm_Load_1);
			this.Activated += new System.EventHandler(this.TrialForm_Load);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TrialForm_KeyDown);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		public TrialVersionDotNet.TrialChecker Checker
		{
			set
			{
				trialchecker = value;
			}
		}
		public int StatusCode
		{
			get
			{
				return m_Status;
			}
		}

		/// <summary>
		/// Checker must be set first. With force false, a -1 status returns without showing the
		/// form; otherwise ShowDialog blocks until the form closes and the possibly updated status
		/// is returned, e.g. after a successful activation it holds Unlock's result.
		/// </summary>
		public int Check(bool force)
		{
			m_Status = trialchecker.Check(null);
			{
				if(m_Status != -1 || force)
				{
					ShowDialog();
				}
				
			}
			return m_Status;
		}

		private void buttonRegister_Click(object sender, System.EventArgs e)
		{
			// Test to see what the code contains first.. == verify that its the right structure.
			if(bValidCode != true)
			{
				MessageBox.Show("A valid activation code is 16 characters long consisting of digits 0-9 and letters a-f."
					, "Code invalid");
				return;
			}

			// show user that we may go to internet on their behalf
			if(MessageBox.Show("Internet Connection required for activation. "
				+"Device information will be sent and activation code will be verified. Proceed?",
				"Activating", MessageBoxButtons.OKCancel, MessageBoxIcon.None, MessageBoxDefaultButton.Button1) == DialogResult.Cancel)
			{
				return;
			}

			// For Get call, we need several parameters in addition to ActicationCode.
            FileInfo AssyFile = new FileInfo(Assembly.GetExecutingAssembly().Location);

			// Fractional days since installation, e.g. 36 hours gives 1.5.
			DateTime InstallDate = trialchecker.InstallDate;
			TimeSpan TimeInstalled = DateTime.Now.Subtract(InstallDate);
			float DaysInstalled = (float) TimeInstalled.TotalDays;

			try
			{
				// Go and check with the server to validate the activation code and be unlocked for ever.
				int HttpGetRetries = 0;
				string OwnerField;
				// Control characters 0 to 31 become '-' first, then every char that is not a
				// letter or digit becomes '.', which includes those dashes, so "A B\t" ends as
				// "A.B.".
				StringBuilder buf = new StringBuilder(trialchecker.OwnerID);
				for(int i=0; i<32; i++)
				{
					buf.Replace((char)i, '-');
				}
				for(int i=0; i<buf.Length; i++)
				{
					char c = buf[i];
					if(!Char.IsLetterOrDigit(c))
					{
						buf[i] = '.';
					}
				}
				OwnerField = buf.ToString();
				// The loop leaves only by break after a reply or by rethrow, so this value is
				// always replaced before it is read.
				string Result = "V:Not";

				do
				{
					try
					{
						string devid = TrialVersionDotNet.TrialChecker.GetDeviceID();
						Result = this.ActivateByGet(devid, textBoxCode.Text
							                    , (float)DaysInstalled
							                    , (int)AssyFile.Length
							                    , OwnerField
							                    );
						break;
					}
					catch(System.Exception)
					{
						// Waits 200 ms after the first failure and 400 ms after the second; the
						// third failure rethrows to the outer catch.
						HttpGetRetries++;
						// Too many retries?
						if(HttpGetRetries >= 3)
						{
							throw;
						}
						// normal case
						System.Threading.Thread.Sleep(200 * HttpGetRetries);
					}
				} while(HttpGetRetries < 3);

				// The reply's first character selects the outcome and everything from index 2 on
				// is the message; a reply shorter than two characters throws here and lands in the
				// outer catch.
				string Explanation =Result.Substring(2);
				if(Result[0] == 'P')
				{
					m_Status = trialchecker.Unlock();
					MessageBox.Show(Explanation, "Activation Successful");
	                Close();
				}
				else if(Result[0] == 'E')
				{
	                // Rewrites the stored keys with the current time and rechecks, so m_Status
	                // holds the new status that the days label shows on the form's next
	                // activation.
	                trialchecker.WriteAllKeys(DateTime.Now);
					m_Status = trialchecker.Check(null);
	                MessageBox.Show(Explanation, "Trial Time Extended");
				}
				else
				{
					MessageBox.Show(Explanation
						+". If this is a new device or your device has been serviced or rebuilt,"
						+" please contact support to have your activation code reset.",
						"Activation Failed");
				}
			}
			catch(System.Exception ex)
			{
				// Reached when the request still throws after three tries, on a malformed reply,
				// or on any failure from the checker calls.
				CSPocketTerra.Logger.E(GetType(), "Activation Failed", ex);
				MessageBox.Show("Unable to activate this software at the present time. Please try again later. " + ex.Message,
					"Activation Failure");
			}
		}

		// The activation request: an HTTP GET on the program's web site with the device id, the code,
		// the days installed, the program file's length and the owner; the reply is "<c>:<text>".
		private string ActivateByGet(string deviceId, string code, float days, int fileLength, string owner)
		{
			// InvariantCulture keeps the days value formatted with a '.' decimal point in any
			// locale; a null device ID is sent as an empty value.
			string url = String.Format(System.Globalization.CultureInfo.InvariantCulture,
				"http://www.outdoor-maps.example/activate?deviceid={0}&code={1}&days={2}&filelength={3}&owner={4}",
				Uri.EscapeDataString(deviceId ?? ""), Uri.EscapeDataString(code), days, fileLength, Uri.EscapeDataString(owner));
			using(System.Net.WebClient web = new System.Net.WebClient())
			{
				return web.DownloadString(url);
			}
		}

		private void buttonContinue_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		// GotFocus and LostFocus to automatically surface the PocketPC virtual SIP input panel
		private void AnythingTextual_GotFocus(object sender, System.EventArgs e)
		{
			inputPanel1.Enabled = true;
		}
		private void AnythingTextual_LostFocus(object sender, System.EventArgs e)
		{
			inputPanel1.Enabled = false;
		}

		/// <summary>
		/// Wired to Activated rather than Load, so it reruns each time the form regains activation
		/// and refreshes every label from the current m_Status.
		/// </summary>
		private void TrialForm_Load(object sender, System.EventArgs e)
		{
			this.m_formParent.Visible = false;
			labelNumberDays.Text = m_Status.ToString();
            string DeviceID = TrialVersionDotNet.TrialChecker.GetDeviceID();
			if(DeviceID == null)
			{
				this.labelDeviceID.Text = "No Hardware DeviceID Found!";
			}
			else
			{
				this.labelDeviceID.Text = DeviceID;
			}   
			this.labelVersion.Text = TrialVersion.ProgramVersion.VersionString;
			// Display the MoreInfoURL from trialversion.cs for this Version
			if(ProgramVersion.DisplayUrl.Length > 0)
			{
				this.linkLabelLearnMore.Text = "More info at: "+ProgramVersion.DisplayUrl;
			}
			// A -1 status hides the code entry, buy and skip controls; otherwise the purchase text
			// prefers StoreReference, which also hides Buy, then DisplayUrl, then the default
			// site.
			if(m_Status == -1)
			{
				this.panel1.Visible = false;
			}
			else
			{
				this.panel1.Visible = true;
				if(ProgramVersion.StoreReference.Length > 0)
				{
					this.labelInstructions.Text = "You can purchase an activation code through "+ProgramVersion.StoreReference;
					this.buttonBuy.Visible = false;
				}
				else if(ProgramVersion.DisplayUrl.Length > 0)
				{
					this.labelInstructions.Text = "Buy an activation code at "+ProgramVersion.DisplayUrl;
					this.buttonBuy.Visible = true;
				}
				else
				{
					this.labelInstructions.Text = "Buy an activation code at www.outdoor-maps.example";
					this.buttonBuy.Visible = true;
				}
			}
		}

		private void TrialForm_Closed(object sender, System.EventArgs e)
		{
			this.m_formParent.Visible = true;
		}

		private void textBoxCode_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			string code = textBoxCode.Text;
			// Normalizes before checking, e.g. "ABCDEF012345678O" becomes "abcdef0123456780",
			// which passes both the length and the hex tests.
			code = code.ToLower();  // Show it back to them in lower case no matter how they were wrong
			code = code.Replace('l', '1');  // Gettthhe numbers righttt
			code = code.Replace('o', '0');  // Gettthhe numbers righttt
			bValidCode = true;
			// test of length = 16
			if(code.Length != 16)
			{
				bValidCode = false;
			}
			// Test of all hex digits
			foreach(char c in code)
			{
				if("0123456789abcdef".IndexOf(c) < 0)
				{
					bValidCode = false;
				}
			}

			// Put back to set in all lower case or any corrections as shown above.
			textBoxCode.Text = code;

			// Salmon marks an invalid code and green a valid one; the normalized text has already
			// been written back either way.
			if(bValidCode == false)
			{
				textBoxCode.BackColor = Color.LightSalmon;
			}
			else
			{
				textBoxCode.BackColor = Color.LightGreen;
			}
		}

		private void textBoxCode_Validated(object sender, System.EventArgs e)
		{
		}

		private void TrialForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch(e.KeyCode)
			{
				case Keys.Left: break;
				case Keys.Up: break;
				case Keys.Right: break;
				case Keys.Down: break;
				case Keys.Enter: break;
				default:break;
			}
		}

		private void TrialForm_Load_1(object sender, System.EventArgs e)
		{
	
		}

		private void linkLabelLearnMore_Click(object sender, System.EventArgs e)
		{
			// Opens the learn-more URL chosen by ProgramVersion in a new browser process.
			System.Diagnostics.Process.Start("iexplore.exe", ProgramVersion.LearnMoreUrl);
		}

		private void buttonBuy_Click(object sender, System.EventArgs e)
		{
			System.Diagnostics.Process.Start("iexplore.exe", ProgramVersion.BuyNowUrl);
		}
	}
}
