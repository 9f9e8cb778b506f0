namespace Else.Controls.Utils
{
    /// <summary>
    /// Precision in which a date is entered (the names are also stored as the entered date format).
    /// </summary>
    public enum DateFormatType
    {
        /// <summary>
        /// Zero means unset: any text validates and display falls back to dd.MM.yyyy.
        /// </summary>
        undefined = 0,
        dynamic,
        ddmmyyyy,
        mmyyyy,
        yyyy
    }
}
