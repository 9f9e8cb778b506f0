/*
 * Master data contract exposing file name, version and owner, with version checking and localized
 * text updates.
 */
namespace Else.Base.MasterData
{
    public interface IMasterData
    {
        string FileName { get; }

        string Version { get; }

        string Owner { get; }

        void CheckVersion();

        void UpdateLocalizedText(MDLocalizedText value);
    }
}
