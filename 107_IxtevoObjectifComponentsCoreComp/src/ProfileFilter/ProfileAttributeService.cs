/*
 * Decides whether an attribute or command of a view data type is hidden by the current profiles.
 * Each method checks the profile component matched to the type name in the product profile, then
 * in the active profile, and reports hidden if either one lists the item. When neither profile has
 * a matched component, the item is visible.
 */
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ProfileFilter
{
    public static class ProfileAttributeService
    {
        public static bool IsAttributeHidden(string viewDataTypeFullName, string attributeName)
        {
            ProfileService.TryGetProductProfileComponentViewModel(viewDataTypeFullName, out ProfileComponentViewModel profileComponentViewModel);
            // An attribute entry counts only when its parent type name equals the queried name
            // exactly.
            if (profileComponentViewModel != null && profileComponentViewModel.ProfileViewAttributes.Any(a => a.ViewAttributeName == attributeName && a.ParentViewTypeFullName == viewDataTypeFullName))
            {
                return true;
            }
            ProfileService.TryGetActivProfileComponentViewModel(viewDataTypeFullName, out profileComponentViewModel);
            return profileComponentViewModel != null && profileComponentViewModel.ProfileViewAttributes.Any(a => a.ViewAttributeName == attributeName && a.ParentViewTypeFullName == viewDataTypeFullName);
        }

        public static bool IsCommandHidden(string viewDataTypeFullName, string commandFullName)
        {
            ProfileService.TryGetProductProfileComponentViewModel(viewDataTypeFullName, out ProfileComponentViewModel profileComponentViewModel);
            // Commands are matched by type name alone, with no parent type check.
            if (profileComponentViewModel != null && profileComponentViewModel.ProfileCommandTypes.Any(c => c.CommandTypeFullName == commandFullName))
            {
                return true;
            }
            ProfileService.TryGetActivProfileComponentViewModel(viewDataTypeFullName, out profileComponentViewModel);
            return profileComponentViewModel != null && profileComponentViewModel.ProfileCommandTypes.Any(c => c.CommandTypeFullName == commandFullName);
        }
    }
}
