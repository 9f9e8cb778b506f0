/*
 * Item inside a model, usable in report lists and property copying, with a parent link and
 * emptiness checks.
 */
using Else.Base.Utils;

namespace Else.Base.Model
{
    public interface IModelItem : IReportListItem, ICopyProperties
    {
        object Lock { get; }

        IModel ParentModel { get; set; }

        bool IsEmpty { get; }

        bool CheckEmpty(EmptyCheckContext context);
    }
}
