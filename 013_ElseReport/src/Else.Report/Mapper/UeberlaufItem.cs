/*
 * Holds one report list entry made of a document id, an optional display name and a value, with
 * each instance getting its own ReportListItemData. It always counts as non-empty, has no lock
 * object and a fixed identifier of zero, and its copy hooks do no work of their own.
 */
using Else.Base.Model;
using Else.Base.Utils;

namespace Else.Report.Mapper
{
	public class UeberlaufItem : IModelItem, IReportListItem, ICopyProperties
	{
		/// <summary>
		/// Without a name, DisplayName is set to an empty string, not null.
		/// </summary>
		public UeberlaufItem( string id, string val)
		{
			DocumentId = id;
			DisplayName = "";
			Value = val;
			ReportData = new ReportListItemData();
		}
		public UeberlaufItem( string id, string name, string val)
		{
			DocumentId = id;
			DisplayName = name;
			Value = val;
			ReportData = new ReportListItemData();
		}
		public string DocumentId { get; set; }

		public string DisplayName { get; set; }
		public string Value { get; set; }

		public IModel GetParentModel()
		{
			return ParentModel;
		}

		public int Identifier => 0;

		public ReportListItemData ReportData { get; private set; }

		[ViewModelProperty(Ignore = true)]
		public ReportListItemCategory Category { get; set; }

		public object Lock => null;

		public IModel ParentModel { get; set; }

		public bool IsEmpty => false;

		public bool CheckEmpty(EmptyCheckContext context)
		{
			return false;
		}

		/// <summary>
		/// Always returns true; both hooks are virtual, so subclasses can change this behaviour.
		/// </summary>
		public virtual bool BeforeCopyProperties(object dest, IIdMapper mapper, object userData, ref object objectData, CopyModelPropertiesDumper dumper)
		{
			return true;
		}

		public virtual void AfterCopyProperties(object dest, IIdMapper mapper, object userData, object objectData, CopyModelPropertiesDumper dumper)
		{
		}
	}
}
