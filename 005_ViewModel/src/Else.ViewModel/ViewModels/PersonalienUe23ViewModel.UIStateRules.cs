/*
 * Sets up the rules that decide which controls of the personal data page are enabled or visible.
 * Master data for cities, states and ranks comes through AsyncUIStateValue objects, whose second
 * delegate stores the result in a view model property. stateEnabled combines the cities and states
 * values and gates the list and marital status rules. Names, first names, former first names,
 * nationalities and former nationalities each get New, Remove and Detail rules plus an always-true
 * visibility rule, and some are also gated by a StateRule on a "none" flag. The marital status
 * boxes exclude each other through rules that read the other boxes.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq.Expressions;

using Caliburn.Micro;

using Else.Base.MasterData;
using Else.Base.Utils;
using Else.Model;
using Else.Model.MasterData;
using Else.ViewModel.Framework;
using Else.ViewModel.Interfaces;
using Else.ViewModel.Items;
using Else.WpfBase;
using Else.WpfBase.Authorization;


namespace Else.ViewModel.ViewModels
{
    public partial class PersonalienUe23ViewModel : ValidatableScreen, IPersonalienUe23, IErgaenzendeAngabenProvider
    {
        #region UIState

        /// <summary>
        /// Builds every UI state object of the page in dependency order: the async master data
        /// values first, then stateEnabled, then the rules that read them. The Rule lambdas read
        /// fields only when they run, but AddStateValue receives the object at the time of the
        /// call. Each StateRule or state value passed there must therefore be created earlier in
        /// this method.
        /// </summary>
        private void InitUIStateRules()
        {
            // ###################################################################################
            #region Orte
            // ###################################################################################

            stateCities = new AsyncUIStateValue<StringTrie>(UIStateKeyCities, UIStateFlag.Enabled, ud =>
            {
                // The first delegate produces the value; its ud argument is not used here.
                return MD.Cities;
            }, (data, ud) =>
            {
                // The second delegate stores the produced StringTrie in Cities; ud is unused here
                // as well.
                Cities = data;
            });

            // ###################################################################################
            #endregion
            // ###################################################################################

            // ###################################################################################
            #region Bundesländer
            // ###################################################################################

            stateStates = new AsyncUIStateValue<IEnumerable<MDState>>(UIStateKeyStates, UIStateFlag.Enabled, ud =>
            {
                return MD.States;
            }, (data, ud) =>
            {
                // States receives the loaded MDState list; it is a different property from
                // FederalStates, which uiFederalStates watches.
                States = data;
            });

            // ###################################################################################
            #endregion
            // ###################################################################################

            // ###################################################################################
            #region Grundlegender Status
            // ###################################################################################

            stateEnabled = new StateRule();
            // Both values must be true. Example: cities true and states false gives false, and
            // every rule that reads stateEnabled then stays false whatever its other conditions.
            stateEnabled.Rule = () => stateCities.Value && stateStates.Value;
            stateEnabled.AddStateValue(stateCities);
            // Each state value a Rule reads is registered with AddStateValue and each view model
            // property with AddObservedProperty; this pairing of reads and registrations is kept
            // in the rules below.
            stateEnabled.AddStateValue(stateStates);

            // ###################################################################################
            #endregion
            // ###################################################################################

            // ###################################################################################
            #region Bundesländer (UI)
            // ###################################################################################

            uiFederalStates = new UIStateValue(UIStateKeyFederalStates);
            // Depends only on FederalStates being set, not on stateEnabled or stateStates.
            uiFederalStates.Rule = () => FederalStates != null;
            // FederalStates is the rule's only input. Null gives false, and any list, even an
            // empty one, gives true.
            uiFederalStates.AddObservedProperty(this, () => FederalStates);

            // ###################################################################################
            #endregion
            // ###################################################################################

            // ###################################################################################
            #region Frühere Namen
            // ###################################################################################

            stateEnabledPreviousName = new StateRule();
            // The != true test makes both false and null count as not ticked; only an explicit
            // true disables the previous-name controls.
            stateEnabledPreviousName.Rule = () => KeineFruehereNamen != true;
            stateEnabledPreviousName.AddObservedProperty(this, () => KeineFruehereNamen);

            // ###################################################################################
            #region Frühere Namen (UI)
            // ###################################################################################

            uiPreviousNameNew = new UIStateValue(UIStateKeyPreviousNameNew);
            // stateEnabledPreviousName was created just above and must exist before it is passed
            // to AddStateValue.
            uiPreviousNameNew.Rule = () => stateEnabled.Value && stateEnabledPreviousName.Value;
            uiPreviousNameNew.AddStateValue(stateEnabled);
            uiPreviousNameNew.AddStateValue(stateEnabledPreviousName);

            uiPreviousNameRemove = new UIStateValue(UIStateKeyPreviousNameRemove);
            // Example: KeineFruehereNamen = true makes stateEnabledPreviousName false, so Remove
            // stays disabled even with SelectedPreviousNameItem set. With it null or false and an
            // item selected, Remove follows stateEnabled alone.
            uiPreviousNameRemove.Rule = () => stateEnabled.Value && stateEnabledPreviousName.Value && SelectedPreviousNameItem != null;
            uiPreviousNameRemove.AddStateValue(stateEnabled);
            uiPreviousNameRemove.AddStateValue(stateEnabledPreviousName);
            // The selection is the only view model property here; the two states come in through
            // AddStateValue.
            uiPreviousNameRemove.AddObservedProperty(this, () => SelectedPreviousNameItem);

            uiPreviousNameDetail = new UIStateValue(UIStateKeyPreviousNameDetail);
            // Same condition as Remove, so the detail and remove controls switch together.
            uiPreviousNameDetail.Rule = () => stateEnabled.Value && stateEnabledPreviousName.Value && SelectedPreviousNameItem != null;
            uiPreviousNameDetail.AddStateValue(stateEnabled);
            uiPreviousNameDetail.AddStateValue(stateEnabledPreviousName);
            uiPreviousNameDetail.AddObservedProperty(this, () => SelectedPreviousNameItem);

            // Uses the list key UIStateKeyPreviousNames with the Visible flag and a constant rule
            // with nothing observed, so this value is always true.
            uiVisibilityPreviousNameDetail = new UIStateValue(UIStateKeyPreviousNames, UIStateFlag.Visible);
            uiVisibilityPreviousNameDetail.Rule = () => true;

            // ###################################################################################
            #endregion
            // ###################################################################################

            // ###################################################################################
            #endregion
            // ###################################################################################

            // ###################################################################################
            #region Vornamen
            // ###################################################################################

            // ###################################################################################
            #region Vornamen (UI)
            // ###################################################################################

            uiFirstNameNew = new UIStateValue(UIStateKeyFirstNameNew);
            // First names have no StateRule: KeineWeiterenVornamen blocks only New, so existing
            // first names can still be removed and edited while it is ticked.
            uiFirstNameNew.Rule = () => stateEnabled.Value && KeineWeiterenVornamen != true;
            uiFirstNameNew.AddStateValue(stateEnabled);
            // Observes KeineWeiterenVornamen because the New rule reads it directly instead of
            // through a StateRule.
            uiFirstNameNew.AddObservedProperty(this, () => KeineWeiterenVornamen);

            uiFirstNameRemove = new UIStateValue(UIStateKeyFirstNameRemove);
            // Remove and Detail depend only on stateEnabled and a selected first name.
            uiFirstNameRemove.Rule = () => stateEnabled.Value && SelectedFirstNameItem != null;
            uiFirstNameRemove.AddStateValue(stateEnabled);
            uiFirstNameRemove.AddObservedProperty(this, () => SelectedFirstNameItem);

            uiFirstNameDetail = new UIStateValue(UIStateKeyFirstNameDetail);
            uiFirstNameDetail.Rule = () => stateEnabled.Value && SelectedFirstNameItem != null;
            uiFirstNameDetail.AddStateValue(stateEnabled);
            uiFirstNameDetail.AddObservedProperty(this, () => SelectedFirstNameItem);

            // The first name list is always visible.
            uiVisibilityFirstNameDetail = new UIStateValue(UIStateKeyFirstNames, UIStateFlag.Visible);
            uiVisibilityFirstNameDetail.Rule = () => true;

            // ###################################################################################
            #endregion
            // ###################################################################################

            // ###################################################################################
            #region Frühere Vornamen
            // ###################################################################################

            stateEnabledPreviousFirstName = new StateRule();
            // Works like stateEnabledPreviousName, for former first names.
            stateEnabledPreviousFirstName.Rule = () => KeineFruehereVornamen != true;
            stateEnabledPreviousFirstName.AddObservedProperty(this, () => KeineFruehereVornamen);

            // ###################################################################################
            #region Frühere Vornamen (UI)
            // ###################################################################################

            uiPreviousFirstNameNew = new UIStateValue(UIStateKeyPreviousFirstNameNew);
            // Example: KeineFruehereVornamen = true gives stateEnabledPreviousFirstName false, and
            // New false even with stateEnabled true.
            uiPreviousFirstNameNew.Rule = () => stateEnabled.Value && stateEnabledPreviousFirstName.Value;
            uiPreviousFirstNameNew.AddStateValue(stateEnabled);
            uiPreviousFirstNameNew.AddStateValue(stateEnabledPreviousFirstName);

            uiPreviousFirstNameRemove = new UIStateValue(UIStateKeyPreviousFirstNameRemove);
            // Same three-part condition as for previous names: page enabled, no
            // KeineFruehereVornamen tick, and a selected item.
            uiPreviousFirstNameRemove.Rule = () => stateEnabled.Value && stateEnabledPreviousFirstName.Value && SelectedPreviousFirstNameItem != null;
            uiPreviousFirstNameRemove.AddStateValue(stateEnabled);
            uiPreviousFirstNameRemove.AddStateValue(stateEnabledPreviousFirstName);
            uiPreviousFirstNameRemove.AddObservedProperty(this, () => SelectedPreviousFirstNameItem);

            uiPreviousFirstNameDetail = new UIStateValue(UIStateKeyPreviousFirstNameDetail);
            uiPreviousFirstNameDetail.Rule = () => stateEnabled.Value && stateEnabledPreviousFirstName.Value && SelectedPreviousFirstNameItem != null;
            uiPreviousFirstNameDetail.AddStateValue(stateEnabled);
            uiPreviousFirstNameDetail.AddStateValue(stateEnabledPreviousFirstName);
            uiPreviousFirstNameDetail.AddObservedProperty(this, () => SelectedPreviousFirstNameItem);

            // Constant visibility, as for the other detail lists.
            uiVisibilityPreviousFirstNameDetail = new UIStateValue(UIStateKeyPreviousFirstNames, UIStateFlag.Visible);
            uiVisibilityPreviousFirstNameDetail.Rule = () => true;

            // ###################################################################################
            #endregion
            // ###################################################################################

            // ###################################################################################
            #endregion
            // ###################################################################################

            // ###################################################################################
            #endregion
            // ###################################################################################

            // ###################################################################################
            #region Staatsangehörigkeiten
            // ###################################################################################

            // ###################################################################################
            #region Staatsangehörigkeiten (UI)
            // ###################################################################################

            uiNationalityNew = new UIStateValue(UIStateKeyNationalityNew);
            // Nationalities have no "none" flag, so New depends on stateEnabled alone.
            uiNationalityNew.Rule = () => stateEnabled.Value;
            // Only stateEnabled is registered, matching the rule's single input.
            uiNationalityNew.AddStateValue(stateEnabled);

            uiNationalityRemove = new UIStateValue(UIStateKeyNationalityRemove);
            // Example: stateEnabled true and no selected nationality gives false; selecting one
            // gives true.
            uiNationalityRemove.Rule = () => stateEnabled.Value && SelectedNationalityItem != null;
            uiNationalityRemove.AddStateValue(stateEnabled);
            uiNationalityRemove.AddObservedProperty(this, () => SelectedNationalityItem);

            uiNationalityDetail = new UIStateValue(UIStateKeyNationalityDetail);
            // Detail uses the same condition as Remove.
            uiNationalityDetail.Rule = () => stateEnabled.Value && SelectedNationalityItem != null;
            uiNationalityDetail.AddStateValue(stateEnabled);
            uiNationalityDetail.AddObservedProperty(this, () => SelectedNationalityItem);

            uiVisibilityNationalityDetail = new UIStateValue(UIStateKeyNationalities, UIStateFlag.Visible);
            uiVisibilityNationalityDetail.Rule = () => true;

            // ###################################################################################
            #endregion
            // ###################################################################################

            // ###################################################################################
            #region Frühere Staatsangehörigkeiten (UI)
            // ###################################################################################

            stateEnabledFormerNationality = new StateRule();
            // Unlike the other StateRules, this one sits inside the UI region, but it is still
            // created before the three rules that pass it to AddStateValue.
            stateEnabledFormerNationality.Rule = () => KeineFrueherenStaatsangehoerigkeiten != true;
            stateEnabledFormerNationality.AddObservedProperty(this, () => KeineFrueherenStaatsangehoerigkeiten);

            uiFormerNationalityNew = new UIStateValue(UIStateKeyFormerNationalityNew);
            // New needs the page enabled and KeineFrueherenStaatsangehoerigkeiten not true.
            uiFormerNationalityNew.Rule = () => stateEnabled.Value && stateEnabledFormerNationality.Value;
            uiFormerNationalityNew.AddStateValue(stateEnabled);
            uiFormerNationalityNew.AddStateValue(stateEnabledFormerNationality);

            uiFormerNationalityRemove = new UIStateValue(UIStateKeyFormerNationalityRemove);
            uiFormerNationalityRemove.Rule = () => stateEnabled.Value && stateEnabledFormerNationality.Value && SelectedFormerNationalityItem != null;
            // Registration order differs from the other blocks; each rule still registers every
            // state and property its lambda reads.
            uiFormerNationalityRemove.AddStateValue(stateEnabled);
            uiFormerNationalityRemove.AddObservedProperty(this, () => SelectedFormerNationalityItem);
            uiFormerNationalityRemove.AddStateValue(stateEnabledFormerNationality);

            uiFormerNationalityDetail = new UIStateValue(UIStateKeyFormerNationalityDetail);
            // Detail, like Remove, also needs a selected former nationality.
            uiFormerNationalityDetail.Rule = () => stateEnabled.Value && stateEnabledFormerNationality.Value && SelectedFormerNationalityItem != null;
            uiFormerNationalityDetail.AddStateValue(stateEnabled);
            uiFormerNationalityDetail.AddObservedProperty(this, () => SelectedFormerNationalityItem);
            uiFormerNationalityDetail.AddStateValue(stateEnabledFormerNationality);

            uiVisibilityFormerNationalityDetail = new UIStateValue(UIStateKeyFormerNationalities, UIStateFlag.Visible);
            uiVisibilityFormerNationalityDetail.Rule = () => true;

            // ###################################################################################
            #endregion
            // ###################################################################################

            // ###################################################################################
            #endregion
            // ###################################################################################

            // ###################################################################################
            #region Rang
            // ###################################################################################

            // ###################################################################################
            #region Ränge
            // ###################################################################################

            stateRanks = new AsyncUIStateValue<StringTrie>(UIStateKeyRanks, UIStateFlag.Enabled, ud =>
            {
                // Ranks load the same way but are not part of stateEnabled, so a false stateRanks
                // does not disable the page.
                return MD.Ranks;
            }, (data, ud) =>
            {
                // Ranks receives the loaded StringTrie through the second delegate.
                Ranks = data;
            });

            // ###################################################################################
            #endregion
            // ###################################################################################

            // ###################################################################################
            #region Rang (UI)
            // ###################################################################################

            uiProfessionRanks = new UIStateValue(UIStateKeyProfessionRanks, UIStateFlag.Visible);
            // The rule reads IstSoldatOderBeamter but registers MDBeruf as its observed property,
            // so it is tied to changes of MDBeruf, not to a change notification for
            // IstSoldatOderBeamter.
            uiProfessionRanks.Rule = () => IstSoldatOderBeamter;
            uiProfessionRanks.AddObservedProperty(this, () => MDBeruf);

            // ###################################################################################
            #endregion
            // ###################################################################################

            // ###################################################################################
            #endregion
            // ###################################################################################

            // ###################################################################################
            #region Familienstand
            // ###################################################################################

            uiStateSingle = new UIStateValue(UIStateKeyPartnershipSingle);
            // All eight status values are created first, then each gets its Rule and
            // registrations. Every one of these rules requires stateEnabled, so all status boxes
            // stay disabled while stateCities or stateStates is false.
            uiStateMarried = new UIStateValue(UIStateKeyPartnershipMarried);
            uiStateWidowed = new UIStateValue(UIStateKeyPartnershipWidowed);
            uiStateDivorced = new UIStateValue(UIStateKeyPartnershipDivorced);
            uiStatePartnership = new UIStateValue(UIStateKeyPartnershipPartnership);
            uiStateLivingApart = new UIStateValue(UIStateKeyPartnershipLivingApart);
            uiStatePermanentPartnership = new UIStateValue(UIStateKeyPartnershipPermanentPartnership);
            uiStatePartnerDied = new UIStateValue(UIStateKeyPartnershipPartnerDied);

            // Ledig stays enabled only while Verheiratet, Verwitwet, Geschieden,
            // Lebenspartnerschaft, Getrennt and LebenspartnerVerstorben are all not true. No rule
            // reads a property for the permanent partnership box, so that box never blocks
            // another. Example: only Getrennt ticked already disables Ledig.
            uiStateSingle.Rule = () => stateEnabled.Value && FamilienstandVerheiratet != true && FamilienstandVerwitwet != true && FamilienstandGeschieden != true && FamilienstandLebenspartnerschaft != true && FamilienstandGetrennt != true && FamilienstandLebenspartnerVerstorben != true;
            uiStateSingle.AddStateValue(stateEnabled);
            uiStateSingle.AddObservedProperty(this, () => FamilienstandVerheiratet);
            uiStateSingle.AddObservedProperty(this, () => FamilienstandVerwitwet);
            uiStateSingle.AddObservedProperty(this, () => FamilienstandGeschieden);
            uiStateSingle.AddObservedProperty(this, () => FamilienstandLebenspartnerschaft);
            uiStateSingle.AddObservedProperty(this, () => FamilienstandGetrennt);
            uiStateSingle.AddObservedProperty(this, () => FamilienstandLebenspartnerVerstorben);

            // Married ignores Getrennt, so married and living apart can be ticked together.
            // Example: Verheiratet = true disables Single, Widowed, Divorced, Partnership and
            // PartnerDied, while Married and LivingApart stay enabled.
            uiStateMarried.Rule = () => stateEnabled.Value && FamilienstandLedig != true && FamilienstandVerwitwet != true && FamilienstandGeschieden != true && FamilienstandLebenspartnerschaft != true && FamilienstandLebenspartnerVerstorben != true;
            uiStateMarried.AddStateValue(stateEnabled);
            uiStateMarried.AddObservedProperty(this, () => FamilienstandLedig);
            uiStateMarried.AddObservedProperty(this, () => FamilienstandVerwitwet);
            uiStateMarried.AddObservedProperty(this, () => FamilienstandGeschieden);
            uiStateMarried.AddObservedProperty(this, () => FamilienstandLebenspartnerschaft);
            // Married observes five properties, one for each status it excludes.
            uiStateMarried.AddObservedProperty(this, () => FamilienstandLebenspartnerVerstorben);

            // Widowed, Divorced and PartnerDied each exclude all six other status properties,
            // Getrennt included.
            uiStateWidowed.Rule = () => stateEnabled.Value && FamilienstandLedig != true && FamilienstandVerheiratet != true && FamilienstandGeschieden != true && FamilienstandLebenspartnerschaft != true && FamilienstandGetrennt != true && FamilienstandLebenspartnerVerstorben != true;
            uiStateWidowed.AddStateValue(stateEnabled);
            uiStateWidowed.AddObservedProperty(this, () => FamilienstandLedig);
            uiStateWidowed.AddObservedProperty(this, () => FamilienstandVerheiratet);
            uiStateWidowed.AddObservedProperty(this, () => FamilienstandGeschieden);
            uiStateWidowed.AddObservedProperty(this, () => FamilienstandLebenspartnerschaft);
            uiStateWidowed.AddObservedProperty(this, () => FamilienstandGetrennt);
            uiStateWidowed.AddObservedProperty(this, () => FamilienstandLebenspartnerVerstorben);

            uiStateDivorced.Rule = () => stateEnabled.Value && FamilienstandLedig != true && FamilienstandVerheiratet != true && FamilienstandVerwitwet != true && FamilienstandLebenspartnerschaft != true && FamilienstandGetrennt != true && FamilienstandLebenspartnerVerstorben != true;
            uiStateDivorced.AddStateValue(stateEnabled);
            uiStateDivorced.AddObservedProperty(this, () => FamilienstandLedig);
            uiStateDivorced.AddObservedProperty(this, () => FamilienstandVerheiratet);
            uiStateDivorced.AddObservedProperty(this, () => FamilienstandVerwitwet);
            uiStateDivorced.AddObservedProperty(this, () => FamilienstandLebenspartnerschaft);
            uiStateDivorced.AddObservedProperty(this, () => FamilienstandGetrennt);
            uiStateDivorced.AddObservedProperty(this, () => FamilienstandLebenspartnerVerstorben);

            // Partnership, like Married, leaves Getrennt out of its exclusions but excludes
            // Verheiratet, while Married excludes Lebenspartnerschaft, so the two cannot both be
            // ticked.
            uiStatePartnership.Rule = () => stateEnabled.Value && FamilienstandLedig != true && FamilienstandVerheiratet != true && FamilienstandVerwitwet != true && FamilienstandGeschieden != true && FamilienstandLebenspartnerVerstorben != true;
            uiStatePartnership.AddStateValue(stateEnabled);
            uiStatePartnership.AddObservedProperty(this, () => FamilienstandLedig);
            uiStatePartnership.AddObservedProperty(this, () => FamilienstandVerheiratet);
            uiStatePartnership.AddObservedProperty(this, () => FamilienstandVerwitwet);
            uiStatePartnership.AddObservedProperty(this, () => FamilienstandGeschieden);
            uiStatePartnership.AddObservedProperty(this, () => FamilienstandLebenspartnerVerstorben);

            // Among the status rules only LivingApart needs a true value: it is enabled only while
            // Verheiratet or Lebenspartnerschaft is true. Example: both false or null gives false.
            uiStateLivingApart.Rule = () => stateEnabled.Value && (FamilienstandVerheiratet == true || FamilienstandLebenspartnerschaft == true);
            uiStateLivingApart.AddStateValue(stateEnabled);
            uiStateLivingApart.AddObservedProperty(this, () => FamilienstandVerheiratet);
            // Only the two properties that can enable LivingApart are observed.
            uiStateLivingApart.AddObservedProperty(this, () => FamilienstandLebenspartnerschaft);

            // PermanentPartnership reads no status property and follows stateEnabled alone.
            uiStatePermanentPartnership.Rule = () => stateEnabled.Value;
            uiStatePermanentPartnership.AddStateValue(stateEnabled);

            uiStatePartnerDied.Rule = () => stateEnabled.Value && FamilienstandLedig != true && FamilienstandVerheiratet != true && FamilienstandGeschieden != true && FamilienstandLebenspartnerschaft != true && FamilienstandGetrennt != true && FamilienstandVerwitwet != true;
            uiStatePartnerDied.AddStateValue(stateEnabled);
            uiStatePartnerDied.AddObservedProperty(this, () => FamilienstandLedig);
            uiStatePartnerDied.AddObservedProperty(this, () => FamilienstandVerheiratet);
            uiStatePartnerDied.AddObservedProperty(this, () => FamilienstandGeschieden);
            uiStatePartnerDied.AddObservedProperty(this, () => FamilienstandLebenspartnerschaft);
            uiStatePartnerDied.AddObservedProperty(this, () => FamilienstandGetrennt);
            uiStatePartnerDied.AddObservedProperty(this, () => FamilienstandVerwitwet);

            // ###################################################################################
            #endregion
            // ###################################################################################
        }

        #endregion
    }
}
