/*
 * Read-only contract through which consumers query version, application file and update settings.
 */
namespace Else.Base.AppData
{
    public interface IApplicationData
    {
        string AutoUpdateURL { get; }

        string ElseVersion { get; }

        string ConfigFile { get; }

        string AppFile { get; }

        bool CheckForUpdate { get; }
    }
}
