/*
 * Sorts view models first by a long read from PropertyName. When that comparison ties, it sorts by
 * a string read from FallBackPropertyName. Two rows that both lack the long value also tie, so
 * they are still ordered by the fallback string.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Comparer
{
    public class CurrentStateComparer : IComparer<ViewModel>
    {
        public string PropertyName { get; set; }
        public string FallBackPropertyName { get; set; }

        public int Compare(ViewModel x, ViewModel y)
        {
            var compareResult = new LongFromPropertyNameComparer {PropertyName = PropertyName}.Compare(x, y);
            if (compareResult == 0 && !string.IsNullOrEmpty(FallBackPropertyName))
            {
                compareResult = new StringFromPropertyNameComparer { PropertyName = FallBackPropertyName }.Compare(x, y);
            }
            return compareResult;
        }
    }
}
