/*
 * A Run with no behaviour of its own whose default style key is its own type, so a theme style can
 * target it.
 */
using System.Windows;
using System.Windows.Documents;

namespace Else.Controls
{
    public class HeaderTextBlockRunSmall : Run
    {
        static HeaderTextBlockRunSmall()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HeaderTextBlockRunSmall), new FrameworkPropertyMetadata(typeof(HeaderTextBlockRunSmall)));
        }
    }
}
