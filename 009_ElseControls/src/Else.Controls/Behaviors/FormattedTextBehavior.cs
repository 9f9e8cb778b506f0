using Microsoft.Xaml.Behaviors;

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Collections.Generic;

namespace Else.Controls.Behaviors
{
	/// <summary>
	///  Erzeugung von formatted Text in TextBlock in XAML.
	/// </summary>
	public class FormattedTextBehavior : Behavior<TextBlock>
	{
		/// <summary>
		/// Der zu formatierende Text.
		/// </summary>
		public static readonly DependencyProperty FormattedTextProperty =
			DependencyProperty.Register(
				"FormattedText",
				typeof(string),
				typeof(FormattedTextBehavior),
				new UIPropertyMetadata(null, OnFormattedTextChanged));

		/// <summary>
		/// Formatierter Text.
		/// </summary>
		public string FormattedText
		{
			get { return (string)GetValue(FormattedTextProperty); }
			set { SetValue(FormattedTextProperty, value); }
		}

		/// <summary>
		/// Behavior an ein TextBlock anhängen.
		/// </summary>
		protected override void OnAttached()
		{
			base.OnAttached();
			this.AssociatedObject.Loaded += AssociatedObject_Loaded;
		}

		/// <summary>
		/// Aufruf beim Deattachen des Behaviors.
		/// </summary>
		protected override void OnDetaching()
		{
			this.AssociatedObject.Loaded -= AssociatedObject_Loaded;
			base.OnDetaching();
		}

		/// <summary>
		/// Aufruf bei Änderung des Haupt-Properties (FormattedText).
		/// </summary>
		/// <param name="d">Ctrl, an dem Inlines aktualisiert werden sollen.</param>
		/// <param name="e">Änderungsinfos (hier unverwendet);.</param>
		private static void OnFormattedTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// d is the behavior itself, because the property is registered on
			// FormattedTextBehavior and not on the TextBlock.
			var tb = d as FormattedTextBehavior;
			// Before attach, AssociatedObject is null and nothing is rendered; the Loaded handler
			// applies the text later.
			if (tb != null && tb.AssociatedObject != null)
			{
				// parsen
				List<Run> runs = Parse(tb.FormattedText);

				// Inlines bereinigen und befüllen
				tb.AssociatedObject.Inlines.Clear();
				tb.AssociatedObject.Inlines.AddRange(runs);
			}
		}

		/// <summary>
		/// This applies a FormattedText value that was set before the behavior was attached. The
		/// Inlines are cleared first, so repeated loads do not duplicate runs.
		/// </summary>
		private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
		{
			// parsen
			List<Run> runs = Parse(FormattedText);

			// Inlines bereinigen und befüllen
			AssociatedObject.Inlines.Clear();
			AssociatedObject.Inlines.AddRange(runs);
		}

		/// <summary>
		/// Statischer Text-Parser-Helper.
		/// </summary>
		/// <param name="formattedText">Zu formatierender Text.</param>
		/// <returns>Liste von Run-Fragmenten, welche die Fontstyles beinhalten (Bp.: Bold, Underline).</returns>
		public static List<Run> Parse(string formattedText)
		{
			// nach Tags suchen
			List<Run> runs = new List<Run>();

			// A null or empty string returns an empty list, which clears the TextBlock.
			if (!String.IsNullOrEmpty(formattedText))
			{
				int pos = 0;
				while (pos < formattedText.Length)
				{
					// nach dem öffnenden Chevron-Tag "<" suchen
					int length = 0;
					// Tags do not nest. Example: "a<Bold>b</Bold>c" gives the runs "a", a bold
					// "b", then "c".
					int special = formattedText.IndexOf('<', pos);
					if (special >= 0)
					{
						length = special - pos;

						// sofern Chevron-Tag gefunden, bis hierher einen normalen Text erzeugen
						if (length > 0)
						{
							Run normalRun = new Run() { Text = formattedText.Substring(pos, length) };
							runs.Add(normalRun);
						}

						// ablesen, welches Tag auf dem Chevron folgt (Bp.: <Bold>)
						int tagClose = formattedText.IndexOf('>', special);
						if (tagClose < 0)
						{
							// kein vollständiges Tag: Rest als normalen Text übernehmen
							runs.Add(new Run() { Text = formattedText.Substring(special) });
							break;
						}
						// The tag name is the text between '<' and '>'. Example: "<Bold>" gives
						// "Bold".
						string formatting = formattedText.Substring(special + 1, tagClose - special - 1);

						// sowie den Content innerhalb der Chevron-Tags suchen
						special = formattedText.IndexOf("</", tagClose);
						// IndexOf returns -1 when no "</" follows, which is never greater than
						// tagClose. The content runs up to the first "</", whatever name it
						// carries.
						if (special > tagClose)
						{
							// als normalen Text sammeln
							string formattedContent = formattedText.Substring(tagClose + 1, special - tagClose - 1);

							// tagclose suchen
							tagClose = formattedText.IndexOf('>', special);
							if (tagClose < 0)
							{
								// kein vollständiges schließendes Tag: Rest als normalen Text übernehmen
								runs.Add(new Run() { Text = formattedContent + formattedText.Substring(special) });
								break;
							}

							// nach dem Chevron-Open-Dings muss ein ähnlicher Inhalt stehen wie im Chevron-Close-Dings
							string formattingAgain = formattedText.Substring(special + 2, tagClose - special - 2);

							// sofern gültig, entsprechende Run-Styles generieren
							if (formatting.Equals(formattingAgain))
							{
								Run formattedRun = new Run() { Text = formattedContent };
								// The name match is case-insensitive here. A matching pair with
								// any other name, such as "<Foo>x</Foo>", yields a plain run "x".
								if (formatting.Equals("Bold", StringComparison.OrdinalIgnoreCase))
								{
									formattedRun.FontWeight = FontWeights.Bold;
								}
								else if (formatting.Equals("Underline", StringComparison.OrdinalIgnoreCase))
								{
									formattedRun.TextDecorations = TextDecorations.Underline;
								}

								runs.Add(formattedRun);
							}

							// und weiter geht die Reise im Restkontent nach dem formattedContent
							pos = tagClose + 1;
						}
						else
						{
							// kein schließendes Tag: Rest als normalen Text übernehmen
							runs.Add(new Run() { Text = formattedText.Substring(tagClose + 1) });
							break;
						}
					}
					else
					{
						// ganz normales suchendes Zeichen lässt sich einsammeln, da kein weiterer "<" gefunden wurde (gültiger tag-pos >= 0)
						// daher den Rest(text) einsammeln und Suche beenden
						length = formattedText.Length - pos;
						// No further '<' follows, so the rest of the string becomes one plain run
						// and the loop ends.
						Run normalRun = new Run() { Text = formattedText.Substring(pos, length) };
						runs.Add(normalRun);
						pos += length;
					}
				}
			}

			return runs;
		}
	}
}
