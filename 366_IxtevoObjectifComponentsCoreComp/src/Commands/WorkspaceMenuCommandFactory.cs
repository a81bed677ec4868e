/*
 * Collects, once, the commands meant for the workspace menus of the project view model and of the
 * workspace organization view model, identified by those view models' type full names. The static
 * constructor filters all registered command infos through IsWorkspaceMenuCommandForViewModelType.
 * That check requires a WorkspaceMenuCommandAttribute and then a matching context view model type,
 * taken either from a ViewModelCommand<T> base class or from a CommandContextAttribute. The two
 * getters return the resulting dictionary values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands
{
    public static class WorkspaceMenuCommandFactory
    {
        private const string ProjectViewModelTypeName = "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.ProjectViewModel";
        private const string OrganizationViewModelTypeName = "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.WorkspaceOrganizationViewModel";
        /// <summary>
        /// Filled only by the static constructor, which replaces these empty initial dictionaries.
        /// </summary>
        private static readonly Dictionary<string, ViewModelCommandInfo> _projectWorkspaceMenuCommandsByFullName = new Dictionary<string, ViewModelCommandInfo>();
        private static readonly Dictionary<string, ViewModelCommandInfo> _organizationWorkspaceMenuCommandsByFullName = new Dictionary<string, ViewModelCommandInfo>();

        static WorkspaceMenuCommandFactory()
        {
            // Each filter call creates a new command instance, and the key selector below creates
            // another, so every command's constructor runs at least twice here.
            IEnumerable<ViewModelCommandInfo> projectWorkspaceMenuCommands = CommandsAndHandlersAndExtensionsService.GetAllCommandInfos().Where(IsProjectWorkspaceMenuCommand);
            IEnumerable<ViewModelCommandInfo> organisationsWorkspaceMenuCommands = CommandsAndHandlersAndExtensionsService.GetAllCommandInfos().Where(IsOrganizationWorkspaceMenuCommand);

            // Keyed by runtime type full name, so two infos producing the same command type make
            // ToDictionary throw inside the static constructor. A command matching both view
            // models appears in both dictionaries.
            _projectWorkspaceMenuCommandsByFullName = projectWorkspaceMenuCommands.ToDictionary(cmdInfo => cmdInfo.GetNewCommandInstance().GetType().FullName, cmd => cmd);

            _organizationWorkspaceMenuCommandsByFullName = organisationsWorkspaceMenuCommands.ToDictionary(cmdInfo => cmdInfo.GetNewCommandInstance().GetType().FullName, cmd => cmd);
        }

        private static bool IsProjectWorkspaceMenuCommand(ViewModelCommandInfo commandInfo)
        {
            return IsWorkspaceMenuCommandForViewModelType(commandInfo, ProjectViewModelTypeName);
        }

        private static bool IsOrganizationWorkspaceMenuCommand(ViewModelCommandInfo commandInfo)
        {
            return IsWorkspaceMenuCommandForViewModelType(commandInfo, OrganizationViewModelTypeName);
        }

        private static bool IsWorkspaceMenuCommandForViewModelType(ViewModelCommandInfo commandInfo, string viewModelTypeName)
        {
            IViewModelCommand viewModelCommand = commandInfo.GetNewCommandInstance();

            Type viewModelCommandType = viewModelCommand.GetType();

            // Commands without a WorkspaceMenuCommandAttribute are rejected before any context
            // lookup.
            if (WorkspaceMenuCommandAttribute.GetFromType(viewModelCommandType).Any() == false)
            {
                return false;
            }

            // Null for any attributed command not derived from ViewModelCommand<T>; such a command
            // qualifies only through its CommandContextAttribute.
            Type commandContextViewModelType = GetCommandContextViewModelType(viewModelCommand);
            CommandContextAttribute[] commandContextAttributes = CommandContextAttribute.GetFromType(viewModelCommandType).ToArray();
            // Either source is enough. A command derived from ViewModelCommand<ProjectViewModel>
            // with no context attribute qualifies for the project menu, and so does one whose
            // CommandContextAttribute has a ContextTypeId equal to the project view model's full
            // name.
            bool isControlCommand = (commandContextViewModelType != null && commandContextViewModelType.FullName == viewModelTypeName) ||
                                    commandContextAttributes.Any(attr => attr.ContextTypeId == viewModelTypeName);
            return isControlCommand;
        }

        /// <summary>
        /// Walks up the base types to the first closed ViewModelCommand&lt;T&gt; and returns T, or null
        /// if there is none. The command's own type is never tested, only its ancestors.
        /// </summary>
        private static Type GetCommandContextViewModelType(IViewModelCommand viewModelCommand)
        {
            Type viewModelCommandType = viewModelCommand.GetType();

            while (viewModelCommandType.BaseType != null)
            {
                viewModelCommandType = viewModelCommandType.BaseType;

                if (viewModelCommandType.IsGenericType && viewModelCommandType.GetGenericTypeDefinition() == typeof(ViewModelCommand<>))
                {
                    return viewModelCommandType.GetGenericArguments()[0];
                }
            }

            return null;
        }

        /// <summary>
        /// Both getters return the dictionaries' live value collections, in dictionary enumeration
        /// order.
        /// </summary>
        public static IEnumerable<ViewModelCommandInfo> GetProjectWorkspaceMenuCommandInfos()
        {
            return _projectWorkspaceMenuCommandsByFullName.Values;
        }

        public static IEnumerable<ViewModelCommandInfo> GetOrganizationWorkspaceMenuCommandInfos()
        {
            return _organizationWorkspaceMenuCommandsByFullName.Values;
        }
    }
}
