/*
 * Loads and saves one shared settings object for the scanner: server address, login, scan options
 * and proxy details, serialized as XML. Reading tries a text file under the common
 * application-data folder first and falls back to a registry value. Saving writes the same XML to
 * both places. CurrentConfiguration loads once and caches the result, so later changes only
 * persist when Save is called on that instance.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.IO;
using Microsoft.Win32;
using System.Security.Principal;
using System.Security.AccessControl;

namespace OmrScanner
{
    /// <summary>
    /// XmlSerializer writes every public instance field below; UserId is excluded by its attribute,
    /// so it is never stored and reads back as 0.
    /// </summary>
    public class Configuration
    {
        /// <summary>
        /// Being a constant, this is not written into the XML by XmlSerializer.
        /// </summary>
        public const int Version = 2;

        /// <summary>
        /// the server-name of the server to use for marking sheets etc.
        /// </summary>
        public string ServerUrl;

        /// <summary>
        /// the username(login) to use when marking sheets
        /// </summary>
        public string Username;

        /// <summary>
        /// the password(base32 encoded) to use when marking sheets
        /// </summary>
        public string Password;

        /// <summary>
        /// the userid of the user whose marking sheets are to be handled.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public int UserId;

        public int Brightness = 0; // 0 means automatic
        public int Contrast = 0;

        public int DataType = 2;

        public bool UseProxy = false;
        public string ProxyAddress = "";
        public string ProxyPort = "";
        public string ProxyUsername = "";
        public string ProxyPassword = "";
        public string ProxyDomain = "";

        /// <summary>
        /// Cache filled by the first read of CurrentConfiguration; nothing shown ever clears it.
        /// </summary>
        private static Configuration m_currentconfiguration;

        /// <summary>
        /// Returns the raw XML string. Returns null only when no file exists and the registry key
        /// or value is absent.
        /// </summary>
        private static string GetConfiguration()
        {
            string commonAppData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            //first: file-based config
            try
            {
                string fileFolder = commonAppData + @"\Eduphoria";
                bool dirExists = Directory.Exists(fileFolder);
                // Existence is checked before the folder is created, so on a first run the file
                // step finds nothing and falls through to the registry.
                bool fileExists = File.Exists(fileFolder + @"\PlainPaperScanner.config");
                try
                {
                    if (!dirExists)
                    {
                        Directory.CreateDirectory(fileFolder);
                    }
                    // Grants the built-in Users group read, write and delete rights that inherit
                    // to files and subfolders, so any local account can update the config file.
                    // Any failure here is swallowed and reading continues.
                    DirectorySecurity parentAcl = Directory.GetAccessControl(fileFolder);
                    SecurityIdentifier builtInUsers = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid,null);
                    parentAcl.AddAccessRule(new FileSystemAccessRule(builtInUsers, FileSystemRights.ReadData | FileSystemRights.WriteData | FileSystemRights.AppendData 
                        | FileSystemRights.ReadExtendedAttributes | FileSystemRights.WriteExtendedAttributes | FileSystemRights.ExecuteFile | FileSystemRights.ReadAttributes 
                        | FileSystemRights.WriteAttributes | FileSystemRights.Delete | FileSystemRights.ReadPermissions | FileSystemRights.Synchronize , InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                        PropagationFlags.None, AccessControlType.Allow));
                    Directory.SetAccessControl(fileFolder, parentAcl);
                } 
                catch (Exception e) { } 
                // File contents are returned as-is, even if empty, and the registry is then not
                // consulted.
                if (fileExists)
                {
                    return File.ReadAllText(fileFolder + @"\PlainPaperScanner.config");
                }
            }
            catch (Exception e) { }

            //second: registry-based config
            RegistryKey config = GetRegistryConfigurationKey(false);
            if (config != null)
            {
                // Disposes the key after reading. A missing value yields null, which the caller
                // treats as "no configuration".
                using (config)
                    return (string)config.GetValue("Configuration");
            }

            return null;
        }

        /// <summary>
        /// A failure writing the file is ignored, and the registry write still runs.
        /// </summary>
        private static void SaveConfiguration(string config)
        {
            try
            {
                //third: saving also to file-based config
                string commonAppData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                bool dirExists = Directory.Exists(commonAppData + @"\Eduphoria\");
                if (!dirExists)
                    Directory.CreateDirectory(commonAppData + @"\Eduphoria\");
                File.WriteAllText(commonAppData + @"\Eduphoria\PlainPaperScanner.config", config);
            }
            catch (Exception e) { }


            //second: save the config in the registry
            RegistryKey configk = GetRegistryConfigurationKey(true);
            configk.SetValue("Configuration", config, RegistryValueKind.String); 
            configk.Close();
        }       

        /// <summary>
        /// Prefers the machine-wide hive and uses the per-user hive only if the machine key cannot
        /// be opened or created, for example without write rights.
        /// </summary>
        private static RegistryKey GetRegistryConfigurationKey(bool forSave)
        {   
            RegistryKey configk = RegistryTryOpeningKey(Registry.LocalMachine, forSave);
            if (configk == null)
                configk = RegistryTryOpeningKey(Registry.CurrentUser, forSave);
            return configk;
        }

        private static RegistryKey RegistryTryOpeningKey(RegistryKey rootKey, bool forSave)
        {
            try
            {
                string subKeyName = @"Software\evrotra!, Inc.\PlainPaperScanner";
                RegistryKey config = rootKey.OpenSubKey(subKeyName, forSave);

                // Only saving creates the key. Reading never leaves an empty key behind.
                if (config == null && forSave)
                {
                    config = rootKey.CreateSubKey(subKeyName, RegistryKeyPermissionCheck.ReadWriteSubTree);   
                }

                return config;
            }
            catch (Exception e)
            {
                // Any exception, such as access denied, is reported as null so the caller can try
                // the next hive.
                return null;
            }
        }

        /// <summary>
        /// Serializes this instance and hands the XML to SaveConfiguration. The Password field of
        /// this object may be changed in the process.
        /// </summary>
        public void Save()
        {
            string oldPassword = Password;
            if(Password == null)
                Password = string.Empty;

            // Validate password
            if (!System.Text.RegularExpressions.Regex.IsMatch(Password, "[a-z]{4} [a-z]{4} [a-z]{4} [a-z]{4}"))
            {
                // The password must contain four groups of four lowercase letters separated by
                // spaces. For example, "abcd efgh ijkl mnop" is kept, while "abc" or a null value
                // is stored as an empty string. The pattern is not anchored, so a longer string
                // containing such a run also passes.
                Password = string.Empty;
            }

             XmlSerializer serializer = new XmlSerializer(typeof(Configuration));

             StringBuilder configBuilder = new StringBuilder();
            TextWriter outStream = new StringWriter(configBuilder);
            serializer.Serialize(outStream, this);
            // The same XML text goes to both the file and the registry.
            SaveConfiguration(configBuilder.ToString());
        }

        public static Configuration CurrentConfiguration
        {
            get
            {
                // Lazy load. Concurrent first calls could each load, and the last assignment wins.
                if (m_currentconfiguration == null)
                {
                    string config = GetConfiguration();

                    if (config != null)
                    {
                        StringReader stream = null;

                        try
                        {
                            XmlSerializer serializer = new XmlSerializer(typeof(Configuration));

                            stream = new StringReader(config);
                            // Fields absent from the XML keep their initializer values, such as
                            // DataType 2 and empty proxy strings.
                            m_currentconfiguration = (Configuration)serializer.Deserialize(stream);
                        }
                        catch
                        {
                            // If there was an error reading the configuration, create a new one
                            m_currentconfiguration = new Configuration();
                        }
                        finally
                        {
                            if (stream != null)
                            {
                                stream.Dispose();
                            }
                        }
                    }
                    else
                    {
                        // No stored configuration exists, so defaults are used, and the three
                        // login strings are set to empty instead of null.
                        m_currentconfiguration = new Configuration();
                        m_currentconfiguration.ServerUrl = "";
                        m_currentconfiguration.Username = "";
                        m_currentconfiguration.Password = "";
                    }
                }
                
                return m_currentconfiguration;
            }
        }
        
    }
}
