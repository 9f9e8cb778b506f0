using System.Collections.Generic;
using Else.Base.Model;
using Else.Model.Report;
using org.pdfclown.documents.interaction.forms;

namespace Else.Report
{
    /// <summary>
    /// Fills one PDF form template from a model
    /// </summary>
    public interface IFormMapper
    {
        Form Form { get; set; }

        /// <summary>
        /// Eintraege, die nicht ins Formular passen (Fortsetzungsseiten)
        /// </summary>
        List<IReportListItem> Ueberschuss { get; set; }

        string GetTemplate(Mode mode, bool isMAD = false);

        void FillForm();

        void SetBarcode(string value);

        void Close();
    }
}
