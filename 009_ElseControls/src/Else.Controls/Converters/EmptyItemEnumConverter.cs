/*
 * Puts one EmptyItem placeholder in front of any enumerable source by copying the source's items
 * into a new ArrayList after it. A null or non-enumerable value is returned as it is, and only the
 * forward direction is implemented.
 */
using Else.Controls.Controls;
using System;
using System.Collections;
using System.Globalization;
using System.Windows.Data;

namespace Else.Controls.Converters
{
    [ValueConversion(typeof(IEnumerable), typeof(IEnumerable))]
    public class EmptyItemEnumConverter : IValueConverter
    {
        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var enumerableValue = value as IEnumerable;
            IEnumerable result = enumerableValue;
            if (enumerableValue != null)
            {
                ArrayList innerResult = new ArrayList();
                innerResult.Add(new EmptyItem());
                // The copy is a snapshot, so later changes to the source do not reach the returned
                // list; e.g. source [a, b] gives [EmptyItem, a, b].
                foreach(var item in enumerableValue)
                {
                    innerResult.Add(item);
                }
                result = innerResult;
            }
            return result;
        }

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("EmptyItemEnumConverter.ConvertBack");
        }
    }
}
