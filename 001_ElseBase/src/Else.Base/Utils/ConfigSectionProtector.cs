/*
 * Encrypts named sections under userSettings in the current user's merged roaming and local
 * configuration using the DPAPI provider. The file is saved only if at least one section was newly
 * protected. Any failure is logged and rethrown.
 */
using Else.Base.Logging;
using System;
using System.Configuration;

namespace Else.Base.Utils
{
    public static class ConfigSectionProtector
    {
        private static Logger logger = new Logger(typeof(ConfigSectionProtector));

        public static void ProtectUserSettings(params string[] sectionNames)
        {
            try
            {
                // This check sits inside the try, so a null argument is also logged before it
                // propagates.
                if (sectionNames == null)
                {
                    throw new ArgumentNullException("sectionNames");
                }

                if (sectionNames.Length == 0)
                {
                    return;
                }

                Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);

                bool modified = false;

                foreach (string sectionName in sectionNames)
                {
                    // A name such as "Main" is looked up as "userSettings/Main".
                    string sectionPath = String.Format("userSettings/{0}", sectionName);

                    ConfigurationSection section = config.GetSection(sectionPath);

                    if (section != null)
                    {
                        // Sections that are already protected are skipped, so they are not
                        // encrypted again and do not cause a save.
                        if (!section.SectionInformation.IsProtected)
                        {
                            logger.Debug("protecting {0}", sectionPath);

                            section.SectionInformation.ProtectSection(DPAPI_PROTECTION_PROVIDER);

                            // ForceSave makes the section get written even though its values did
                            // not change.
                            section.SectionInformation.ForceSave = true;

                            modified = true;
                        }
                    }
                    else
                    {
                        // A missing section only logs a warning, and the remaining names are still
                        // processed.
                        logger.Warn("could not find section '{0}'", sectionPath);
                    }
                }

                if (modified)
                {
                    logger.Debug("saving user settings file");

                    config.Save(ConfigurationSaveMode.Full);
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);

                throw;
            }
        }

        private const string DPAPI_PROTECTION_PROVIDER = "DataProtectionConfigurationProvider";
    }
}
