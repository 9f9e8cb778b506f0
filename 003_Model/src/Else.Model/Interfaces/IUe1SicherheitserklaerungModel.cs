using Else.Base.Model;
using Else.Model.Models;
using Else.Model.Types;
using System.Collections.Generic;

namespace Else.Model.Interfaces
{
	/// <summary>
	/// Security declaration for Ue1. Compared with IUe23SicherheitserklaerungModel, it has no
	/// settable CheckKind and no parent, education or reference person sections. It also has no
	/// partner residences and no MAD supplementary section. Every section has only a getter, so
	/// callers edit the contents of a section but cannot replace the section itself.
	/// GetSollAbweichung receives its two counters by ref, so they must be initialised before the
	/// call. Both protocol lists are optional and default to null.
	/// </summary>
	public interface IUe1SicherheitserklaerungModel : IModel, ICopyProperties
	{
		/// <summary>
		/// Identify the person kind of the security declaration.
		/// </summary>
		DeclarationPersonKind PersonKind { get; }

		/// <summary>
		/// Identify the personal data.
		/// </summary>
		IPersonalienUe1Model Personalien { get; }

		/// <summary>
		/// Identify the residences in Germany.
		/// </summary>
		IWohnsitzDeutschlandModel WohnsitzeDeutschland { get; }

		/// <summary>
		/// Identify the residences outside Germany.
		/// </summary>
		IWohnsitzAuslandModel WohnsitzeAusland { get; }

		/// <summary>
		/// Identify the personal data of the partner.
		/// </summary>
		IPersonalienLebenspartnerModel LebensPartnerPersonalien { get; }

		/// <summary>
		/// Identify the personal data for further persons.
		/// </summary>
		IWeiterePersonalienModel WeiterePersonalien { get; }

		/// <summary>
		/// Identify the internet activities.
		/// </summary>
		IMADInternetSozialeNetzeModel InternetPraesenz { get; }

		/// <summary>
		/// Identify the financial obligations.
		/// </summary>
		IFinanzielleSituationModel FinanzielleSituation { get; }

		/// <summary>
		/// Identify the contacts to foreign intelligence services.
		/// </summary>
		IKontakteNachrichtendiensteModel KontakteNachrichtendienste { get; }

		/// <summary>
		/// Identify the relations to certain countries.
		/// </summary>
		IBeziehungenInStaatenModel BeziehungenInStaaten { get; }

		/// <summary>
		/// Identify the relations to organized crime.
		/// </summary>
		IBeziehungenKriminelleVereinigungenModel BeziehungenKriminelleVereinigungen { get; }

		/// <summary>
		/// Identify the relations to organisations which might fails to uphold the constitution.
		/// </summary>
		IBeziehungenVerfassungsfeindlicheOrganisationenModel BeziehungenVerfassungsfeindlicheOrganisationen { get; }

		/// <summary>
		/// Identify the pending preceedings.
		/// </summary>
		IAnhaengigeVerfahrenModel AnhaengigeVerfahren { get; }

		/// <summary>
		/// Identify the other business.
		/// </summary>
		ISonstigesModel Sonstiges { get; }

		/// <summary>
		/// Identify the supplementary informations.
		/// </summary>
		IErgaenzendeAngabenModel ErgaenzendeAngaben { get; }

		/// <summary>
		/// Identify the interview informations.
		/// </summary>
		IPersoenlichesGespraechModel PersoenlichesGespraech { get; }

		/// <summary>
		/// Identify the contact informations.
		/// </summary>
		IErreichbarkeitModel Erreichbarkeiten { get; }

		/// <summary>
		/// Berechnet die Anzahl der zu erwartenden Abweichungen von Soll-Angaben in der manuellen Prüfung
		///	Spec: docModelments\interne Daten Datenfluss\Rechner zu erwartender Abweichungen.doc
		/// </summary>
		void GetSollAbweichung(ref int erfordertManuelleDurchsicht, ref int erfordertManuelleAnfrage, List<string> durchsichtProtokoll = null, List<string> anfrageProtokoll = null);

		/// <summary>
		/// Erzeugt ein C15 basierend aufgrund der eingegebenen Credentials.
		/// Anmeldedatum hängt vom Sicherheitserklärungstyp ab, da es sich um die neueste Meldezeit handeln soll (MADSII-276).
		/// Für UeP2 (CheckKind = Ue2, siehe IVorgangsinformationenModel.cs).
		/// </summary>
		/// <returns>C15-Datenobjekt oder null bei Fehlern.</returns>
		IC15Daten CreateC15Daten(bool bP);
	}
}
