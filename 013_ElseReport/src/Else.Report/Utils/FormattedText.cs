using System.Collections.Generic;

namespace Else.Report.Utils
{
    /// <summary>
    /// A line of text with its style
    /// </summary>
    public class Span
    {
        public Span(string text, bool isItalic, bool isUnderline)
        {
            Text = text;
            IsItalic = isItalic;
            IsUnderline = isUnderline;
        }

        public string Text { get; }

        public bool IsItalic { get; }

        public bool IsUnderline { get; }
    }

    /// <summary>
    /// Text in lines of different styles, for SetFormatedText
    /// </summary>
    public class FormattedText : List<Span>
    {
        public void AddText(string text, bool italic = false, bool underline = false)
        {
            Add(new Span(text, italic, underline));
        }
    }
}
