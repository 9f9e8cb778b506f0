namespace Else.Base.Report
{
    /// <summary>Contract of the report plug-in that ReportFactory loads.</summary>
    public interface IReport
    {
    }
}
