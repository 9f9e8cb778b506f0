/*
 * Keeps the fields of the personal-data screen consistent with each other as they change.
 * Self_PropertyChanged reacts to the view model's own property notifications. It makes the
 * marital-status flags exclude one another, refreshes partner data and validation, and resets
 * model confirmations when the values they confirmed change. It also rolls back the DDR residence
 * answer, together with the birth date, if updating the residence list fails. OnCollectionChanged
 * handles edits to the list properties: it refreshes nationality validation, notifies a parent
 * collector and presets the "none" flags once a list gets entries.
 */
using Else.Base;
using Else.Base.MasterData;
using Else.Base.Types;
using Else.Base.Utils;
using Else.Model;
using Else.Model.Items;
using Else.Model.MasterData;
using Else.Model.Models;
using Else.ViewModel.Framework;
using Else.ViewModel.Interfaces;
using Else.ViewModel.Items;
using Else.WpfBase.Authorization;
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;

namespace Else.ViewModel.ViewModels
{
    public partial class PersonalienUe23ViewModel : ValidatableScreen, IPersonalienUe23
    {
        // Validatoren und Propertychanged
        #region Validatoren und Propertychanged

        #region Familienstand

        private async void Self_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Re-entrancy guard: assignments further down that raise a notification land here
            // again and return at once, so one change does not cascade into the branches of the
            // properties it resets. The flag is cleared only in finally, so it also stays set
            // while the DDR branch awaits, and notifications raised during that wait are skipped
            // too.
            if (inSelf_PropertyChanged)
                return;
            try
            {
                inSelf_PropertyChanged = true;
                // At most one branch of this chain runs per call; the two checks after the chain
                // run independently of it.
                if (e.PropertyName.Equals(CSUtils.PN(() => FamilienstandLedig)))
                {
                    // Any value other than true takes the else branch. Choosing Ledig clears every
                    // other status. For example, Ledig = true while Verheiratet and Getrennt are
                    // true leaves both false, and their own notifications are swallowed by the
                    // guard.
                    if (FamilienstandLedig == true)
                    {

                        FamilienstandVerheiratet        = false;
                        FamilienstandVerwitwet          = false;
                        FamilienstandGeschieden         = false;
                        FamilienstandLebenspartnerschaft= false;
                        FamilienstandGetrennt           = false;
                    }
                    else
                    {
                        // Unsetting a status leaves the others as they are and only re-runs their
                        // validation, so their error state is recomputed against the new
                        // combination.
                        ValidatePropertyAsync(() => FamilienstandVerheiratet);
                        ValidatePropertyAsync(() => FamilienstandVerwitwet);
                        ValidatePropertyAsync(() => FamilienstandGeschieden);
                        ValidatePropertyAsync(() => FamilienstandLebenspartnerschaft);
                        ValidatePropertyAsync(() => FamilienstandGetrennt);
                    }
                    // Every status branch ends the same way: it refreshes the partner data and
                    // marks that the error state changed through this edit.
                    UpdateLebenspartner();
                    HasErrorsChangedByChange = true;
                }
                else if (e.PropertyName.Equals(CSUtils.PN(() => FamilienstandVerheiratet)))
                {
                    if (FamilienstandVerheiratet == true)
                    {
                        // Getrennt is not cleared here, so Verheiratet and Getrennt can be set
                        // together.
                        FamilienstandLedig              = false;
                        FamilienstandVerwitwet          = false;
                        FamilienstandGeschieden         = false;
                        FamilienstandLebenspartnerschaft= false;
                    }
                    else
                    {
                        ValidatePropertyAsync(() => FamilienstandLedig);
                        ValidatePropertyAsync(() => FamilienstandVerwitwet);
                        ValidatePropertyAsync(() => FamilienstandGeschieden);
                        ValidatePropertyAsync(() => FamilienstandLebenspartnerschaft);

                    }
                    UpdateLebenspartner();
                    HasErrorsChangedByChange = true;
                }
                else if (e.PropertyName.Equals(CSUtils.PN(() => FamilienstandVerwitwet)))
                {
                    if (FamilienstandVerwitwet == true)
                    {
                        FamilienstandLedig              = false;
                        FamilienstandVerheiratet        = false;
                        FamilienstandGeschieden         = false;
                        FamilienstandLebenspartnerschaft= false;
                        FamilienstandGetrennt           = false;
                    }
                    else
                    {
                        ValidatePropertyAsync(() => FamilienstandLedig);
                        ValidatePropertyAsync(() => FamilienstandVerheiratet);
                        ValidatePropertyAsync(() => FamilienstandGeschieden);
                        ValidatePropertyAsync(() => FamilienstandLebenspartnerschaft);
                        ValidatePropertyAsync(() => FamilienstandGetrennt);
                    }
                    UpdateLebenspartner();
                    HasErrorsChangedByChange = true;
                }
                else if (e.PropertyName.Equals(CSUtils.PN(() => FamilienstandGeschieden)))
                {
                    if (FamilienstandGeschieden == true)
                    {
                        FamilienstandLedig              = false;
                        FamilienstandVerheiratet        = false;
                        FamilienstandVerwitwet          = false;
                        FamilienstandLebenspartnerschaft= false;
                        FamilienstandGetrennt           = false;
                    }
                    else
                    {
                        ValidatePropertyAsync(() => FamilienstandLedig);
                        ValidatePropertyAsync(() => FamilienstandVerheiratet);
                        ValidatePropertyAsync(() => FamilienstandVerwitwet);
                        ValidatePropertyAsync(() => FamilienstandLebenspartnerschaft);
                        ValidatePropertyAsync(() => FamilienstandGetrennt);
                    }
                    UpdateLebenspartner();
                    HasErrorsChangedByChange = true;
                }
                else if(e.PropertyName.Equals(CSUtils.PN(() => FamilienstandLebenspartnerschaft)))
                {
                    if (FamilienstandLebenspartnerschaft == true)
                    {
                        // As with Verheiratet, Getrennt is left untouched here.
                        FamilienstandLedig              = false;
                        FamilienstandVerheiratet        = false;
                        FamilienstandVerwitwet          = false;
                        FamilienstandGeschieden         = false;
                    }
                    else
                    {
                        ValidatePropertyAsync(() => FamilienstandLedig);
                        ValidatePropertyAsync(() => FamilienstandVerheiratet);
                        ValidatePropertyAsync(() => FamilienstandVerwitwet);
                        ValidatePropertyAsync(() => FamilienstandGeschieden);
                    }
                    UpdateLebenspartner();
                    HasErrorsChangedByChange = true;
                }
                else if (e.PropertyName.Equals(CSUtils.PN(() => FamilienstandGetrennt)))
                {
                    if (FamilienstandGetrennt == true)
                    {
                        // Getrennt clears only Ledig, Verwitwet and Geschieden, so an existing
                        // Verheiratet or Lebenspartnerschaft stays combined with it.
                        FamilienstandLedig      = false;
                        FamilienstandVerwitwet  = false;
                        FamilienstandGeschieden = false;
                    }
                    else
                    {
                        ValidatePropertyAsync(() => FamilienstandLedig);
                        ValidatePropertyAsync(() => FamilienstandVerwitwet);
                        ValidatePropertyAsync(() => FamilienstandGeschieden);
                    }
                    UpdateLebenspartner();
                    HasErrorsChangedByChange = true;
                }
                else if (e.PropertyName.Equals(CSUtils.PN(() => FamilienstandGemeinschaft)))
                {
                    // Gemeinschaft excludes nothing. It only refreshes partner data and, unlike
                    // the other flags, is not part of the FamilienstandGueltig check at the end.
                    UpdateLebenspartner();
                    HasErrorsChangedByChange = true;
                }
                else if (e.PropertyName.Equals(CSUtils.PN(() => FamilienstandLebenspartnerVerstorben)))
                {
                    if (FamilienstandLebenspartnerVerstorben == true)
                    {
                        // A deceased partner clears all six other status flags, including
                        // Getrennt.
                        FamilienstandVerwitwet      = false;
                        FamilienstandLedig          = false;
                        FamilienstandVerheiratet    = false;
                        FamilienstandGeschieden     = false;
                        FamilienstandLebenspartnerschaft = false;
                        FamilienstandGetrennt       = false;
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
                    UpdateLebenspartner();
                    HasErrorsChangedByChange = true;

                }
                else if (e.PropertyName.Equals(CSUtils.PN(() => MDBeruf)))
                {

                    // stateRanks is started only while Ranks is still null, so once the list is
                    // present, later profession changes do not start it again.
                    if (IstSoldatOderBeamter)
                    {
                        if (Ranks == null)
                        {
                            stateRanks.Start(null);
                        }
                    }
                    else
                    {
                        // For any profession outside soldier or civil servant, a previously chosen
                        // rank is removed.
                        Dienstgrad = null;
                    }
                }
                else if (e.PropertyName.Equals(CSUtils.PN(() => Geburtsort)))
                {
                    // A new birthplace invalidates the earlier confirmation that the city is not
                    // from the list, so it has to be confirmed again.
                    if (Model != null)
                        Model.CityNotFromListConfirmed.Confirmed = false;
                }
                else if (e.PropertyName.Equals(CSUtils.PN(() => WohnhaftInDDR)))
                {
                    // When the answer is not true, the result of the residence update decides
                    // whether the change stands. On false, the answer and both birth date fields
                    // return to the values saved after the last pass. When the answer is true, the
                    // update runs but its result is ignored.
                    if (WohnhaftInDDR != true)
                    {
                        if (!await UpdateWohnsitzeDDR())
                        {
                            // These assignments happen under the guard, so they do not re-run this
                            // branch or the birth date check below.
                            WohnhaftInDDR = lastWohnhaftInDDR;
                            GeburtsDatumPKText = lastGeburtsDatumPKText;
                            GeburtsDatum = lastGeburtsDatum;
                        }
                    }
                    else
                    {
                        await UpdateWohnsitzeDDR();
                    }

                    // Snapshot for the next rollback. It is taken after a rollback as well, so it
                    // then holds the restored values.
                    lastWohnhaftInDDR = WohnhaftInDDR;
                    lastGeburtsDatumPKText = GeburtsDatumPKText;
                    lastGeburtsDatum = GeburtsDatum;
                }
                else if (e.PropertyName.Equals(CSUtils.PN(() => GeburtsDatumPKText)))
                {
                    // The birth date is taken from the model's combined birth date / personal ID
                    // value and copied into GeburtsDatum. This is skipped while dependent
                    // properties are being notified or when no Model is loaded.
                    if (!IsDependentPropertyNotifying && Model != null)
                    {
                        Date? birthday = Model.GeburtsdatumOderPersonenKennfiffer.BirthDay;

                        GeburtsDatum = birthday;
                    }
                    {
                        // Independently of the copy above, the partner's personal-data view model,
                        // if one is found, re-validates its personal ID.
                        if (Accessors.GetViewModelObject<IPersonalienLebenspartner>(
                            this,
                            Accessors.LebenspartnerPersonalien.Value) is IPersonalienLebenspartner personalien)

                        personalien.ValidatePersonenkennziffer();
                    }
                }

                else if (e.PropertyName.Equals(CSUtils.PN(() => Geburtsstaat)))
                {
                    // A changed birth state resets the confirmation that the nationality differs
                    // from it.
                    Model.NationalityDiffersFromBirthStateConfirmed.Confirmed = false;
                }
                else if (e.PropertyName.Equals(CSUtils.PN(() => JahrDesFotos)))
                {
                    // A new photo year resets the confirmation tied to the required picture.
                    if (Model != null)
                        Model.PictureRequiredConfirmed.Confirmed = false;
                }

                // GeburtsDatumPKText is listed too because the GeburtsDatum assignment made in its
                // branch is swallowed by the guard and would not reach this check on its own.
                if (e.PropertyName.Equals(CSUtils.PN(() => GeburtsDatum))
                        || e.PropertyName.Equals(CSUtils.PN(() => GeburtsDatumPKText))
                        )
                {
                    // For such birth dates the DDR residence answer is cleared to null. That
                    // assignment is also swallowed by the guard, so neither the WohnhaftInDDR
                    // branch nor its snapshot runs.
                    if (GeburtsdatumNach1970OderAlter100Plus)
                    {
                        WohnhaftInDDR  = null;
                    }
                }


                // Every status flag except Gemeinschaft re-validates the aggregate
                // FamilienstandGueltig and raises its notification so bindings read it again.
                if (   e.PropertyName.Equals(CSUtils.PN(() => FamilienstandLedig))
                    || e.PropertyName.Equals(CSUtils.PN(() => FamilienstandVerheiratet))
                    || e.PropertyName.Equals(CSUtils.PN(() => FamilienstandGetrennt))
                    || e.PropertyName.Equals(CSUtils.PN(() => FamilienstandGeschieden))
                    || e.PropertyName.Equals(CSUtils.PN(() => FamilienstandVerwitwet))
                    || e.PropertyName.Equals(CSUtils.PN(() => FamilienstandLebenspartnerschaft))
                    || e.PropertyName.Equals(CSUtils.PN(() => FamilienstandLebenspartnerVerstorben)))
                {
                    ValidatePropertyAsync(() => FamilienstandGueltig);
                    NotifyOfPropertyChange(() => FamilienstandGueltig);
                }

            }
            finally
            {
                inSelf_PropertyChanged = false;
            }
        }

        #endregion

        #region Staatsangehoerigkeit
        
        /// <summary>
        /// Receives the name of the list property that changed. The base handling runs first, then
        /// dependent confirmations, validations and "none" flags are updated.
        /// </summary>
        protected override void OnCollectionChanged(string propertyName, string itemPropertyName)
        {

            base.OnCollectionChanged(propertyName, itemPropertyName);

            if (Model != null)
            {
                // Any edit to current or former nationalities resets the birth-state confirmation.
                // It also calls AutomatischeErgaenzendeAngabenChanged on the
                // IErgaenzendeAngabenCollector reached through ApplyToParent, then re-validates
                // the aggregate nationality check.
                if (   string.Equals(propertyName, CSUtils.PN(() => Staatsangehoerigkeiten))
                    || string.Equals(propertyName, CSUtils.PN(() => FruehereStaatsangehoerigkeiten))
                    )
                {
                    Model.NationalityDiffersFromBirthStateConfirmed.Confirmed = false;

                    ViewModelUtils.ApplyToParent<IErgaenzendeAngabenCollector>(this, 
                                (eac, userData) => { eac.AutomatischeErgaenzendeAngabenChanged(); return true; }, null);

                    ValidatePropertyAsync(() => StaatsangehoerigkeitenGueltig);
                    NotifyOfPropertyChange(() => StaatsangehoerigkeitenGueltig);
                }

                // A non-empty list presets its "none" flag to false only while that flag is still
                // null, so an answer already given is not overwritten. For example, adding the
                // first former name with KeineFruehereNamen null sets it to false, while a true
                // value is kept.
                if (string.Equals(propertyName, CSUtils.PN(() => FruehereNamen)) && FruehereNamen.Count > 0)
                {
                    if (!KeineFruehereNamen.HasValue)
                    {
                        KeineFruehereNamen = false;
                        NotifyOfPropertyChange(() => KeineFruehereNamen);
                    }
                }

                if (string.Equals(propertyName, CSUtils.PN(() => FruehereVornamen)) && FruehereVornamen.Count > 0)
                {
                    if (!KeineFruehereVornamen.HasValue)
                    {
                        KeineFruehereVornamen = false;
                        NotifyOfPropertyChange(() => KeineFruehereVornamen);
                    }
                }
            }

            // These two checks sit outside the Model check, so they follow the same rule even when
            // no Model is loaded.
            if (   string.Equals(propertyName, CSUtils.PN(() => WeitereVornamen))
                && WeitereVornamen.Count > 0)
            {
                if (!KeineWeiterenVornamen.HasValue)
                {
                    KeineWeiterenVornamen = false;
                    NotifyOfPropertyChange(() => KeineWeiterenVornamen);
                }
            }

            // Former nationalities therefore take part twice per edit: in the confirmation and
            // validation refresh above, which needs a Model, and in this flag preset, which does
            // not.
            if (   string.Equals(propertyName, CSUtils.PN(() => FruehereStaatsangehoerigkeiten))
                && FruehereStaatsangehoerigkeiten.Count > 0)
            {
                if (!KeineFrueherenStaatsangehoerigkeiten.HasValue)
                {
                    KeineFrueherenStaatsangehoerigkeiten = false;
                    NotifyOfPropertyChange(() => KeineFrueherenStaatsangehoerigkeiten);
                }
            }

        }
        
        #endregion

        #endregion
    }
}
