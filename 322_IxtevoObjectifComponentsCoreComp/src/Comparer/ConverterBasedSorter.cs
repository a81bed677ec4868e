using System;
using System.Collections;
using System.Globalization;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Comparer
{
    /// <summary>
    /// Sorts items by the text the given converter makes of them, e.g. as CustomSort of a
    /// ListCollectionView.
    /// </summary>
    public class ConverterBasedSorter<T> : IComparer
    {
        private readonly IValueConverter _converter;

        public ConverterBasedSorter(IValueConverter converter)
        {
            _converter = converter;
        }

        public int Compare(object x, object y)
        {
            var textX = _converter.Convert((T)x, typeof(string), null, CultureInfo.CurrentCulture) as string;
            var textY = _converter.Convert((T)y, typeof(string), null, CultureInfo.CurrentCulture) as string;
            return string.Compare(textX, textY, StringComparison.CurrentCulture);
        }
    }
}
