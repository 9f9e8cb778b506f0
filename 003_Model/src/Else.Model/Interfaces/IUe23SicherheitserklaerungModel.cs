using Else.Base.Model;
using Else.Model.Models;
using Else.Model.Types;
using System.Collections.Generic;

namespace Else.Model.Interfaces
{
	/// <summary>
	/// Security declaration for Ue2 and Ue3. Unlike the Ue1 declaration, CheckKind can be set on
	/// this model.
	/// </summary>
	public interface IUe23SicherheitserklaerungModel : IModel, ICopyProperties
	{
		DeclarationPersonKind PersonKind { get; }

		DeclarationCheckKind CheckKind { get; set; }

		IPersonalienUe23Model Personalien { get; }

		IWohnsitzDeutschlandModel WohnsitzeDeutschland { get; }

		IWohnsitzAuslandModel WohnsitzeAusland { get; }

		IPersonalienLebenspartnerModel LebensPartnerPersonalien { get; }

		/// <summary>
		/// Partner residences use the same interfaces as the subject's own.
		/// IstLebenspartnerWohnsitz tells them apart.
		/// </summary>
		IWohnsitzDeutschlandModel LebensPartnerWohnsitzeDeutschland { get; }

		IWohnsitzAuslandModel LebensPartnerWohnsitzeAusland { get; }

		IWeiterePersonalienModel WeiterePersonalien { get; }

		/// <summary>
		/// Father and mother share IPersonalienElternModel. IstVater distinguishes the two.
		/// </summary>
		IPersonalienElternModel AngabenZumVater { get; }

		IPersonalienElternModel AngabenZurMutter { get; }

		IAusbildungModel Ausbildungen { get; }

		IMADInternetSozialeNetzeModel InternetPraesenz { get; }

		IFinanzielleSituationModel FinanzielleSituation { get; }

		IKontakteNachrichtendiensteModel KontakteNachrichtendienste { get; }

		IBeziehungenInStaatenModel BeziehungenInStaaten { get; }

		IBeziehungenKriminelleVereinigungenModel BeziehungenKriminelleVereinigungen { get; }

		IBeziehungenVerfassungsfeindlicheOrganisationenModel BeziehungenVerfassungsfeindlicheOrganisationen { get; }

		IAnhaengigeVerfahrenModel AnhaengigeVerfahren { get; }

		ISonstigesModel Sonstiges { get; }

		/// <summary>
		/// Reference persons are three fixed slots, not a list.
		/// </summary>
		IReferenzPersonModel ReferenzPerson1 { get; }

		IReferenzPersonModel ReferenzPerson2 { get; }

		IReferenzPersonModel ReferenzPerson3 { get; }

		IErgaenzendeAngabenModel ErgaenzendeAngaben { get; }

		IPersoenlichesGespraechModel PersoenlichesGespraech { get; }

		IErreichbarkeitModel Erreichbarkeiten { get; }

		IMADErgaenzendeAngabenModel ErgaenzendeAngabenMAD { get; }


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
