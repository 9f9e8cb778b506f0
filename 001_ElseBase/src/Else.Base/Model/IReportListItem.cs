/*
 * Item in a report list, with its parent model, identifier, document id, report data and category.
 */
using Else.Base.Utils;

namespace Else.Base.Model
{
    public interface IReportListItem
    {
        IModel GetParentModel();

        int Identifier { get; }

        string DocumentId { get; set; }

        ReportListItemData ReportData { get; }

        ReportListItemCategory Category { get; set; }
    }
}
