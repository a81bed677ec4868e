/*
 * Finds the profile component that governs a view data type or a component namespace, in either
 * the active or the product profile held by ApplicationService. The ViewModel and string overloads
 * all lead into TryGetProfileComponentViewModel, which only searches a given ProfileViewModel's
 * components. The other services in this folder call these helpers and read the lists on the
 * component they return. Each call converts the stored profile again with ToProfileViewModel, and
 * no result is kept between calls.
 */
using System;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ProfileFilter
{
    public static class ProfileService
    {
        internal static bool TryGetActivProfileComponentViewModel(ViewModel viewModel, out ProfileComponentViewModel profileComponentViewModel)
        {
            // With no view model or no view data id there is no type name to match, so the out
            // value is null and false is returned.
            if (viewModel == null || viewModel.ViewDataId is null)
            {
                profileComponentViewModel = null;
                return false;
            }

            // ViewDataTypeId is the string matched against component namespaces further down.
            return TryGetActivProfileComponentViewModel(viewModel.ViewDataId.ViewDataTypeId, out profileComponentViewModel);
        }

        internal static bool TryGetProductProfileComponentViewModel(ViewModel viewModel, out ProfileComponentViewModel profileComponentViewModel)
        {
            if (viewModel == null || viewModel.ViewDataId is null)
            {
                profileComponentViewModel = null;
                return false;
            }

            return TryGetProductProfileComponentViewModel(viewModel.ViewDataId.ViewDataTypeId, out profileComponentViewModel);
        }

        internal static bool TryGetActivProfileComponentViewModel(string viewDataTypeFullName, out ProfileComponentViewModel profileComponentViewModel)
        {
            // With no active profile, the null-conditional passes null on, and
            // TryGetProfileComponentViewModel turns that into false.
            return TryGetProfileComponentViewModel(ApplicationService.ActiveProfile?.ToProfileViewModel(), viewDataTypeFullName, out profileComponentViewModel);
        }

        /// <summary>
        /// Determines whether a component with the specified namespace is available in the current product profile.
        /// </summary>
        /// <param name="componentNamespace">The namespace of the component to check</param>
        /// <returns>True if the component is available in the product profile, false otherwise</returns>
        public static bool IsComponentAvailableInProduct(string componentNamespace)
        {
            try
            {
                // Matching here is exact and ignores case, unlike the substring match used for
                // view data types. Any exception during the lookup is reported as not available.
                if (string.IsNullOrEmpty(componentNamespace))
                    return false;

                if (ApplicationService.ProductProfile is null)
                    return false;

                var productProfile = ApplicationService.ProductProfile.ToProfileViewModel();
                if (productProfile is null)
                    return false;

                return productProfile.ProfileComponents
                    .FirstOrDefault(c =>
                        !string.IsNullOrEmpty(c.ComponentNamespace) &&
                        c.ComponentNamespace.Equals(componentNamespace, StringComparison.OrdinalIgnoreCase)) is not null;
            }
            catch (Exception)
            {
                return false;
            }
        }

        internal static bool TryGetProductProfileComponentViewModel(string viewDataTypeFullName, out ProfileComponentViewModel profileComponentViewModel)
        {
            return TryGetProfileComponentViewModel(ApplicationService.ProductProfile?.ToProfileViewModel(), viewDataTypeFullName, out profileComponentViewModel);
        }

        internal static bool TryGetProfileComponentViewModel(ProfileViewModel profile, string viewDataTypeFullName, out ProfileComponentViewModel profileComponentViewModel)
        {
            profileComponentViewModel = null;

            if (profile == null)
            {
                return false;
            }

            // The first component in list order whose non-blank namespace occurs anywhere in the
            // type name wins. The test is case-sensitive containment, so namespace A.B matches
            // A.B.Views.Order.
            profileComponentViewModel = profile.ProfileComponents
                                            .FirstOrDefault(c => !string.IsNullOrWhiteSpace(c.ComponentNamespace) && viewDataTypeFullName.Contains(c.ComponentNamespace));

            return profileComponentViewModel is not null;
        }

        internal static bool TryGetProfileComponentViewModelByNamespace(string componentNamespace, out ProfileComponentViewModel profileComponentViewModel)
        {
            profileComponentViewModel = null;

            if (string.IsNullOrEmpty(componentNamespace))
            {
                return false;
            }

            // Only the active profile is searched; the product profile is not consulted for
            // namespace lookups.
            if (ApplicationService.ActiveProfile == null)
            {
                return false;
            }

            var activeProfile = ApplicationService.ActiveProfile.ToProfileViewModel();
            if (activeProfile == null)
            {
                return false;
            }

            // Blank namespaces are skipped before the case-insensitive equality test, so a
            // component without a namespace is never returned.
            profileComponentViewModel = activeProfile.ProfileComponents
                .FirstOrDefault(c => !string.IsNullOrEmpty(c.ComponentNamespace) &&
                                   c.ComponentNamespace.Equals(componentNamespace, StringComparison.OrdinalIgnoreCase));

            return profileComponentViewModel != null;
        }
    }
}
