/*
 * Forwards the UpdateWohnsitzeDDR call to the WohnsitzDeutschlandViewModel reached through
 * PathToWohnsitzeDeutschland, and returns false when that path resolves to nothing.
 */
using Else.ViewModel.Framework;
using Else.ViewModel.Interfaces;
using System;
using System.Threading.Tasks;

namespace Else.ViewModel.ViewModels
{
    public partial class PersonalienUe1ViewModel : ValidatableScreen, IPersonalienUe1, IErgaenzendeAngabenProvider
    {
        #region Methods

        private async Task<Boolean> UpdateWohnsitzeDDR()
        {
            Object componentWohnsitzeDeutschland = null;

            // A missing property descriptor or a null component both mean there is nothing to
            // update, so false is returned without calling further.
            if (PersonalienUe1ViewModel.PathToWohnsitzeDeutschland.Value.GetPropertyDescriptor(this, out componentWohnsitzeDeutschland) == null
                || componentWohnsitzeDeutschland == null)
                return false;

            // The resolved component is cast to WohnsitzDeutschlandViewModel, and its result is
            // passed back unchanged.
            return await ((WohnsitzDeutschlandViewModel)componentWohnsitzeDeutschland).UpdateWohnsitzeDDR();
        }

        #endregion
    }
}
