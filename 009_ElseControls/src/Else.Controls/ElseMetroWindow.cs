/*
 * A MahApps Metro window type that adds no members of its own.
 */
using MahApps.Metro.Controls;

namespace Else.Controls
{
    public class ElseMetroWindow : MetroWindow
    {
    }
}
