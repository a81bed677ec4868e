/*
 * Decides whether a child sub view, named by its role on a parent view data type, is hidden by the
 * profile component matched to the parent type. It first checks the composition lists of the
 * product component and then the active one. Failing that, it resolves the child's view data type
 * through reflection on the parent's view model, and hides the child if either component lists
 * that type as a view type.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using System.Linq;
using System.Reflection;
using System;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ProfileFilter
{
    public static class ProfileViewCompositionService
    {
        /// <summary>
        /// Determines whether the specified sub view should be hidden.
        /// </summary>
        /// <param name="viewDataTypeFullName">Full name of the view data parent.</param>
        /// <param name="childRoleName">The role name of the child.</param>
        public static bool IsSubViewHidden(string viewDataTypeFullName, string childRoleName)
        {
            ProfileService.TryGetProductProfileComponentViewModel(viewDataTypeFullName, out ProfileComponentViewModel productProfileComponentViewModel);

            if (productProfileComponentViewModel != null && productProfileComponentViewModel.ProfileViewTypeCompositions.Any(vc => vc.ChildRoleName == childRoleName && vc.ParentViewTypeFullName == viewDataTypeFullName))
            {
                return true;
            }

            ProfileService.TryGetActivProfileComponentViewModel(viewDataTypeFullName, out ProfileComponentViewModel activeProfileComponentViewModel);

            if (activeProfileComponentViewModel != null && activeProfileComponentViewModel.ProfileViewTypeCompositions.Any(vc => vc.ChildRoleName == childRoleName && vc.ParentViewTypeFullName == viewDataTypeFullName))
            {
                return true;
            }

            // If ViewModelFactory cannot resolve the parent type name, only the composition check
            // above applies, so the sub view stays visible.
            if (!ViewModelFactory.TryGetViewModelType(viewDataTypeFullName, out Type viewDataType))
                return false;

            // GetProperty returns null for an unknown role name, and such a role is treated as
            // not hidden.
            var genericChildProperty = viewDataType.GetProperty(childRoleName);

            if (genericChildProperty == null || !genericChildProperty.PropertyType.IsGenericType)
                return false;

            // Only the first generic argument is used; for example, a role property typed as a
            // list of OrderLineViewModel yields OrderLineViewModel.
            var childType = genericChildProperty.PropertyType.GetGenericArguments().FirstOrDefault();
            if (childType == null)
                return false;

            var childViewDataTypeFullName = ViewModelAttribute.GetFromType(childType).ViewDataType.FullName;

            // The child type is checked against the components matched for the parent name, not
            // against a component looked up for the child's own namespace.
            if (productProfileComponentViewModel != null && productProfileComponentViewModel.ProfileViewTypes.Any(vt => vt.ViewTypeFullName == childViewDataTypeFullName))
            {
                return true;
            }

            return activeProfileComponentViewModel != null && activeProfileComponentViewModel.ProfileViewTypes.Any(vt => vt.ViewTypeFullName == childViewDataTypeFullName);
        }
    }
}
