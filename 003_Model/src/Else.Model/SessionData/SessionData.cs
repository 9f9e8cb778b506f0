/*
 * Holds process-wide session settings in static properties and fills them from an encrypted XML
 * configuration file. LoadEncryptedConfig reads the whole file, decrypts it using the entry
 * assembly and returns UTF-8 text. InitFromConfigFile parses that text and requires Version and
 * Owner attributes on the session_data element, then checks them. After that, each optional child
 * element that is present overrides a default set by the static constructor. A nested adapter
 * passes some of these settings to the auto-updater; the static constructor registers it before
 * any member is used.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Text;
using Else.Model.Types;
using Else.Base.AutoUpdate;
using Else.Base.Utils;
using Else.Base.AppData;
using Else.Base.Cryptography;
using Else.Base.Types;
using Else.Base.Logging;
using System.Reflection;
using System.Collections.Generic;

namespace Else.Model.SessionData
{
    /// <summary>
    /// Simuliert eine SessionManager im Sinne der externen .Net-Anwendung "ELSE"
    /// </summary>
    public static class SessionData
    {
        private static readonly Logger logger = new Logger(typeof(SessionData));
        /// <summary>
        /// Holds one entry, so HasUserRoleSiBe is true only when UserRole is SiBe.
        /// </summary>
        private static readonly List<UserRole> SiBeRoles = new List<UserRole> { UserRole.SiBe };

        /// <summary>
        /// These defaults hold until InitFromConfigFile runs: environment Other, role BP,
        /// encryption on and protected-only saving off. The adapter registered here reads
        /// AutoUpdateURL, ConfigFile and CheckForUpdate at each access, so the auto-updater also
        /// sees values loaded later.
        /// </summary>
        static SessionData()
        {
            UserEnvironment = UserEnvironment.Other;
            UserRole = UserRole.BP;
            EncryptNetData = true;
            SaveProtectedOnly = false;
            AutoUpdater.LocalAppData = new SeesionAppData();
        }

        /// <summary>
        /// Set at the start of InitFromConfigFile, before decryption, so it keeps the path even
        /// when loading then fails.
        /// </summary>
        public static string FileName { get; private set; }

        /// <summary>
        /// Version and Owner are assigned from the attributes before they are validated, so after a
        /// failed check they still hold the rejected values.
        /// </summary>
        public static string Version { get; private set; }

        public static string Owner { get; private set; }

        public static UserEnvironment UserEnvironment { get; set; }

        public static UserRole UserRole { get; set; }
        public static bool HasUserRoleSiBe => SiBeRoles.Contains(UserRole);

        public static bool EncryptNetData { get; set; }

        public static bool SaveProtectedOnly { get; set; }

        public static string DefaultMailTo { get; set; }

        public static string MinSupportedVersion { get; set; }

        public static string AutoUpdateURL { get; set; }

        public static string ElseVersion { get; set; }

        public static string ConfigFile { get; set; }

        public static string AppFile { get; set; }

        /// <summary>
        /// True only for the default pair Other and BP. Example: a config with user_role SiBe sets
        /// UserRole to SiBe, so the environment check passes but the role check returns false. An
        /// environment of MAD or EVVATO returns false at once.
        /// </summary>
        public static bool CheckForUpdate
        {
            get
            {
                if (UserEnvironment.Equals(UserEnvironment.Other))
                {
                    return UserRole.Equals(UserRole.BP);
                }
                return false;
            }
        }

        public static bool SollVorgabenInValidierung { get;set;  }
        public static bool IgnoreFileReplaceMetadataErrors { get;set;  }

        #region Config

        /// <summary> 
        /// Lädt die uebergebene ELSE Konfigurationsdatei
        /// </summary>
        /// <param name="encryptedFile">Dateiname</param> 
        /// <returns>session_data-Inhalt</returns> 
        public static string LoadEncryptedConfig(string encryptedFile)
        {
            // An empty string is rejected with the same ArgumentNullException as null.
            if (string.IsNullOrEmpty(encryptedFile))
            {
                throw new ArgumentNullException("encryptedFile");
            }

            if (!File.Exists(encryptedFile))
            {
                throw new FileNotFoundException(String.Format("file not found: {0}", encryptedFile));
            }

            byte[] encryptedContent = null;
            using (MemoryStream ms = new MemoryStream())
            {
                // Copies in 1024-byte blocks until Read returns 0; a 2500-byte file takes reads of
                // 1024, 1024 and 452 bytes. An empty file yields an empty array that is still
                // passed to the decryption.
                byte[] read = new byte[1024];

                using (FileStream fs = new FileStream(encryptedFile, FileMode.Open, FileAccess.Read))
                {
                    int blocksize;
                    while ((blocksize = fs.Read(read, 0, read.Length)) > 0)
                    {
                        ms.Write(read, 0, blocksize);
                    }
                }

                encryptedContent = ms.ToArray();
            }

            // The decryption is keyed to the entry assembly and its out result is discarded; the
            // returned bytes are read as UTF-8 text.
            var decryptedContent = SnkUtil.PublicAssemblyKeyDecryption(encryptedContent, Assembly.GetEntryAssembly(), out _);
            return Encoding.UTF8.GetString(decryptedContent);
        }

        /// <summary>
        /// liest die XML-Datei ein
        /// </summary>
        /// <param name="encryptedFile">Dateiname</param>
        public static void InitFromConfigFile(string encryptedFile)
        {
            try
            {
                FileName = encryptedFile;
                logger.Info("session config file name: '{0}'", encryptedFile);

                // Informationen in das Objekt SessionManager darf nur einmalig erfolgen!
                XDocument doc = XDocument.Parse(LoadEncryptedConfig(encryptedFile));
                // XPathSelectElement returns the first match, so only the first session_data
                // element anywhere in the document is used.
                XElement sessionDataElement = doc.XPathSelectElement("//session_data");

                Version = sessionDataElement.Attribute("Version")?.Value;
                Owner = sessionDataElement.Attribute("Owner")?.Value;

                if (string.IsNullOrEmpty(Version))
                {
                    throw new XmlException(string.Format(@"Die Angabe einer Version in der Datei '{0}' ist zwingend erforderlich.", encryptedFile));
                }

                if (string.IsNullOrEmpty(Owner))
                {
                    throw new XmlException(string.Format(@"Die Angabe eines Urhebers in der Datei '{0}' ist zwingend erforderlich.", encryptedFile));
                }

                // Both versions pass through ToLength(2) before the comparison. A config whose
                // version is lower than the running application's file version is rejected.
                Base.Types.Version sessionVersion = new Base.Types.Version(Version).ToLength(2);
                Base.Types.Version elseVersion = new Base.Types.Version(ApplicationInfoHelper.Instance.FileVersion).ToLength(2);
                if (sessionVersion < elseVersion)
                {
                    throw new XmlException(
                        string.Format(
                            @"Die Version ({0}) in der Datei '{2}' muss mindestens der Anwendungsversion ({1}) entsprechen.",
                            sessionVersion,
                            elseVersion,
                            encryptedFile));
                }

                // The comparison ignores case, so an owner of m is accepted as well as M.
                if (!string.Equals("M", Owner, StringComparison.OrdinalIgnoreCase))
                {
                    throw new XmlException(string.Format(@"Ungültiger Urheber ('{0}') in der Datei '{1}'; erwartet wurde Urheber 'M'.", Owner, encryptedFile));
                }

                XElement userEnvironmentElement = doc.XPathSelectElement("//session_data/user_environment");
                // Matching is case-insensitive, and a value that is neither MAD nor EVVATO leaves
                // the current environment unchanged.
                if (userEnvironmentElement != null)
                {
                    // EVVATO bzw. MAD ist gemeint
                    if (string.Compare("MAD", userEnvironmentElement.Value, true) == 0)
                    {
                        UserEnvironment = UserEnvironment.MAD;
                    }

                    // EVVATO bzw. MAD ist gemeint
                    if (string.Compare("EVVATO", userEnvironmentElement.Value, true) == 0)
                    {
                        UserEnvironment = UserEnvironment.EVVATO;
                    }
                }

                XElement userRoleElement = doc.XPathSelectElement("//session_data/user_role");
                // SiBe is the only recognised value; any other value keeps the current role, so a
                // config cannot switch the role back to BP.
                if (userRoleElement != null)
                {
                    // SiBe ist gemeint
                    if (string.Compare("SiBe", userRoleElement.Value, true) == 0)
                    {
                        UserRole = UserRole.SiBe;
                    }
                }

                // This flag and the next can only move away from their defaults: encrypt_netto can
                // only turn encryption off, and save_protected_only can only turn it on. A second
                // call therefore cannot undo a change made by an earlier one.
                XElement encryptNettoElement = doc.XPathSelectElement("//session_data/encrypt_netto");
                if (encryptNettoElement != null)
                {
                    // Encrypt deaktivieren
                    if (string.Compare("false", encryptNettoElement.Value, true) == 0)
                    {
                        EncryptNetData = false;
                    }
                }

                XElement saveProtectedOnly = doc.XPathSelectElement("//session_data/save_protected_only");
                if (saveProtectedOnly != null)
                {
                    // Nur geschützte Speicherung aktivieren
                    if (string.Compare("true", saveProtectedOnly.Value, true) == 0)
                    {
                        SaveProtectedOnly = true;
                    }
                }

                // Unlike the elements below, this value is assigned unconditionally, so a missing
                // default_mailto sets DefaultMailTo to null.
                DefaultMailTo = doc.XPathSelectElement("//session_data/default_mailto")?.Value;

                logger.Info("session config settings; user role:'{0}', encrypting:'{1}', save protected only:'{2}'", UserRole, EncryptNetData, SaveProtectedOnly);

                // This string and the next two are taken as-is only when their element exists; a
                // missing element leaves any earlier value in place.
                XElement minSupportedVersion = doc.XPathSelectElement("//session_data/min_supported_version");
                if (minSupportedVersion != null)
                {
                    MinSupportedVersion = minSupportedVersion.Value;
                }

                XElement autoUpdateURL = doc.XPathSelectElement("//session_data/auto_update_url");
                if (autoUpdateURL != null)
                {
                    AutoUpdateURL = autoUpdateURL.Value;
                }

                XElement configFile = doc.XPathSelectElement("//session_data/config_file");
                if (configFile != null)
                {
                    ConfigFile = configFile.Value;
                }

                XElement ignoreFileReplaceMetadataErrors = doc.XPathSelectElement("//session_data/ignore_file_replace_metadata_errors");
                // Needs the exact text true, ignoring case; any other text, or a missing element,
                // leaves the flag as it was.
                if (ignoreFileReplaceMetadataErrors != null && string.Compare("true", ignoreFileReplaceMetadataErrors.Value, true) == 0)
                {
                    IgnoreFileReplaceMetadataErrors = true;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion

        /// <summary>
        /// The adapter through which the auto-updater reads IApplicationData. Each getter forwards
        /// to the static members at the time of access instead of holding its own copy.
        /// </summary>
        private class SeesionAppData : IApplicationData
        {
            public string AutoUpdateURL
            {
                get
                {
                    return SessionData.AutoUpdateURL;
                }
            }
            public string ElseVersion
            {
                get
                {
                    // Reports the application's file version, not the settable
                    // SessionData.ElseVersion property.
                    return ApplicationInfoHelper.Instance.FileVersion;
                }
            }
            public string ConfigFile
            {
                get
                {
                    return SessionData.ConfigFile;
                }
            }
            public string AppFile
            {
                get
                {
                    throw new NotImplementedException("IApplicationData.AppFile not supported in local data");
                }
            }
            public bool CheckForUpdate
            {
                get
                {
                    return SessionData.CheckForUpdate;
                }
            }
        }

    }
}
