namespace Else.Base.AutoUpdate
{
    public enum AutoUpdateState
    {
        /// <summary>
        /// Zero, so a default-initialised value means no state has been reached yet.
        /// </summary>
        Undefined = 0,                  // undefined state

        Error,                          // an error occurred during the update process

        CheckingUpdate,                 // interim state while exceting the governance file

        /// <summary>
        /// Skipped is a final state of the governance file query, like the two that follow.
        /// </summary>
        UpdateSkipped,
        UpdateAvailable,
        NoUpdateAvailable,              // final states of the governance file query

        Downloading,                    // interim state while downloading the application_data file and or the Else.msi

        Downloaded,
        LastUpdateFailed,               // final states of the update process (starting, rebooting, new Else version?)
    }
}
