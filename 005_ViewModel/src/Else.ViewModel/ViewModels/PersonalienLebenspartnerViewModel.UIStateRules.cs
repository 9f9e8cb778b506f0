/*
 * Builds the rules that decide which controls on this partner-details screen are enabled or
 * visible. Two master-data loads (cities and states) feed a shared gate, stateEnabled, and almost
 * every list command (new, remove, detail) requires that gate plus its own conditions. Optional
 * "no earlier entries" checkboxes feed intermediate rules that switch whole list sections off, and
 * the family-state options exclude one another. Each rule is a lambda over view-model properties
 * and is registered against the properties and other rules it reads. InitUIStateRules must run
 * before anything reads these fields, and dependencies must be created before they are registered.
 */
using System.Collections.Generic;
using Caliburn.Micro;
using Else.Base;
using Else.Base.MasterData;
using Else.Base.Utils;
using Else.Model;
using Else.Model.MasterData;
using Else.ViewModel.Framework;
using Else.ViewModel.Interfaces;
using Else.ViewModel.Items;
using Else.WpfBase.Authorization;

namespace Else.ViewModel.ViewModels
{
   public partial class PersonalienLebenspartnerViewModel : ValidatableScreen, IPersonalienLebenspartner, IModelContainer, IErgaenzendeAngabenProvider
   {

      /// <summary>
      /// Creates every state rule and wires its inputs. The order inside matters: AddStateValue
      /// receives the current object reference, so each shared rule (stateEnabled and the
      /// per-section StateRules) is assigned before any rule that registers it. Registering first
      /// would pass a null or stale instance, even though the lambdas themselves read the fields
      /// only when they are evaluated.
      /// </summary>
      private void InitUIStateRules()
      {
         #region Master data

         // The first delegate fetches the city trie from MD. The second receives the loaded data
         // and stores it in Cities, which lets the view bind to it once loading has finished. The
         // ud argument is ignored in both delegates.
         stateCities = new AsyncUIStateValue<StringTrie>(UIStateKeyCities, UIStateFlag.Enabled, 
            (ud) =>
            {
               return MD.Cities;
            },
            (data, ud) =>
            {
               Cities = data;
            });

         // Works like the city loader above, but fetches the MDState list and stores it in States.
         stateStates = new AsyncUIStateValue<IEnumerable<MDState>>(UIStateKeyStates, UIStateFlag.Enabled,
            (ud) =>
            {
               return MD.States;
            },
            (data, ud) =>
            {
               States = data;
            });

         // Shared gate for the editable parts of the screen: it is true only when both master-data
         // values report true. Ranks are loaded separately further down and do not take part in
         // this gate.
         stateEnabled = new StateRule
         {
            Rule = () => stateCities.Value && stateStates.Value,
         };

         // Registering both loaders makes them inputs of the gate, so it tracks whichever of the
         // two finishes last.
         stateEnabled.AddStateValue(stateCities);
         stateEnabled.AddStateValue(stateStates);

         #endregion

         #region IState

         //---------------------------------------
         uiFederalStates = new UIStateValue(UIStateKeyFederalStates, UIStateFlag.Enabled)
         {
            Rule = () => FederalStates != null,
         };

         // FederalStates is the only input of this rule, and the rule does not depend on
         // stateEnabled. The control turns on as soon as the property is non-null, whether or not
         // cities and states have loaded.
         uiFederalStates.AddObservedProperty(this, () => FederalStates);

         //---------------------------------------

         #region PreviousName

         stateEnabledPreviousName = new StateRule()
         {
            Rule = () => !KeineFruehereNamen.GetValueOrDefault(false),
         };

         // A null KeineFruehereNamen is read as false, so the section counts as active until the
         // box is explicitly checked. For example, null gives false, !false is true, and the
         // section is enabled.
         stateEnabledPreviousName.AddObservedProperty(this, () => KeineFruehereNamen);

         //---------------------------------------
         uiPreviousNameNew = new UIStateValue(UIStateKeyPreviousNameNew, UIStateFlag.Enabled)
         {
            Rule = () => stateEnabled.Value && stateEnabledPreviousName.Value,
         };

         // New depends on two rules: the master-data gate and the section switch. Both are
         // registered so that a change in either one reaches this button.
         uiPreviousNameNew.AddStateValue(stateEnabled);
         uiPreviousNameNew.AddStateValue(stateEnabledPreviousName);

         //---------------------------------------
         uiPreviousNameRemove = new UIStateValue(UIStateKeyPreviousNameRemove, UIStateFlag.Enabled)
         {
            Rule = () => stateEnabled.Value && stateEnabledPreviousName.Value && SelectedPreviousNameItem != null,
         };

         // Remove also needs a selected row. Clearing SelectedPreviousNameItem disables it even
         // while the section is active.
         uiPreviousNameRemove.AddStateValue(stateEnabled);
         uiPreviousNameRemove.AddStateValue(stateEnabledPreviousName);
         uiPreviousNameRemove.AddObservedProperty(this, () => SelectedPreviousNameItem);

         //---------------------------------------
         uiPreviousNameDetail = new UIStateValue(UIStateKeyPreviousNameDetail, UIStateFlag.Enabled)
         {
            Rule = () => stateEnabled.Value && stateEnabledPreviousName.Value && SelectedPreviousNameItem != null,
         };

         // Detail uses the same three conditions as Remove, so the two buttons are always enabled
         // or disabled together.
         uiPreviousNameDetail.AddStateValue(stateEnabled);
         uiPreviousNameDetail.AddStateValue(stateEnabledPreviousName);
         uiPreviousNameDetail.AddObservedProperty(this, () => SelectedPreviousNameItem);

         // The visibility rule is constant true and registers no inputs, so this detail area is
         // never hidden by this rule.
         uiVisibilityPreviousNameDetail = new UIStateValue(UIStateKeyPreviousNames, UIStateFlag.Visible)
         {
            Rule = () => true,
         };

         #endregion

         #region FirstName

         //---------------------------------------
         uiFirstNameNew = new UIStateValue(UIStateKeyFirstNameNew, UIStateFlag.Enabled)
         {
            Rule = () => stateEnabled.Value && !KeineWeiterenVornamen.GetValueOrDefault(false) 
         };

         // First names have no "no earlier entries" StateRule. Only the New button reads
         // KeineWeiterenVornamen directly, so checking that box blocks adding names but leaves
         // Remove and Detail working on existing rows.
         uiFirstNameNew.AddStateValue(stateEnabled);
         uiFirstNameNew.AddObservedProperty(this, () => KeineWeiterenVornamen);

         //---------------------------------------
         uiFirstNameRemove = new UIStateValue(UIStateKeyFirstNameRemove, UIStateFlag.Enabled)
         {
            Rule = () => stateEnabled.Value && SelectedFirstNameItem != null,
         };

         // Remove and Detail for first names depend only on the gate and the current selection.
         uiFirstNameRemove.AddStateValue(stateEnabled);
         uiFirstNameRemove.AddObservedProperty(this, () => SelectedFirstNameItem);

         //---------------------------------------
         uiFirstNameDetail = new UIStateValue(UIStateKeyFirstNameDetail, UIStateFlag.Enabled)
         {
            Rule = () => stateEnabled.Value && SelectedFirstNameItem != null,
         };

         uiFirstNameDetail.AddStateValue(stateEnabled);
         uiFirstNameDetail.AddObservedProperty(this, () => SelectedFirstNameItem);

         // Like the other visibility rules, this one always evaluates to true.
         uiVisibilityFirstNameDetail = new UIStateValue(UIStateKeyFirstNames, UIStateFlag.Visible)
         {
            Rule = () => true,
         };

         #endregion

         #region PreviousFirstName

         stateEnabledPreviousFirstName = new StateRule()
         {
            Rule = () => !KeineFruehereVornamen.GetValueOrDefault(false),
         };

         // This mirrors the previous-name switch: a null KeineFruehereVornamen counts as
         // unchecked, which keeps the previous-first-name section active.
         stateEnabledPreviousFirstName.AddObservedProperty(this, () => KeineFruehereVornamen);

         //---------------------------------------
         uiPreviousFirstNameNew = new UIStateValue(UIStateKeyPreviousFirstNameNew, UIStateFlag.Enabled)
         {
            Rule = () => stateEnabled.Value && stateEnabledPreviousFirstName.Value,
         };

         // New is enabled when the master data has loaded and the previous-first-names box is not
         // checked.
         uiPreviousFirstNameNew.AddStateValue(stateEnabled);
         uiPreviousFirstNameNew.AddStateValue(stateEnabledPreviousFirstName);

         //---------------------------------------
         uiPreviousFirstNameRemove = new UIStateValue(UIStateKeyPreviousFirstNameRemove, UIStateFlag.Enabled)
         {
            Rule = () => stateEnabled.Value && stateEnabledPreviousFirstName.Value && SelectedPreviousFirstNameItem != null,
         };

         // Remove and Detail also need SelectedPreviousFirstNameItem, so three inputs are
         // registered for each of them.
         uiPreviousFirstNameRemove.AddStateValue(stateEnabled);
         uiPreviousFirstNameRemove.AddStateValue(stateEnabledPreviousFirstName);
         uiPreviousFirstNameRemove.AddObservedProperty(this, () => SelectedPreviousFirstNameItem);

         //---------------------------------------
         uiPreviousFirstNameDetail = new UIStateValue(UIStateKeyPreviousFirstNameDetail, UIStateFlag.Enabled)
         {
            Rule = () => stateEnabled.Value && stateEnabledPreviousFirstName.Value && SelectedPreviousFirstNameItem != null,
         };

         uiPreviousFirstNameDetail.AddStateValue(stateEnabled);
         uiPreviousFirstNameDetail.AddStateValue(stateEnabledPreviousFirstName);
         uiPreviousFirstNameDetail.AddObservedProperty(this, () => SelectedPreviousFirstNameItem);

         uiVisibilityPreviousFirstNameDetail = new UIStateValue(UIStateKeyPreviousFirstNames, UIStateFlag.Visible)
         {
            Rule = () => true,
         };

         #endregion

         #region Nationality

         //---------------------------------------
         uiNationalityNew = new UIStateValue(UIStateKeyNationalityNew, UIStateFlag.Enabled)
         {
            Rule = () => stateEnabled.Value,
         };

         // Adding a nationality has no section switch and no selection requirement. It follows the
         // master-data gate alone.
         uiNationalityNew.AddStateValue(stateEnabled);

         //---------------------------------------
         uiNationalityRemove = new UIStateValue(UIStateKeyNationalityRemove, UIStateFlag.Enabled)
         {
            Rule = () => stateEnabled.Value && SelectedNationalityItem != null,
         };

         // Remove and Detail for nationalities are enabled while the gate is open and a row is
         // selected.
         uiNationalityRemove.AddStateValue(stateEnabled);
         uiNationalityRemove.AddObservedProperty(this, () => SelectedNationalityItem);

         //---------------------------------------
         uiNationalityDetail = new UIStateValue(UIStateKeyNationalityDetail, UIStateFlag.Enabled)
         {
            Rule = () => stateEnabled.Value && SelectedNationalityItem != null,
         };

         uiNationalityDetail.AddStateValue(stateEnabled);
         uiNationalityDetail.AddObservedProperty(this, () => SelectedNationalityItem);

         uiVisibilityNationalityDetail = new UIStateValue(UIStateKeyNationalities, UIStateFlag.Visible)
         {
            Rule = () => true,
         };

         #endregion

         #region FormerNationality

         // This section switch turns off all three former-nationality commands when
         // KeineFrueherenStaatsangehoerigkeiten is true. A null value counts as false.
         stateEnabledFormerNationality = new StateRule()
         {
            Rule = () => !KeineFrueherenStaatsangehoerigkeiten.GetValueOrDefault(false),
         };

         stateEnabledFormerNationality.AddObservedProperty(this, () => KeineFrueherenStaatsangehoerigkeiten);

         uiFormerNationalityNew = new UIStateValue(UIStateKeyFormerNationalityNew, UIStateFlag.Enabled)
         {
            Rule = () => stateEnabled.Value && stateEnabledFormerNationality.Value,
         };

         uiFormerNationalityNew.AddStateValue(stateEnabled);
         uiFormerNationalityNew.AddStateValue(stateEnabledFormerNationality);

         //---------------------------------------
         uiFormerNationalityRemove = new UIStateValue(UIStateKeyFormerNationalityRemove, UIStateFlag.Enabled)
         {
            Rule = () => stateEnabled.Value && stateEnabledFormerNationality.Value && SelectedFormerNationalityItem != null,
         };

         // The registration order differs from the other sections, but each command still ends up
         // with the same three inputs: the gate, the selection and the section switch.
         uiFormerNationalityRemove.AddStateValue(stateEnabled);
         uiFormerNationalityRemove.AddObservedProperty(this, () => SelectedFormerNationalityItem);
         uiFormerNationalityRemove.AddStateValue(stateEnabledFormerNationality);

         //---------------------------------------
         uiFormerNationalityDetail = new UIStateValue(UIStateKeyFormerNationalityDetail, UIStateFlag.Enabled)
         {
            Rule = () => stateEnabled.Value && stateEnabledFormerNationality.Value && SelectedFormerNationalityItem != null,
         };

         uiFormerNationalityDetail.AddStateValue(stateEnabled);
         uiFormerNationalityDetail.AddObservedProperty(this, () => SelectedFormerNationalityItem);
         uiFormerNationalityDetail.AddStateValue(stateEnabledFormerNationality);
         
         // This visibility rule is also constant true.
         uiVisibilityFormerNationalityDetail = new UIStateValue(UIStateKeyFormerNationalities, UIStateFlag.Visible)
         {
            Rule = () => true,
         };

         #endregion

         #region Profession

         // The professions area is shown only while IstUe23 is true. This rule registers no
         // observed property or state value.
         uiProfessions = new UIStateValue(UIStateKeyProfessions, UIStateFlag.Visible)
         {
            Rule = () => IstUe23,
         };

         //---------------------------------------
         stateRanks = new AsyncUIStateValue<StringTrie>(UIStateKeyRanks, UIStateFlag.Enabled,
            (ud) =>
            {
               // Ranks load through their own async value into Ranks. They are not part of
               // stateEnabled, so a slow rank load does not disable the rest of the screen.
               return MD.Ranks;
            },
            (data, ud) =>
            {
               Ranks = data;
            });

         uiProfessionRanks = new UIStateValue(UIStateKeyProfessionRanks, UIStateFlag.Visible)
         {
            Rule = () => IstSoldatOderBeamter,
         };

         // The rule reads IstSoldatOderBeamter but is registered against MDBeruf. Choosing a
         // different profession is therefore what triggers re-evaluation of the rank field's
         // visibility.
         uiProfessionRanks.AddObservedProperty(this, () => MDBeruf);

         #endregion

         //---------------------------------------
         uiMbpDetails = new UIStateValue(UIStateKeyMbPDetails, UIStateFlag.Enabled)
         {
            Rule = () => !Entfaellt.GetValueOrDefault(false),
         };

         // The details are enabled unless Entfaellt is true. Both null and false leave them
         // enabled.
         uiMbpDetails.AddObservedProperty(this, () => Entfaellt);

         #region FamilyState

         // Each family-state option below is enabled only while the gate is open and none of the
         // conflicting options is set, so picking one option greys out the others. Single
         // conflicts with all six other states, including Getrennt. For example, if Verheiratet is
         // true, Single is disabled.
         uiStateSingle = new UIStateValue(UIStateKeyPartnershipSingle, UIStateFlag.Enabled)
         {
            Rule = () => stateEnabled.Value && !
               (FamilienstandVerheiratet.GetValueOrDefault(false) 
               || FamilienstandVerwitwet.GetValueOrDefault(false) 
               || FamilienstandGeschieden.GetValueOrDefault(false) 
               || FamilienstandLebenspartnerschaft.GetValueOrDefault(false) 
               || FamilienstandGetrennt.GetValueOrDefault(false) 
               || FamilienstandLebenspartnerVerstorben.GetValueOrDefault(false)),
         };

         // Every flag that the Single rule reads is registered here, so clearing any one of them
         // can re-enable Single.
         uiStateSingle.AddStateValue(stateEnabled);
         uiStateSingle.AddObservedProperty(this, () => FamilienstandVerheiratet);
         uiStateSingle.AddObservedProperty(this, () => FamilienstandVerwitwet);
         uiStateSingle.AddObservedProperty(this, () => FamilienstandGeschieden);
         uiStateSingle.AddObservedProperty(this, () => FamilienstandLebenspartnerschaft);
         uiStateSingle.AddObservedProperty(this, () => FamilienstandGetrennt);
         uiStateSingle.AddObservedProperty(this, () => FamilienstandLebenspartnerVerstorben);

         // Married leaves Getrennt out of its exclusion list. With Verheiratet and Getrennt both
         // true, all five excluded flags are false, so Married stays enabled and the user can
         // still uncheck it. Getrennt is not registered as an input here.
         uiStateMarried = new UIStateValue(UIStateKeyPartnershipMarried, UIStateFlag.Enabled)
         {
            Rule = () => stateEnabled.Value && !
               (FamilienstandLedig.GetValueOrDefault(false) 
               || FamilienstandVerwitwet.GetValueOrDefault(false) 
               || FamilienstandGeschieden.GetValueOrDefault(false) 
               || FamilienstandLebenspartnerschaft.GetValueOrDefault(false) 
               || FamilienstandLebenspartnerVerstorben.GetValueOrDefault(false)),
         };

         uiStateMarried.AddStateValue(stateEnabled);
         uiStateMarried.AddObservedProperty(this, () => FamilienstandLedig);
         uiStateMarried.AddObservedProperty(this, () => FamilienstandVerwitwet);
         uiStateMarried.AddObservedProperty(this, () => FamilienstandGeschieden);
         uiStateMarried.AddObservedProperty(this, () => FamilienstandLebenspartnerschaft);
         uiStateMarried.AddObservedProperty(this, () => FamilienstandLebenspartnerVerstorben);

         // Widowed conflicts with every other state, including Getrennt, so it is enabled only
         // when no other family-state flag is true.
         uiStateWidowed = new UIStateValue(UIStateKeyPartnershipWidowed, UIStateFlag.Enabled)
         {
            Rule = () => stateEnabled.Value && !
               (FamilienstandLedig.GetValueOrDefault(false) 
               || FamilienstandVerheiratet.GetValueOrDefault(false) 
               || FamilienstandGeschieden.GetValueOrDefault(false) 
               || FamilienstandLebenspartnerschaft.GetValueOrDefault(false) 
               || FamilienstandGetrennt.GetValueOrDefault(false) 
               || FamilienstandLebenspartnerVerstorben.GetValueOrDefault(false)),
         };

         uiStateWidowed.AddStateValue(stateEnabled);
         uiStateWidowed.AddObservedProperty(this, () => FamilienstandLedig);
         uiStateWidowed.AddObservedProperty(this, () => FamilienstandVerheiratet);
         uiStateWidowed.AddObservedProperty(this, () => FamilienstandGeschieden);
         uiStateWidowed.AddObservedProperty(this, () => FamilienstandLebenspartnerschaft);
         uiStateWidowed.AddObservedProperty(this, () => FamilienstandGetrennt);
         uiStateWidowed.AddObservedProperty(this, () => FamilienstandLebenspartnerVerstorben);

         // Divorced follows the same pattern as Widowed: it is blocked by any of the six other
         // flags, nulls included as false.
         uiStateDivorced = new UIStateValue(UIStateKeyPartnershipDivorced, UIStateFlag.Enabled)
         {
            Rule = () => stateEnabled.Value && !
               (FamilienstandLedig.GetValueOrDefault(false) 
               || FamilienstandVerheiratet.GetValueOrDefault(false) 
               || FamilienstandVerwitwet.GetValueOrDefault(false) 
               || FamilienstandLebenspartnerschaft.GetValueOrDefault(false) 
               || FamilienstandGetrennt.GetValueOrDefault(false) 
               || FamilienstandLebenspartnerVerstorben.GetValueOrDefault(false)),
         };

         uiStateDivorced.AddStateValue(stateEnabled);
         uiStateDivorced.AddObservedProperty(this, () => FamilienstandLedig);
         uiStateDivorced.AddObservedProperty(this, () => FamilienstandVerheiratet);
         uiStateDivorced.AddObservedProperty(this, () => FamilienstandVerwitwet);
         uiStateDivorced.AddObservedProperty(this, () => FamilienstandLebenspartnerschaft);
         uiStateDivorced.AddObservedProperty(this, () => FamilienstandGetrennt);
         uiStateDivorced.AddObservedProperty(this, () => FamilienstandLebenspartnerVerstorben);

         // Registered partnership, like Married, does not list Getrennt. A registered partnership
         // can therefore be combined with living apart without the partnership option being
         // disabled.
         uiStatePartnership = new UIStateValue(UIStateKeyPartnershipPartnership, UIStateFlag.Enabled)
         {
            Rule = () => stateEnabled.Value && !
               (FamilienstandLedig.GetValueOrDefault(false) 
               || FamilienstandVerheiratet.GetValueOrDefault(false) 
               || FamilienstandVerwitwet.GetValueOrDefault(false) 
               || FamilienstandGeschieden.GetValueOrDefault(false) 
               || FamilienstandLebenspartnerVerstorben.GetValueOrDefault(false)),
         };

         uiStatePartnership.AddStateValue(stateEnabled);
         uiStatePartnership.AddObservedProperty(this, () => FamilienstandLedig);
         uiStatePartnership.AddObservedProperty(this, () => FamilienstandVerheiratet);
         uiStatePartnership.AddObservedProperty(this, () => FamilienstandVerwitwet);
         uiStatePartnership.AddObservedProperty(this, () => FamilienstandGeschieden);
         uiStatePartnership.AddObservedProperty(this, () => FamilienstandLebenspartnerVerstorben);

         // This is the only family-state option that needs a positive condition. Living apart is
         // enabled only while Verheiratet or Lebenspartnerschaft is true. For example, with Ledig
         // true and both of those false, the rule yields false.
         uiStateLivingApart = new UIStateValue(UIStateKeyPartnershipLivingApart, UIStateFlag.Enabled)
         {
            Rule = () => stateEnabled.Value && (FamilienstandVerheiratet.GetValueOrDefault(false) || FamilienstandLebenspartnerschaft.GetValueOrDefault(false)),
         };

         uiStateLivingApart.AddStateValue(stateEnabled);
         uiStateLivingApart.AddObservedProperty(this, () => FamilienstandVerheiratet);
         uiStateLivingApart.AddObservedProperty(this, () => FamilienstandLebenspartnerschaft);

         // Permanent partnership is never excluded by the other family-state flags. It follows the
         // master-data gate alone.
         uiStatePermanentPartnership = new UIStateValue(UIStateKeyPartnershipPermanentPartnership, UIStateFlag.Enabled)
         {
            Rule = () => stateEnabled.Value,
         };

         uiStatePermanentPartnership.AddStateValue(stateEnabled);

         // Partner-died is blocked by the six other states, Verwitwet included. It is enabled only
         // while none of them is true, with a null value counting as false.
         uiStatePartnerDied = new UIStateValue(UIStateKeyPartnershipPartnerDied, UIStateFlag.Enabled)
         {
            Rule = () => stateEnabled.Value && !
               (FamilienstandLedig.GetValueOrDefault(false) 
               || FamilienstandVerheiratet.GetValueOrDefault(false) 
               || FamilienstandGeschieden.GetValueOrDefault(false) 
               || FamilienstandLebenspartnerschaft.GetValueOrDefault(false) 
               || FamilienstandGetrennt.GetValueOrDefault(false) 
               || FamilienstandVerwitwet.GetValueOrDefault(false)),
         };

         // All six excluded flags are registered, matching the terms of the rule above, so any
         // change to them re-evaluates this option.
         uiStatePartnerDied.AddStateValue(stateEnabled);
         uiStatePartnerDied.AddObservedProperty(this, () => FamilienstandLedig);
         uiStatePartnerDied.AddObservedProperty(this, () => FamilienstandVerheiratet);
         uiStatePartnerDied.AddObservedProperty(this, () => FamilienstandGeschieden);
         uiStatePartnerDied.AddObservedProperty(this, () => FamilienstandLebenspartnerschaft);
         uiStatePartnerDied.AddObservedProperty(this, () => FamilienstandGetrennt);
         uiStatePartnerDied.AddObservedProperty(this, () => FamilienstandVerwitwet);

         #endregion

         #endregion
      }
   }
}
