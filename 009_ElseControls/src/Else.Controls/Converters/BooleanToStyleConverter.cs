using System.Windows;

namespace Else.Controls.Converters
{
    /// <summary>
    /// converter class for boolean to style conversion
    /// </summary>
    public class BooleanToStyleConverter : GenericBooleanConverter<Style>
    {
        /// <summary>
        /// ctor returning no styles by default
        /// </summary>
        public BooleanToStyleConverter()
            : base(null, null)
        {
        }
    }
}
