/*
 * Keeps the personal-details form consistent whenever one of its properties changes, with one
 * handler that dispatches on the changed property name. It keeps the marital-status check boxes
 * mutually exclusive and resets confirmation flags on the model when related inputs change. It
 * also loads or clears rank data depending on the profession, derives the birth date from the
 * entered text, and rolls back the residence-in-DDR answer when updating the DDR residences fails.
 * A guard flag, held until the whole method finishes, stops re-entry while the handler runs.
 */
using Caliburn.Micro;
using Else.Base;
using Else.Base.BaseTypes;
using Else.Base.Dialog;
using Else.Base.MasterData;
using Else.Base.Types;
using Else.Base.Utils;
using Else.Base.Validation;
using Else.Model.BaseTypes;
using Else.Model.MasterData;
using Else.Model.Models;
using Else.Resources;
using Else.ResourceLib.Resources;
using Else.ViewModel.Framework;
using Else.ViewModel.Framework.BaseTypes;
using Else.ViewModel.Interfaces;
using Else.ViewModel.Mediators;
using Else.ViewModel.Validation;
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using static Else.Base.Utils.CSUtils;

namespace Else.ViewModel.ViewModels
{
    public partial class PersonalienUe1ViewModel
        : ValidatableScreen, IPersonalienUe1
    {
        /// <summary>
        /// The if/else-if chain runs at most one branch per property name. The two checks after the
        /// chain run for every name, so a single change can pass through both parts.
        /// </summary>
        protected override async void PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // While the flag is set, any call returns at once, so assignments made below cannot
            // run these branches again if their notifications come back here. The flag is cleared
            // only in the finally, so it stays set across the awaits in the WohnhaftInDDR branch,
            // and any changes raised during that time are skipped by this handler.
            if (inSelf_PropertyChanged) return;
            inSelf_PropertyChanged = true;

            // The try/finally clears the guard even when a branch throws, so later changes are
            // still handled.
            try
            {
                // Choosing 'ledig' clears all five other exclusive states. Unchecking it re-runs
                // validation of those five instead; these validations are started and not awaited.
                if (e.PropertyName.Equals(PN(() => FamilienstandLedig)))
                {
                    if (this.FamilienstandLedig == true)
                    {
                        FamilienstandVerheiratet = false;
                        FamilienstandVerwitwet = false;
                        FamilienstandGeschieden = false;
                        FamilienstandLebenspartnerschaft = false;
                        FamilienstandGetrennt = false;
                    }
                    else
                    {
                        ValidatePropertyAsync(() => FamilienstandVerheiratet);
                        ValidatePropertyAsync(() => FamilienstandVerwitwet);
                        ValidatePropertyAsync(() => FamilienstandGeschieden);
                        ValidatePropertyAsync(() => FamilienstandLebenspartnerschaft);
                        ValidatePropertyAsync(() => FamilienstandGetrennt);
                    }
                    // Every marital branch updates the partner data and sets this flag, whether
                    // the box was checked or unchecked.
                    UpdateLebenspartner();
                    HasErrorsChangedByChange = true;
                }
                else if (e.PropertyName.Equals(PN(() => FamilienstandVerheiratet)))
                {
                    if (this.FamilienstandVerheiratet == true)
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
                    UpdateLebenspartner();
                    HasErrorsChangedByChange = true;
                }
                else if (e.PropertyName.Equals(PN(() => FamilienstandVerwitwet)))
                {
                    if (this.FamilienstandVerwitwet == true)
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
                    UpdateLebenspartner();
                    HasErrorsChangedByChange = true;
                }
                else if (e.PropertyName.Equals(PN(() => FamilienstandGeschieden)))
                {
                    if (this.FamilienstandGeschieden == true)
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
                    UpdateLebenspartner();
                    HasErrorsChangedByChange = true;
                }
                else if (e.PropertyName.Equals(PN(() => FamilienstandLebenspartnerschaft)))
                {
                    if (this.FamilienstandLebenspartnerschaft == true)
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
                    UpdateLebenspartner();
                    HasErrorsChangedByChange = true;
                }
                else if (e.PropertyName.Equals(PN(() => FamilienstandGetrennt)))
                {
                    if (this.FamilienstandGetrennt == true)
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
                    UpdateLebenspartner();
                    HasErrorsChangedByChange = true;
                }
                else if (e.PropertyName.Equals(PN(() => FamilienstandGemeinschaft)))
                {
                    UpdateLebenspartner();
                    HasErrorsChangedByChange = true;
                }
                else if (e.PropertyName.Equals(PN(() => FamilienstandLebenspartnerVerstorben)))
                {
                    if (this.FamilienstandLebenspartnerVerstorben == true)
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
                    UpdateLebenspartner();
                    HasErrorsChangedByChange = true;
                }
                else if (e.PropertyName.Equals(PN(() => MDBeruf)))
                {
                    if (IstSoldatOderBeamter)
                    {
                        if (this.Ranks is null)
                            stateRanks.Start(null);
                    }
                    else
                        Dienstgrad = null;
                }
                else if (e.PropertyName.Equals(PN(() => Geburtsort)))
                {
                    if (!(this.Model is null))
                        Model.CityNotFromListConfirmed.Confirmed = false;
                }
                else if (e.PropertyName.Equals(PN(() => WohnhaftInDDR)))
                {
                    // "Not true" covers both false and null. When UpdateWohnsitzeDDR returns
                    // false, the answer and both birth-date values are restored from the last
                    // snapshot. ConfigureAwait(true) resumes on the captured context, so the
                    // setters run where the change started.
                    if (this.WohnhaftInDDR != true)
                    {
                        var res = await UpdateWohnsitzeDDR().ConfigureAwait(true);
                        if (!res)
                        {
                            // These restoring assignments happen while the guard is set, so they
                            // do not re-enter this branch.
                            WohnhaftInDDR = lastWohnhaftInDDR;
                            GeburtsDatumPKText = lastGeburtsDatumPKText;
                            GeburtsDatum = lastGeburtsDatum;
                        }
                    }
                    else
                        await UpdateWohnsitzeDDR().ConfigureAwait(true);

                    // The snapshot is taken after both paths. Example: the snapshot holds true and
                    // date X; the user sets false and the update returns false; the answer goes
                    // back to true with date X, and the snapshot stays true/X.
                    lastWohnhaftInDDR = WohnhaftInDDR;
                    lastGeburtsDatumPKText = GeburtsDatumPKText;
                    lastGeburtsDatum = GeburtsDatum;
                }
                else if (e.PropertyName.Equals(PN(() => GeburtsDatumPKText)))
                {
                    // The birth date is read from the model's combined birth-date/identifier value
                    // unless a dependent-property notification is in progress. After that, the
                    // partner view model, if one is found, revalidates its Personenkennziffer.
                    if (!IsDependentPropertyNotifying && !(Model is null))
                        GeburtsDatum = Model.GeburtsdatumOderPersonenKennfiffer.BirthDay;

                    var p = this.GetViewModelObject<IPersonalienLebenspartner>(Accessors.LebenspartnerPersonalien.Value);
                    p?.ValidatePersonenkennziffer();
                }
                else if (e.PropertyName.Equals(PN(() => Geburtsstaat)))
                {
                    // A new birth state resets the confirmation that the nationality differs from
                    // it.
                    Model.NationalityDiffersFromBirthStateConfirmed.Confirmed = false;
                }
                else if ((e.PropertyName.Equals(PN(() => JahrDesFotos))))
                {
                    // A new photo year resets the confirmation about the required picture.
                    if (!(Model is null))
                        Model.PictureRequiredConfirmed.Confirmed = false;
                }

                // This check runs after the chain, so for GeburtsDatumPKText the GeburtsDatum
                // derived above is already set when the condition is read.
                if (e.PropertyName.Equals(PN(() => GeburtsDatum)) ||
                    e.PropertyName.Equals(PN(() => GeburtsDatumPKText)))
                {
                    if (GeburtsdatumNach1970OderAlter100Plus)
                        WohnhaftInDDR = null;
                }

                // Any of the seven exclusive marital flags (not Gemeinschaft) revalidates the
                // overall marital-status validity and raises a notification for it.
                if ((e.PropertyName.Equals(PN(() => FamilienstandLedig)) ||
                    e.PropertyName.Equals(PN(() => FamilienstandVerheiratet)) ||
                    e.PropertyName.Equals(PN(() => FamilienstandGetrennt)) ||
                    e.PropertyName.Equals(PN(() => FamilienstandGeschieden)) ||
                    e.PropertyName.Equals(PN(() => FamilienstandVerwitwet)) ||
                    e.PropertyName.Equals(PN(() => FamilienstandLebenspartnerschaft)) ||
                    e.PropertyName.Equals(PN(() => FamilienstandLebenspartnerVerstorben))))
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
    }
}
