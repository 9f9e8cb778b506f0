/*
 * Resolves PathToWohnsitzeDeutschland on this view model and delegates UpdateWohnsitzeDDR to
 * whichever supported view model the path reaches.
 */
using System.Threading.Tasks;
using Else.ViewModel.Framework;
using Else.ViewModel.Interfaces;

namespace Else.ViewModel.ViewModels;

public partial class PersonalienLebenspartnerViewModel : ValidatableScreen, IPersonalienLebenspartner, IErgaenzendeAngabenProvider
{
    private async Task<bool> UpdateWohnsitzeDDR()
    {
        var result = false;
        object it = null;
        // A null path skips the lookup, leaving both it0 and it null.
        var it0 = PathToWohnsitzeDeutschland?.GetPropertyDescriptor(this, out it);
        if (it0 is not null      && it is not null)
        {
            if (it is WohnsitzDeutschlandViewModel it2) return await it2.UpdateWohnsitzeDDR();
            if (it is WohnsitzeDDRViewModel it3) return await it3.UpdateWohnsitzeDDR();
        }
        // Reached only when nothing usable was resolved.
        return result;
    }
}
