/*
 * A ComboBoxItem for the autocomplete dropdown. It is either a matched string with its leading
 * characters in bold, or a disabled line that reports how many further matches were left out.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

using Else.ResourceLib;

namespace Else.Controls
{
	public class AutoCompleteEntry : ComboBoxItem
	{
		public string Text { get; private set; }
		public object UserData { get; private set; }

		/// <summary>
		/// Builds the trailing summary line from a resource format string and the left-out count;
		/// it is disabled so it cannot be selected, and UserData stays null.
		/// </summary>
		public AutoCompleteEntry(int moreEntries)
		{
			string format = Else.ResourceLib.Properties.Resources.controls_More_Results;
			Text = string.Format(format, moreEntries); 
			IsEnabled = false;
			TextBlock textBlock = new TextBlock();
			textBlock.Inlines.Add(new Run() { Text = Text});
			Content = textBlock;            
		}

		/// <summary>
		/// highlightLength must be between 0 and text.Length, or Substring throws
		/// ArgumentOutOfRangeException; for example "apple" with 2 shows a bold, coloured "ap"
		/// followed by "ple".
		/// </summary>
		public AutoCompleteEntry(string text, int highlightLength, object userData, Brush highlightColor)
		{
			Text = text;
			UserData = userData;
			var textBlock = new TextBlock();
			textBlock.Inlines.Add(new Run() { Text = text.Substring(0, highlightLength), FontWeight = FontWeights.Bold, Foreground = highlightColor });
			textBlock.Inlines.Add(new Run() { Text = text.Substring(highlightLength) });
			Content = textBlock;            
		}
	}

}
