/*
 * Looks up a localized display name for an enum value and maps such a name back to the enum
 * member's name. Convert builds a resource key from the value's type and member and reads it from
 * ResourceManager. ConvertBack runs Convert on each value of the target enum type and picks the
 * first one whose text matches.
 */
using Else.ResourceLib;
using System;
using System.Diagnostics;
using System.Globalization;
using System.Windows.Data;

namespace Else.Controls.Converters
{
    /// <summary>
    /// Converter used for Displaying Localized names in the
    /// namespace Enu in the folder Resources/Enu
    /// </summary>
    public class EnumLocConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                // Only the simple type name is used, without its namespace; e.g. member Red of an
                // enum named Color gives key enum_Color_Red.
                string key = string.Format("enum_{0}_{1}",value.GetType().Name, value.ToString());
                var resourceStr = ResourceManager.GetString(key);
                if(resourceStr == null)
                {
                    // A missing key yields this message as the display text instead of null.
                    resourceStr = string.Format("EnumLocConverter : '{0}' could not be found !!", key);
                    Debug.Write(resourceStr);
                }
                return resourceStr;
            }
            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {

            if (value != null && targetType != null)
            {
                try
                {
                    var vals = Enum.GetValues(targetType);
                    foreach (var val in vals)
                    {
                        // Returns the member name as a string, not the enum value. No match, or
                        // any exception such as a non-enum target type, gives an empty string.
                        if (Convert(val, null, null, CultureInfo.CurrentCulture).ToString().Equals(value.ToString()))
                            return val.ToString();
                    }
                } catch(Exception e)
                {
                    return "";  //apparently needs to return a string so NewItemPlacholder can be set if Binding to String
                }
            }
            return "";
        }
    }
}
