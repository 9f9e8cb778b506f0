// Stand-in for MahApps.Metro, written for the Else project from the program's callers
// (MetroDialogSettings in ElseDialogManager, the dialogs and ShellViewModel). Not the library's source.
namespace MahApps.Metro.Controls.Dialogs
{
    /// <summary>How a dialog is shown.</summary>
    public class MetroDialogSettings
    {
        public MetroDialogSettings()
        {
            ColorScheme = MetroDialogColorScheme.Theme;
            AnimateShow = true;
            AnimateHide = true;
            DefaultButtonFocus = MessageDialogResult.Affirmative;
            AffirmativeButtonText = "OK";
            NegativeButtonText = "Cancel";
            FirstAuxiliaryButtonText = "Cancel";
        }

        /// <summary>Theme: the window's colours; Accented: the accent colour ("MahApps.Brushes.Accent").</summary>
        public MetroDialogColorScheme ColorScheme { get; set; }

        /// <summary>Kept for the callers; this stand-in shows and hides dialogs without animation.</summary>
        public bool AnimateShow { get; set; }

        /// <summary>Kept for the callers; this stand-in shows and hides dialogs without animation.</summary>
        public bool AnimateHide { get; set; }

        /// <summary>The message-dialog button that is the default button and gets the focus.</summary>
        public MessageDialogResult DefaultButtonFocus { get; set; }

        public string AffirmativeButtonText { get; set; }

        public string NegativeButtonText { get; set; }

        public string FirstAuxiliaryButtonText { get; set; }
    }

    /// <summary>Colours of a dialog.</summary>
    public enum MetroDialogColorScheme
    {
        Theme,
        Accented
    }

    /// <summary>Which buttons a message dialog has.</summary>
    public enum MessageDialogStyle
    {
        Affirmative,
        AffirmativeAndNegative,
        AffirmativeAndNegativeAndSingleAuxiliary
    }

    /// <summary>The button with which a message dialog was answered.</summary>
    public enum MessageDialogResult
    {
        Affirmative,
        Negative,
        FirstAuxiliary
    }
}
