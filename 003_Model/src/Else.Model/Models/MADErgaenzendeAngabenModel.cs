/*
 * Builds a composite model whose constructor creates a child model for each of seven sub-sections
 * and sets each child's ParentModel back to this instance. The children are exposed through
 * properties with private setters. SubModels overrides the base enumeration to yield those
 * children in a fixed order, skipping any that are null. Only ZusaetzlicheAngaben is a plain
 * settable value, in the MADAdditional group. Two children get non-default values right after they
 * are created: the Gespraech answer of one and the partner flag of another.
 */
using Else.Base.Model;
using Else.Model.Interfaces;
using Else.Model.Types;
using System.Collections.Generic;

namespace Else.Model.Models
{
    [ViewModel]
    public class MADErgaenzendeAngabenModel : ModelBase, IMADErgaenzendeAngabenModel
    {
        #region properties

        [DisplayName(ResourceKey = "propname_MADErgaenzendeAngabenModel_AngabenZuKindern")]
        public IKinderModel AngabenZuKindern { get; private set; }

        [DisplayName(ResourceKey = "propname_MADErgaenzendeAngabenModel_AngabenZuGeschwistern")]
        public IGeschwisterModel AngabenZuGeschwistern { get; private set; }

        [DisplayName(ResourceKey = "propname_MADErgaenzendeAngabenModel_AbgeschlosseneVerfahren")]
        public IAbgeschlosseneVerfahrenModel AbgeschlosseneVerfahren { get; private set; }

        [DisplayName(ResourceKey = "propname_MADErgaenzendeAngabenModel_KontakteNachrichtendienste")]
        public IMADKontakteNachrichtendiensteModel KontakteNachrichtendiensteMAD { get; private set; }

        [DisplayName(ResourceKey = "propname_MADErgaenzendeAngabenModel_ZusaetzlicheAngaben")]
        [PropertyGroup(Key = PropertyGroupKey.MADAdditional)]
        public string ZusaetzlicheAngaben { get; set; }

        /// <summary>
        /// Same type as PartnerAuskunftsPersonen; the two instances differ only by the flag the
        /// constructor sets on the partner one.
        /// </summary>
        [DisplayName(ResourceKey = "propname_MADErgaenzendeAngabenModel_EigeneAuskunftsPersonen")]
        public IAuskunftspersonenModel EigeneAuskunftsPersonen { get; private set; }

        [DisplayName(ResourceKey = "propname_MADErgaenzendeAngabenModel_PartnerAuskunftsPersonen")]
        public IAuskunftspersonenModel PartnerAuskunftsPersonen { get; private set; }

        /// <summary>
        /// Uses the display-name key of a property on Ue1SicherheitserklaerungModel rather than a
        /// key of its own.
        /// </summary>
        [DisplayName(ResourceKey = "propname_Ue1SicherheitserklaerungModel_ErgaenzendeAngaben")]
        public IErgaenzendeAngabenModel ErgaenzendeAngaben { get; private set; }

        /// <summary>
        /// Marked Ignore = true, so this enumeration does not count as a property of its own; the
        /// children are reached through their own properties.
        /// </summary>
        [ViewModelProperty(Ignore = true)]
        public override IEnumerable<IModel> SubModels
        {
            get
            {
                // The constructor sets all seven children, so a freshly built instance yields
                // every one in this order; the null checks skip any that are null later.
                if (AngabenZuKindern != null) yield return AngabenZuKindern;
                if (AngabenZuGeschwistern != null) yield return AngabenZuGeschwistern;
                if (AbgeschlosseneVerfahren != null) yield return AbgeschlosseneVerfahren;
                if (KontakteNachrichtendiensteMAD != null) yield return KontakteNachrichtendiensteMAD;
                if (EigeneAuskunftsPersonen != null) yield return EigeneAuskunftsPersonen;
                if (PartnerAuskunftsPersonen != null) yield return PartnerAuskunftsPersonen;
                if (ErgaenzendeAngaben != null) yield return ErgaenzendeAngaben;
            }
        }

        #endregion

        #region constructor

        public MADErgaenzendeAngabenModel()
        {
            // Each child gets ParentModel = this in its initializer, linking it back to this
            // instance.
            AngabenZuKindern = new KinderModel() { ParentModel = this };

            AngabenZuGeschwistern = new GeschwisterModel() { ParentModel = this };

            AbgeschlosseneVerfahren = new AbgeschlosseneVerfahrenModel() { ParentModel = this };

            // Right after creation, the child's Gespraech is set to false through a cast to
            // IKontakteNachrichtendiensteModel, so it starts as an explicit false rather than
            // null.
            KontakteNachrichtendiensteMAD = new MADKontakteNachrichtendiensteModel() { ParentModel = this };

            ((IKontakteNachrichtendiensteModel)KontakteNachrichtendiensteMAD).Gespraech = false;

            EigeneAuskunftsPersonen = new AuskunftspersonenModel() { ParentModel = this };

            PartnerAuskunftsPersonen = new AuskunftspersonenModel() { ParentModel = this };

            // Marks the second Auskunftspersonen instance as the partner one;
            // EigeneAuskunftsPersonen keeps whatever default the flag has.
            PartnerAuskunftsPersonen.IstLebenspartnerAuskunftsperson = true;

            ErgaenzendeAngaben = new ErgaenzendeAngabenModel() { ParentModel = this };
        }

        #endregion
    }
}
