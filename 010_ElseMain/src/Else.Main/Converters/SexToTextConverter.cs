/*
 * Turns a Sex value into its short localized label, taken from the resource library, for display
 * bindings. The conversion works in one direction only, and converting back always throws
 * NotSupportedException.
 */
using System;
using System.Globalization;
using System.Windows.Data;

using Else.Model.Types;
using Else.ResourceLib.Properties;


namespace Else.Main.Converters
{
    [ValueConversion( typeof ( Sex ) , typeof ( String ) )]
    public class SexToTextConverter : IValueConverter
    {
        public virtual Object Convert( Object value , Type targetType , Object parameter , CultureInfo culture )
        {
            var result = "";

            // Any value that is not a Sex, null included, leaves the result as the empty string.
            if( value is Sex && value != null )
            {
                var sex = ( Sex ) value;

                // A Sex value other than Male, Female or Diverse also falls through and returns
                // the empty string.
                if( sex.Equals( Sex.Male ) )
                    result = Resources.enum_Sex_Male_Short;
                else if( sex.Equals( Sex.Female ) )
                    result = Resources.enum_Sex_Female_Short;
                else if( sex.Equals( Sex.Diverse ) )
                    result = Resources.enum_Sex_Diverse_Short;
            }

            return result;
        }

        public virtual Object ConvertBack( Object value , Type targetType , Object parameter , CultureInfo culture )
        {
            throw new NotSupportedException();
        }
    }
}
