/*
 * Reacts to changes in the personal data of participant 1 and keeps dependent values consistent.
 * Self_PropertyChanged picks a branch by property name. It keeps the marital-status flags from
 * contradicting each other and re-validates them. It resets confirmations on the Model when
 * related inputs change, and it rolls back birth data if updating DDR residences fails. The
 * inSelf_PropertyChanged flag stops the handler's own assignments from running it again while it
 * works. OnCollectionChanged handles list edits: it resets the nationality confirmation, informs
 * parent collectors, and answers the unset "no earlier entries" questions with false once a list
 * has entries.
 */
using System;
using System.Linq.Expressions;
using System.Windows;
using Caliburn.Micro;
using Else.Base.MasterData;
using Else.Base.Types;
using Else.Base.Utils;
using Else.Model.Models;
using Else.ViewModel.Framework;
using Else.ViewModel.Interfaces;
using Else.ViewModel.Items;
using Else.Model.Items;
using Else.WpfBase.Authorization;
using Else.Model.MasterData;

namespace Else.ViewModel.ViewModels
{
    /// <summary>Implementation für persönlichen Daten des Beteiligten Nr.1 UE1</summary>
    public partial class PersonalienUe1ViewModel : ValidatableScreen, IPersonalienUe1
    {
        /// <summary>
        /// Works by a single else-if chain on e.PropertyName, followed by two independent checks
        /// for birth date and marital status. Because the method is async void and awaits
        /// UpdateWohnsitzeDDR, the finally block only runs after that await completes. Until then
        /// the guard stays set, and any notification routed here is ignored.
        /// </summary>
        private async void Self_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The branches below assign other properties. If those setters raise change
            // notifications back into this handler, the nested call returns at once. Clearing five
            // flags therefore does not run five further branches.
            if (!inSelf_PropertyChanged)
            {
                inSelf_PropertyChanged = true;
                try
                {
                    // Setting Ledig to true clears the five other status flags. Any other value
                    // (false, or null if the property is nullable) takes the else path.
                    if (e.PropertyName.Equals(CSUtils.PN(() => FamilienstandLedig)))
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
                            // With Ledig no longer set, the remaining flags are validated again so
                            // their error state matches the new combination of flags.
                            this.ValidatePropertyAsync(() => FamilienstandVerheiratet);
                            this.ValidatePropertyAsync(() => FamilienstandVerwitwet);
                            this.ValidatePropertyAsync(() => FamilienstandGeschieden);
                            this.ValidatePropertyAsync(() => FamilienstandLebenspartnerschaft);
                            this.ValidatePropertyAsync(() => FamilienstandGetrennt);
                        }
                        // Every marital-status branch ends with these two steps: the partner data
                        // is refreshed and HasErrorsChangedByChange is set.
                        UpdateLebenspartner();
                        HasErrorsChangedByChange = true;
                    }
                    else if (e.PropertyName.Equals(CSUtils.PN(() => FamilienstandVerheiratet)))
                    {
                        // Verheiratet clears Ledig, Verwitwet, Geschieden and Lebenspartnerschaft
                        // but not Getrennt. Married plus separated can therefore both stay true.
                        if (FamilienstandVerheiratet == true)
                        {
                            FamilienstandLedig = false;
                            FamilienstandVerwitwet = false;
                            FamilienstandGeschieden = false;
                            FamilienstandLebenspartnerschaft = false;
                        }
                        else
                        {
                            this.ValidatePropertyAsync(() => FamilienstandLedig);
                            this.ValidatePropertyAsync(() => FamilienstandVerwitwet);
                            this.ValidatePropertyAsync(() => FamilienstandGeschieden);
                            this.ValidatePropertyAsync(() => FamilienstandLebenspartnerschaft);
                        }
                        UpdateLebenspartner();
                        HasErrorsChangedByChange = true;
                    }
                    else if (e.PropertyName.Equals(CSUtils.PN(() => FamilienstandVerwitwet)))
                    {
                        // Verwitwet clears all five other basic flags, Getrennt included.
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
                            this.ValidatePropertyAsync(() => FamilienstandLedig);
                            this.ValidatePropertyAsync(() => FamilienstandVerheiratet);
                            this.ValidatePropertyAsync(() => FamilienstandGeschieden);
                            this.ValidatePropertyAsync(() => FamilienstandLebenspartnerschaft);
                            this.ValidatePropertyAsync(() => FamilienstandGetrennt);
                        }
                        UpdateLebenspartner();
                        HasErrorsChangedByChange = true;
                    }
                    else if (e.PropertyName.Equals(CSUtils.PN(() => FamilienstandGeschieden)))
                    {
                        // Geschieden clears all five other basic flags, Getrennt included.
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
                            this.ValidatePropertyAsync(() => FamilienstandLedig);
                            this.ValidatePropertyAsync(() => FamilienstandVerheiratet);
                            this.ValidatePropertyAsync(() => FamilienstandVerwitwet);
                            this.ValidatePropertyAsync(() => FamilienstandLebenspartnerschaft);
                            this.ValidatePropertyAsync(() => FamilienstandGetrennt);
                        }
                        UpdateLebenspartner();
                        HasErrorsChangedByChange = true;
                    }
                    else if (e.PropertyName.Equals(CSUtils.PN(() => FamilienstandLebenspartnerschaft)))
                    {
                        // Like Verheiratet, Lebenspartnerschaft leaves Getrennt untouched, so a
                        // separated partnership stays representable.
                        if (FamilienstandLebenspartnerschaft == true)
                        {
                            FamilienstandLedig = false;
                            FamilienstandVerheiratet = false;
                            FamilienstandVerwitwet = false;
                            FamilienstandGeschieden = false;
                        }
                        else
                        {
                            this.ValidatePropertyAsync(() => FamilienstandLedig);
                            this.ValidatePropertyAsync(() => FamilienstandVerheiratet);
                            this.ValidatePropertyAsync(() => FamilienstandVerwitwet);
                            this.ValidatePropertyAsync(() => FamilienstandGeschieden);
                        }
                        UpdateLebenspartner();
                        HasErrorsChangedByChange = true;
                    }
                    else if (e.PropertyName.Equals(CSUtils.PN(() => FamilienstandGetrennt)))
                    {
                        // Getrennt clears only Ledig, Verwitwet and Geschieden. Example: with
                        // Verheiratet true, setting Getrennt true leaves Verheiratet true.
                        // Validation is rerun for the same three flags only.
                        if (FamilienstandGetrennt == true)
                        {
                            FamilienstandLedig = false;
                            FamilienstandVerwitwet = false;
                            FamilienstandGeschieden = false;
                        }
                        else
                        {
                            this.ValidatePropertyAsync(() => FamilienstandLedig);
                            this.ValidatePropertyAsync(() => FamilienstandVerwitwet);
                            this.ValidatePropertyAsync(() => FamilienstandGeschieden);
                        }
                        UpdateLebenspartner();
                        HasErrorsChangedByChange = true;
                    }
                    else if (e.PropertyName.Equals(CSUtils.PN(() => FamilienstandGemeinschaft)))
                    {
                        // FamilienstandGemeinschaft changes no other flag. It is also absent from
                        // the FamilienstandGueltig check at the end.
                        UpdateLebenspartner();
                        HasErrorsChangedByChange = true;
                    }
                    else if (e.PropertyName.Equals(CSUtils.PN(() => FamilienstandLebenspartnerVerstorben)))
                    {
                        // LebenspartnerVerstorben is the only branch that clears all six basic
                        // flags at once.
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
                            this.ValidatePropertyAsync(() => FamilienstandVerwitwet);
                            this.ValidatePropertyAsync(() => FamilienstandLedig);
                            this.ValidatePropertyAsync(() => FamilienstandVerheiratet);
                            this.ValidatePropertyAsync(() => FamilienstandGeschieden);
                            this.ValidatePropertyAsync(() => FamilienstandLebenspartnerschaft);
                            this.ValidatePropertyAsync(() => FamilienstandGetrennt);
                        }
                        UpdateLebenspartner();
                        HasErrorsChangedByChange = true;
                    }
                    else if (e.PropertyName.Equals(CSUtils.PN(() => MDBeruf)))
                    {
                        // For soldiers or officials, the rank list is loaded through stateRanks
                        // only while Ranks is still null, so a later profession change does not
                        // start it again. For any other profession, the rank already entered is
                        // dropped.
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
                    else if (e.PropertyName.Equals(CSUtils.PN(() => Geburtsort)))
                    {
                        // Changing the birthplace makes the earlier "city not from list"
                        // confirmation invalid, so it must be given again.
                        if (Model != null)
                        {
                            Model.CityNotFromListConfirmed.Confirmed = false;
                        }
                    }
                    else if (e.PropertyName.Equals(CSUtils.PN(() => WohnhaftInDDR)))
                    {
                        // A value other than true (false or null) is checked against the DDR
                        // residences. If UpdateWohnsitzeDDR reports false, WohnhaftInDDR and both
                        // birth-date values are restored from the last snapshot.
                        if (WohnhaftInDDR != true)
                        {
                            if (!await UpdateWohnsitzeDDR())
                            {
                                WohnhaftInDDR = lastWohnhaftInDDR;
                                GeburtsDatumPKText = lastGeburtsDatumPKText;
                                GeburtsDatum = lastGeburtsDatum;
                            }
                        }
                        else
                        {
                            // When the value is true, the update result is ignored and no rollback
                            // happens.
                            await UpdateWohnsitzeDDR();
                        }
                        // The snapshot is taken after any rollback, so a rejected change leaves
                        // the previous values as the next restore point.
                        lastWohnhaftInDDR = WohnhaftInDDR;
                        lastGeburtsDatumPKText = GeburtsDatumPKText;
                        lastGeburtsDatum = GeburtsDatum;
                    }
                    else if (e.PropertyName.Equals(CSUtils.PN(() => GeburtsDatumPKText)))
                    {
                        // Unless the change comes from dependent-property notification,
                        // GeburtsDatum is taken from the Model's combined
                        // birth-date/Personenkennziffer value. Skipping that case avoids feeding a
                        // derived update back into itself.
                        if (!IsDependentPropertyNotifying && Model != null)
                            GeburtsDatum = Model.GeburtsdatumOderPersonenKennfiffer.BirthDay;
                        // If a partner personal-data view model can be found, its
                        // Personenkennziffer is validated again, since that check involves this
                        // birth date.
                        var lebenspartnerPersonalien = this.GetViewModelObject<IPersonalienLebenspartner>(Accessors.LebenspartnerPersonalien.Value);
                        if (lebenspartnerPersonalien != null)
                            lebenspartnerPersonalien.ValidatePersonenkennziffer();
                    }
                    else if (e.PropertyName.Equals(CSUtils.PN(() => Geburtsstaat)))
                    {
                        // A new birth state invalidates the confirmation that nationality differs
                        // from it. Unlike the neighbouring branches, Model is used here without a
                        // null check.
                        Model.NationalityDiffersFromBirthStateConfirmed.Confirmed = false;
                    }
                    else if (e.PropertyName.Equals(CSUtils.PN(() => JahrDesFotos)))
                    {
                        // Changing the photo year resets the confirmation about the required
                        // picture.
                        if (Model != null)
                            Model.PictureRequiredConfirmed.Confirmed = false;
                    }

                    // Runs after the chain for either birth-date property. When
                    // GeburtsdatumNach1970OderAlter100Plus holds, WohnhaftInDDR is cleared to
                    // null. While the guard is set, that assignment does not reach the
                    // WohnhaftInDDR branch above in this call.
                    if (e.PropertyName.Equals(CSUtils.PN(() => GeburtsDatum)) || e.PropertyName.Equals(CSUtils.PN(() => GeburtsDatumPKText)))
                    {
                        if (GeburtsdatumNach1970OderAlter100Plus)
                        {
                            WohnhaftInDDR = null;
                        }
                    }

                    // Any of the seven flags other than Gemeinschaft makes the aggregate
                    // FamilienstandGueltig be validated again and re-announced, so the view
                    // refreshes its combined error.
                    if (e.PropertyName.Equals(CSUtils.PN(() => FamilienstandLedig)) ||
                        e.PropertyName.Equals(CSUtils.PN(() => FamilienstandVerheiratet)) ||
                        e.PropertyName.Equals(CSUtils.PN(() => FamilienstandGetrennt)) ||
                        e.PropertyName.Equals(CSUtils.PN(() => FamilienstandGeschieden)) ||
                        e.PropertyName.Equals(CSUtils.PN(() => FamilienstandVerwitwet)) ||
                        e.PropertyName.Equals(CSUtils.PN(() => FamilienstandLebenspartnerschaft)) ||
                        e.PropertyName.Equals(CSUtils.PN(() => FamilienstandLebenspartnerVerstorben)))
                    {
                        this.ValidatePropertyAsync(() => FamilienstandGueltig);
                        NotifyOfPropertyChange(() => FamilienstandGueltig);
                    }
                }
                finally
                {
                    // Clearing the guard in finally keeps an exception from leaving the handler
                    // blocked for all later changes.
                    inSelf_PropertyChanged = false;
                }
            }
        }

        /// <summary>
        /// The base handler runs first. With no Model, none of the checks below run.
        /// </summary>
        protected override void OnCollectionChanged(string propertyName, string itemPropertyName)
        {
            base.OnCollectionChanged(propertyName, itemPropertyName);
            if (Model != null)
            {
                // A change to current or earlier nationalities resets the birth-state
                // confirmation. Each parent IErgaenzendeAngabenCollector is then told to refresh
                // its automatic supplementary data, and the aggregate
                // StaatsangehoerigkeitenGueltig is validated again and announced.
                if (string.Equals(propertyName, CSUtils.PN(() => Staatsangehoerigkeiten)) || string.Equals(propertyName, CSUtils.PN(() => FruehereStaatsangehoerigkeiten)))
                {
                    Model.NationalityDiffersFromBirthStateConfirmed.Confirmed = false;
                    ViewModelUtils.ApplyToParent<IErgaenzendeAngabenCollector>(this, (eac, userData) => { eac.AutomatischeErgaenzendeAngabenChanged(); return true; }, null);
                    this.ValidatePropertyAsync(() => StaatsangehoerigkeitenGueltig);
                    NotifyOfPropertyChange(() => StaatsangehoerigkeitenGueltig);
                }
                // When the list gets its first entries and the "no earlier names" question is
                // still unanswered (null), it is answered false, because entries exist. An
                // existing true or false is left alone. Example: null with one entry becomes
                // false, and a later second entry changes nothing.
                if (string.Equals(propertyName, CSUtils.PN(() => FruehereNamen)) && FruehereNamen.Count > 0)
                {
                    if (!KeineFruehereNamen.HasValue)
                    {
                        KeineFruehereNamen = false;
                        NotifyOfPropertyChange(() => KeineFruehereNamen);
                    }
                }
                // The same rule for earlier first names: an unanswered KeineFruehereVornamen
                // becomes false once the list has an entry.
                if (string.Equals(propertyName, CSUtils.PN(() => FruehereVornamen)) && FruehereVornamen.Count > 0)
                {
                    if (!KeineFruehereVornamen.HasValue)
                    {
                        KeineFruehereVornamen = false;
                        NotifyOfPropertyChange(() => KeineFruehereVornamen);
                    }
                }
                // The same rule for additional first names, applied to KeineWeiterenVornamen.
                if (string.Equals(propertyName, CSUtils.PN(() => WeitereVornamen)) && WeitereVornamen.Count > 0)
                {
                    if (!KeineWeiterenVornamen.HasValue)
                    {
                        KeineWeiterenVornamen = false;
                        NotifyOfPropertyChange(() => KeineWeiterenVornamen);
                    }
                }
                // The same rule for earlier nationalities. This list also triggered the
                // confirmation reset above in the same call.
                if (string.Equals(propertyName, CSUtils.PN(() => FruehereStaatsangehoerigkeiten)) && FruehereStaatsangehoerigkeiten.Count > 0)
                {
                    if (!KeineFrueherenStaatsangehoerigkeiten.HasValue)
                    {
                        KeineFrueherenStaatsangehoerigkeiten = false;
                        NotifyOfPropertyChange(() => KeineFrueherenStaatsangehoerigkeiten);
                    }
                }
            }
        }

    }
}
