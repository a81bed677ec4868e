using System.Collections.Generic;

namespace Ixtevo.RiaFramework.RiaViewModel
{
    /// <summary>
    /// Provides all extensions registered for view models.
    /// </summary>
    public static class ExtensionService
    {
        /// <summary>
        /// Gets all found view model extensions.
        /// </summary>
        /// <returns>All found view model extensions.</returns>
        public static IEnumerable<IViewModelExtension> GetViewModelExtensions()
        {
            // Delegates the discovery and caching of extensions to
            // CommandsAndHandlersAndExtensionsService. Its result is returned unchanged.
            return CommandsAndHandlersAndExtensionsService.GetViewModelExtensions();
        }
    }
}
