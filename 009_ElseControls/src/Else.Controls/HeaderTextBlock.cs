/*
 * Two TextBlock subclasses with no behaviour of their own. Each only redirects the default style
 * lookup to its own type, so themes can style them apart from plain TextBlocks.
 */
using System.Windows;
using System.Windows.Controls;

namespace Else.Controls
{
    public class HeaderTextBlock : TextBlock
    {
        static HeaderTextBlock()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HeaderTextBlock), new FrameworkPropertyMetadata(typeof(HeaderTextBlock)));
        }
    }

    public class CaptionTextBlock : TextBlock
    {
        static CaptionTextBlock()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CaptionTextBlock), new FrameworkPropertyMetadata(typeof(CaptionTextBlock)));
        }
    }
}
