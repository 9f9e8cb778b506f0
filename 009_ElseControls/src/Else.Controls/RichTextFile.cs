/*
 * Loads the RTF file named by the File property into a fresh read-only document whenever the
 * property value changes. An empty name or a missing file leaves the view blank.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Else.Controls
{
    /// <summary>
    /// Read-only view of an RTF file (help texts); a relative path is taken from the program's folder.
    /// </summary>
    public class RichTextFile : RichTextBox
    {
        public static readonly DependencyProperty FileProperty = DependencyProperty.Register("File", typeof(string), typeof(RichTextFile), new UIPropertyMetadata(null, OnFileChanged));

        public RichTextFile()
        {
            IsReadOnly = true;
            IsDocumentEnabled = true;
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
        }

        public string File
        {
            get { return (string)GetValue(FileProperty); }
            set { SetValue(FileProperty, value); }
        }

        /// <summary>
        /// Information about the shown help topic, for debugging.
        /// </summary>
        public string DebugHeader { get; set; }

        private static void OnFileChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var rtf = (RichTextFile)d;
            // Path.Combine returns File unchanged when it is rooted, so only relative names such
            // as Hilfe\Start.rtf are resolved against the program folder.
            var path = string.IsNullOrEmpty(rtf.File) ? null : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, rtf.File);

            // The old document is replaced before the checks, so a failed lookup also clears the
            // text of a previous file.
            rtf.Document = new FlowDocument();
            if (path == null || !System.IO.File.Exists(path))
                return;

            using (var stream = System.IO.File.OpenRead(path))
            {
                new TextRange(rtf.Document.ContentStart, rtf.Document.ContentEnd).Load(stream, DataFormats.Rtf);
            }
        }
    }
}
