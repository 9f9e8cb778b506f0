namespace Else.Main.Views.Dialogs
{
    // Welche Art von Wohnsitz
    public enum WohnsitzTargetType
    {
        /// <summary>
        /// Zero, so an unset field of this type reads Undefined.
        /// </summary>
        Undefined = 0,            // nicht definiert
        WohnsitzeDeutschland = 1, // Wohnsitz in Deutschland
        WohnsitzeAusland = 2,     // Wohnsitz im Ausland
        ErgaenzendeAngaben = 3,
        SMBS = 4,
        KeineFehler = 5
    }
}
