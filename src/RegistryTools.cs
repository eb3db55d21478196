using System;
using System.IO;
using Microsoft.Win32;

namespace AntivirusProject
{
    /// <summary>
    /// Settings store under HKEY_CURRENT_USER\Software\Immunos.
    /// </summary>
    public class RegistryTools
    {
        private const string KeyName = @"Software\Immunos";

        /// <summary>
        /// Returns the stored value, or null where it is missing.
        /// </summary>
        public object Read(string name)
        {
            // A missing key or value gives null. Read never creates the key.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(KeyName))
            {
                return key == null ? null : key.GetValue(name);
            }
        }

        public void Write(string name, object value)
        {
            // CreateSubKey opens the key for writing and creates it on first use. Ints are stored
            // as DWORD.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KeyName))
            {
                key.SetValue(name, value);
            }
        }

        /// <summary>
        /// The program's folder in the user's application data, with its database subfolder.
        /// </summary>
        public string GetMyAppData()
        {
            string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Immunos";
            Directory.CreateDirectory(path + "\\database");
            return path;
        }
    }
}
