using Else.Base.MasterData;
using Else.Base.Utils;
using Else.Model.Types;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Else.Model.MasterData
{
	/// <summary>
	/// Master data lists for the model. CurrentDocumentPersonKind is documented as guarding against
	/// wrong results, so it needs to match the open document before the lists are read. Several
	/// lists come in two forms: undated properties, and date-based getters (GetStates,
	/// GetFederalStates, GetVSRanks) for historic entries. GetFederalStates may return null, so
	/// callers must handle that. Cities, Zips and Ranks are StringTrie instances, which suits
	/// lookup by prefix.
	/// </summary>
	public interface IModelMasterData : IMasterData
	{
		/// <summary>
		/// Identify current document kind of person to prevent wrong master data result.
		/// </summary>
		DeclarationPersonKind CurrentDocumentPersonKind { get; set; }

		/// <summary>
		/// Identify list of name kinds.
		/// </summary>
		IEnumerable<NameKind> NameKinds { get; }

		/// <summary>
		/// Identify list of nationality states.
		/// </summary>
		IEnumerable<NationalityStatus> NationalityStatus { get; }

		/// <summary>
		/// Identify list of trip persons.
		/// </summary>
		IEnumerable<TripPerson> TripPersons { get; }

		/// <summary>
		/// Identify the persontype of the child.
		/// </summary>
		IEnumerable<ChildRelation> ChildRelations { get; }

		/// <summary>
		/// Identify list of states.
		/// </summary>
		IEnumerable<MDState> States { get; }

		/// <summary>
		/// Identify list of states applicable for addresses in paragraph 13 securtiy check.
		/// </summary>
		IEnumerable<MDState> Paragraph13States { get; }

		/// <summary>
		/// Identify list of states applicable for addresses in non paragraph 13 securtiy check.
		/// </summary>
		IEnumerable<MDState> NonParagraph13States { get; }

		/// <summary>
		/// Identify list of states applicable for SMBS.
		/// </summary>
		IEnumerable<MDState> SMBSStates { get; }

		/// <summary>
		/// Returns the list of states valid for the passed historic date.
		/// </summary>
		/// <param name="dt">Date for which to return the state collection.</param>
		IEnumerable<MDState> GetStates(DateTime dt);

		/// <summary>
		/// Identify state for 'Deutschland'
		/// </summary>
		MDState Deutschland { get; }

		/// <summary>
		/// Identify the federal states for Deutschland.
		/// </summary>
		IEnumerable<Base.MasterData.MDLocalizedText> FederalStatesDEU { get; }

		/// <summary>
		/// Identify the federal states for Deutsche Demokratische Republik.
		/// </summary>
		IEnumerable<Base.MasterData.MDLocalizedText> FederalStatesDDR { get; }

		/// <summary>
		/// Gibt für das zu DateTime gültige Array der Bundesländer if key oder null zurück.
		/// </summary>
		/// <param name="dt">DateTime für die Gültigkeitsprüfung.</param>
		/// <param name="key">Schlüssel for den Staat (siehe "country_state_key" from XML) von dem die Bundesländer geholt werden sollen.</param>
		/// <returns>Array der Bundesländer.</returns>
		IEnumerable<Base.MasterData.MDLocalizedText> GetFederalStates(DateTime dt, string key);

		/// <summary>
		/// Identify the list of working states.
		/// </summary>
		IEnumerable<Base.MasterData.MDLocalizedText> BwStatus { get; }

		/// <summary>
		/// Identify the list of working states for a subject related to the MAD.
		/// </summary>
		IEnumerable<Base.MasterData.MDLocalizedText> BwStatusSiBe { get; }

		/// <summary>
		/// Identify a list of location of the MAD.
		/// </summary>
		IEnumerable<MDMADPlace> MADPlaces { get; }

		/// <summary>
		/// Identify list of ranks (in the respective language) valid for the subject of the security declaration.
		/// </summary>
		IEnumerable<Base.MasterData.MDLocalizedText> GetVSRanks(DeclarationCheckKind ck, bool repeated);

		/// <summary>
		/// Identify list of ranks (in the respective language) valid for a specific date and the subject of the security declaration.
		/// </summary>
		IEnumerable<Base.MasterData.MDLocalizedText> GetVSRanks(DateTime dt, DeclarationCheckKind ck, bool repeated);

		/// <summary>
		/// Identifies list of known cities.
		/// </summary>
		StringTrie Cities { get; }

		/// <summary>
		/// Identifies list of known ZIPs.
		/// </summary>
		StringTrie Zips { get; }

		/// <summary>
		/// Identifies list of known ranks.
		/// </summary>
		StringTrie Ranks { get; }

		/// <summary>
		/// Read-only list of DeclarationCheckKind values offered by the master data.
		/// </summary>
		IEnumerable<DeclarationCheckKind> CheckKinds { get; }

		/// <summary>
		/// Identifiy the event raised when list values are changed.
		/// </summary>
		event EventHandler<MasterDataChangedEventArgs> MasterDataChanged;
	}
}
