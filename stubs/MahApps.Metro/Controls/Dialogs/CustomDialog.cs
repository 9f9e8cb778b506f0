// Stand-in for MahApps.Metro, written for the Else project from the program's callers
// (dialogs:CustomDialog as XAML root and C# base in 010_ElseMain). Not the library's source.
namespace MahApps.Metro.Controls.Dialogs
{
    /// <summary>A dialog whose content the program writes (in XAML or code).</summary>
    public class CustomDialog : BaseMetroDialog
    {
        public CustomDialog()
        {
        }
    }
}
