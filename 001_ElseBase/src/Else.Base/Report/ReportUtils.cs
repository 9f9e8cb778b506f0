/*
 * Holds two static delegates that other code installs to measure text and to render barcode JPEG
 * streams. Until a delegate is set, the wrapper methods return -1 or null.
 */
using System;
using System.IO;

namespace Else.Base.Report
{
	public class ReportUtils
	{
		static Func<string, double, double> DefaultTextLengthProvider;

		/// <summary>
		/// This is a public field that is assigned directly, while the text-length delegate is set
		/// through SetTextlengthProvider.
		/// </summary>
		public static Func<string, double, double, Stream> TextToBarcodeJpegImageStreamProvider;

		public static void SetTextlengthProvider(Func<string, double, double> textLengthProvider)
		{
			DefaultTextLengthProvider = textLengthProvider;
		}

		public static double GetDefaultTextLength(string text, double fontSize)
		{
			if (DefaultTextLengthProvider == null)
			{
				return -1;
			}
			return DefaultTextLengthProvider(text, fontSize);
		}

		public static Stream TextToBarcodeJpegImageStream(string text, double fontSize = 12, double dpi = 600)
		{
			if (TextToBarcodeJpegImageStreamProvider == null)
			{
				return null;
			}
			return TextToBarcodeJpegImageStreamProvider(text, fontSize, dpi);
		}
	}
}
