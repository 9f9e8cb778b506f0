namespace Else.Base.Report
{
    public static class ReportConstants
    {
        // Datenbankfelder mit Feldbegrenzungsmerkmal
        public const int LAENGE_KINDER = 3; // Anzahl der Kinderdatensätze im Datenbankfeld zur Berechnung des Zinslaufes und des Kindergeldes
        public const int LAENGE_KINDER_WOHNSITZE = 3; // Anzahl der im Ausland lebende Kinder, für die Kindergeld gezahlt wird
        public const int LAENGE_GESCHWISTER = 3; // Anzahl der Geschwisterdatensätze im Datenbankfeld
        public const int LAENGE_GESCHWISTER_WOHNSITZE = 3; // Anzahl der im Ausland lebende Geschwister
    }
}
