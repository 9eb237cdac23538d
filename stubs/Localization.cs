// Stand-in for the maker's PocketLib2 library (not to be had): the localization members that
// PocketRackO calls, doing the real work on .NET resources and Windows Forms.
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

namespace PocketLib2.Localization
{
    /// <summary>
    /// One interface language: the strings of one embedded resource, looked up by key.
    /// </summary>
    public class Locale
    {
        private readonly ResourceManager resources;

        /// <param name="id">Two-letter id of the language; the lookups need only the resources.</param>
        public Locale(string id, ResourceManager resources)
        {
            this.resources = resources;
        }

        /// <summary>
        /// The key's string, or null when the locale lacks the key.
        /// </summary>
        public string this[string key]
        {
            get { return resources.GetString(key, CultureInfo.InvariantCulture); }
        }
    }

    /// <summary>
    /// Puts a locale's strings on a form: the caption from the form's Name, control texts from their
    /// Tag, combo box items from one '|'-separated string, menu items from their field names. A key
    /// the locale lacks leaves the designer's text.
    /// </summary>
    public static class FormLocalizator
    {
        public static void LocalizeForm(Form form, Locale locale)
        {
            string text = locale[form.Name];
            if (text != null)
            {
                form.Text = text;
            }
            LocalizeControls(form.Controls, locale);
            foreach (FieldInfo field in form.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                MenuItem item = field.GetValue(form) as MenuItem;
                text = item == null ? null : locale[field.Name];
                if (text != null)
                {
                    item.Text = text;
                }
            }
        }

        private static void LocalizeControls(Control.ControlCollection controls, Locale locale)
        {
            foreach (Control control in controls)
            {
                string key = control.Tag as string;
                string text = key == null ? null : locale[key];
                if (text != null)
                {
                    ComboBox combo = control as ComboBox;
                    if (combo != null)
                    {
                        combo.Items.Clear();
                        combo.Items.AddRange(text.Split('|'));
                    }
                    else
                    {
                        control.Text = text;
                    }
                }
                LocalizeControls(control.Controls, locale);
            }
        }
    }
}
