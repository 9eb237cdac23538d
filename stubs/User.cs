// Stand-in for the maker's PocketLib2 library (not to be had): the user profile members that
// PocketRackO calls, kept in the registry (under Mono, in files under $HOME).
using System.ComponentModel;
using System.Reflection;
using Microsoft.Win32;
using PocketLib2.Localization;

namespace PocketLib2.User
{
    /// <summary>
    /// Options every program keeps; a program adds its own public read/write properties.
    /// </summary>
    public class ProfileOptions
    {
        private string language = "en";

        public string Language
        {
            get { return language; }
            set { language = value; }
        }
    }

    /// <summary>
    /// Keeps the public read/write properties of T as values of one registry key under Root. The
    /// same key is where the program keeps its saved game.
    /// </summary>
    public abstract class RegistryProfile<T> where T : ProfileOptions
    {
        protected T options;
        private readonly RegistryKey root;
        private readonly string keyName;

        protected RegistryProfile(RegistryKey root, string keyName, T options)
        {
            this.root = root;
            this.keyName = keyName;
            this.options = options;
        }

        public T Options
        {
            get { return options; }
        }

        public RegistryKey Root
        {
            get { return root; }
        }

        public string SaveKeyName
        {
            get { return keyName; }
        }

        public abstract bool IsShareware();

        protected abstract bool CheckRPN(string name, string code);

        public abstract Locale Locale { get; }

        /// <summary>
        /// Reads every stored option; an option with no stored value keeps its current value.
        /// </summary>
        public void Load()
        {
            using (RegistryKey key = root.OpenSubKey(keyName))
            {
                if (key == null)
                {
                    return;
                }
                foreach (PropertyInfo property in OptionProperties)
                {
                    object value = key.GetValue(property.Name);
                    if (value != null)
                    {
                        property.SetValue(options, TypeDescriptor.GetConverter(property.PropertyType).ConvertFromInvariantString(value.ToString()), null);
                    }
                }
            }
        }

        /// <summary>
        /// Writes every option, creating the profile's key when it is missing.
        /// </summary>
        public void Save()
        {
            using (RegistryKey key = root.CreateSubKey(keyName))
            {
                foreach (PropertyInfo property in OptionProperties)
                {
                    object value = property.GetValue(options, null);
                    if (value != null)
                    {
                        key.SetValue(property.Name, TypeDescriptor.GetConverter(property.PropertyType).ConvertToInvariantString(value));
                    }
                }
            }
        }

        private static PropertyInfo[] OptionProperties
        {
            get
            {
                return System.Array.FindAll(typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance),
                    delegate(PropertyInfo p) { return p.CanRead && p.CanWrite; });
            }
        }
    }
}
