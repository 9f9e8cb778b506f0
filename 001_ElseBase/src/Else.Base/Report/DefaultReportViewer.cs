/*
 * Copies a report stream into a file, replacing any existing file, and can then open that file;
 * write errors are logged and rethrown.
 */
using System;
using System.Diagnostics;
using System.IO;

using Else.Base.Logging;

namespace Else.Base.Report
{
	public class DefaultReportViewer : IReportViewer
	{
		private Logger logger = new Logger(typeof(DefaultReportViewer));

		public void ShowReport(Stream reportStream, string fileName, bool bViewPdf = true)
		{
			CreateReport(reportStream, fileName);

			if (bViewPdf)
			{
				Process.Start(fileName);
			}
		}

		public void CreateReport(Stream reportStream, string fileName)
		{
			try
			{
				using (FileStream fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
				{
					// CopyTo reads from the stream's current position, so a stream that was just
					// written must be rewound first.
					reportStream.CopyTo(fileStream);
				}
			}
			catch (Exception ex)
			{
				logger.Error(ex);
				throw;
			}
		}
	}
}
