/*
 * Holds answers on ModelBase in two property groups. FinanceObligations pairs a nullable answer
 * with a nullable Gespraech answer. FinanceExecutions has its own nullable answer, a remark text,
 * the remark's flag and a second nullable Gespraech answer.
 */
using Else.Base.Model;
using Else.Model.Interfaces;
using Else.Model.Types;

namespace Else.Model.Models
{
    [ViewModel]
    public class FinanzielleSituationModel : ModelBase, IFinanzielleSituationModel
    {
        #region properties

        [PropertyGroup(Key = PropertyGroupKey.FinanceObligations)]
        [DisplayName(ResourceKey = "propname_FinanzielleSituationModel_Verpflichtungen")]
        public bool? Verpflichtungen { get; set; }

        [PropertyGroup(Key = PropertyGroupKey.FinanceObligations)]
        [DisplayName(ResourceKey = "propname_FinanzielleSituationModel_Gespraech")]
        public bool? Gespraech { get; set; }

        /// <summary>
        /// Starts as null until set, so an unanswered value is kept apart from an explicit false.
        /// </summary>
        [PropertyGroup(Key = PropertyGroupKey.FinanceExecutions)]
        [DisplayName(ResourceKey = "propname_FinanzielleSituationModel_Zwangsvollstreckungen")]
        public bool? Zwangsvollstreckungen { get; set; }

        [PropertyGroup(Key = PropertyGroupKey.FinanceExecutions)]
        [DisplayName(ResourceKey = "propname_FinanzielleSituationModel_Bemerkungen")]
        public string Bemerkungen { get; set; }

        /// <summary>
        /// The DisplayName attribute comes before PropertyGroup here; C# attaches both regardless
        /// of order, so this property still falls in FinanceExecutions.
        /// </summary>
        [DisplayName(ResourceKey = "propname_FinanzielleSituationModel_BemerkungenNachbearbeitungErforderlich")]
        [PropertyGroup(Key = PropertyGroupKey.FinanceExecutions)]
        public bool BemerkungenNachbearbeitungErforderlich { get; set; }

        /// <summary>
        /// Grouped with FinanceExecutions, not with the earlier Gespraech property, which sits in
        /// FinanceObligations.
        /// </summary>
        [PropertyGroup(Key = PropertyGroupKey.FinanceExecutions)]
        [DisplayName(ResourceKey = "propname_FinanzielleSituationModel_ZwangsvollstreckungenGespraech")]
        public bool? ZwangsvollstreckungenGespraech { get; set; }

        #endregion
    }
}
