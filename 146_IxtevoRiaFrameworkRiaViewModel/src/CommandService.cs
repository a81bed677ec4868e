using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaAssemblyService;

namespace Ixtevo.RiaFramework.RiaViewModel
{
    /// <summary>
    /// Static entry point for looking up view model commands; every list it returns passes through
    /// the command filters found once at type initialization.
    /// </summary>
    public static class CommandService
    {
        /// <summary>
        /// Runs once per AppDomain and scans the exported classes for ICommandFilter
        /// implementations. Types without a public parameterless constructor are skipped without
        /// any error.
        /// </summary>
        static CommandService()
        {
            _commandFilter = new List<ICommandFilter>();
            foreach (var typeInfo in AssemblyReader.GetExportedNonAbstractClasses(new[] { typeof(ICommandFilter) }, AssemblySearchOption.ApplicationDirectory, AssemblySearchOption.ApplicationSubDirectories, AssemblySearchOption.ComponentsDirectories))
            {
                var constr = typeInfo.Type.GetConstructor(Type.EmptyTypes);
                if (constr != null)
                {
                    var commandFilter = (ICommandFilter)constr.Invoke(null);
                    _commandFilter.Add(commandFilter);
                }
            }
        }

        /// <summary>
        /// Filters are applied in the order the scan found them, and each filter gets the output of
        /// the one before it.
        /// </summary>
        private static readonly List<ICommandFilter> _commandFilter;

        /// <summary>
        /// Has an empty body on purpose. Calling it makes the static constructor run, so the
        /// assembly scan happens at a chosen moment and not on the first lookup.
        /// </summary>
        public static void ForceInitialize()
        { }

        /// <summary>
        /// Gets all available view model command implementations for a given command name
        /// </summary>
        /// <param name="name">command name</param>
        /// <returns>list of available view model commands</returns>
        public static IEnumerable<IViewModelCommand> GetViewModelCommands(string name)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException(nameof(name));

            return CommandsAndHandlersAndExtensionsService.GetViewModelCommands(name);
        }

        /// <summary>
        /// Gets all filtered command instances for a given view model
        /// </summary>
        /// <param name="viewModel">datasource of viewmodel</param>
        /// <returns>list of available view model commands</returns>
        public static Dictionary<string, IViewModelCommand> GetViewModelCommands(ViewModel viewModel)
        {
            if (viewModel == null)
                throw new ArgumentNullException(nameof(viewModel));

            var availableCommands = CommandsAndHandlersAndExtensionsService.GetViewModelCommands(viewModel);

            // While contract data is loading, the unfiltered set is returned, so filters never see
            // a view model that is only partly loaded.
            if (viewModel.ViewModelState == ViewModelState.ContractDataLoading)
            {
                return availableCommands;
            }

            // Each filter may replace the dictionary, so the result is whatever the last filter
            // returns.
            foreach (var filter in _commandFilter)
            {
                availableCommands = filter.GetFilteredCommands(availableCommands, viewModel);
            }

            return availableCommands;
        }

        /// <summary>
        /// Gets all available view model command implementations based on current view model state.
        /// </summary>
        /// <param name="viewModel">datasource of viewmodel</param>
        /// <returns>list of available view model commands</returns>
        public static IEnumerable<IViewModelCommand> GetGenericViewModelCommands(ViewModel viewModel)
        {
            return GetGenericViewModelCommands(viewModel, false);
        }

        /// <summary>
        /// Gets all available view model command implementations based on current view model state.
        /// </summary>
        /// <param name="viewModel">datasource of viewmodel</param>
        /// <param name="ignoreShowGenericCommandsAttribute">
        /// indicates that commands that should normally not be shown in the current situation
        /// will still be returned.
        /// </param>
        /// <returns>list of available view model commands</returns>
        public static IEnumerable<IViewModelCommand> GetGenericViewModelCommands(ViewModel viewModel, bool ignoreShowGenericCommandsAttribute)
        {
            if (viewModel == null)
                throw new ArgumentNullException(nameof(viewModel));

            // The generic variant returns nothing during contract data loading, while the
            // named-command variant returns its commands unfiltered.
            if (viewModel.ViewModelState == ViewModelState.ContractDataLoading)
            {
                return Enumerable.Empty<IViewModelCommand>();
            }

            // Revision view models follow ShowGenericEntityRevisionCommands and other view models
            // follow ShowGenericEntityCommands. Either flag can be overridden by
            // ignoreShowGenericCommandsAttribute.
            if (viewModel.IsRevisionViewModel && !viewModel.ShowGenericEntityRevisionCommands && !ignoreShowGenericCommandsAttribute)
            {
                return Enumerable.Empty<IViewModelCommand>();
            }

            if (!viewModel.IsRevisionViewModel && !viewModel.ShowGenericEntityCommands && !ignoreShowGenericCommandsAttribute)
            {
                return Enumerable.Empty<IViewModelCommand>();
            }

            var availableCommands = CommandsAndHandlersAndExtensionsService.GetGenericViewModelCommands(viewModel);

            foreach (var filter in _commandFilter)
            {
                availableCommands = filter.GetFilteredCommands(availableCommands, viewModel);
            }

            return availableCommands;
        }

        /// <summary>
        /// creates a instance of a ViewModelCommand.
        /// </summary>
        /// <param name="name">command name</param>
        public static IViewModelCommand GetViewModelCommand(string name)
        {
            // Unlike the lookups above, this does no argument check here, so a null or empty name
            // goes straight to the underlying service.
            return CommandsAndHandlersAndExtensionsService.GetViewModelCommand(name);
        }

        /// <summary>
        /// Checks if command exists by its name
        /// </summary>
        /// <param name="name">command name</param>
        /// <returns>if command with such name exists returns true, otherwise false</returns>
        public static bool CheckCommandExists(string name)
        {
            return CommandsAndHandlersAndExtensionsService.CheckCommandExists(name);
        }
    }
}
