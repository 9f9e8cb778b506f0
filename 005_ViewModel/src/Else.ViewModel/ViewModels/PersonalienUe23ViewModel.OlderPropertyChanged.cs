/*
 * Reacts to this view model's own property changes and keeps related fields consistent. Setting a
 * marital-status flag clears the flags it excludes, while clearing one re-validates the others.
 * Each marital-status change refreshes partner data and the combined validity. Profession,
 * birth-date, birth-place, birth-state and photo-year changes reset dependent values or
 * confirmations on Model. A WohnhaftInDDR change awaits UpdateWohnsitzeDDR and can roll back three
 * fields to the values recorded at the previous such change. All of this runs under the
 * inSelf_PropertyChanged guard, which is shared with the finally block and covers the await.
 */
namespace Else.ViewModel.ViewModels
{
    using System.ComponentModel;
    using Base.Types;
    using Base.Utils;
    using Caliburn.Micro;
    using Model.Models;
    using Else.Base.MasterData;
    using Else.Base.ResxStrings;
    using Model.MasterData;
    using ViewModel.Framework;
    using ViewModel.Interfaces;
    using ViewModel.Ui;
    using ViewModel.Wpf;
    using static Else.Base.Utils.CSUtils;

    public partial class PersonalienUe23ViewModel : ValidatableScreen, IPersonalienUe23
    {
        /// <summary>
        /// The guard flag is set before the await in the WohnhaftInDDR branch and reset only in
        /// finally, so every property change raised while UpdateWohnsitzeDDR is pending is also
        /// ignored by this handler.
        /// </summary>
        private async void Self_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // To avoid Stack Overflow
            if (this.inSelf_PropertyChanged)
            {
                // Assignments made further down arrive here as nested calls and are dropped, so
                // the branch for each property that is changed as a side effect does not run,
                // including its clearing, validation and UpdateLebenspartner steps.
                return;
            }

            try
            {
                // Set before any branch so that every property assignment made below is covered by
                // the guard.
                this.inSelf_PropertyChanged = true;

                if (e.PropertyName.Equals(PN(() => this.FamilienstandLedig)))
                {
                    // Only a true value clears the other flags. Any other value takes the else
                    // branch.
                    if (this.FamilienstandLedig == true)
                    {
                        // Ledig excludes all five other status flags. Gemeinschaft and
                        // LebenspartnerVerstorben are left unchanged here.
                        this.FamilienstandVerheiratet = false;
                        this.FamilienstandVerwitwet = false;
                        this.FamilienstandGeschieden = false;
                        this.FamilienstandLebenspartnerschaft = false;
                        this.FamilienstandGetrennt = false;
                    }
                    else
                    {
                        // Once this flag is no longer set, the other flags' validation results are
                        // recomputed. The returned tasks are not awaited, so the handler continues
                        // at once.
                        this.ValidatePropertyAsync(() => this.FamilienstandVerheiratet);
                        this.ValidatePropertyAsync(() => this.FamilienstandVerwitwet);
                        this.ValidatePropertyAsync(() => this.FamilienstandGeschieden);
                        this.ValidatePropertyAsync(() => this.FamilienstandLebenspartnerschaft);
                        this.ValidatePropertyAsync(() => this.FamilienstandGetrennt);
                    }

                    // Runs whether the flag was set or cleared.
                    this.UpdateLebenspartner();

                    // Grundvorraussetzungen neu prüfen
                    this.HasErrorsChangedByChange = true;
                }
                else if (e.PropertyName.Equals(PN(() => this.FamilienstandVerheiratet)))
                {
                    // Getrennt is not cleared here, so Verheiratet and Getrennt can both stay
                    // true.
                    if (this.FamilienstandVerheiratet == true)
                    {
                        this.FamilienstandLedig = false;
                        this.FamilienstandVerwitwet = false;
                        this.FamilienstandGeschieden = false;
                        this.FamilienstandLebenspartnerschaft = false;
                    }
                    else
                    {
                        // Getrennt is not re-validated in this branch, which matches its not being
                        // cleared above.
                        this.ValidatePropertyAsync(() => this.FamilienstandLedig);
                        this.ValidatePropertyAsync(() => this.FamilienstandVerwitwet);
                        this.ValidatePropertyAsync(() => this.FamilienstandGeschieden);
                        this.ValidatePropertyAsync(() => this.FamilienstandLebenspartnerschaft);
                    }

                    this.UpdateLebenspartner();

                    // Grundvorraussetzungen neu prüfen
                    this.HasErrorsChangedByChange = true;
                }
                else if (e.PropertyName.Equals(PN(() => this.FamilienstandVerwitwet)))
                {
                    // Verwitwet clears the same five flags as Ledig does, Getrennt included.
                    if (this.FamilienstandVerwitwet == true)
                    {
                        this.FamilienstandLedig = false;
                        this.FamilienstandVerheiratet = false;
                        this.FamilienstandGeschieden = false;
                        this.FamilienstandLebenspartnerschaft = false;
                        this.FamilienstandGetrennt = false;
                    }
                    else
                    {
                        this.ValidatePropertyAsync(() => this.FamilienstandLedig);
                        this.ValidatePropertyAsync(() => this.FamilienstandVerheiratet);
                        this.ValidatePropertyAsync(() => this.FamilienstandGeschieden);
                        this.ValidatePropertyAsync(() => this.FamilienstandLebenspartnerschaft);
                        this.ValidatePropertyAsync(() => this.FamilienstandGetrennt);
                    }

                    this.UpdateLebenspartner();

                    // Grundvorraussetzungen neu prüfen
                    this.HasErrorsChangedByChange = true;
                }
                else if (e.PropertyName.Equals(PN(() => this.FamilienstandGeschieden)))
                {
                    // Geschieden excludes every flag except Gemeinschaft and
                    // LebenspartnerVerstorben.
                    if (this.FamilienstandGeschieden == true)
                    {
                        this.FamilienstandLedig = false;
                        this.FamilienstandVerheiratet = false;
                        this.FamilienstandVerwitwet = false;
                        this.FamilienstandLebenspartnerschaft = false;
                        this.FamilienstandGetrennt = false;
                    }
                    else
                    {
                        this.ValidatePropertyAsync(() => this.FamilienstandLedig);
                        this.ValidatePropertyAsync(() => this.FamilienstandVerheiratet);
                        this.ValidatePropertyAsync(() => this.FamilienstandVerwitwet);
                        this.ValidatePropertyAsync(() => this.FamilienstandLebenspartnerschaft);
                        this.ValidatePropertyAsync(() => this.FamilienstandGetrennt);
                    }

                    this.UpdateLebenspartner();

                    // Grundvorraussetzungen neu prüfen
                    this.HasErrorsChangedByChange = true;
                }
                else if (e.PropertyName.Equals(PN(() => this.FamilienstandLebenspartnerschaft)))
                {
                    // Getrennt is kept, so Lebenspartnerschaft and Getrennt can coexist in the
                    // same way as Verheiratet and Getrennt.
                    if (this.FamilienstandLebenspartnerschaft == true)
                    {
                        this.FamilienstandLedig = false;
                        this.FamilienstandVerheiratet = false;
                        this.FamilienstandVerwitwet = false;
                        this.FamilienstandGeschieden = false;
                    }
                    else
                    {
                        this.ValidatePropertyAsync(() => this.FamilienstandLedig);
                        this.ValidatePropertyAsync(() => this.FamilienstandVerheiratet);
                        this.ValidatePropertyAsync(() => this.FamilienstandVerwitwet);
                        this.ValidatePropertyAsync(() => this.FamilienstandGeschieden);
                    }

                    this.UpdateLebenspartner();

                    // Grundvorraussetzungen neu prüfen
                    this.HasErrorsChangedByChange = true;
                }
                else if (e.PropertyName.Equals(PN(() => this.FamilienstandGetrennt)))
                {
                    // Only Ledig, Verwitwet and Geschieden are cleared. Verheiratet and
                    // Lebenspartnerschaft are left as they are, so for example Verheiratet=true
                    // plus Getrennt=true remains a valid combination.
                    if (this.FamilienstandGetrennt == true)
                    {
                        this.FamilienstandLedig = false;
                        this.FamilienstandVerwitwet = false;
                        this.FamilienstandGeschieden = false;
                    }
                    else
                    {
                        this.ValidatePropertyAsync(() => this.FamilienstandLedig);
                        this.ValidatePropertyAsync(() => this.FamilienstandVerwitwet);
                        this.ValidatePropertyAsync(() => this.FamilienstandGeschieden);
                    }

                    this.UpdateLebenspartner();

                    // Grundvorraussetzungen neu prüfen
                    this.HasErrorsChangedByChange = true;
                }
                else if (e.PropertyName.Equals(PN(() => this.FamilienstandGemeinschaft)))
                {
                    // Gemeinschaft clears no other flag. It only refreshes partner data, and it is
                    // also absent from the FamilienstandGueltig check at the end.
                    this.UpdateLebenspartner();

                    // Grundvorraussetzungen neu prüfen
                    this.HasErrorsChangedByChange = true;
                }
                else if (e.PropertyName.Equals(PN(() => this.FamilienstandLebenspartnerVerstorben)))
                {
                    // This flag excludes all six other status flags, Getrennt included.
                    if (this.FamilienstandLebenspartnerVerstorben == true)
                    {
                        this.FamilienstandVerwitwet = false;
                        this.FamilienstandLedig = false;
                        this.FamilienstandVerheiratet = false;
                        this.FamilienstandGeschieden = false;
                        this.FamilienstandLebenspartnerschaft = false;
                        this.FamilienstandGetrennt = false;
                    }
                    else
                    {
                        this.ValidatePropertyAsync(() => this.FamilienstandVerwitwet);
                        this.ValidatePropertyAsync(() => this.FamilienstandLedig);
                        this.ValidatePropertyAsync(() => this.FamilienstandVerheiratet);
                        this.ValidatePropertyAsync(() => this.FamilienstandGeschieden);
                        this.ValidatePropertyAsync(() => this.FamilienstandLebenspartnerschaft);
                        this.ValidatePropertyAsync(() => this.FamilienstandGetrennt);
                    }

                    this.UpdateLebenspartner();

                    // Grundvorraussetzungen neu prüfen
                    this.HasErrorsChangedByChange = true;
                }
                else if (e.PropertyName.Equals(PN(() => this.MDBeruf)))
                {
                    // Ranks is loaded only while it is still null, so a later profession change
                    // does not start stateRanks again once Ranks is set.
                    if (this.IstSoldatOderBeamter)
                    {
                        if (this.Ranks == null)
                        {
                            this.stateRanks.Start(null);
                        }
                    }
                    else
                    {
                        // Any profession that is neither soldier nor civil servant discards a
                        // previously chosen Dienstgrad.
                        this.Dienstgrad = null;
                    }
                }
                else if (e.PropertyName.Equals(PN(() => this.Geburtsort)) && this.Model != null)
                {
                    ((PersonalienCommonModel)this.Model).CityNotFromListConfirmed.Confirmed = false;
                }
                else if (e.PropertyName.Equals(PN(() => this.WohnhaftInDDR)))
                {
                    // When the flag becomes true, the boolean result of UpdateWohnsitzeDDR is
                    // ignored and no rollback can happen.
                    if (this.WohnhaftInDDR == true)
                    {
                        await this.UpdateWohnsitzeDDR();
                    }
                    else
                    {
                        // For false or null, a false result from UpdateWohnsitzeDDR restores
                        // WohnhaftInDDR and both birth-date fields. Example: the flag goes from
                        // true to false and the update returns false, so the flag returns to true
                        // and the dates revert to the values stored at the previous change of this
                        // flag.
                        if (!await this.UpdateWohnsitzeDDR())
                        {
                            // The guard is still set, so these restoring assignments do not
                            // re-enter this branch or the birth-date branches.
                            this.WohnhaftInDDR = this.lastWohnhaftInDDR;
                            this.GeburtsDatumPKText = this.lastGeburtsDatumPKText;
                            this.GeburtsDatum = this.lastGeburtsDatum;
                        }
                    }

                    // Records the baseline for the next rollback. The last* fields are updated
                    // only here, so they hold the dates as of the most recent WohnhaftInDDR
                    // change, not the latest date edit.
                    this.lastWohnhaftInDDR = this.WohnhaftInDDR;
                    this.lastGeburtsDatumPKText = this.GeburtsDatumPKText;
                    this.lastGeburtsDatum = this.GeburtsDatum;
                }
                else if (e.PropertyName.Equals(PN(() => this.GeburtsDatumPKText)))
                {
                    // The date is taken from the model's BirthDay only when this change is not a
                    // dependent notification and Model exists. The nested GeburtsDatum change that
                    // this causes is dropped by the guard.
                    if (!this.IsDependentPropertyNotifying && (this.Model != null))
                    {
                        this.GeburtsDatum = ((PersonalienbPmbPCommonModel)this.Model).GeburtsdatumOderPersonenKennfiffer.BirthDay;
                    }

                    // The partner view model is looked up through the accessor, and its
                    // Personenkennziffer is re-checked after every PK-text change. The lookup may
                    // return null, which skips the check.
                    var lp = this.GetViewModelObject<IPersonalienLebenspartner>(Framework.Accessors.LebenspartnerPersonalien.Value);
                    if (lp != null)
                    {
                        lp.ValidatePersonenkennziffer();
                    }
                }
                else if (e.PropertyName.Equals(PN(() => this.Geburtsstaat)) && this.Model != null)
                {
                    ((PersonalienbPmbPCommonModel)this.Model).NationalityDiffersFromBirthStateConfirmed.Confirmed = false;
                }
                else if (e.PropertyName.Equals(PN(() => this.JahrDesFotos)) && this.Model != null)
                {
                    ((PersonalienbPmbPCommonModel)this.Model).PictureRequiredConfirmed.Confirmed = false;
                }

                // This check runs after the chain above, separately from it, so it handles both
                // date properties. A GeburtsDatum set at the PK-text branch reaches this check
                // only through the PK-text name.
                if (e.PropertyName.Equals(PN(() => this.GeburtsDatum)) || e.PropertyName.Equals(PN(() => this.GeburtsDatumPKText)))
                {
                    // When this condition holds, the DDR question is reset to null. Because of the
                    // guard, the WohnhaftInDDR branch does not run for this change, so the last*
                    // fields are not updated.
                    if (this.GeburtsdatumNach1970OderAlter100Plus)
                    {
                        this.WohnhaftInDDR = null;
                    }
                }

                // Covers seven of the status flags. Gemeinschaft is not among them.
                if (e.PropertyName.Equals(PN(() => this.FamilienstandLedig)) ||
           e.PropertyName.Equals(PN(() => this.FamilienstandVerheiratet)) ||
           e.PropertyName.Equals(PN(() => this.FamilienstandGetrennt)) ||
           e.PropertyName.Equals(PN(() => this.FamilienstandGeschieden)) ||
           e.PropertyName.Equals(PN(() => this.FamilienstandVerwitwet)) ||
           e.PropertyName.Equals(PN(() => this.FamilienstandLebenspartnerschaft)) ||
           e.PropertyName.Equals(PN(() => this.FamilienstandLebenspartnerVerstorben)))
                {
                    // The combined validity is re-validated without awaiting, and then listeners
                    // are notified so that bindings re-read it.
                    _ = this.ValidatePropertyAsync(() => this.FamilienstandGueltig);
                    this.NotifyOfPropertyChange(() => this.FamilienstandGueltig);
                }
            }
            finally
            {
                // Runs on normal exit, on an exception, and after the awaited update completes, so
                // later property changes are handled again.
                this.inSelf_PropertyChanged = false;
            }
        }
    }
}
