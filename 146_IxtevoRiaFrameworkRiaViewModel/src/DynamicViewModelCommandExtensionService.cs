using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.RiaFramework.RiaViewModel
{
    /// <summary>
    /// This class provides current information about registered special extension elements for 
    /// framework and custom viewmodelcommands. Besides getting the current extension lists, there
    /// is also a function to filter for concrete extension types.
    /// </summary>
    public static class DynamicViewModelCommandExtensionService
    {
        /// <summary>
        /// Gets all available framework or custom dynamic extension elements
        /// </summary>
        public static IEnumerable<IDynamicViewModelCommandExtension> GetDynamicViewModelCommandExtensions()
        {
            return CommandsAndHandlersAndExtensionsService.GetDynamicViewModelCommandExtensions();
        }

        /// <summary>
        /// Gets all available framework or custom generic dynamic extension elements
        /// </summary>
        public static IEnumerable<IGenericDynamicViewModelCommandExtension> GetGenericDynamicViewModelCommandExtensions()
        {
            return CommandsAndHandlersAndExtensionsService.GetGenericDynamicViewModelCommandExtensions();
        }

        /// <summary>
        /// Gets a list of generic dynamic extension elements for the specified type.
        /// </summary>
        public static IList<TExtensionType> GetGenericDynamicViewModelCommandExtensions<TExtensionType>() where TExtensionType:IGenericDynamicViewModelCommandExtension
        {
            // OfType narrows the list to the requested type; this call re-enumerates the service
            // on every use.
            return GetGenericDynamicViewModelCommandExtensions().OfType<TExtensionType>().ToList();
        }

        /// <summary>
        /// Gets exactly one generic command extension element for the specified type and the command name.
        /// </summary>
        /// <typeparam name="TExtensionType">The desired extension element type.</typeparam>
        /// <param name="commandTypeFullName">The command name.</param>
        public static TExtensionType GetGenericDynamicViewModelCommandExtension<TExtensionType>(string commandTypeFullName) where TExtensionType : IGenericDynamicViewModelCommandExtension
        {
            // Matches on the extension's own full type name. Returns default (null for reference
            // types) when nothing matches, and the first hit if several match.
            return GetGenericDynamicViewModelCommandExtensions<TExtensionType>().FirstOrDefault(cmdExt => cmdExt.GetType().FullName == commandTypeFullName);
        }
    }
}
