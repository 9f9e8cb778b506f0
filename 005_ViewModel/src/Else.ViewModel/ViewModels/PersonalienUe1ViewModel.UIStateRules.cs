using Caliburn.Micro;
using Else.Base;
using Else.Base.MasterData;
using Else.Base.Utils;
using Else.Model;
using Else.Model.MasterData;
using Else.Model.Interfaces;
using Else.ViewModel.Framework;
using Else.ViewModel.Interfaces;
using Else.ViewModel.Items;
using Else.WpfBase.Authorization;
using System.Collections.Generic;
using System.Dynamic;

namespace Else.ViewModel.ViewModels
{
    public partial class PersonalienUe1ViewModel : ValidatableScreen, IPersonalienUe1
    {
        #region AsyncUIStateValue Cities


        #endregion //  AsyncUIStateValue Cities

        #region AsyncUIStateValue States


        #endregion //  AsyncUIStateValue States

        #region StateValue, gültige Objekte


        #endregion // StateValue, gültige Objekte

        private void InitUIStateRules()
        {
            #region AsyncUIStateValue Cities

            stateCities = new AsyncUIStateValue<StringTrie>(UIStateKeyCities, UIStateFlag.Enabled, ud => MD.Cities, (data, ud) => Cities = data);

            #endregion //  AsyncUIStateValue Cities
            #region AsyncUIStateValue States

            stateStates = new AsyncUIStateValue<IEnumerable<MDState>>(UIStateKeyStates, UIStateFlag.Enabled, ud => MD.States, (data, ud) => States = data);

            #endregion //  AsyncUIStateValue States
            #region StateValue, gültige Objekte

            stateEnabled = new StateRule()
            {
                Rule = () => stateCities.Value && stateStates.Value
            };

            stateEnabled.AddStateValue(stateCities);
            stateEnabled.AddStateValue(stateStates);

            #endregion // StateValue, gültige Objekte

            #region  UIStateValue Bundesländer, Ausgabefeld
            uiFederalStates = new UIStateValue(UIStateKeyFederalStates, UIStateFlag.Enabled)
            {
                Rule = () => FederalStates != null
            };
            uiFederalStates.AddObservedProperty(this, () => FederalStates);
            #endregion //  UIStateValue Bundesländer

            #region StateRule frühere Namen sind angegeben/nicht angegeben
#if ELSEDE
            stateEnabledPreviousName = new StateRule()
            {
                Rule = () => KeineFruehereNamen != true
            };
            stateEnabledPreviousName.AddObservedProperty(this, () => KeineFruehereNamen);
#endif
            #endregion // StateRule frühere Namen sind angegeben/nicht angegeben

            #region  UIStateValue Neu (Namen anlegen)
#if ELSEDE

            uiPreviousNameNew = new UIStateValue(UIStateKeyPreviousNameNew, UIStateFlag.Enabled)
            {
                Rule = () => stateEnabled.Value && stateEnabledPreviousName.Value
            };
            uiPreviousNameNew.AddStateValue(stateEnabled);
            uiPreviousNameNew.AddStateValue(stateEnabledPreviousName);
#endif
            #endregion // UIStateValue Neu (Namen anlegen)

            #region  UIStateValue Löschen (Namen entfernen)
#if ELSEDE
            uiPreviousNameRemove = new UIStateValue(UIStateKeyPreviousNameRemove, UIStateFlag.Enabled)
            {
                Rule = () => stateEnabled.Value && stateEnabledPreviousName.Value && SelectedPreviousNameItem != null
            };
            uiPreviousNameRemove.AddStateValue(stateEnabled);
            uiPreviousNameRemove.AddStateValue(stateEnabledPreviousName);
            uiPreviousNameRemove.AddObservedProperty(this, () => SelectedPreviousNameItem);
#endif
            #endregion // UIStateValue Löschen (Namen entfernen)

            #region  UIStateValue Detailansicht frühere Namen
#if ELSEDE
            uiPreviousNameDetail = new UIStateValue(UIStateKeyPreviousNameDetail, UIStateFlag.Enabled)
            {
                Rule = () => stateEnabled.Value && stateEnabledPreviousName.Value && SelectedPreviousNameItem != null
            };
            uiPreviousNameDetail.AddStateValue(stateEnabled);
            uiPreviousNameDetail.AddStateValue(stateEnabledPreviousName);
            uiPreviousNameDetail.AddObservedProperty(this, () => SelectedPreviousNameItem);
#endif
            #endregion // UIStateValue Detailansicht frühere Namen

            #region StateRule Visibility der früheren Namen (so dumm das auch aussieht)

            uiVisibilityPreviousNameDetail = new UIStateValue(UIStateKeyPreviousNames, UIStateFlag.Visible)
            {
                Rule = () => true, // Die Detailansicht ist IMMER sichtbar
            };

            #endregion // StateRule Visibility der früheren Namen (so dumm das auch aussieht)

            #region  UIStateValue Vornamen, Neu (Namen anlegen)
#if ELSEDE

            uiFirstNameNew = new UIStateValue(UIStateKeyFirstNameNew, UIStateFlag.Enabled)
            {
                Rule = () => stateEnabled.Value && KeineWeiterenVornamen != true
            };
            uiFirstNameNew.AddStateValue(stateEnabled);
            uiFirstNameNew.AddObservedProperty(this, () => KeineWeiterenVornamen);
#endif
            #endregion // UIStateValue Vornamen, Neu (Namen anlegen)

            #region  UIStateValue Vornamen, Löschen (Namen entfernen)
#if ELSEDE
            uiFirstNameRemove = new UIStateValue(UIStateKeyFirstNameRemove, UIStateFlag.Enabled)
            {
                Rule = () => stateEnabled.Value && SelectedFirstNameItem != null
            };
            uiFirstNameRemove.AddStateValue(stateEnabled);
            uiFirstNameRemove.AddObservedProperty(this, () => SelectedFirstNameItem);
#endif
            #endregion // UIStateValue Vornamen, Löschen (Namen entfernen)

            #region  UIStateValue Vornamen, Detailansicht frühere Namen
#if ELSEDE
            uiFirstNameDetail = new UIStateValue(UIStateKeyFirstNameDetail, UIStateFlag.Enabled)
            {
                Rule = () => stateEnabled.Value && SelectedFirstNameItem != null
            };
            uiFirstNameDetail.AddStateValue(stateEnabled);
            uiFirstNameDetail.AddObservedProperty(this, () => SelectedFirstNameItem);
#endif
            #endregion // UIStateValue Vornamen, Detailansicht frühere Namen

            #region StateRule Vornamen, Visibility der früheren Namen (so dumm das auch aussieht)
#if ELSEDE

            uiVisibilityFirstNameDetail = new UIStateValue(UIStateKeyFirstNames, UIStateFlag.Visible)
            {
                Rule = () => true, // Die Detailansicht ist IMMER sichtbar
            };
#endif
            #endregion // StateRule Vornamen, Visibility der früheren Namen (so dumm das auch aussieht)

            #region StateRule zurzeit geführte Vornamen sind angegeben/nicht angegeben
#if ELSEDE
            stateEnabledPreviousFirstName = new StateRule()
            {
                Rule = () => KeineFruehereVornamen != true
            };
            stateEnabledPreviousFirstName.AddObservedProperty(this, () => KeineFruehereVornamen);
#endif

            #endregion // StateRule zurzeit geführte Vornamen sind angegeben/nicht angegeben

            #region  UIStateValue Frühere Vornamen, Neu (Namen anlegen)
#if ELSEDE

            uiPreviousFirstNameNew = new UIStateValue(UIStateKeyPreviousFirstNameNew, UIStateFlag.Enabled)
            {
                Rule = () => stateEnabled.Value && stateEnabledPreviousFirstName.Value
            };
            uiPreviousFirstNameNew.AddStateValue(stateEnabled);
            uiPreviousFirstNameNew.AddStateValue(stateEnabledPreviousFirstName);
#endif
            #endregion // UIStateValue Frühere Vornamen, Neu (Namen anlegen)

            #region  UIStateValue Frühere Vornamen, Löschen (Namen entfernen)
#if ELSEDE
            uiPreviousFirstNameRemove = new UIStateValue(UIStateKeyPreviousFirstNameRemove, UIStateFlag.Enabled)
            {
                Rule = () => stateEnabled.Value && stateEnabledPreviousFirstName.Value && SelectedPreviousFirstNameItem != null
            };
            uiPreviousFirstNameRemove.AddStateValue(stateEnabled);
            uiPreviousFirstNameRemove.AddStateValue(stateEnabledPreviousFirstName);
            uiPreviousFirstNameRemove.AddObservedProperty(this, () => SelectedPreviousFirstNameItem);
#endif
            #endregion // UIStateValue Frühere Vornamen, Löschen (Namen entfernen)

            #region  UIStateValue Frühere Vornamen, Detailansicht frühere Namen
#if ELSEDE
            uiPreviousFirstNameDetail = new UIStateValue(UIStateKeyPreviousFirstNameDetail, UIStateFlag.Enabled)
            {
                Rule = () => stateEnabled.Value && stateEnabledPreviousFirstName.Value && SelectedPreviousFirstNameItem != null
            };
            uiPreviousFirstNameDetail.AddStateValue(stateEnabled);
            uiPreviousFirstNameDetail.AddStateValue(stateEnabledPreviousFirstName);
            uiPreviousFirstNameDetail.AddObservedProperty(this, () => SelectedPreviousFirstNameItem);
#endif
            #endregion // UIStateValue Frühere Vornamen, Detailansicht frühere Namen

            #region StateRule Visibility der früheren Vornamen (so dumm das auch aussieht)
#if ELSEDE

            uiVisibilityPreviousFirstNameDetail = new UIStateValue(UIStateKeyPreviousFirstNames, UIStateFlag.Visible)
            {
                Rule = () => true, // Die Detailansicht ist IMMER sichtbar
            };
#endif
            #endregion // StateRule Visibility der früheren Vornamen (so dumm das auch aussieht)


            #region  UIStateValue Neu (Staatsangehörigkeit anlegen)
            uiNationalityNew = new UIStateValue(UIStateKeyNationalityNew, UIStateFlag.Enabled)
            {
                Rule = () => stateEnabled.Value
            };
            uiNationalityNew.AddStateValue(stateEnabled);
            #endregion // UIStateValue Neu (Staatsangehörigkeit anlegen)

            #region  UIStateValue Löschen (Staatsangehörigkeit entfernen)
            uiNationalityRemove = new UIStateValue(UIStateKeyNationalityRemove, UIStateFlag.Enabled)
            {
                Rule = () => stateEnabled.Value && SelectedNationalityItem != null
            };
            uiNationalityRemove.AddStateValue(stateEnabled);
            uiNationalityRemove.AddObservedProperty(this, () => SelectedNationalityItem);
            #endregion // UIStateValue Löschen (Staatsangehörigkeit entfernen)

            #region  UIStateValue Detailansicht Staatsangehörigkeit
            uiNationalityDetail = new UIStateValue(UIStateKeyNationalityDetail, UIStateFlag.Enabled)
            {
                Rule = () => stateEnabled.Value && SelectedNationalityItem != null
            };
            uiNationalityDetail.AddStateValue(stateEnabled);
            uiNationalityDetail.AddObservedProperty(this, () => SelectedNationalityItem);
            #endregion // UIStateValue Detailansicht Staatsangehörigkeit

            #region StateRule Visibility der Staatsangehörigkeiten (so dumm das auch aussieht)

            uiVisibilityNationalityDetail = new UIStateValue(UIStateKeyNationalities, UIStateFlag.Visible)
            {
                Rule = () => true, // Die Detailansicht ist IMMER sichtbar
            };

            #endregion // StateRule Visibility der Staatsangehörigkeiten (so dumm das auch aussieht)

            #region StateRule Der Bürger hatte vorher andere Staatsangehörigkeiten
            stateEnabledFormerNationality = new StateRule()
            {
                Rule = () => KeineFrueherenStaatsangehoerigkeiten != true
            };
            stateEnabledFormerNationality.AddObservedProperty(this, () => KeineFrueherenStaatsangehoerigkeiten);
            #endregion // UIStateValue Der Bürger hatte vorher andere Staatsangehörigkeiten

            #region  UIStateValue Früher, Neu (Staatsangehörigkeit anlegen)
            uiFormerNationalityNew = new UIStateValue(UIStateKeyFormerNationalityNew, UIStateFlag.Enabled)
            {
                Rule = () => stateEnabled.Value && stateEnabledFormerNationality.Value
            };
            uiFormerNationalityNew.AddStateValue(stateEnabled);
            uiFormerNationalityNew.AddStateValue(stateEnabledFormerNationality);
            #endregion // UIStateValue Früher, Neu (Staatsangehörigkeit anlegen)

            #region  UIStateValue Früher, Löschen (Staatsangehörigkeit entfernen)
            uiFormerNationalityRemove = new UIStateValue(UIStateKeyFormerNationalityRemove, UIStateFlag.Enabled)
            {
                Rule = () => stateEnabled.Value && stateEnabledFormerNationality.Value && SelectedFormerNationalityItem != null
            };
            uiFormerNationalityRemove.AddStateValue(stateEnabled);
            uiFormerNationalityRemove.AddObservedProperty(this, () => SelectedFormerNationalityItem);
            uiFormerNationalityRemove.AddStateValue(stateEnabledFormerNationality);

            #endregion // UIStateValue Früher, Löschen (Staatsangehörigkeit entfernen)

            #region  UIStateValue Früher, Detailansicht Staatsangehörigkeit
            uiFormerNationalityDetail = new UIStateValue(UIStateKeyFormerNationalityDetail, UIStateFlag.Enabled)
            {
                Rule = () => stateEnabled.Value && stateEnabledFormerNationality.Value && SelectedFormerNationalityItem != null
            };
            uiFormerNationalityDetail.AddStateValue(stateEnabled);
            uiFormerNationalityDetail.AddObservedProperty(this, () => SelectedFormerNationalityItem);
            uiFormerNationalityDetail.AddStateValue(stateEnabledFormerNationality);
            #endregion // UIStateValue Früher, Detailansicht Staatsangehörigkeit

            #region StateRule Visibility der früheren Staatsangehörigkeiten (so dumm das auch aussieht)
            uiVisibilityFormerNationalityDetail = new UIStateValue(UIStateKeyFormerNationalities, UIStateFlag.Visible)
            {
                Rule = () => true, // Die Detailansicht ist IMMER sichtbar
            };
            #endregion // StateRule Visibility der Staatsangehörigkeiten (so dumm das auch aussieht)

            #region AsyncUIStateValue MDDienstgrade
            stateRanks = new AsyncUIStateValue<StringTrie>(UIStateKeyRanks, UIStateFlag.Enabled, ud => MD.Ranks, (data, ud) => Ranks = data
                );


            uiProfessionRanks = new UIStateValue(UIStateKeyProfessionRanks, UIStateFlag.Enabled)
            {
                Rule = () => IstSoldatOderBeamter
            };
            uiProfessionRanks.AddObservedProperty(this, () => MDBeruf);
            #endregion AsyncUIStateValue MDDienstgrade

            #region StateValues for selecting a marital status
            uiStateSingle = new UIStateValue(UIStateKeyPartnershipSingle, UIStateFlag.Enabled)
            {
                Rule = () =>
                {
                    if(stateEnabled.Value)
                        return FamilienstandVerheiratet != true &&
                            FamilienstandVerwitwet != true &&
                            FamilienstandGeschieden != true &&
                            FamilienstandLebenspartnerschaft != true &&
                            FamilienstandGetrennt != true &&
                            FamilienstandLebenspartnerVerstorben != true;

                    return false;  
                }
            };

            uiStateSingle.AddStateValue(stateEnabled);
            uiStateSingle.AddObservedProperty(this, () => FamilienstandVerheiratet);
            uiStateSingle.AddObservedProperty(this, () => FamilienstandVerwitwet);
            uiStateSingle.AddObservedProperty(this, () => FamilienstandGeschieden);
            uiStateSingle.AddObservedProperty(this, () => FamilienstandLebenspartnerschaft);
            uiStateSingle.AddObservedProperty(this, () => FamilienstandGetrennt);
            uiStateSingle.AddObservedProperty(this, () => FamilienstandLebenspartnerVerstorben);


            uiStateMarried = new UIStateValue(UIStateKeyPartnershipMarried, UIStateFlag.Enabled)
            {
                Rule = () =>
                {
                    if(stateEnabled.Value)
                        return FamilienstandLedig != true &&
                            FamilienstandVerwitwet != true &&
                            FamilienstandGeschieden != true &&
                            FamilienstandLebenspartnerschaft != true &&
                            FamilienstandLebenspartnerVerstorben != true;

                    return false;  
                }
            };

            uiStateMarried.AddStateValue(stateEnabled);
            uiStateMarried.AddObservedProperty(this, () => FamilienstandLedig);
            uiStateMarried.AddObservedProperty(this, () => FamilienstandVerwitwet);
            uiStateMarried.AddObservedProperty(this, () => FamilienstandGeschieden);
            uiStateMarried.AddObservedProperty(this, () => FamilienstandLebenspartnerschaft);
            uiStateMarried.AddObservedProperty(this, () => FamilienstandLebenspartnerVerstorben);

            uiStateWidowed = new UIStateValue(UIStateKeyPartnershipWidowed, UIStateFlag.Enabled)
            {
                Rule = () =>
                {
                    if(stateEnabled.Value)
                        return FamilienstandLedig != true &&
                            FamilienstandVerheiratet != true &&
                            FamilienstandGeschieden != true &&
                            FamilienstandLebenspartnerschaft != true &&
                            FamilienstandGetrennt != true &&
                            FamilienstandLebenspartnerVerstorben != true;

                    return false;  
                }
            };

            uiStateWidowed.AddStateValue(stateEnabled);
            uiStateWidowed.AddObservedProperty(this, () => FamilienstandLedig);
            uiStateWidowed.AddObservedProperty(this, () => FamilienstandVerheiratet);
            uiStateWidowed.AddObservedProperty(this, () => FamilienstandGeschieden);
            uiStateWidowed.AddObservedProperty(this, () => FamilienstandLebenspartnerschaft);
            uiStateWidowed.AddObservedProperty(this, () => FamilienstandGetrennt);
            uiStateWidowed.AddObservedProperty(this, () => FamilienstandLebenspartnerVerstorben);

            uiStateDivorced = new UIStateValue(UIStateKeyPartnershipDivorced, UIStateFlag.Enabled)
            {
                Rule = () =>
                {
                    if(stateEnabled.Value)
                        return FamilienstandLedig != true &&
                            FamilienstandVerheiratet != true &&
                            FamilienstandVerwitwet != true &&
                            FamilienstandLebenspartnerschaft != true &&
                            FamilienstandGetrennt != true &&
                            FamilienstandLebenspartnerVerstorben != true;

                    return false;
                }
            };

            uiStateDivorced.AddStateValue(stateEnabled);
            uiStateDivorced.AddObservedProperty(this, () => FamilienstandLedig);
            uiStateDivorced.AddObservedProperty(this, () => FamilienstandVerheiratet);
            uiStateDivorced.AddObservedProperty(this, () => FamilienstandVerwitwet);
            uiStateDivorced.AddObservedProperty(this, () => FamilienstandLebenspartnerschaft);
            uiStateDivorced.AddObservedProperty(this, () => FamilienstandGetrennt);
            uiStateDivorced.AddObservedProperty(this, () => FamilienstandLebenspartnerVerstorben);

            uiStatePartnership = new UIStateValue(UIStateKeyPartnershipPartnership, UIStateFlag.Enabled)
            {
                Rule = () =>
                {
                    if(stateEnabled.Value)
                        return FamilienstandLedig != true &&
                            FamilienstandVerheiratet != true &&
                            FamilienstandVerwitwet != true &&
                            FamilienstandGeschieden != true &&
                            FamilienstandLebenspartnerVerstorben != true;

                    return false;
                }
            };

            uiStatePartnership.AddStateValue(stateEnabled);
            uiStatePartnership.AddObservedProperty(this, () => FamilienstandLedig);
            uiStatePartnership.AddObservedProperty(this, () => FamilienstandVerheiratet);
            uiStatePartnership.AddObservedProperty(this, () => FamilienstandVerwitwet);
            uiStatePartnership.AddObservedProperty(this, () => FamilienstandGeschieden);
            uiStatePartnership.AddObservedProperty(this, () => FamilienstandLebenspartnerVerstorben);

            uiStateLivingApart = new UIStateValue(UIStateKeyPartnershipLivingApart, UIStateFlag.Enabled)
            {
                Rule = () =>
                {
                    return stateEnabled.Value && 
                    (FamilienstandVerheiratet == true || FamilienstandLebenspartnerschaft == true);
                }
            };

            uiStateLivingApart.AddStateValue(stateEnabled);
            uiStateLivingApart.AddObservedProperty(this, () => FamilienstandVerheiratet);
            uiStateLivingApart.AddObservedProperty(this, () => FamilienstandLebenspartnerschaft);

            uiStatePermanentPartnership = new UIStateValue(UIStateKeyPartnershipPermanentPartnership, UIStateFlag.Enabled)
            {
                Rule = () =>
                {
                    return stateEnabled.Value;
                }
            };

            uiStatePermanentPartnership.AddStateValue(stateEnabled);

            uiStatePartnerDied = new UIStateValue(UIStateKeyPartnershipPartnerDied, UIStateFlag.Enabled)
            {
                Rule = () =>
                {
                    if(stateEnabled.Value)
                        return FamilienstandLedig != true &&
                            FamilienstandVerheiratet != true &&
                            FamilienstandGeschieden != true &&
                            FamilienstandLebenspartnerschaft != true &&
                            FamilienstandGetrennt != true &&
                            FamilienstandVerwitwet != true;

                    return false;
                }
            };

            uiStatePartnerDied.AddStateValue(stateEnabled);
            uiStatePartnerDied.AddObservedProperty(this, () => FamilienstandLedig);
            uiStatePartnerDied.AddObservedProperty(this, () => FamilienstandVerheiratet);
            uiStatePartnerDied.AddObservedProperty(this, () => FamilienstandGeschieden);
            uiStatePartnerDied.AddObservedProperty(this, () => FamilienstandLebenspartnerschaft);
            uiStatePartnerDied.AddObservedProperty(this, () => FamilienstandGetrennt);
            uiStatePartnerDied.AddObservedProperty(this, () => FamilienstandVerwitwet);
            #endregion
        }
    }
}
