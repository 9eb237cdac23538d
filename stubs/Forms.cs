// Stand-in for the maker's PocketLib2 library (not to be had): the About dialog that PocketRackO
// shows, localized through FormLocalizator.
using System.Drawing;
using System.Windows.Forms;
using PocketLib2.Localization;
using PocketLib2.User;

namespace PocketLib2.Forms
{
    /// <summary>
    /// Modal dialog with the program's name, version and special thanks; the OK menu item closes it.
    /// </summary>
    public class AboutDlg<T> : Form where T : ProfileOptions
    {
        private readonly Label lName = new Label();
        private readonly Label lVersion = new Label();
        private readonly Label lSpecialThanks = new Label();
        private readonly Label lSpecialThanksText = new Label();
        private readonly MainMenu mainMenu1 = new MainMenu();
        private readonly MenuItem miOK = new MenuItem("OK");

        public AboutDlg(RegistryProfile<T> profile, string name, string version)
        {
            lName.Font = new Font("Tahoma", 12F, FontStyle.Bold);
            lName.Text = name;
            lName.SetBounds(3, 4, 234, 24);
            lVersion.Text = version;
            lVersion.SetBounds(3, 30, 234, 20);
            lSpecialThanks.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            lSpecialThanks.SetBounds(3, 60, 234, 20);
            lSpecialThanksText.SetBounds(3, 82, 234, 120);
            Controls.AddRange(new Control[] { lName, lVersion, lSpecialThanks, lSpecialThanksText });
            miOK.Click += delegate { DialogResult = DialogResult.OK; };
            mainMenu1.MenuItems.Add(miOK);
            Menu = mainMenu1;
            BackColor = Color.LightGray;
            ClientSize = new Size(240, 268);
            Name = "AboutDlg";
            Text = "About";
            FormLocalizator.LocalizeForm(this, profile.Locale);
        }

        public string SpecialThanksLabel
        {
            get { return lSpecialThanks.Text; }
            set { lSpecialThanks.Text = value; }
        }

        public string SpecialThanksText
        {
            get { return lSpecialThanksText.Text; }
            set { lSpecialThanksText.Text = value; }
        }
    }
}
