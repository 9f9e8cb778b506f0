/*
 * Reacts to this view model's own property changes and to changes in its collections, and keeps
 * the related values consistent. Self_PropertyChanged picks one branch by property name. The
 * Familienstand branches keep the flags from contradicting each other, and other branches start
 * rank loading, reload person data, sync the birth date, or roll back the WohnhaftInDDR choice.
 * Some follow-ups then run after the branch, depending on which property changed. The counter
 * ignoreSelfPropertyChangedCount is raised around awaited updates so that changes made inside them
 * are ignored instead of re-entering the handler. OnCollectionChanged resets confirmations and
 * fills unanswered "Keine…" flags once a list gets entries, and UpdateAll re-notifies the
 * interface properties and revalidates six navigator items.
 */
using Caliburn.Micro;
using Else.ViewModel.Interfaces;
using Else.ViewModel.Framework;
using Else.ViewModel.Navigator;
using Else.Base.Types;
using Else.Base.MasterData;
using Else.Base.Utils;
using static Else.Base.Utils.CSUtils;
using Else.Model.Models;
using Else.Base.Model;
using Else.Model.Items;
using System.Windows;
using Else.Model.MasterData;
using System.ComponentModel;
using System;
using Else.WpfBase.Utils;
using Else.ViewModel.Items;

namespace Else.ViewModel.ViewModels
{
    public partial class PersonalienLebenspartnerViewModel : ValidatableScreen, IPersonalienLebenspartner
    {
        #region Private Members

        /// <summary>
        /// Because this handler is async void, it returns to whoever raised the event at its first
        /// await. Later events can therefore arrive while an awaited update is still running.
        /// </summary>
        private async void Self_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // While any guarded section below is active, every property change is dropped here.
            // This includes changes made by those sections themselves and any other change raised
            // during their await.
            if (ignoreSelfPropertyChangedCount > 0)
            {
                return;
            }

            // For each Familienstand flag, setting it to true clears the flags that cannot be
            // combined with it. When it becomes false or null, the other flags are left as they
            // are and are only revalidated. The counter is not raised here, so the clearing
            // assignments are not suppressed.
            if (e.PropertyName.Equals(PN(() => FamilienstandLedig)))
            {
                if (FamilienstandLedig == true)
                {
                    FamilienstandVerheiratet = false;
                    FamilienstandVerwitwet = false;
                    FamilienstandGeschieden = false;
                    FamilienstandLebenspartnerschaft = false;
                    FamilienstandGetrennt = false;
                }
                else
                {
                    // These validations are started without awaiting, so they do not hold up the
                    // rest of the handler.
                    ValidatePropertyAsync(() => FamilienstandVerheiratet);
                    ValidatePropertyAsync(() => FamilienstandVerwitwet);
                    ValidatePropertyAsync(() => FamilienstandGeschieden);
                    ValidatePropertyAsync(() => FamilienstandLebenspartnerschaft);
                    ValidatePropertyAsync(() => FamilienstandGetrennt);
                }
                // Every Familienstand branch sets this flag, including the one for
                // FamilienstandGemeinschaft.
                HasErrorsChangedByChange = true;

            }
            else if (e.PropertyName.Equals(PN(() => FamilienstandVerheiratet)))
            {
                // Unlike Ledig, Verwitwet and Geschieden, this branch does not clear
                // FamilienstandGetrennt. Getrennt may stay set together with Verheiratet.
                if (FamilienstandVerheiratet == true)
                {
                    FamilienstandLedig = false;
                    FamilienstandVerwitwet = false;
                    FamilienstandGeschieden = false;
                    FamilienstandLebenspartnerschaft = false;
                }
                else
                {
                    ValidatePropertyAsync(() => FamilienstandLedig);
                    ValidatePropertyAsync(() => FamilienstandVerwitwet);
                    ValidatePropertyAsync(() => FamilienstandGeschieden);
                    ValidatePropertyAsync(() => FamilienstandLebenspartnerschaft);
                }
                // Getrennt is kept only while Verheiratet or Lebenspartnerschaft is true. Example:
                // Verheiratet goes from true to false while Lebenspartnerschaft is false and
                // Getrennt is true, so Getrennt becomes false. While Verheiratet is true, this
                // test is always false.
                if (FamilienstandGetrennt == true && FamilienstandVerheiratet != true && FamilienstandLebenspartnerschaft != true)
                {
                    FamilienstandGetrennt = false;
                }
                HasErrorsChangedByChange = true;
            }
            else if (e.PropertyName.Equals(PN(() => FamilienstandVerwitwet)))
            {
                // Verwitwet clears every other flag, FamilienstandGetrennt included.
                if (FamilienstandVerwitwet == true)
                {
                    FamilienstandLedig = false;
                    FamilienstandVerheiratet = false;
                    FamilienstandGeschieden = false;
                    FamilienstandLebenspartnerschaft = false;
                    FamilienstandGetrennt = false;
                }
                else
                {
                    ValidatePropertyAsync(() => FamilienstandLedig);
                    ValidatePropertyAsync(() => FamilienstandVerheiratet);
                    ValidatePropertyAsync(() => FamilienstandGeschieden);
                    ValidatePropertyAsync(() => FamilienstandLebenspartnerschaft);
                    ValidatePropertyAsync(() => FamilienstandGetrennt);
                }
                HasErrorsChangedByChange = true;
            }
            else if (e.PropertyName.Equals(PN(() => FamilienstandGeschieden)))
            {
                // Geschieden clears every other flag, FamilienstandGetrennt included.
                if (FamilienstandGeschieden == true)
                {
                    FamilienstandLedig = false;
                    FamilienstandVerheiratet = false;
                    FamilienstandVerwitwet = false;
                    FamilienstandLebenspartnerschaft = false;
                    FamilienstandGetrennt = false;
                }
                else
                {
                    ValidatePropertyAsync(() => FamilienstandLedig);
                    ValidatePropertyAsync(() => FamilienstandVerheiratet);
                    ValidatePropertyAsync(() => FamilienstandVerwitwet);
                    ValidatePropertyAsync(() => FamilienstandLebenspartnerschaft);
                    ValidatePropertyAsync(() => FamilienstandGetrennt);
                }
                HasErrorsChangedByChange = true;
            }
            else if (e.PropertyName.Equals(PN(() => FamilienstandLebenspartnerschaft)))
            {
                // This branch mirrors Verheiratet. It clears Verheiratet but not Getrennt, so
                // Getrennt may remain alongside Lebenspartnerschaft.
                if (FamilienstandLebenspartnerschaft == true)
                {
                    FamilienstandLedig = false;
                    FamilienstandVerheiratet = false;
                    FamilienstandVerwitwet = false;
                    FamilienstandGeschieden = false;
                }
                else
                {
                    ValidatePropertyAsync(() => FamilienstandLedig);
                    ValidatePropertyAsync(() => FamilienstandVerheiratet);
                    ValidatePropertyAsync(() => FamilienstandVerwitwet);
                    ValidatePropertyAsync(() => FamilienstandGeschieden);
                }
                // This is the same rule as for Verheiratet. Getrennt is dropped once neither
                // Verheiratet nor Lebenspartnerschaft is true.
                if (FamilienstandGetrennt == true && FamilienstandVerheiratet != true && FamilienstandLebenspartnerschaft != true)
                {
                    FamilienstandGetrennt =false;
                }
                HasErrorsChangedByChange = true;
            } else if (e.PropertyName.Equals(PN(() => FamilienstandGetrennt)))
            {
                // Getrennt clears only Ledig, Verwitwet and Geschieden. It leaves Verheiratet and
                // Lebenspartnerschaft as they were and does not choose between them.
                if (FamilienstandGetrennt == true)
                {
                    FamilienstandLedig = false;
                    FamilienstandVerwitwet = false;
                    FamilienstandGeschieden = false;
                }
                else
                {
                    ValidatePropertyAsync(() => FamilienstandLedig);
                    ValidatePropertyAsync(() => FamilienstandVerwitwet);
                    ValidatePropertyAsync(() => FamilienstandGeschieden);
                }
                HasErrorsChangedByChange = true;
            } else if (e.PropertyName.Equals(PN(() => FamilienstandGemeinschaft)))
            {
                // FamilienstandGemeinschaft has no link to the other flags and only marks the
                // error state as changed.
                HasErrorsChangedByChange = true;
            } else if (e.PropertyName.Equals(PN(() => FamilienstandLebenspartnerVerstorben)))
            {
                // LebenspartnerVerstorben clears all six other Familienstand flags. When unset, it
                // revalidates those same six.
                if (FamilienstandLebenspartnerVerstorben == true)
                {
                    FamilienstandVerwitwet = false;
                    FamilienstandLedig = false;
                    FamilienstandVerheiratet = false;
                    FamilienstandGeschieden = false;
                    FamilienstandLebenspartnerschaft = false;
                    FamilienstandGetrennt = false;
                }
                else
                {
                    ValidatePropertyAsync(() => FamilienstandVerwitwet);
                    ValidatePropertyAsync(() => FamilienstandLedig);
                    ValidatePropertyAsync(() => FamilienstandVerheiratet);
                    ValidatePropertyAsync(() => FamilienstandGeschieden);
                    ValidatePropertyAsync(() => FamilienstandLebenspartnerschaft);
                    ValidatePropertyAsync(() => FamilienstandGetrennt);
                }
                HasErrorsChangedByChange = true;
            }
            else if (e.PropertyName.Equals(PN(() => MDBeruf)))
            {
                // The rank list is loaded at most once, when it is still null. For any other
                // Beruf, Dienstgrad is cleared so that no rank stays behind.
                if (IstSoldatOderBeamter)
                {
                    if (Ranks == null)
                        stateRanks.Start();
                }
                else
                {
                    Dienstgrad = null;
                }
            }
            else if (e.PropertyName.Equals(PN(() => Entfaellt)))
            {
                // Any property changes made by UpdatePersonData are ignored while this runs. The
                // finally block lowers the counter even if the update throws.
                ignoreSelfPropertyChangedCount++;
                try
                {
                    await UpdatePersonData();
                }
                finally
                {
                    ignoreSelfPropertyChangedCount--;
                }
            }
            else if (e.PropertyName.Equals(PN(() => Name)))
            {
                // A name change sets Entfaellt to false when it is true or null, and reloads the
                // person data. Because the guard is already up, setting Entfaellt does not run its
                // own branch, so UpdatePersonData runs only once.
                ignoreSelfPropertyChangedCount++;
                try
                {
                    // When Entfaellt is already false, nothing is reloaded.
                    if (Entfaellt != false)
                    {
                        Entfaellt = false;
                        await UpdatePersonData();
                    }
                }
                finally
                {
                    ignoreSelfPropertyChangedCount--;
                }
            }
            else if (e.PropertyName.Equals(PN(() => GeburtsDatumPKText)))
            {

                // GeburtsDatum is taken from the birth day inside the model's
                // GeburtsdatumOderPersonenKennfiffer. This is skipped while dependent-property
                // notifications are being raised, or when there is no model.
                if (!IsDependentPropertyNotifying && Model != null)
                {
                    GeburtsDatum = ((PersonalienbPmbPCommonModel)Model).GeburtsdatumOderPersonenKennfiffer.BirthDay;
                }
                
                // The Personalien parent revalidates its Personenkennziffer through whichever of
                // the two interfaces it implements, with IPersonalienUe23 checked first. If it
                // implements neither, nothing happens.
                var parent = Accessors.GetViewModelObject<IModelContainer>(this, Accessors.Personalien.Value);
                if (parent is IPersonalienUe23)
                {
                    ((IPersonalienUe23)parent).ValidatePersonenkennziffer();
                }
                else if (parent is IPersonalienUe1)
                {
                    ((IPersonalienUe1)parent).ValidatePersonenkennziffer();
                }                
            }
            else if (e.PropertyName.Equals(PN(() => Geburtsort)))
            {
                // Editing the Geburtsort drops the earlier confirmation of a city not taken from
                // the list, so it must be confirmed again.
                if (Model != null)
                    ((PersonalienCommonModel)Model).CityNotFromListConfirmed.Confirmed = false;
            }
            else if (e.PropertyName.Equals(PN(() => WohnhaftInDDR)))
            {
                // The assignments in this block, including any rollback, happen under the guard
                // and do not re-enter the handler.
                try
                {
                    ignoreSelfPropertyChangedCount++;
                    
                    // For IstUe23, a change away from true is kept only if UpdateWohnsitzeDDR
                    // succeeds. If it returns false, WohnhaftInDDR and both birth date values are
                    // put back to the last snapshot.
                    if (IstUe23 && WohnhaftInDDR != true)
                    {
                        if (!(await UpdateWohnsitzeDDR()))
                        {
                            WohnhaftInDDR = lastWohnhaftInDDR;
                            GeburtsDatumPKText = lastGeburtsDatumPKText;
                            GeburtsDatum = lastGeburtsDatum;
                        }
                    }
                    else
                    {
                        // In every other case, the result of UpdateWohnsitzeDDR is not checked.
                        await UpdateWohnsitzeDDR();
                    }
                    // The snapshot is refreshed on both paths. After a rollback it simply holds
                    // the restored values again.
                    lastWohnhaftInDDR = WohnhaftInDDR;
                    lastGeburtsDatumPKText = GeburtsDatumPKText;
                    lastGeburtsDatum = GeburtsDatum;
                }
                finally
                {
                    ignoreSelfPropertyChangedCount--;
                }
            }
            else if (e.PropertyName.Equals(PN(() => Geburtsstaat)))
            {
                ((PersonalienbPmbPCommonModel)Model).NationalityDiffersFromBirthStateConfirmed.Confirmed = false;

            }

            // This runs after the branch chain. A change to either birth date property resets
            // WohnhaftInDDR to null when GeburtsdatumNach1970OderAlter100Plus is true. The
            // assignment is not guarded here.
            if (e.PropertyName.Equals(PN(() => GeburtsDatum)) || e.PropertyName.Equals(PN(() => GeburtsDatumPKText)))
            {
                if (GeburtsdatumNach1970OderAlter100Plus)
                {
                    WohnhaftInDDR = null;
                }
            }

            // Any of these seven flags, but not FamilienstandGemeinschaft, causes the aggregate
            // FamilienstandGueltig to be revalidated and re-notified.
            if (e.PropertyName.Equals(PN(() => FamilienstandLedig))
                || e.PropertyName.Equals(PN(() => FamilienstandVerheiratet))
                || e.PropertyName.Equals(PN(() => FamilienstandGetrennt))
                || e.PropertyName.Equals(PN(() => FamilienstandGeschieden))
                || e.PropertyName.Equals(PN(() => FamilienstandVerwitwet))
                || e.PropertyName.Equals(PN(() => FamilienstandLebenspartnerschaft))
                || e.PropertyName.Equals(PN(() => FamilienstandLebenspartnerVerstorben)))
            {
                ValidatePropertyAsync(() => FamilienstandGueltig);
                NotifyOfPropertyChange(() => FamilienstandGueltig);
            }

            // For Entfaellt this runs only after its awaited update has finished. For
            // PartnerVorhanden it resets PartnerOhneDatenConfirmed and asks the
            // IErgaenzendeAngabenCollector parent to recompute its automatic entries.
            if (e.PropertyName.Equals(PN(() => Entfaellt))
                || e.PropertyName.Equals(PN(() => PartnerVorhanden)))
            {
                Model.PartnerOhneDatenConfirmed.Confirmed = false;
                ViewModelUtils.ApplyToParent<IErgaenzendeAngabenCollector>(this, (eac, userData) =>
                {
                    eac.AutomatischeErgaenzendeAngabenChanged();
                    return true;
                }, null);

            }
        }

        #endregion Private Members

        #region Public Methods

        /// <summary>
        /// Raises change notifications for every IPersonalienLebenspartner property except the one
        /// named, with null treated as an empty string. It then revalidates the Namen, GebIdent,
        /// Sonstiges, Beruf, WohnsitzeD and WohnsitzeAus navigator items for Model.
        /// </summary>
        private void UpdateAll(string propNameToExclude = "")
        {
            
            NotifyPropertyChangedForAllPropertiesBut(typeof(IPersonalienLebenspartner), propNameToExclude ?? "");

            DocumentModel.ValidateNavigator(Model, NavigatorItemId.Namen_mbP);
            DocumentModel.ValidateNavigator(Model, NavigatorItemId.GebIdent_mbP);
            DocumentModel.ValidateNavigator(Model, NavigatorItemId.Sonstiges_mbP);
            DocumentModel.ValidateNavigator(Model, NavigatorItemId.Beruf_mbP);
            DocumentModel.ValidateNavigator(Model, NavigatorItemId.WohnsitzeD_mbP);
            DocumentModel.ValidateNavigator(Model, NavigatorItemId.WohnsitzeAus_mbP);
        }

        #endregion Public Methods

        /// <summary>
        /// The base handling always runs first. Everything after it is skipped when there is no
        /// model.
        /// </summary>
        protected override void OnCollectionChanged(string propertyName, string itemPropertyName)
        {
            base.OnCollectionChanged(propertyName, itemPropertyName);

            if (Model != null)
            {

                // A change in either nationality list drops the earlier confirmation that
                // nationality differs from birth state. It also notifies the collector parent and
                // refreshes StaatsangehoerigkeitenGueltig.
                if (string.Equals(propertyName, PN(() => Staatsangehoerigkeiten)) || string.Equals(propertyName, PN(() => FruehereStaatsangehoerigkeiten)))
                {
                    ((PersonalienbPmbPCommonModel)Model).NationalityDiffersFromBirthStateConfirmed.Confirmed = false;
                    ViewModelUtils.ApplyToParent<IErgaenzendeAngabenCollector>(this, (eac, userData) =>
                    {
                        eac.AutomatischeErgaenzendeAngabenChanged();
                        return true;
                    }, null);
                    ValidatePropertyAsync(() => StaatsangehoerigkeitenGueltig);
                    NotifyOfPropertyChange(() => StaatsangehoerigkeitenGueltig);
                }

                // Adding entries answers an unanswered "Keine…" question with false. Example:
                // FruehereNamen goes from 0 to 1 item while KeineFruehereNamen is null, so it
                // becomes false. An explicit true is left alone, and emptying the list does not
                // undo the change.
                if (string.Equals(propertyName, PN(() => FruehereNamen)) && FruehereNamen.Count > 0)
                {
                    if (!KeineFruehereNamen.HasValue)
                    {
                        KeineFruehereNamen = false;
                        NotifyOfPropertyChange(() => KeineFruehereNamen);
                    }
                }

                // This follows the same rule for FruehereStaatsangehoerigkeiten and
                // KeineFrueherenStaatsangehoerigkeiten.
                if (string.Equals(propertyName, PN(() => FruehereStaatsangehoerigkeiten)) && FruehereStaatsangehoerigkeiten.Count > 0)
                {
                    if (!KeineFrueherenStaatsangehoerigkeiten.HasValue)
                    {
                        KeineFrueherenStaatsangehoerigkeiten = false;
                        NotifyOfPropertyChange(() => KeineFrueherenStaatsangehoerigkeiten);
                    }
                }

                // This follows the same rule for FruehereVornamen and KeineFruehereVornamen.
                if (string.Equals(propertyName, PN(() => FruehereVornamen)) && FruehereVornamen.Count > 0)
                {
                    if (!KeineFruehereVornamen.HasValue)
                    {
                        KeineFruehereVornamen = false;
                        NotifyOfPropertyChange(() => KeineFruehereVornamen);
                    }
                }

                // This follows the same rule for WeitereVornamen and KeineWeiterenVornamen.
                if (string.Equals(propertyName, PN(() => WeitereVornamen)) && WeitereVornamen.Count > 0)
                {
                    if (!KeineWeiterenVornamen.HasValue)
                    {
                        KeineWeiterenVornamen = false;
                        NotifyOfPropertyChange(() => KeineWeiterenVornamen);
                    }
                }
            }
        }
    }
}
