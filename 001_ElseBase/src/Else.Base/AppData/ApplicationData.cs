/*
 * Reads the application data record from a fixed file under the machine-wide common application
 * data folder, either as plain XML or, when the bytes do not start as XML, by decrypting them
 * first and then parsing. The parameterless Load resolves the path and passes a file stream to the
 * stream overload, which parses the record and checks the owner. The filename overload does the
 * same for any path. Each Load logs failures and rethrows them, while CleanupDownloads loads the
 * record to find the downloaded application file and deletes it, logging errors instead of
 * throwing.
 */
using Else.Base.Logging;
using Else.Base.Utils;
using System;
using System.IO;
using System.Reflection;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Else.Base.AppData
{
    public class ApplicationData : IApplicationData
    {
        private const int CurrentVersion = 1;

        /// <summary>
        /// Names read from the XML: app_data is searched for anywhere in the document, and the
        /// owner attribute and the two child elements are read directly under it.
        /// </summary>
        private const string AppDataElementName = "app_data";

        private const string OwnerAttributeName = "Owner";

        private const string ElseVersionElementName = "else_version";

        private const string AppFileElementName = "app_file";

        private static readonly Logger logger = new Logger(typeof(ApplicationData));

        public static string ApplicationDataDirectory
        {
            get
            {
                // The result is the common application data folder plus two segments taken from
                // the entry assembly's company and product attributes. Each segment falls back to
                // a fixed default when its attribute is absent, so all users on the machine share
                // one directory.
                var directory = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

                var company = (Assembly.GetEntryAssembly().GetCustomAttribute(typeof(AssemblyCompanyAttribute))
                    as AssemblyCompanyAttribute)?.Company ?? "Fabrikam";

                var product = (Assembly.GetEntryAssembly().GetCustomAttribute(typeof(AssemblyProductAttribute))
                    as AssemblyProductAttribute)?.Product ?? "ELSE";

                return Path.Combine(directory, company, product);

            }
        }

        public static string ApplicationDataFileName
        {
            get
            {
                return Path.Combine(ApplicationDataDirectory, "AppData.data");
            }
        }

        public static string ElseInstallerLogFilename
        {
            get
            {
                // Built from local time to the second on each read, so two reads within the same
                // second give the same name.
                return string.Format("Else.installer-{0:yyyy.MM.dd.HH.mm.ss}.log", DateTime.Now);
            }
        }

        public string Owner { get; private set; }

        public string AutoUpdateURL
        {
            get { throw new NotImplementedException("IApplicationData.AutoUpdateURL not supported in remote data"); }
        }

        public string ElseVersion { get; set; }

        public string ConfigFile
        {
            get { throw new NotImplementedException("IApplicationData.ConfigFile not supported in remote data"); }
        }

        public string AppFile { get; set; }

        public bool CheckForUpdate
        {
            get { throw new NotImplementedException("IApplicationData.CheckForUpdate not supported in remote data"); }
        }

        public static ApplicationData Load()
        {
            var appData = new ApplicationData();

            try
            {
                var appDataFile = ApplicationDataFileName;
                // A missing file is not an error: the caller gets an object whose Owner, AppFile
                // and ElseVersion are all null.
                if (File.Exists(appDataFile))
                {
                    using (Stream stream = new FileStream(appDataFile, FileMode.Open, FileAccess.Read))
                    {
                        appData = ApplicationData.Load(stream);
                    }
                }

                return appData;
            }
            catch (Exception e)
            {
                logger.Error(e);
                throw;
            }
        }

        public static ApplicationData Load(string filename)
        {
            // Empty strings are rejected too, with ArgumentNullException; this check is outside
            // the try, so it is not logged.
            if (string.IsNullOrEmpty(filename))
            {
                throw new ArgumentNullException("filename");
            }

            var appData = new ApplicationData();

            try
            {
                using (Stream stream = new FileStream(filename, FileMode.Open, FileAccess.Read))
                {
                    appData = Load(stream);
                }

                return appData;
            }
            catch (Exception e)
            {
                logger.Error(e);
                throw;
            }
        }

        public static ApplicationData Load(Stream stream)
        {
            var appData = new ApplicationData();

            try
            {
                XDocument doc = null;
                var bIsOldAppDataElse542 = false;
                // Content that does not begin as XML is treated as an encrypted record, and the
                // flag set in that branch later decides whether the owner check runs.
                if (XmlUtils.StartsWithXml(stream))
                {
                    doc = XDocument.Load(stream);
                }
                else
                {
                    // we got no xml file
                    // most probably an old binary application_data
                    byte[] encryptedData = null;
                    using (MemoryStream ms = new MemoryStream())
                    {
                        byte[] buffer = new byte[1024];
                        int bytesRead;
                        // Copies whatever remains of the stream in 1024-byte chunks; for example,
                        // 2500 bytes take reads of 1024, 1024 and 452 before Read returns 0.
                        while ((bytesRead = stream.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            ms.Write(buffer, 0, bytesRead);
                        }
                        encryptedData = ms.ToArray();
                    }

                    var decryptedData = Cryptography.SnkUtil.PublicAssemblyKeyDecryption(encryptedData, Assembly.GetEntryAssembly(), out bIsOldAppDataElse542);
                    bIsOldAppDataElse542 = true;

                    var xmlContext = System.Text.Encoding.UTF8.GetString(decryptedData);

                    using (var memoryStream = new MemoryStream(decryptedData))
                    {
                        doc = XDocument.Load(memoryStream);
                    }
                }

                // The leading // matches the first app_data element at any depth, not only the
                // root; without one the data is rejected as malformed.
                var appDataNode = doc.XPathSelectElement(string.Format("//{0}", AppDataElementName));
                if (appDataNode == null)
                {
                    throw new FormatException(string.Format("missing element '{0}'", AppDataElementName));
                }

                var ownerAttribute = appDataNode.Attribute(OwnerAttributeName);
                if (ownerAttribute != null)
                {
                    appData.Owner = ownerAttribute.Value;
                }

                // A bare name selects a direct child of app_data; an absent child leaves the
                // property null, and an empty one gives an empty string.
                var fileNode = appDataNode.XPathSelectElement(AppFileElementName);
                if (fileNode != null)
                {
                    appData.AppFile = fileNode.Value;
                }

                var elseVersionNode = appDataNode.XPathSelectElement(ElseVersionElementName);
                if (elseVersionNode != null)
                {
                    appData.ElseVersion = elseVersionNode.Value;
                }

                // Only data read as plain XML must meet the owner rule: the owner must be present
                // and equal "M" ignoring case, so "m" passes and a missing or different value
                // throws XmlException. The decrypted branch sets the flag to true and skips this
                // check.
                if (!bIsOldAppDataElse542)
                {
                    if (string.IsNullOrEmpty(appData.Owner))
                    {
                        throw new XmlException(string.Format("Die Angabe eines Urhebers in der ApplicationData-Datei ist zwingend erforderlich."));
                    }
                    else
                    {
                        if (!"M".Equals(appData.Owner, StringComparison.OrdinalIgnoreCase))
                        {
                            throw new XmlException(string.Format("Ungültiger ApplicationData-Urheber ('{0}'); erwartet wurde Urheber 'M'.", appData.Owner));
                        }
                    }
                }

                return appData;
            }
            catch (Exception e)
            {
                logger.Error(e);
                throw;
            }
        }

        public static void CleanupDownloads()
        {
            var adFilename = ApplicationDataFileName;
            try
            {
                // Goes through the filename overload, so a missing data file throws here instead
                // of yielding an empty record.
                var appData = Load(adFilename);

                // Only the file name part of AppFile is kept, so an AppFile of sub\setup.msi
                // deletes setup.msi in the application data directory; a null AppFile makes
                // Path.Combine throw.
                var downloadFilename = Path.Combine(ApplicationDataDirectory, Path.GetFileName(appData.AppFile));
                if (File.Exists(downloadFilename))
                {
                    File.Delete(downloadFilename);
                }
            }
            catch (Exception e)
            {
                // Every exception, including a missing data file, ends here after being logged, so
                // callers of cleanup see no exception.
                logger.Error(e);
            }
        }

        /// <summary>
        /// A file may be erased by the installer if the installer may have to pull a new Else.msi, 
        /// because the file may be locked by the MSI.
        /// Set the security options on the file to delete to allow built in users to delete.
        /// </summary>
        /// <param name="filename"></param>
        public static void GiveUsersModifyDeleteAccess(string filename)
        {
            // A null, empty or nonexistent path is ignored without error.
            if (!string.IsNullOrEmpty(filename))
            {
                if (File.Exists(filename))
                {
                    // Grants built-in Users full control; SetAccessRule replaces any existing
                    // allow rules for that group before the security is written back to the file.
                    var accessRule = new FileSystemAccessRule(
                        new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null),
                        FileSystemRights.FullControl,
                        AccessControlType.Allow);
                    FileSecurity fs = File.GetAccessControl(filename);
                    fs.SetAccessRule(accessRule);
                    File.SetAccessControl(filename, fs);
                }
            }
        }
    }
}
