/*
 * A Fluent RibbonWindow type that adds no members of its own.
 */
using Fluent;

namespace Else.Controls
{
    public class ElseOfficeWindow : RibbonWindow
    {
    }
}
