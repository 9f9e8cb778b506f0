/*
 * Raises property-change notifications so that bound views re-read every public property of the
 * given type except the one named by the caller. Each property is notified by name and then read
 * by reflection. When the value is an IList, every public property of each PropertyChangedBase
 * item in it is notified as well. Lists implementing ITempNewItemList have IgnoreChanges set to
 * true during their pass and restored afterwards. The earlier-names, further-first-names and
 * nationalities lists then get notifications for their displayed fields under the same
 * suppression.
 */
using Caliburn.Micro;
using Else.Base.Model;
using Else.Base.Utils;
using Else.Model.Interfaces;
using Else.Model.MasterData;
using Else.Model.Models;
using Else.Model.Types;
using Else.ViewModel.Framework;
using Else.ViewModel.Interfaces;
using Else.ViewModel.Items;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Reflection;

namespace Else.ViewModel.ViewModels
{
    public partial class PersonalienLebenspartnerViewModel : ValidatableScreen, IPersonalienLebenspartner
    {
        #region Verhalten

        /// <summary>
        /// callerPropName is skipped by exact, case-sensitive comparison. GetValue is called on
        /// this instance, so propType must describe properties that this object actually has.
        /// </summary>
        private void NotifyPropertyChangedForAllPropertiesBut(Type propType, String callerPropName)
        {
            // Holds the saved IgnoreChanges flag. It is reused for each list in turn and is always
            // overwritten just before that list's flag is changed, so each restore puts back that
            // list's own earlier value.
            Boolean s = false;

            foreach (PropertyInfo info in propType.GetProperties())
            {
                if (!info.Name.Equals(callerPropName))
                {
                    NotifyOfPropertyChange(info.Name);

                    // Reading the value runs each property's getter. Null and non-list values only
                    // get the notification above.
                    Object value = info.GetValue(this);
                    if (value != null && value is IList)
                    {
                        IList il = (IList)value;
                        // For a plain IList this is null, so suppression is skipped but its items
                        // are still notified.
                        ITempNewItemList iim = il as ITempNewItemList;
                        try
                        {
                            if (iim != null)
                            {
                                s = iim.IgnoreChanges;
                                // The flag is set before the loop and restored in finally, so the
                                // earlier state comes back even if a change handler throws.
                                iim.IgnoreChanges = true;
                            }
                            foreach (Object item in il)
                            {
                                PropertyChangedBase pcb = item as PropertyChangedBase;
                                if (pcb != null)
                                {
                                    // Uses the item's runtime type, so properties declared on
                                    // derived item classes are notified too.
                                    foreach (PropertyInfo iteminfo in pcb.GetType().GetProperties())
                                    {
                                        pcb.NotifyOfPropertyChange(iteminfo.Name);
                                    }
                                }
                            }
                        }
                        finally
                        {
                            if (iim != null)
                            {
                                iim.IgnoreChanges = s;
                            }
                        }
                    }
                }
            }
            if (FruehereNamen != null)
            {
                try
                {
                    s = FruehereNamen.IgnoreChanges;
                    // The same save, suppress and restore pattern is applied to each of the three
                    // named lists below.
                    FruehereNamen.IgnoreChanges = true;
                    foreach (FruehererNameViewItem item in FruehereNamen)
                    {
                        item.NotifyOfPropertyChange(CSUtils.TPN<FruehererNameViewItem, String>(x => x.Name));
                        item.NotifyOfPropertyChange(CSUtils.TPN<FruehererNameViewItem, NameKind>(x => x.Namensart));
                    }
                }
                finally
                {
                    FruehereNamen.IgnoreChanges = s;
                }
            }
            if (WeitereVornamen != null)
            {
                try
                {
                    s = WeitereVornamen.IgnoreChanges;
                    WeitereVornamen.IgnoreChanges = true;
                    foreach (VornameViewItem item in WeitereVornamen)
                    {
                        item.NotifyOfPropertyChange(CSUtils.TPN<VornameViewItem, String>(x => x.Vorname));
                    }
                }
                finally
                {
                    WeitereVornamen.IgnoreChanges = s;
                }
            }
            if (Staatsangehoerigkeiten != null)
            {
                try
                {
                    s = Staatsangehoerigkeiten.IgnoreChanges;
                    Staatsangehoerigkeiten.IgnoreChanges = true;
                    foreach (NationalityViewItem item in Staatsangehoerigkeiten)
                    {
                        item.NotifyOfPropertyChange(CSUtils.TPN<NationalityViewItem, MDState>(x => x.Nationality));
                        item.NotifyOfPropertyChange(CSUtils.TPN<NationalityViewItem, String>(x => x.NationalityText));
                        item.NotifyOfPropertyChange(CSUtils.TPN<NationalityViewItem, NationalityStatus>(x => x.Status));
                    }
                }
                finally
                {
                    Staatsangehoerigkeiten.IgnoreChanges = s;
                }
            }
        }
        #endregion
    }
}
