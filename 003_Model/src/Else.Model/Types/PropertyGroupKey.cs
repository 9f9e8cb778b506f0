namespace Else.Model.Types
{
	/// <summary>
	/// Valid keys for ObjectProperty groups.
	/// </summary>
	public enum PropertyGroupKey
	{
		/// <summary>
		/// Dummy for combobox with empty entry
		/// </summary>
		Dummy,

		#region Personalien
		/// <summary>
		/// All keys take implicit sequential values, starting with Dummy at 0. Inserting a key
		/// anywhere, even inside a region, shifts the value of every key after it. MADAdditional
		/// sits between the region groups.
		/// </summary>
		PersonNames, PersonAddress, PersonId, PersonMisc, PersonJobs,
		#endregion Personalien

		#region Staatsbeziehungen
		StateRelationsLivingBP, StateRelationsLivingMbP, StateRelationsTravel, StateRelationsRelatives, StateRelationsMisc,
		#endregion StaatsBeziehungen

		/// <summary>
		/// MADBBIT-107 - Lebens und Ereigniswelt
		/// Flag, um kenntlich zu machen, dass ein ObjectProperty zu Lebens und Ereigniswelt MAD gehört
		/// </summary>
		MADAdditional,

		#region Finanzielle Verpflichtungen
		FinanceObligations, FinanceExecutions,
		#endregion Finanzielle Verpflichtungen

		#region Anhängige Verfahren
		PendingProceedingsProceedings, PendingProceedingsForeignConvictions,
		#endregion Anhängige Verfahren

		#region Internetpräsenz
		InternetPraesensSites, InternetPraesensSocials,
		#endregion Internetpräsenz

		#region Sonstige Angaben
		MiscOthers, MiscFormers,
		#endregion Sonstige Angaben

		#region Internetpräsenz MAD
		MADInternetPraesensSites, MADInternetPraesensSocials,

		#endregion Internetpräsenz MAD

		#region Abgeschlossene Verfahren
		ClosedProceedingsProceedings, ClosedProceedingsAction

		#endregion Abgeschlossene Verfahren
	}
}
