/*
 * Describes one further person on top of PersonalienCommonModel, adding relationship, residence,
 * sex and nationalities, and carries report list data in ReportData and Category. CheckEmpty runs
 * the base check and then this class's own fields in order. Read-only properties build display
 * text from these fields: a joined nationality list, an instance name and a bracketed prefix for
 * nationality remarks. CompareForMADReport orders report items by DocumentId, placing ids that
 * parse as integers after those that do not.
 */
#region Using

using System.Collections.Generic;
using System.Linq;
using Else.Base.Model;
using Else.Base.Utils;
using Else.Base.Validation;
using Else.Model.Interfaces;
using Else.Model.Items;
using Else.Model.Types;
using Else.ResourceLib;

#endregion


namespace Else.Model.Models
{
	[ViewModel]
	[DisplayName(ResourceKey = "classname_WeiterePersonModel")]
	public class WeiterePersonModel
		: PersonalienCommonModel, IWeiterePersonModel
	{
		#region Constructors, statics

		public WeiterePersonModel()
		{
			// Only Unbekannt, ReportData and the confirmation are set here. Staatsangehoerigkeiten
			// stays null, and the getters and CheckEmpty below read null as an empty list.
			Unbekannt = false;
			ReportData = new ReportListItemData();
			NoSexSelectedConfirmed = new Confirmation();
		}
		#endregion


		#region Properties

		public bool IstGeschwister { get; set; }

		[DisplayName(ResourceKey = "propname_WeiterePersonModel_Unbekannt")]
		public bool? Unbekannt { get; set; }

		[DisplayName(ResourceKey = "propname_WeiterePersonModel_Beziehung")]
		public string Beziehung { get; set; }

		[DisplayName(ResourceKey = "propname_WeiterePersonModel_Wohnsitz")]
		public string Wohnsitz { get; set; }

		[PropertyGroup(Key = PropertyGroupKey.PersonMisc)]
		[DisplayName(ResourceKey = "propname_WeiterePersonModel_Geschlecht")]
		public Sex Geschlecht { get; set; }

		[ViewModelProperty(Ignore = true)]
		public Confirmation NoSexSelectedConfirmed { get; private set; }

		[PropertyGroup(Key = PropertyGroupKey.PersonMisc)]
		[ViewModelProperty(ValidateCollectionOnChange = true)]
		[DisplayName(ResourceKey = "propname_WeiterePersonModel_Staatsangeh")]
		public List<NationalityItem> Staatsangehoerigkeiten { get; set; }
		#endregion

		
		public override bool CheckEmpty(EmptyCheckContext context)
		{
			if (!base.CheckEmpty(context))
				return false;

			// Geschlecht counts as empty only when it equals Sex.Undefined.
			return context.CheckEmpty(() => Unbekannt, v => !v.GetValueOrDefault()) &&
				   context.CheckEmpty(() => Beziehung, v => string.IsNullOrEmpty(v)) &&
				   context.CheckEmpty(() => Wohnsitz, v => string.IsNullOrEmpty(v)) &&
				   context.CheckEmpty(() => Geschlecht, v => v.Equals(Sex.Undefined)) &&
				   context.CheckEmpty(() => Staatsangehoerigkeiten,
									  v => v == null || v.Count == 0 ||
										   v.All(i => i.CheckEmpty(context)));
		}

		[DisplayName(ResourceKey = "propname_WeiterePersonModel_AlleStaatsangehoerigkeiten")]
		[ViewModelProperty(DoNotCopy = true)]
		public string AlleStaatsangehoerigkeiten
		{
			get
			{
				var l = new List<string>();
				// A null list is read as empty, which makes the result an empty string.
				foreach (var i in Staatsangehoerigkeiten ?? new List<NationalityItem>())
				{
					// Items without nationality text are skipped. For example, items with texts A
					// and B give "A (status of A), B (status of B)".
					if (!string.IsNullOrEmpty(i.NationalityText))
						l.Add(string.Format
							  (
							   "{0} ({1})",
							   i.NationalityText,
							   ResourceManager.GetEnumValueText<NationalityStatus>(i.Status)
							  ));
				}
				return string.Join(", ", l.ToArray());
			}
		}

		[ViewModelProperty(Ignore = true)]
		public string InstanceName
		{
			// Null parts become empty strings, so a person with neither value yields ", ".
			get { return string.Format("{0}, {1}", Beziehung ?? "", Name ?? ""); }
		}

		/// <summary>
		/// Returns the inherited ParentModel.
		/// </summary>
		public IModel GetParentModel()
		{
			return ParentModel;
		}

		[ViewModelProperty(Ignore = true)]
		public ReportListItemData ReportData { get; private set; }

		[ViewModelProperty(Ignore = true)]
		public ReportListItemCategory Category { get; set; }

		public static int CompareForMADReport(IReportListItem i1, IReportListItem i2)
		{
			// A null first argument gives -1 before the second argument is looked at.
			if (i1 == null)
				return -1;
			if (i2 == null)
				return 1;
			if (i1.Equals(i2))
				return 0;

			int id1, id2;
			// An id that parses as an int sorts after one that does not parse.
			if (int.TryParse(i1.ReportData.DocumentId, out id1) && !int.TryParse(i2.ReportData.DocumentId, out id2))
				return 1;
			if (!int.TryParse(i1.ReportData.DocumentId, out id1) && int.TryParse(i2.ReportData.DocumentId, out id2))
				return -1;
			// Two numeric ids compare as numbers: "9" against "10" gives 9.CompareTo(10) = -1,
			// whereas a string comparison would put "10" first.
			if (int.TryParse(i1.ReportData.DocumentId, out id1) && int.TryParse(i2.ReportData.DocumentId, out id2))
				return id1.CompareTo(id2);
			// Reached only when neither id parses. string.Compare uses the current culture and
			// sorts a null id before any string.
			return string.Compare(i1.ReportData.DocumentId, i2.ReportData.DocumentId);
		}

		public string GetDisplayClassNameResourceKey()
		{
			// Non-sibling persons return null, and siblings get the const_Geschwister resource
			// key.
			if (!IstGeschwister)
				return null;

			return "const_Geschwister";
		}
		
		/// <summary>
		/// item must not be null because its members are read directly.
		/// </summary>
		public string GetStaatsangehoerigkeitBemerkungErgaenzendeAngabenPrefix(NationalityItem item)
		{
			string prename = Rufname ?? "";
			string nationality = item.NationalityText;
			string status = ResourceManager.GetEnumValueText<NationalityStatus>(item.Status);
			// Null name, nationality text or status become empty. For example, name N, Rufname R,
			// nationality X and status text S give "[N, R; X/S] ".
			return string.Format("[{0}, {1}; {2}/{3}] ", Name != null ? Name : "", prename, nationality != null ? nationality : "", status != null ? status : "");
		}
	}
}
