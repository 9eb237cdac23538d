using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

// Forms and the registry are shared by the whole run, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PocketRackO.Tests
{
    static class TestSupport
    {
        public const string ProfileKey = "Software\\CyteVan\\PocketRackO";

        /// <summary>
        /// Deletes the saved options and game, so a test starts as a first start does. The run must
        /// have its own $HOME (see README), which keeps a developer's profile out of reach.
        /// </summary>
        public static void EmptyProfile()
        {
            string home = Environment.GetEnvironmentVariable("HOME") ?? "";
            if (!home.StartsWith(Path.GetTempPath()))
            {
                throw new InvalidOperationException("Run the tests with the README's command, which gives them their own $HOME.");
            }
            Registry.CurrentUser.DeleteSubKeyTree(ProfileKey, false);
        }

        public static T Get<T>(object target, string field)
        {
            return (T) target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        public static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }

        /// <summary>
        /// Calls a private menu handler as a click on that menu item does.
        /// </summary>
        public static void Click(object form, string handler)
        {
            form.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { form, EventArgs.Empty });
        }

        /// <summary>
        /// Presses the table just inside an area's corner, as a tap there does.
        /// </summary>
        public static void Press(object form, Rectangle area)
        {
            MouseEventArgs press = new MouseEventArgs(MouseButtons.Left, 1, area.X + 1, area.Y + 1, 0);
            form.GetType().GetMethod("RackOMainForm_MouseDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { form, press });
        }
    }
}
