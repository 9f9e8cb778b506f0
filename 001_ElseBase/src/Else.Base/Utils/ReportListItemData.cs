namespace Else.Base.Utils
{
    /// <summary>What the report notes on a list item while it prints it.</summary>
    public class ReportListItemData
    {
        public string DocumentId { get; set; }

        public bool AusErgaenzendenAngaben { get; set; }

        public bool InUeberschussNurWegenErgAngUeberlauf { get; set; }
    }
}
