/*
 * Base for all model items: each instance gets an increasing Identifier from a static counter, a
 * lock object, report data and a link to its parent model. IsEmpty runs the virtual CheckEmpty
 * with a fresh EmptyCheckContext. DocumentId falls back to the parent chain when none is set on
 * the item.
 */
using Else.Base.Model;
using Else.Base.Utils;
namespace Else.Model.Items
{
	public abstract class ModelItemBase : IModelItem, IReportListItem, ICopyProperties
	{
		/// <summary>
		/// Shared by all subclasses; it starts at 1 and rises by one for each constructed item.
		/// </summary>
		static int nextIdentifier = 1;

		private string _DocumentId = null;

		public ModelItemBase()
		{
			this.Identifier = nextIdentifier++;
			this.ReportData = new ReportListItemData();
		}

		object lockModel = new object();

		#region Implementation of IModelItem

		[ViewModelProperty(Ignore = true)]
		public object Lock
		{
			get { return lockModel; }
		}

		[ViewModelProperty(Ignore = true)]
		public IModel ParentModel { get; set; }

		[ViewModelProperty(Ignore = true)]
		public bool IsEmpty
		{
			get
			{
				EmptyCheckContext context = new EmptyCheckContext();
				return this.CheckEmpty(context);
			}
		}

		/// <summary>
		/// The base returns true, so subclasses call it first and then test their own values.
		/// </summary>
		public virtual bool CheckEmpty(EmptyCheckContext context)
		{
			return true;
		}
		#endregion

		#region Implementation of IReportListItem
		public IModel GetParentModel()
		{
			return ParentModel;
		}

		[ViewModelProperty(Ignore = true)]
		public int Identifier { get; private set; }

		/// <summary>
		/// Returns the item's own id if one is set. Otherwise it walks up ParentModel until a model
		/// has a non-null DocumentId, and returns null if none does. Setting null restores this
		/// fallback.
		/// </summary>
		[ViewModelProperty(Ignore = true)]
		public string DocumentId
		{
			get
			{
				var docId = _DocumentId;
				if (docId == null)
				{
					var parent = this.GetParentModel();
					while (parent != null && docId == null)
					{
						docId = parent.DocumentId;
						parent = parent.ParentModel;
					}
				}

				return docId;
			}

			set
			{
				_DocumentId = value;
			}
		}


		[ViewModelProperty(Ignore = true)]
		public ReportListItemData ReportData { get; private set; }

		[ViewModelProperty(Ignore = true)]
		public ReportListItemCategory Category { get; set; }

		#endregion

		#region Implementation of ICopyProperties

		public virtual bool BeforeCopyProperties(object dest, IIdMapper mapper, object userData, ref object objectData, CopyModelPropertiesDumper dumper)
		{
            return true;
		}

		public virtual void AfterCopyProperties(object dest, IIdMapper mapper, object userData, object objectData, CopyModelPropertiesDumper dumper)
		{
		}
		#endregion
	}
}
