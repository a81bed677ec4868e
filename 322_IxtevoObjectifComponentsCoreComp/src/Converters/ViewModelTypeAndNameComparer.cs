/*
 * Orders items by the natural sort of their runtime type names, and within the same type name by
 * ViewModelNameComparer.
 */
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
  public class ViewModelTypeAndNameComparer : System.Collections.IComparer
  {
    readonly ViewModelNameComparer _nameComparer = new ViewModelNameComparer();

    public int Compare(object item1, object item2)
    {
      int comparison = _nameComparer.Compare(item1, item2);
      // Only the short type Name is compared, so same-named types from different namespaces sort
      // as one type.
      if (item1.GetType().Name == item2.GetType().Name)
      {
        return comparison;
      }

      return new Objectif.Components.CoreComponent.CoreViewDatas.Comparer.NaturalSortComparer().Compare(item1.GetType().Name, item2.GetType().Name);
    }

  }
}
