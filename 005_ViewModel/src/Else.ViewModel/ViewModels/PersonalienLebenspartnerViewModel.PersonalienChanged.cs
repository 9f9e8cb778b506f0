/*
 * Reacts to property changes on the partner's personal-data view model by dispatching on the
 * changed property name. The marital-status flags are kept consistent: setting one true clears the
 * flags that conflict with it, and clearing one revalidates the others. Getrennt may stay set
 * alongside Verheiratet or Lebenspartnerschaft. Other branches reload dependent data such as
 * ranks, person data and DDR residences, and reset confirmation flags on the model. Checks after
 * the main chain revalidate overall marital validity and notify the parent collector.
 * ignoreSelfPropertyChangedCount stops the handler from acting on its own writes while awaited
 * updates run.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using Caliburn.Micro;
using Else.Base.ApplicationInfos;
using Else.Base.MasterData;
using Else.Base.Utils;
using Else.Base.Utils.CS;
using Else.Base.Types;
using Else.Model;
using Else.Model.Frameworks;
using Else.Model.MasterData;
using Else.Model.Models;
using Else.ViewModel.Framework;
using Else.ViewModel.Interfaces;

namespace Else.ViewModel.ViewModels
{
   public partial class PersonalienLebenspartnerViewModel : ValidatableScreen, IPersonalienLebenspartner, IModelContainer, IErgaenzendeAngabenProvider
   {
      /// <summary>
      /// Being async void, the handler returns to the event source at the first await, so the
      /// awaited branches finish later, and any exception they throw is not seen by the code that
      /// raised the event.
      /// </summary>
      async void OnPersonalienChanged(object sender, PropertyChangedEventArgs e)
      {
         // While the counter is positive the whole handler is skipped, including the shared checks
         // at the end, so writes made inside the guarded branches trigger no follow-up logic.
         if (ignoreSelfPropertyChangedCount > 0)
            return;

         if (e.PropertyName.Equals( CSUtils.PN(() => FamilienstandLedig) ))
         {
            // The flags are nullable, so null and false both take the else path.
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
               // Once Ledig is cleared, no status may be set at all, so each alternative is
               // revalidated to surface that error.
               ValidatePropertyAsync( () => FamilienstandVerheiratet );
               ValidatePropertyAsync( () => FamilienstandVerwitwet );
               ValidatePropertyAsync( () => FamilienstandGeschieden );
               ValidatePropertyAsync( () => FamilienstandLebenspartnerschaft );
               ValidatePropertyAsync( () => FamilienstandGetrennt );
            }

            // Set in every marital-status branch, whichever way the flag changed.
            HasErrorsChangedByChange = true;
         }
         else if (e.PropertyName.Equals( CSUtils.PN(() => FamilienstandVerheiratet) ))
         {
            if (FamilienstandVerheiratet == true)
            {
               // Getrennt is deliberately not cleared here, because it may be combined with
               // Verheiratet.
               FamilienstandLedig = false;
               FamilienstandVerwitwet = false;
               FamilienstandGeschieden = false;
               FamilienstandLebenspartnerschaft = false;
            }
            else
            {
               ValidatePropertyAsync( () => FamilienstandLedig );
               ValidatePropertyAsync( () => FamilienstandVerwitwet );
               ValidatePropertyAsync( () => FamilienstandGeschieden );
               ValidatePropertyAsync( () => FamilienstandLebenspartnerschaft );
            }

            // Getrennt only survives while Verheiratet or Lebenspartnerschaft is true. Example:
            // with Verheiratet and Getrennt both true, clearing Verheiratet reaches this test with
            // both partner flags false, so Getrennt is cleared.
            if ((FamilienstandGetrennt == true) && !(FamilienstandVerheiratet == true) && !(FamilienstandLebenspartnerschaft == true))
               FamilienstandGetrennt = false;

            HasErrorsChangedByChange = true;
         }
         else if (e.PropertyName.Equals( CSUtils.PN(() => FamilienstandVerwitwet) ))
         {
            // Verwitwet excludes every other status, including Getrennt.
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
               ValidatePropertyAsync( () => FamilienstandLedig );
               ValidatePropertyAsync( () => FamilienstandVerheiratet );
               ValidatePropertyAsync( () => FamilienstandGeschieden );
               ValidatePropertyAsync( () => FamilienstandLebenspartnerschaft );
               ValidatePropertyAsync( () => FamilienstandGetrennt );
            }

            HasErrorsChangedByChange = true;
         }
         else if (e.PropertyName.Equals( CSUtils.PN(() => FamilienstandGeschieden) ))
         {
            // Geschieden likewise clears all five other statuses.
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
               ValidatePropertyAsync( () => FamilienstandLedig );
               ValidatePropertyAsync( () => FamilienstandVerheiratet );
               ValidatePropertyAsync( () => FamilienstandVerwitwet );
               ValidatePropertyAsync( () => FamilienstandLebenspartnerschaft );
               ValidatePropertyAsync( () => FamilienstandGetrennt );
            }

            HasErrorsChangedByChange = true;
         }
         else if (e.PropertyName.Equals( CSUtils.PN(() => FamilienstandLebenspartnerschaft) ))
         {
            if (FamilienstandLebenspartnerschaft == true)
            {
               // Verheiratet is cleared, but Getrennt is left for the check below.
               FamilienstandLedig = false;
               FamilienstandVerheiratet = false;
               FamilienstandVerwitwet = false;
               FamilienstandGeschieden = false;
            }
            else
            {
               ValidatePropertyAsync( () => FamilienstandLedig );
               ValidatePropertyAsync( () => FamilienstandVerheiratet );
               ValidatePropertyAsync( () => FamilienstandVerwitwet );
               ValidatePropertyAsync( () => FamilienstandGeschieden );
            }

            // Same rule as in the Verheiratet branch: Getrennt needs one of the two partner
            // statuses.
            if ((FamilienstandGetrennt == true) && !(FamilienstandVerheiratet == true) && !(FamilienstandLebenspartnerschaft == true))
               FamilienstandGetrennt = false;

            HasErrorsChangedByChange = true;
         }
         else if (e.PropertyName.Equals( CSUtils.PN(() => FamilienstandGetrennt) ))
         {
            // Getrennt clears only the statuses it cannot coexist with, leaving Verheiratet and
            // Lebenspartnerschaft as they are.
            if (FamilienstandGetrennt == true)
            {
               FamilienstandLedig = false;
               FamilienstandVerwitwet = false;
               FamilienstandGeschieden = false;
            }
            else
            {
               ValidatePropertyAsync( () => FamilienstandLedig );
               ValidatePropertyAsync( () => FamilienstandVerwitwet );
               ValidatePropertyAsync( () => FamilienstandGeschieden );
            }

            HasErrorsChangedByChange = true;
         }
         else if (e.PropertyName.Equals( CSUtils.PN(() => FamilienstandGemeinschaft) ))
         {
            // Gemeinschaft has no exclusivity rule and is not part of the FamilienstandGueltig
            // check below.
            HasErrorsChangedByChange = true;
         }
         else if (e.PropertyName.Equals( CSUtils.PN(() => FamilienstandLebenspartnerVerstorben) ))
         {
            // LebenspartnerVerstorben clears all six other statuses.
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
               ValidatePropertyAsync( () => FamilienstandVerwitwet );
               ValidatePropertyAsync( () => FamilienstandLedig );
               ValidatePropertyAsync( () => FamilienstandVerheiratet );
               ValidatePropertyAsync( () => FamilienstandGeschieden );
               ValidatePropertyAsync( () => FamilienstandLebenspartnerschaft );
               ValidatePropertyAsync( () => FamilienstandGetrennt );
            }

            HasErrorsChangedByChange = true;
         }
         else if (e.PropertyName.Equals( CSUtils.PN(() => MDBeruf) ))
         {
            // Ranks are loaded on demand, only once, and only when they are still null. For any
            // other profession the rank is cleared.
            if (IstSoldatOderBeamter)
            {
               if (Ranks == null)
                  stateRanks.Start( null );
            }
            else
            {
               Dienstgrad = null;
            }
         }
         else if (e.PropertyName.Equals( CSUtils.PN(() => Entfaellt) ))
         {
            // The counter stays raised across the await so that properties written by
            // UpdatePersonData do not re-enter this handler. The finally block lowers it even if
            // the update throws.
            ignoreSelfPropertyChangedCount++;
            try
            {
               await UpdatePersonData( true );
            }
            finally
            {
               ignoreSelfPropertyChangedCount--;
            }
         }
         else if (e.PropertyName.Equals( CSUtils.PN(() => Name) ))
         {
            ignoreSelfPropertyChangedCount++;
            try
            {
               // A null Entfaellt counts as true. Entering a name therefore marks the partner as
               // present. Because the counter is raised, writing Entfaellt does not reach its own
               // branch, so UpdatePersonData is called here directly.
               if (Entfaellt ?? true)
               {
                  Entfaellt = false;
                  await UpdatePersonData( true );
               }
            }
            finally
            {
               ignoreSelfPropertyChangedCount--;
            }
         }
         else if (e.PropertyName.Equals( CSUtils.PN(() => GeburtsDatumPKText) ))
         {
            // The birth date is copied from the model only when this notification did not come
            // from a dependent-property update.
            if (!IsDependentPropertyNotifying)
            {
               if (Model != null)
                  GeburtsDatum = Model.GeburtsdatumOderPersonenKennfiffer.BirthDay;
            }

            // The personal-identification number is revalidated on the main Personalien view
            // model, whichever of the two interfaces it implements. If it implements neither,
            // nothing is validated.
            var personalien = this.GetViewModelObject<IModelContainer>( Accessors.Personalien.Value );
            if (personalien is IPersonalienUe23)
               ((IPersonalienUe23)personalien).ValidatePersonenkennziffer();
            else if (personalien is IPersonalienUe1)
               ((IPersonalienUe1)personalien).ValidatePersonenkennziffer();
         }
         else if (e.PropertyName.Equals( CSUtils.PN(() => Geburtsort) ))
         {
            // A changed birthplace withdraws any earlier confirmation that it was not chosen from
            // the list.
            if (Model != null)
               Model.CityNotFromListConfirmed.Confirmed = false;
         }
         else if (e.PropertyName.Equals( CSUtils.PN(() => WohnhaftInDDR) ))
         {
            ignoreSelfPropertyChangedCount++;
            try
            {
               // For Ue23, when DDR residence becomes false or null, UpdateWohnsitzeDDR may refuse
               // the change. In that case the three saved values are restored, and the raised
               // counter keeps those writes from re-entering the handler.
               if (IstUe23 && (WohnhaftInDDR != true))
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
                  await UpdateWohnsitzeDDR();
               }

               // The current values become the rollback snapshot. After a restore, they equal the
               // previous snapshot.
               lastWohnhaftInDDR = WohnhaftInDDR;
               lastGeburtsDatumPKText = GeburtsDatumPKText;
               lastGeburtsDatum = GeburtsDatum;
            }
            finally
            {
               ignoreSelfPropertyChangedCount--;
            }
         }
         else if (e.PropertyName.Equals( CSUtils.PN(() => Geburtsstaat) ))
         {
            // Changing the birth state withdraws the confirmation that nationality differs from
            // it.
            Model.NationalityDiffersFromBirthStateConfirmed.Confirmed = false;
         }

         // This check runs after the chain, so a GeburtsDatumPKText change passes through its
         // branch above first. The counter is not raised here, so clearing WohnhaftInDDR is
         // handled as a normal change.
         if (e.PropertyName.Equals( CSUtils.PN(() => GeburtsDatum) ) || e.PropertyName.Equals( CSUtils.PN(() => GeburtsDatumPKText) ))
         {
            if (GeburtsdatumNach1970OderAlter100Plus)
               WohnhaftInDDR = null;
         }

         if (e.PropertyName.Equals( CSUtils.PN(() => FamilienstandLedig) ) || e.PropertyName.Equals( CSUtils.PN(() => FamilienstandVerheiratet) ) 
            || e.PropertyName.Equals( CSUtils.PN(() => FamilienstandGetrennt) ) || e.PropertyName.Equals( CSUtils.PN(() => FamilienstandGeschieden) ) 
            || e.PropertyName.Equals( CSUtils.PN(() => FamilienstandLebenspartnerschaft) ) || e.PropertyName.Equals( CSUtils.PN(() => FamilienstandVerwitwet) ) 
            || e.PropertyName.Equals( CSUtils.PN(() => FamilienstandLebenspartnerVerstorben) ))
         {
            // Each of the seven status flags, but not Gemeinschaft, triggers revalidation and a
            // change notification for the combined validity property.
            ValidatePropertyAsync( () => FamilienstandGueltig );
            NotifyOfPropertyChange( () => FamilienstandGueltig );
         }

         if (e.PropertyName.Equals( CSUtils.PN(() => Entfaellt) ) || e.PropertyName.Equals( CSUtils.PN(() => PartnerVorhanden) ))
         {
            // A change in whether a partner exists withdraws the partner-without-data
            // confirmation. The parent collector is then told to recompute its automatic
            // supplementary entries.
            Model.PartnerOhneDatenConfirmed.Confirmed = false;
            this.ApplyToParent<IErgaenzendeAngabenCollector>( (eac, userData) =>
                                                              {
                                                                 eac.AutomatischeErgaenzendeAngabenChanged();
                                                                 return true;
                                                              }, null );
         }
      }
   }
}
