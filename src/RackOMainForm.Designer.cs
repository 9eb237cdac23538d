namespace PocketRackO
{
    partial class RackOMainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.miMenu = new System.Windows.Forms.MenuItem();
            this.miNewClassicGame = new System.Windows.Forms.MenuItem();
            this.miPartners = new System.Windows.Forms.MenuItem();
            this.miNewGame = new System.Windows.Forms.MenuItem();
            this.mi3PlayerGame = new System.Windows.Forms.MenuItem();
            this.mi2PlayerGame = new System.Windows.Forms.MenuItem();
            this.menuItem8 = new System.Windows.Forms.MenuItem();
            this.miLanguage = new System.Windows.Forms.MenuItem();
            this.miEnglish = new System.Windows.Forms.MenuItem();
            this.miEsperanto = new System.Windows.Forms.MenuItem();
            this.miDeutsch = new System.Windows.Forms.MenuItem();
            this.miSwedish = new System.Windows.Forms.MenuItem();
            this.miRussian = new System.Windows.Forms.MenuItem();
            this.miFinnish = new System.Windows.Forms.MenuItem();
            this.miOptions = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.miAbout = new System.Windows.Forms.MenuItem();
            this.miExit = new System.Windows.Forms.MenuItem();
            this.miNextRound = new System.Windows.Forms.MenuItem();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.miMenu);
            this.mainMenu1.MenuItems.Add(this.miNextRound);
            // 
            // miMenu
            // 
            this.miMenu.MenuItems.Add(this.miNewClassicGame);
            this.miMenu.MenuItems.Add(this.miPartners);
            this.miMenu.MenuItems.Add(this.miNewGame);
            this.miMenu.MenuItems.Add(this.menuItem8);
            this.miMenu.MenuItems.Add(this.miLanguage);
            this.miMenu.MenuItems.Add(this.miOptions);
            this.miMenu.MenuItems.Add(this.menuItem3);
            this.miMenu.MenuItems.Add(this.miAbout);
            this.miMenu.MenuItems.Add(this.miExit);
            this.miMenu.Text = "Menu";
            // 
            // miNewClassicGame
            // 
            this.miNewClassicGame.Text = "Classic Game";
            this.miNewClassicGame.Click += new System.EventHandler(this.miNewClassicGame_Click);

            // 
            // miPartners
            // 
            this.miPartners.Text = "Partners Game";
            this.miPartners.Click += new System.EventHandler(this.miPartners_Click);
            // 
            // miNewGame
            // 
            this.miNewGame.MenuItems.Add(this.mi3PlayerGame);
            this.miNewGame.MenuItems.Add(this.mi2PlayerGame);
            this.miNewGame.Text = "New Game";

            this.mi3PlayerGame.Text = "3-player Game";
            this.mi3PlayerGame.Click += new System.EventHandler(this.mi3PlayerGame_Click);
            // 
            // mi2PlayerGame
            // 
            this.mi2PlayerGame.Text = "2-player Game";
            this.mi2PlayerGame.Click += new System.EventHandler(this.mi2PlayerGame_Click);
            // 
            // menuItem8
            // 
            this.menuItem8.Text = "-";
            // 
            // miLanguage
            // 
            this.miLanguage.MenuItems.Add(this.miEnglish);
            this.miLanguage.MenuItems.Add(this.miEsperanto);
            this.miLanguage.MenuItems.Add(this.miFinnish);
            this.miLanguage.MenuItems.Add(this.miDeutsch);
            this.miLanguage.MenuItems.Add(this.miSwedish);
            this.miLanguage.MenuItems.Add(this.miRussian);
            this.miLanguage.Text = "Language";
            // 
            // miEnglish
            // 
            this.miEnglish.Text = "English";
            this.miEnglish.Click += new System.EventHandler(this.miEnglish_Click);
            // 
            // miEsperanto
            // 
            this.miEsperanto.Text = "Esperanto";
            this.miEsperanto.Click += new System.EventHandler(this.miEsperanto_Click);
            // 
            // miDeutsch
            // 
            this.miDeutsch.Text = "German";
            this.miDeutsch.Click += new System.EventHandler(this.miDeutsch_Click);
            // 
            // miSwedish
            // 
            this.miSwedish.Text = "Swedish";
            this.miSwedish.Click += new System.EventHandler(this.miSwedish_Click);
            // 
            // miRussian
            // 
            this.miRussian.Text = "Русский";
            this.miRussian.Click += new System.EventHandler(this.miRussian_Click);
            // 
            // miFinnish
            // 
            this.miFinnish.Text = "Finnish";
            this.miFinnish.Click += new System.EventHandler(this.miFinnish_Click);
            // 
            // miOptions
            // 
            this.miOptions.Text = "Options";
            this.miOptions.Click += new System.EventHandler(this.miOptions_Click);
            // 
            // menuItem3
            // 
            this.menuItem3.Text = "-";
            // 
            // miAbout
            // 
            this.miAbout.Text = "About";
            this.miAbout.Click += new System.EventHandler(this.miAbout_Click);
            // 
            // miExit
            // 
            this.miExit.Text = "Exit";
            this.miExit.Click += new System.EventHandler(this.miExit_Click);
            // 
            // miNextRound
            // 
            this.miNextRound.Enabled = false;
            this.miNextRound.Text = "Continue";
            this.miNextRound.Click += new System.EventHandler(this.miNextRound_Click);
            // 
            // RackOMainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.FromArgb(25, 123, 48);
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);

            this.Menu = this.mainMenu1;
            this.Name = "RackOMainForm";
            this.Text = "Pocket Rack-O";
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.RackOMainForm_MouseUp);
            this.Closed += new System.EventHandler(this.RackOMainForm_Closed);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.RackOMainForm_MouseDown);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem miMenu;
        private System.Windows.Forms.MenuItem miExit;
        private System.Windows.Forms.MenuItem miNewClassicGame;
        private System.Windows.Forms.MenuItem menuItem3;
        private System.Windows.Forms.MenuItem miNextRound;
        private System.Windows.Forms.MenuItem miNewGame;
        private System.Windows.Forms.MenuItem mi3PlayerGame;
        private System.Windows.Forms.MenuItem mi2PlayerGame;
        private System.Windows.Forms.MenuItem menuItem8;
        private System.Windows.Forms.MenuItem miLanguage;
        private System.Windows.Forms.MenuItem miEnglish;
        private System.Windows.Forms.MenuItem miEsperanto;
        private System.Windows.Forms.MenuItem miRussian;
        private System.Windows.Forms.MenuItem miOptions;
        private System.Windows.Forms.MenuItem miAbout;
        private System.Windows.Forms.MenuItem miPartners;
        private System.Windows.Forms.MenuItem miSwedish;
        private System.Windows.Forms.MenuItem miDeutsch;
        private System.Windows.Forms.MenuItem miFinnish;
    }
}
