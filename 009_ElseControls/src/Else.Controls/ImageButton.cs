using System.Windows.Controls;

namespace Else.Controls
{
    /// <summary>
    /// Button of the program's dialogs (its content may be text or an image).
    /// </summary>
    public class ImageButton : Button
    {
    }
}
