namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ProfileFilter
{
    public static class ProfileComponentService
    {
        /// <summary>
        /// Determines whether a component with the specified namespace is active in the current profile.
        /// </summary>
        /// <param name="componentNamespace">The namespace of the component to check</param>
        /// <returns>True if the component is active in the profile, false otherwise</returns>
        public static bool IsComponentActive(string componentNamespace)
        {
            if (!ProfileService.TryGetProfileComponentViewModelByNamespace(componentNamespace, out ProfileComponentViewModel profileComponentViewModel))
            {
                // If the profile component cannot be found, the component is assumed to be active.
                return true; 
            }

            return profileComponentViewModel.IsActive;
        }
    }
}
