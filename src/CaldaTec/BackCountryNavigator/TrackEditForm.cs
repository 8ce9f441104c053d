/*
 * Lets the user edit a Tracker's name, description, colour and display flag, with the parent form
 * hidden while this form is shown. The constructor copies the tracker's values into the controls.
 * A colour picked in the dialog goes to the tracker at once. Name, description and display flag
 * are written back, and the tracker saved, when the form closes. Each activation recomputes the
 * track length shown in statute miles. The on-screen input panel is enabled only while one of the
 * two text boxes has focus.
 */
using OpenNETCF.Windows.Forms;
using CaldaTec.BackCountryNavigator.NControl;
using System.Diagnostics;
using System;
using System.Windows.Forms;
using System.Drawing;
using GeoFramework;
namespace CaldaTec.BackCountryNavigator
{
    public class TrackEditForm : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.Label labelDistance;
        /// <summary>
        /// One dialog instance is reused for every click on the colour button.
        /// </summary>
        private OpenNETCF.Windows.Forms.ColorDialog cdlg = new OpenNETCF.Windows.Forms.ColorDialog();
        private System.Windows.Forms.Label labelTitle;
        private System.Windows.Forms.Label labelName;
        private System.Windows.Forms.TextBox textBoxName;
        private System.Windows.Forms.Label labelColor;
        private System.Windows.Forms.Button buttonColor;
        private System.Windows.Forms.Label labelDescription;
        private System.Windows.Forms.TextBox textBoxDescription;
        private System.Windows.Forms.CheckBox checkBoxActive;
        private Microsoft.WindowsCE.Forms.InputPanel inputPanel1;
        /// <summary>
        /// Hidden on every activation and shown again once this form has closed.
        /// </summary>
        Form m_Parent;
        Tracker tracker = null;

        /// <summary>
        /// InitializeComponent must run before the tracker's values are copied, because it creates
        /// the controls they go into; track is read at once, so it must not be null.
        /// </summary>
        public TrackEditForm(Form parent, Tracker track)
        {
            m_Parent = parent;
            InitializeComponent();
            this.tracker = track;
            textBoxName.Text = tracker.Name;
            textBoxDescription.Text = tracker.Description;
            buttonColor.BackColor = tracker.Color;
            checkBoxActive.Checked = tracker.Active;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.labelTitle = new System.Windows.Forms.Label();
            this.labelName = new System.Windows.Forms.Label();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.labelColor = new System.Windows.Forms.Label();
            this.buttonColor = new System.Windows.Forms.Button();
            this.labelDescription = new System.Windows.Forms.Label();
            this.textBoxDescription = new System.Windows.Forms.TextBox();
            this.checkBoxActive = new System.Windows.Forms.CheckBox();
            this.inputPanel1 = new Microsoft.WindowsCE.Forms.InputPanel();
            this.labelDistance = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelTitle
            // 
            this.labelTitle.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline);
            this.labelTitle.Location = new System.Drawing.Point(0, 0);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(234, 19);
            this.labelTitle.Text = "Track Properties";
            // 
            // labelName
            // 
            this.labelName.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
            this.labelName.Location = new System.Drawing.Point(0, 19);
            this.labelName.Name = "labelName";
            this.labelName.Size = new System.Drawing.Size(56, 15);
            this.labelName.Text = "Name:";
            // 
            // textBoxName
            // 
            this.textBoxName.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.textBoxName.Location = new System.Drawing.Point(1, 37);
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.Size = new System.Drawing.Size(239, 19);
            this.textBoxName.TabIndex = 3;
            this.textBoxName.LostFocus += new System.EventHandler(this.AnythingTextual_LostFocus);
            this.textBoxName.GotFocus += new System.EventHandler(this.AnythingTextual_GotFocus);
            // 
            // labelColor
            // 
            this.labelColor.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
            this.labelColor.Location = new System.Drawing.Point(0, 56);
            this.labelColor.Name = "labelColor";
            this.labelColor.Size = new System.Drawing.Size(56, 15);
            this.labelColor.Text = "Color:";
            // 
            // buttonColor
            // 
            this.buttonColor.BackColor = System.Drawing.Color.Red;
            this.buttonColor.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
            this.buttonColor.Location = new System.Drawing.Point(62, 55);
            this.buttonColor.Name = "buttonColor";
            this.buttonColor.Size = new System.Drawing.Size(72, 16);
            this.buttonColor.TabIndex = 6;
            this.buttonColor.Text = "Change...";
            this.buttonColor.Click += new System.EventHandler(this.buttonColor_Click);
            // 
            // labelDescription
            // 
            this.labelDescription.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
            this.labelDescription.Location = new System.Drawing.Point(-1, 103);
            this.labelDescription.Name = "labelDescription";
            this.labelDescription.Size = new System.Drawing.Size(73, 15);
            this.labelDescription.Text = "Description:";
            // 
            // textBoxDescription
            // 
            this.textBoxDescription.AcceptsReturn = true;
            this.textBoxDescription.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxDescription.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.textBoxDescription.Location = new System.Drawing.Point(0, 120);
            this.textBoxDescription.Multiline = true;
            this.textBoxDescription.Name = "textBoxDescription";
            this.textBoxDescription.Size = new System.Drawing.Size(239, 145);
            this.textBoxDescription.TabIndex = 10;
            this.textBoxDescription.LostFocus += new System.EventHandler(this.AnythingTextual_LostFocus);
            this.textBoxDescription.GotFocus += new System.EventHandler(this.AnythingTextual_GotFocus);
            // 
            // checkBoxActive
            // 
            this.checkBoxActive.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
            this.checkBoxActive.Location = new System.Drawing.Point(140, 56);
            this.checkBoxActive.Name = "checkBoxActive";
            this.checkBoxActive.Size = new System.Drawing.Size(100, 15);
            this.checkBoxActive.TabIndex = 17;
            this.checkBoxActive.Text = "Display";
            // 
            // labelDistance
            // 
            this.labelDistance.Location = new System.Drawing.Point(0, 78);
            this.labelDistance.Name = "labelDistance";
            this.labelDistance.Size = new System.Drawing.Size(238, 25);
            // 
            // TrackEditForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.labelDistance);
            this.Controls.Add(this.checkBoxActive);
            this.Controls.Add(this.textBoxDescription);
            this.Controls.Add(this.labelDescription);
            this.Controls.Add(this.buttonColor);
            this.Controls.Add(this.labelColor);
            this.Controls.Add(this.textBoxName);
            this.Controls.Add(this.labelName);
            this.Controls.Add(this.labelTitle);
            this.Menu = this.mainMenu1;
            this.Name = "TrackEditForm";
            this.Text = "BackCountryNavigator";
            this.Closed += new System.EventHandler(this.TrackEditForm_Closed);
            this.Activated += new System.EventHandler(this.TrackEditForm_Activated);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.TrackEditForm_Closing);
            this.ResumeLayout(false);

        }

        #endregion

        private void buttonColor_Click(object sender, EventArgs e)
        {
            // Seeding the dialog with the button's colour, which starts as the tracker's, means
            // cancelling leaves both unchanged.
            cdlg.Color = buttonColor.BackColor;
            if (cdlg.ShowDialog() == DialogResult.OK)
            {
                buttonColor.BackColor = cdlg.Color;
                tracker.Color = cdlg.Color;
            }
        }

        private void TrackEditForm_Activated(object sender, EventArgs e)
        {
            // Activated fires each time the form regains focus, so the parent is hidden again and
            // the length is recomputed each time.
            m_Parent.Visible = false;
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                // A failure here is only written to debug output, and the label keeps its earlier
                // text, which is empty on the first activation.
                GeoFramework.Distance length = this.tracker.GetTotalDistance().ToStatuteMiles();
                this.labelDistance.Text = "Length: " + length.ToString();
            }
            catch (System.Exception ex)
            {
                Debug.WriteLine(ex.ToString());
            }
            // Placed after the try/catch so the wait cursor is cleared whether or not the distance
            // computation threw.
            Cursor.Current = Cursors.Default;
        }

        private void TrackEditForm_Closed(object sender, EventArgs e)
        {
            m_Parent.Visible = true;
        }

        private void TrackEditForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Runs on every close without looking at e.Cancel; Save also stores the colour already
            // set by buttonColor_Click.
            tracker.Name = textBoxName.Text;
            tracker.Description = textBoxDescription.Text;
            tracker.Active = checkBoxActive.Checked;
            tracker.Save();
        }

        /// <summary>
        /// Both text boxes share these handlers, so moving focus between them fires LostFocus on
        /// the old box and then GotFocus on the new one, and the panel ends up enabled.
        /// </summary>
        private void AnythingTextual_GotFocus(object sender, EventArgs e)
        {
            inputPanel1.Enabled = true;
        }

        private void AnythingTextual_LostFocus(object sender, EventArgs e)
        {
            inputPanel1.Enabled = false;
        }
    }
}
