/*
 * Sets EmployeeOrOfficial as the default value of a toggle-button converter over
 * DeclarationPersonKind values.
 */
using Else.Controls.Converters;
using Else.Model.Types;


namespace Else.Main.Converters
{
    public class DeclarationPersonKindToggleConverter : ToggleButtonValueConverter
    {
        public DeclarationPersonKindToggleConverter()
        {
            this.DefaultValue = DeclarationPersonKind.EmployeeOrOfficial;
        }
    }
}
