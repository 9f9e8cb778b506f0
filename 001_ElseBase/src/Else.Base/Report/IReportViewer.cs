/*
 * Shows or creates a report from a stream; ShowReport views it as PDF unless bViewPdf is false.
 */
using System.IO;

namespace Else.Base.Report
{
    public interface IReportViewer
    {
        void ShowReport(Stream reportStream, string fileName, bool bViewPdf = true);

        void CreateReport(Stream reportStream, string fileName);
    }
}
