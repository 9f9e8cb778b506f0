using System;
using System.Windows;

namespace Else.Controls.Converters
{
    /// <summary>
    /// convert bool to bool with inverted values
    /// </summary>
    public class BooleanInvertConverter : GenericBooleanConverter<Boolean>
    {
        /// <summary>
        /// ctor using inverted return values
        /// </summary>
        public BooleanInvertConverter() : base(false, true)
        {
        }
    }
}
