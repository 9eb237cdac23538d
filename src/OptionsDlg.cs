/*
 * A modal options form that loads the difficulty, animation speed and obligatory-perfect-run
 * settings from a Profile and localizes its controls for the profile's locale. The OK and Cancel
 * menu items only set DialogResult. The caller reads the chosen values from the read-only
 * properties, and the form never writes them back to the profile.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PocketLib2;
using PocketLib2.Localization;
using PocketLib2.User;

using PocketRackO.Engine;

namespace PocketRackO {
    public class OptionsDlg : System.Windows.Forms.Form {
        private System.ComponentModel.Container components = null;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem miOK;
        private System.Windows.Forms.MenuItem miCancel;
        private System.Windows.Forms.ComboBox cbDifficulty;
        private System.Windows.Forms.Label lDifficulty;
        private System.Windows.Forms.Label lAnimationSpeed;
        private System.Windows.Forms.TrackBar tbSpeed;
        private System.Windows.Forms.CheckBox cb2Players;

        protected override void Dispose(bool disposing) {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent() {
            mainMenu1 = new System.Windows.Forms.MainMenu();
            miOK = new System.Windows.Forms.MenuItem();
            miCancel = new System.Windows.Forms.MenuItem();
            cbDifficulty = new System.Windows.Forms.ComboBox();
            lDifficulty = new System.Windows.Forms.Label();
            lAnimationSpeed = new System.Windows.Forms.Label();
            tbSpeed = new System.Windows.Forms.TrackBar();
            cb2Players = new System.Windows.Forms.CheckBox();
            SuspendLayout();
            // 
            // mainMenu1
            // 
            mainMenu1.MenuItems.Add(miOK);
            mainMenu1.MenuItems.Add(miCancel);
            // 
            // miOK
            // 
            miOK.Text = "OK";
            miOK.Click += new System.EventHandler(miOK_Click);
            // 
            // miCancel
            // 
            miCancel.Text = "Cancel";
            miCancel.Click += new System.EventHandler(miCancel_Click);
            // 
            // cbDifficulty
            // 
            cbDifficulty.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            cbDifficulty.Location = new System.Drawing.Point(3, 27);
            cbDifficulty.Name = "cbDifficulty";
            cbDifficulty.Size = new System.Drawing.Size(234, 22);
            cbDifficulty.TabIndex = 3;
            cbDifficulty.Tag = "DIFFICULTY";
            // 
            // lDifficulty
            // 
            lDifficulty.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            lDifficulty.Location = new System.Drawing.Point(3, 4);
            lDifficulty.Name = "lDifficulty";
            lDifficulty.Size = new System.Drawing.Size(234, 20);
            lDifficulty.Tag = "lDifficulty";
            lDifficulty.Text = "Difficulty";
            // 
            // lAnimationSpeed
            // 
            lAnimationSpeed.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            lAnimationSpeed.Location = new System.Drawing.Point(3, 52);
            lAnimationSpeed.Name = "lAnimationSpeed";
            lAnimationSpeed.Size = new System.Drawing.Size(234, 20);
            lAnimationSpeed.Tag = "lAnimationSpeed";
            lAnimationSpeed.Text = "Animation speed";
            // 
            // tbSpeed
            // 
            tbSpeed.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tbSpeed.Location = new System.Drawing.Point(3, 75);
            tbSpeed.Maximum = 5;
            tbSpeed.Minimum = 1;
            tbSpeed.Name = "tbSpeed";
            tbSpeed.Size = new System.Drawing.Size(234, 27);
            tbSpeed.TabIndex = 8;
            tbSpeed.Value = 1;
            // 
            // cb2Players
            // 
            cb2Players.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            cb2Players.Location = new System.Drawing.Point(3, 108);
            cb2Players.Name = "cb2Players";
            cb2Players.Size = new System.Drawing.Size(234, 20);
            cb2Players.TabIndex = 10;
            cb2Players.Tag = "cb2Players";
            cb2Players.Text = "Obligatory perfect run (2 players)";
            // 
            // OptionsDlg
            // 
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScroll = true;
            BackColor = System.Drawing.Color.LightGray;
            ClientSize = new System.Drawing.Size(240, 268);
            Controls.Add(cb2Players);
            Controls.Add(tbSpeed);
            Controls.Add(lAnimationSpeed);
            Controls.Add(cbDifficulty);
            Controls.Add(lDifficulty);
            Menu = mainMenu1;
            MinimizeBox = false;
            Name = "OptionsDlg";
            Text = "Options";
            ResumeLayout(false);
        }
        #endregion

        public OptionsDlg(Profile profile) {
            InitializeComponent();
            // Runs after InitializeComponent so the controls and their Tags exist, and before the
            // stored options are applied.
            FormLocalizator.LocalizeForm(this, profile.Locale);
            
            MyInitializeComponents(profile.Options);
        }

        /// <summary>
        /// The difficulty enum value is used directly as the list index, and the Difficulty
        /// property casts it back, so the list order must match the enum order.
        /// </summary>
        private void MyInitializeComponents(Options options) {
            cbDifficulty.SelectedIndex = (int) options.Difficulty;
            // The track bar accepts only 1–5, and setting Value outside that range throws; a
            // stored value such as 0 or 6 falls back to 3.
            if (options.AnimationSpeed > 0 && options.AnimationSpeed < 6) {
                tbSpeed.Value = options.AnimationSpeed;
            } else {
                tbSpeed.Value = 3;
            }
            cb2Players.Checked = options.ObligatoryPerfectRun;
        }

        public GameDifficulty Difficulty {
            get {
                return (GameDifficulty) cbDifficulty.SelectedIndex;
            }
        }

        public int AnimationSpeed {
            get {
                return tbSpeed.Value;
            }
        }

        public bool ObligatoryPerfectRun {
            get {
                return cb2Players.Checked; 
            }
        }

        /// <summary>
        /// Setting DialogResult on a modal form closes it and returns that result to the caller.
        /// </summary>
        private void miOK_Click(object sender, EventArgs e) {
            DialogResult = DialogResult.OK;
        }

        private void miCancel_Click(object sender, EventArgs e) {
            DialogResult = DialogResult.Cancel;
        }
	}
}
