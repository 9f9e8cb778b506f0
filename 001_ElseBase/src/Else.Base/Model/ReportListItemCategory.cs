/*
 * Category of a report list item; Undefined is zero and therefore the default.
 */
namespace Else.Base.Model
{
    public enum ReportListItemCategory
    {
        Undefined = 0,
        Continued,
        Generated,
        Manually,
    }
}
