/*
 * Keeps the tool's connection and login settings as values under one per-user registry key, not in
 * a settings file. The constructor opens or creates that key and overwrites its version value.
 * Every property reads or writes the key directly, so changes persist immediately. Booleans are
 * kept as strings and parsed back, falling back to a default when they are missing or unreadable.
 * The password is stored encrypted with the Windows data protection API for the current user, and
 * its plaintext is cached in memory after the first read or write.
 */
using System;
using System.Text;
using System.Configuration;
using Microsoft.Win32;
using System.Security.Cryptography;

namespace IxriTix.Properties
{
    internal sealed class RegistrySettings : ApplicationSettingsBase
    {
        RegistryKey settingsKey;
        string rawPassword;
        bool loadedPassword = false;

        public RegistrySettings()
        {
            // CreateSubKey opens the key if it already exists, so settings saved earlier are kept;
            // a null result ends construction with an exception.
            settingsKey = Registry.CurrentUser.CreateSubKey(@"Software\DorreTro\Upload Tool", RegistryKeyPermissionCheck.ReadWriteSubTree);
            if (settingsKey == null)
                throw new RegistryException();

            Version = "6.1.2.2";
        }

        public static RegistrySettings Default
        {
            get { return defaultInstance; }
        }

        public string Version
        {
            get { return ((string)settingsKey.GetValue("version", "")); }
            set { settingsKey.SetValue("version", value); }
        }

        public string Server
        {
            get { return ((string)settingsKey.GetValue("server", "")); }
            set { settingsKey.SetValue("server", value); }
        }

        public string Username
        {
            get { return ((string)settingsKey.GetValue("username", "")); }
            set { settingsKey.SetValue("username", value); }
        }

        public string Password
        {
            get
            {
                // Decryption runs at most once per instance; later reads return the cached
                // plaintext, and a set also fills the cache.
                if (!loadedPassword)
                {
                    var storedPassword = (string)settingsKey.GetValue("password", "");
                    string loadedPass = string.Empty;
                    // An empty or missing stored value yields an empty password without attempting
                    // decryption.
                    if (!string.IsNullOrEmpty(storedPassword))
                    {
                        try
                        {
                            // The stored form is Base64 of the protected bytes; bad Base64, or
                            // data protected for another user, throws, which clears the stored
                            // value and leaves the password empty.
                            loadedPass = Encoding.UTF8.GetString(ProtectedData.Unprotect(
                                Convert.FromBase64String(storedPassword),
                                null,
                                DataProtectionScope.CurrentUser
                                ));
                        }
                        catch (Exception)
                        {
                            //if it all fails, we don't care - just clear the stored password
                            settingsKey.SetValue("password", "");
                        }
                    }

                    loadedPassword = true;
                    rawPassword = loadedPass;
                }

                return rawPassword;
            }

            set
            {
                rawPassword = value;
                loadedPassword = true;

                //encrypt password before storing
                var encryptedRawPassword = Convert.ToBase64String(
                    ProtectedData.Protect(
                        UTF8Encoding.UTF8.GetBytes(value),
                        null,
                        DataProtectionScope.CurrentUser
                        )
                    );

                settingsKey.SetValue("password", encryptedRawPassword);
            }
        }

        public bool RememberPassword
        {
            get { return getBool("rememberpassword", true); }
            set { setBool("rememberpassword", value); }
        }

        public bool HideLoginBoxOnStart
        {
            get { return getBool("autologin", false); }
            set { setBool("autologin", value); }
        }

        private bool getBool(string key, bool defaultValue)
        {
            try {
                // Values are saved as "True"/"False" strings; a missing value parses the default's
                // text, and a non-string or unparsable value also returns the default.
                return Boolean.Parse((string)settingsKey.GetValue(key, defaultValue.ToString()));
            }
            catch (Exception) { 
                return defaultValue;
            }
        }

        private void setBool(string key, bool value)
        {
            settingsKey.SetValue(key, value.ToString());
        }

        public bool useSSL
        {
            get { return getBool("useSSL", true); }
            set { setBool("useSSL", value); }
        }

        public int Port
        {
            // Returns 443 when no port has been stored; the setter writes the int as a registry
            // number.
            get { return ((int)settingsKey.GetValue("port", 443)); }
            set { settingsKey.SetValue("port", value); }
        }

        /// <summary>
        /// One shared instance is built the first time the type is used and is returned by Default.
        /// </summary>
        private static RegistrySettings defaultInstance = (RegistrySettings)SettingsBase.Synchronized(new RegistrySettings());
    }
}
