/*
 * Walks up the ParentViewModel chain, starting with the given view model itself, and returns the
 * first one that matches a type, a full type name or a predicate, or null when the chain ends
 * without a match or the start is null.
 */
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices
{
  public static class ViewModelNavigationService
  {
    public static TViewModelType FindParentViewModel<TViewModelType>(ViewModel sourceViewModel)
        where TViewModelType : ViewModel
    {
      var visibleViewModel = sourceViewModel;

      while (visibleViewModel != null)
      {
        if (visibleViewModel is TViewModelType parentViewModel)
        {
          return parentViewModel;
        }

        visibleViewModel = visibleViewModel.ParentViewModel;
      }

      return null;
    }

    public static ViewModel FindParentViewModel(ViewModel sourceViewModel, string parentViewModelType)
    {
      var visibleViewModel = sourceViewModel;

      while (visibleViewModel != null)
      {
        // Compares the exact runtime type's full name, so a subclass of the named type does not
        // match, unlike the is test in the generic overload.
        if (visibleViewModel.GetType().FullName == parentViewModelType)
        {
          return visibleViewModel;
        }

        visibleViewModel = visibleViewModel.ParentViewModel;
      }

      return null;
    }

    public static ViewModel FindParentViewModel(ViewModel sourceViewModel, System.Predicate<ViewModel> predicate)
    {
      var visibleViewModel = sourceViewModel;

      while (visibleViewModel != null)
      {
        if (predicate(visibleViewModel))
        {
          return visibleViewModel;
        }

        visibleViewModel = visibleViewModel.ParentViewModel;
      }

      return null;
    }
  }
}
