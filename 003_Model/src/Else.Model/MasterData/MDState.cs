/*
 * Defines two master-data entries, places and states, that are read from XML elements or converted
 * from plain text entries and then refreshed from the shared master-data lists by matching Key.
 * Both classes fetch the master-data service lazily through IoC and cache it in a static field.
 * Both offer comparers that order by a numeric sort value read from XML, which is -1 when missing
 * or invalid. StatePredicates adds checks on states whose request flag depends on the person kind
 * of the current document.
 */
using System;
using System.Linq;
using Else.Base.MasterData;
using Else.Base.Utils;
using System.Xml.Linq;
using Else.Base.Logging;
using System.Runtime.Serialization;
using Else.Model.Types; 

namespace Else.Model.MasterData
{
	//###############################################################################
	/// <summary>
	/// Mdadplace gibt orte vor 
	/// </summary>
	[DataContract]
	public class MDMADPlace : MDLocalizedText
	{
        protected const string PlaceAttributeName = "place";
        protected const string SoldierRecruitmentAttributeName = "soldierrecruitment";
        protected const string ShowInElseAttributeName = "showinelse";
        protected const string SortOrderAttributeName = "sortorder";

        private static Logger logger = new Logger(typeof(MDState));

        /// <summary>
        /// Boolean attributes count as true only when their value is exactly "1". A missing, empty
        /// or non-numeric sortorder gives -1.
        /// </summary>
        public MDMADPlace(XElement element)
			: base(element)
		{
            var placeAttr = element.Attribute(PlaceAttributeName);
            this.Place = placeAttr != null ? placeAttr.Value : null;
            
            var isSoldierRecruitmentAttr = element.Attribute(SoldierRecruitmentAttributeName);
			this.IsSoldierRecruitment = isSoldierRecruitmentAttr != null && "1".Equals(isSoldierRecruitmentAttr.Value);

			var showInElseAttr = element.Attribute(ShowInElseAttributeName);
			this.ShowInElse = showInElseAttr != null && "1".Equals(showInElseAttr.Value);

			var sortOrder = -1;
            var sortGroupAttr = element.Attribute(SortOrderAttributeName);
			if (sortGroupAttr != null && !string.IsNullOrEmpty(sortGroupAttr.Value))
			{
				if (!int.TryParse(sortGroupAttr.Value, out sortOrder))
                    sortOrder = -1;
			}
            this.SortOrder = sortOrder;
        }

		/// <summary>
		/// Leaves Place null and SortOrder at 0; Convert fills them by calling UpdateData.
		/// </summary>
		public MDMADPlace(string text, string key, int version, DateTime? validFrom, DateTime? validTo, string prefix)
			: base(text, key, version, validFrom, validTo, prefix)
		{
		}

		[DataMember]
		public string Place { get; set; }

		[DataMember]
		public bool IsSoldierRecruitment { get; set; }

		[DataMember]
		public bool ShowInElse { get; set; }

		[DataMember]
		public int SortOrder { get; set; }

		//###################################################

		public static MDMADPlace Convert(MDValue md)
		{
			// Returns an existing MDMADPlace unchanged, builds a new one from a localized or plain
			// text entry and fills it from master data, and returns null for null or any other
			// type. The MDMADPlace test comes first because such a place is also an
			// MDLocalizedText and would otherwise be copied.
			MDMADPlace result = null;
			if (md != null)
			{
				if (md is MDMADPlace)
					result = (MDMADPlace)md;
				else if (md is MDLocalizedText)
				{
					var mdText = (MDLocalizedText)md;
					result = new MDMADPlace(mdText.Text, mdText.Key, mdText.Version, mdText.ValidFrom, mdText.ValidTo, mdText.NlsPrefix);
					result.UpdateData();
				}
				else if (md is MDText)
				{
					var mdText = (MDText)md;
					// Plain text entries carry no prefix, so null is passed.
					result = new MDMADPlace(mdText.Text, mdText.Key, mdText.Version, mdText.ValidFrom, mdText.ValidTo, null);
					result.UpdateData();
				}
			}
			return result;
		}

		/// <summary>
		/// Copies the text and all place fields from the first master-data place whose Key equals
		/// this Key, compared case-sensitively. Without a match the values set so far stay.
		/// </summary>
		public override void UpdateData()
		{
			base.UpdateData();
			var mditems = MD.MADPlaces.Where(mp => mp.Key != null && mp.Key.Equals(this.Key)).ToArray();
			if (mditems != null && mditems.Length > 0)
			{
				this.Text = mditems[0].Text;
				this.Place = mditems[0].Place;
				this.IsSoldierRecruitment = mditems[0].IsSoldierRecruitment;
				this.ShowInElse = mditems[0].ShowInElse;
				this.SortOrder = mditems[0].SortOrder;
			}
		}

		/// <summary>
		/// Returns the first place the filter yields with IsSoldierRecruitment set, or null when
		/// there is none.
		/// </summary>
		public static MDMADPlace SoltierRecruitmentPlace
		{
			get 
			{
				var items = new MDFilter<MDMADPlace>(MD.MADPlaces, x => x.IsSoldierRecruitment).FilteredSource.ToList();
				return items != null && items.Count > 0 ? items[0] : null;
			}
		}

		/// <summary>
		/// Orders by SortOrder only, so places with equal SortOrder compare as 0. If s1 is null the
		/// result is -1; otherwise a null s2 gives 1. Example: SortOrder 2 against 5 gives -1.
		/// </summary>
		public static int CompareSortOrder(MDMADPlace s1, MDMADPlace s2)
		{
			int result = 0;
			if (s1 != null && s2 != null)
			{
				if (s1.SortOrder < s2.SortOrder)
					result = -1;
				else if (s1.SortOrder > s2.SortOrder)
					result = 1;
			}
			else
			{
				if (s1 == null)
					return -1;
				else 
					return 1;
			}
			return result;
		}

		/// <summary>
		/// Resolved on the first use of MD and then reused by all places; MDState keeps its own
		/// separate cache.
		/// </summary>
		private static IModelMasterData md = null;
		private static IModelMasterData MD
		{
			get
			{
				if (md == null)
					md = IoC.Get<IModelMasterData>();
				return md;
			}
		}

}

	//###############################################################################
	[DataContract]
	public class MDState : MDLocalizedText
	{
		protected const string TextAttributeName = "text";
		protected const string RequestAttributeName = "request";
		protected const string CitizenshipAttributeName = "citizenship";
		protected const string SMBSElementName = "SMBS";
		protected const string ShowInElseAttributeName = "showinelse";
		protected const string SortGroupAttributeName = "sortgroup";

		private static Logger logger = new Logger(typeof(MDState));
		/// <summary>
		/// Text is required and is passed through LocalizeText with the prefix and key; without it
		/// an ArgumentException stops the load. Request value "1" sets both IsRequest and
		/// IsMADRequest, while "2" sets only IsMADRequest. The SMBS child text is trimmed of
		/// newlines and spaces at both ends, and a missing or empty element leaves SMBS null.
		/// </summary>
		public MDState(XElement element)
			: base(element)
		{
			var textAttribute = element.Attribute(TextAttributeName);
			if (textAttribute == null || string.IsNullOrEmpty(textAttribute.Value))
				throw new ArgumentException(string.Format("Masterdata xml element misses '{0}' attribute or value is not a valid string", TextAttributeName));

			var text = textAttribute.Value;
			this.Text = LocalizeText(NlsPrefix, Key, text);

			var requestAttribute = element.Attribute(RequestAttributeName);
            this.IsRequest = requestAttribute != null && "1".Equals(requestAttribute.Value);
            this.IsMADRequest = requestAttribute != null && ("1".Equals(requestAttribute.Value) || "2".Equals(requestAttribute.Value));

            var citizenShipAttribute = element.Attribute(CitizenshipAttributeName);
			this.CitizenShip = citizenShipAttribute != null ? citizenShipAttribute.Value : null;


			var smbsElements = element.Element(SMBSElementName);
			if (smbsElements != null && !string.IsNullOrEmpty(smbsElements.Value))
				this.SMBS = smbsElements.Value.Trim(new char[] { '\n', ' ' });

			var showInElseAttr = element.Attribute(ShowInElseAttributeName);
			this.ShowInElse = showInElseAttr != null && "1".Equals(showInElseAttr.Value);

			// A missing or unparsable sortgroup gives -1, which sorts before group 0 in the
			// comparers.
			var sortGroup = -1;
			var sortGroupAttr = element.Attribute(SortGroupAttributeName);
			if (sortGroupAttr != null && !string.IsNullOrEmpty(sortGroupAttr.Value))
			{
				if (!int.TryParse(sortGroupAttr.Value, out sortGroup))
					sortGroup = -1;
			}
			this.SortGroup = sortGroup;
		}

		/// <summary>
		/// Sets SortGroup to -1, like a missing sortgroup attribute; UpdateData later replaces it
		/// when the key is found.
		/// </summary>
		public MDState(string text, string key, int version, DateTime? validFrom, DateTime? validTo, string prefix)
			: base(text, key, version, validFrom, validTo, prefix)
		{
			this.SortGroup = -1;
		}

		[DataMember]
		public bool IsRequest { get; set; }

		[DataMember]
		public bool IsMADRequest { get; set; }

		[DataMember]
		public string CitizenShip { get; set; }

		[DataMember]
		public string SMBS { get; set; }

		[DataMember]
		public bool ShowInElse { get; set; }

		[DataMember]
		public int SortGroup { get; set; }

		//###################################################

		public static MDState Convert(MDValue md)
		{
			// Follows the same conversion rules as MDMADPlace.Convert: existing states are
			// returned as they are, text entries are rebuilt and refreshed, and other types and
			// null give null.
			MDState result = null;
			if (md != null)
			{
				if (md is MDState)
					result = (MDState)md;
				else if (md is MDLocalizedText)
				{
					var mdText = (MDLocalizedText)md;
					result = new MDState(mdText.Text, mdText.Key, mdText.Version, mdText.ValidFrom, mdText.ValidTo, mdText.NlsPrefix);
					result.UpdateData();
				}
				else if (md is MDText)
				{
					var mdText = (MDText)md;
					result = new MDState(mdText.Text, mdText.Key, mdText.Version, mdText.ValidFrom, mdText.ValidTo, null);
					result.UpdateData();
				}
			}
			return result;
		}

		/// <summary>
		/// Looks up a state only when none is given, taking the first master-data state whose Text
		/// equals txState ignoring case, or null. A given state is returned even if txState names a
		/// different one.
		/// </summary>
		public static MDState FixStateFromStateText(MDState mdState, string txState)
		{
			if (mdState == null && !string.IsNullOrEmpty(txState))			
				mdState = MD.States.Where(st => st.Text != null && st.Text.Equals(txState, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();				
			return mdState;
		}

		/// <summary>
		/// Same lookup as FixStateFromStateText, but it matches CitizenShip ignoring case.
		/// </summary>
		public static MDState FixStateFromCitizenShipText(MDState mdState, string txCitizenShip)
		{
			if (mdState == null && !string.IsNullOrEmpty(txCitizenShip))			
				mdState = MD.States.Where(st => st.CitizenShip != null && st.CitizenShip.Equals(txCitizenShip, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();				
			return mdState;
		}

		/// <summary>
		/// The Ist... checks compare Key case-sensitively with "DEU" and "DDR"; the Default
		/// variants also accept null.
		/// </summary>
		public static bool IstDefaultOderDeutschlandOderDDR(MDState state)
		{
			return state == null || string.Equals(state.Key, "DEU") || string.Equals(state.Key, "DDR");
		}

		public static bool IstDeutschlandOderDDR(MDState state)
		{
			return state != null && (string.Equals(state.Key, "DEU") || string.Equals(state.Key, "DDR"));
		}

		public static bool IstDefaultOderDeutschland(MDState state)
		{
			return state == null || string.Equals(state.Key, "DEU");
		}

		public static bool IstDeutschland(MDState state)
		{
			return state != null && string.Equals(state.Key, "DEU");
		}

		public static bool IstDDR(MDState state)
		{
			return state != null && string.Equals(state.Key, "DDR");
		}
	
		/// <summary>
		/// For the path "CitizenShip" the citizenship text is shown, which may be null; every other
		/// path uses the base formatting.
		/// </summary>
		public override string ToString(string displayMemberPath)
		{
			if (displayMemberPath == "CitizenShip")
			{
				return this.CitizenShip;
			}
			return base.ToString(displayMemberPath);
		}

		/// <summary>
		/// Refreshes the text and every state field from the first master-data state with the same
		/// Key; a state without a match keeps its values.
		/// </summary>
		public override void UpdateData()
		{
			base.UpdateData();
			var mditems = MD.States.Where(st => st.Key != null && st.Key.Equals(this.Key)).ToArray();
			if (mditems != null && mditems.Length > 0)
			{
				this.Text = mditems[0].Text;
				this.CitizenShip = mditems[0].CitizenShip;
				this.IsRequest = mditems[0].IsRequest;
				this.IsMADRequest = mditems[0].IsMADRequest;
				this.SMBS = mditems[0].SMBS;
				this.ShowInElse = mditems[0].ShowInElse;
				this.SortGroup = mditems[0].SortGroup;
			}
		}

		private static IModelMasterData md = null;
		private static IModelMasterData MD
		{
			get
			{
				if (md == null)
					md = IoC.Get<IModelMasterData>();
				return md;
			}
		}

		/// <summary>
		/// Orders by SortGroup and then culture-sensitively by Text. Example: groups -1 and 0 give
		/// -1 whatever the texts, while two states in group 2 order by Text. If s1 is null the
		/// result is -1; otherwise a null s2 gives 1.
		/// </summary>
		public static int CompareSortGroupAndText(MDState s1, MDState s2)
		{
			int result = 0;
			if (s1 != null && s2 != null)
			{
				if (s1.SortGroup < s2.SortGroup)
					result = -1;
				else if (s1.SortGroup > s2.SortGroup)
					result = 1;
				else
					result = string.Compare(s1.Text, s2.Text);					
			}
			else
			{
				if (s1 == null)
					return -1;
				else
					return 1;
			}
			return result;
		}

		/// <summary>
		/// Works like CompareSortGroupAndText but breaks ties by CitizenShip.
		/// </summary>
		public static int CompareSortGroupAndCitizenShip(MDState s1, MDState s2)
		{
			int result = 0;
			if (s1 != null && s2 != null)
			{
				if (s1.SortGroup < s2.SortGroup)
					result = -1;
				else if (s1.SortGroup > s2.SortGroup)
					result = 1;
				else
					result = string.Compare(s1.CitizenShip, s2.CitizenShip);
			}
			else
			{
				if (s1 == null)
					return -1;
				else
					return 1;
			}
			return result;
		}

		/// <summary>
		/// A given state always wins over the text: its CitizenShip is used, or an empty string
		/// when that is null. Without a state the text is used, with null turned into an empty
		/// string. Example: a null state and "x" give "x".
		/// </summary>
		public static string GetCitizenShip(MDState state, string text)
		{
			string citizenship = text ?? "";
			if (state != null)
				citizenship = state.CitizenShip ?? "";
			
			return citizenship;
		}
	}

	//###############################################################################
	public static class StatePredicates
	{
		/// <summary>
		/// A null state gives false. Otherwise, when the current document's person kind is
		/// MADEmployee, IsMADRequest decides, so request value "2" counts; any other person kind
		/// uses IsRequest.
		/// </summary>
		public static bool IsRequestForMDPersonKind(MDState state, string stateText)
		{
			var md = IoC.Get<IModelMasterData>();
			if (state != null)
			{
				return md.CurrentDocumentPersonKind != DeclarationPersonKind.MADEmployee ? state.IsRequest : state.IsMADRequest;
			}
			return false;
		}

		/// <summary>
		/// Applies the same rule as IsRequestForMDPersonKind.
		/// </summary>
		public static bool MatchesSMBSState(MDState state, string stateText)
		{
			return IsRequestForMDPersonKind(state, stateText);
		}

		/// <summary>
		/// True for a state with Key "DEU" or "DDR", or for no state together with text that is
		/// null, empty or only whitespace. A state with any other key gives false.
		/// </summary>
		public static bool MatchesGermanOrEmpty(MDState state, string stateText)
		{
			return (state != null && MDState.IstDeutschlandOderDDR(state)) || (state == null && string.IsNullOrWhiteSpace(stateText));
		}
	}
}
