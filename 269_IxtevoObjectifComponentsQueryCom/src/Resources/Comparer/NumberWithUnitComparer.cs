/*
 * Compares cell texts of the form "number unit" by their numeric part. GetCompareValue strips a
 * unit that follows a single space and parses the rest in the current culture. Values that are not
 * strings or do not parse become null and sort before any number.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryXaml.Resources.Comparer
{
    public class NumberWithUnitComparer : IComparer<object>, IComparer
    {
        public int Compare(object x, object y)
        {
            var xCompareValue = GetCompareValue(x);
            var yCompareValue = GetCompareValue(y);

            if (xCompareValue == null && yCompareValue == null)
            {
                return 0;
            }

            if (xCompareValue == null)
            {
                return -1;
            }
            if (yCompareValue == null)
            {
                return 1;
            }
            return xCompareValue.Value.CompareTo(yCompareValue.Value);
        }


        private double? GetCompareValue(object value)
        {
            var textValue = value as string;

            // überprüfen ob Textwert vorhanden
            if (string.IsNullOrWhiteSpace(textValue))
            {
                return null;
            }

            // NumberWithUnitValue in 2 Parts splitten
            string[] parts = textValue.Split(separator: ' ');

            // überprüfen ob Textpart hat Wert und Einheit.
            if (parts.Count() == 2)
            {
                textValue = parts[0];
            }


            double localDoubleValue;

            // versuchen Wert in Double zu parsen
            if (double.TryParse(textValue, NumberStyles.Number, CultureInfo.CurrentCulture, out localDoubleValue))
            {
                return localDoubleValue;
            }

            long localLongValue;

            // Wenn Wert nicht Double ist, versuchen als Long zu parsen
            if (long.TryParse(textValue, NumberStyles.Number, CultureInfo.CurrentCulture, out localLongValue))
            {
                return localLongValue;
            }

            return null;
        }
    }
}
