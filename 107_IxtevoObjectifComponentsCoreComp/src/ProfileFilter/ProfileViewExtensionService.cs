/*
 * Decides whether an extension view named on a parent view data type is hidden, checking the
 * profile component matched to that type first in the product profile and then in the active one.
 */
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ProfileFilter
{
    public static class ProfileViewExtensionService
    {
        /// <summary>
        /// Determines whether the specified extension view should be hidden.
        /// </summary>
        /// <param name="viewDataTypeFullName">Full name of the view data parent.</param>
        /// <param name="subViewName">The extension view name.</param>
        public static bool IsExtensionViewHidden(string viewDataTypeFullName, string subViewName)
        {
            ProfileService.TryGetProductProfileComponentViewModel(viewDataTypeFullName, out ProfileComponentViewModel profileComponentViewModel);

            // An entry hides the extension only when both its extension name and its parent type
            // name match exactly. A type with no matched component is never hidden.
            if (profileComponentViewModel != null && profileComponentViewModel.ProfileViewTypeExtensions.Any(a => a.ExtensionViewTypeName == subViewName && a.ParentViewTypeFullName == viewDataTypeFullName))
            {
                return true;
            }

            ProfileService.TryGetActivProfileComponentViewModel(viewDataTypeFullName, out profileComponentViewModel);

            return profileComponentViewModel != null && profileComponentViewModel.ProfileViewTypeExtensions.Any(a => a.ExtensionViewTypeName == subViewName && a.ParentViewTypeFullName == viewDataTypeFullName);
        }
    }
}
