/*
 * Orders objects by their hash codes, so different objects with equal hashes compare as equal; a
 * null argument throws.
 */
using System.Collections;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Comparer
{
    public class HashCodeComparer : IComparer
    {
        public static readonly HashCodeComparer Instance = new HashCodeComparer();

        public int Compare(object item1, object item2)
        {
            return item1.GetHashCode().CompareTo(item2.GetHashCode());
        }
    }
}
