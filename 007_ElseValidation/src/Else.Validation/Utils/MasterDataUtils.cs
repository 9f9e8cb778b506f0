using Else.Base;
using Else.Base.MasterData;
using Else.Base.Types;
using Else.Base.Utils;
using Else.Base.Validation;
using Else.Model.MasterData;
using FluentValidation.Results;

namespace Else.Validation.Utils;

/// <summary>
/// Checks postal codes and city names against master data fetched from the IoC container, and
/// decides whether a FluentValidation result holds a real error.
/// </summary>
public static class MasterDataUtils
{
    public static bool IsExactZip(string zip)
    {
        var md = IoC.Get<IModelMasterData>();
        // Empty input counts as valid, because presence is checked by separate NotEmpty rules in
        // the validators.
        if (string.IsNullOrEmpty(zip)) return true;
        return md.Zips.GetExactMatch(zip) != null;
    }

    public static bool IsExactCity(string city)
    {
        var md = IoC.Get<IModelMasterData>();
        if (string.IsNullOrEmpty(city)) return true;
        return md.Cities.GetExactMatch(city) != null;
    }

    public static bool IsError(ValidationResult vr)
    {
        foreach (var error in vr.Errors)
        {
            // A failure with no custom state counts as an error, since ordinary rules such as
            // NotEmpty attach none.
            if (error.CustomState == null)
            {
                return true;
            }
            // Failures whose ValidationInfo has any other kind, such as the warning state set on
            // the postal code and city rules, are skipped. A result holding only those failures
            // returns false.
            if (error.CustomState is ValidationInfo vi && vi.Kind == ValidationKind.Error)
            {
                return true;
            }
        }
        return false;
    }
}
