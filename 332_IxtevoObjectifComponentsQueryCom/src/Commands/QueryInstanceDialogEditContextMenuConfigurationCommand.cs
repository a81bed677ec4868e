/*
 * Lets the user choose which context-menu commands and groups appear for a query instance, and
 * stores that choice as XML on the query dialog model. Element names from the query's property
 * selection, its joins and its detail query are sent to the context menu configuration service,
 * which returns the commands to offer. The commands are sorted into groups taken from the global
 * XML context menu configuration or from each extension's group name. Any saved XML decides which
 * groups and commands start marked. On confirmation, selecting all or nothing clears the stored
 * string; any other selection writes a whitelist of the marked items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ContextMenuConfiguration;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiConfiguration;
using ContextMenuCommand = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ContextMenuConfiguration.ContextMenuCommand;
using static Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Extensions.ContextMenuExtension;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(1900)]
    public class QueryInstanceDialogEditContextMenuConfigurationCommand : ViewModelCommand<QueryInstanceDialogModel>
    {
        public override void Execute(QueryInstanceDialogModel contextViewModel, object contextView)
        {
            // A new row initialised with InitNew is what the service resolves commands against,
            // and it also becomes the CommandContext of the commands info below.
            var rowViewModel = new RowViewModel { };
            rowViewModel.InitNew();
            // Holds the main element plus every join target, walked recursively through nested
            // joins by WithChildren. The same name can appear twice, for example when the detail
            // query uses the main element, and Distinct removes these before the service call.
            var contextElement = new List<string>();
            if (contextViewModel.QueryTypePropertySelectionView != null)
            {
                contextElement.Add(contextViewModel.QueryTypePropertySelectionView.ContextElementFullName);
                contextElement.AddRange(contextViewModel.QueryTypePropertySelectionView.QueryJoins.WithChildren(join => join.QueryJoins).Select(join => join.TargetElementFullName));
            }
            // The detail query adds its own element and joins, so commands for detail elements are
            // offered in the same dialog.
            if (contextViewModel.DetailQueryInstance != null && contextViewModel.DetailQueryInstance.QueryTypePropertySelectionView != null)
            {
                contextElement.Add(contextViewModel.DetailQueryInstance.QueryTypePropertySelectionView.ContextElementFullName);
                contextElement.AddRange(contextViewModel.DetailQueryInstance.QueryTypePropertySelectionView.QueryJoins.WithChildren(join => join.QueryJoins).Select(join => join.TargetElementFullName));
            }
            // Returns five collections through out parameters: available and active commands,
            // plain and constructive extensions, and user-defined commands; the last argument is
            // passed as null.
            ContextMenuConfigurationService.GetAvailableContextMenuCommands(rowViewModel, out var availableCommands, out var activeCommands, out var commandExtensions, out var constructiveCommandExtensions, out var userDefinedViewModelCommands, contextElement.Distinct().ToArray(), null);
            // This global configuration is searched below by XPath to find the Group attribute of
            // each command.
            var configuration = XmlConfigurationManager.Instance.ContextMenuConfiguration();
            var viewModelCommands = new ViewModelCommandsInfo();
            viewModelCommands.CommandContext = rowViewModel;
            var contextMenuConfigurationViewModel = new ContextMenuConfigurationViewModel();
            contextMenuConfigurationViewModel.Init(contextViewModel.EntityId);
            ContextMenuConfiguration contextMenuConfiguration;
            // With no saved string, every saved list is empty, so none of the Any checks below
            // match and nothing starts marked from saved state.
            if (!string.IsNullOrEmpty(contextViewModel.ContextMenuConfiguration))
            {
                contextMenuConfiguration = ContextMenuConfiguration.FromXml(contextViewModel.ContextMenuConfiguration);
            }
            else
            {
                contextMenuConfiguration = new ContextMenuConfiguration
                {
                    ContextMenuCommands = new List<ContextMenuCommand>(),
                    ContextMenuGroups = new List<ContextMenuGroup>(),
                    UserDefinedViewModelCommands = new List<ContextMenuCommand>(),
                };
            }
            // Available commands are named by their full type name and active ones by CommandName;
            // Union keeps one entry when both give the same name.
            foreach (var availableCommand in availableCommands.Select(cmd => cmd.GetType().FullName).Union(activeCommands.Select(cmd => cmd.CommandName)))
            {
                // A command with no matching ContextMenuCommand node gets no group and is left out
                // of the dialog.
                var commandNode = configuration.SelectSingleNode($"//ContextMenuCommand[@Name='{availableCommand}']");
                var commandGroupGroupName = string.Empty;
                if (commandNode != null && commandNode.Attributes != null)
                {
                    commandGroupGroupName = commandNode.Attributes["Group"].Value;
                    var group = contextMenuConfigurationViewModel.ContextMenuGroups.FirstOrDefault(grp => grp.Name == commandGroupGroupName);
                    // Groups are created the first time a name is seen and reused after that. A
                    // group named in the saved configuration starts fully selected (true).
                    if (group == null)
                    {
                        group = contextMenuConfigurationViewModel.CreateItemInContextMenuGroups(true);
                        group.SetName(commandGroupGroupName);
                        if (contextMenuConfiguration.ContextMenuGroups.Any(grp => grp.Name == commandGroupGroupName))
                        {
                            group.IsMarkedThreeState = true;
                        }
                    }
                    var command = group.CreateItemInContextMenuCommands(true);
                    command.SetName(availableCommand);
                    if (contextMenuConfiguration.ContextMenuCommands.Any(cmd => cmd.Name == availableCommand))
                    {
                        // IsMarkedThreeState works as true for the whole group, null for part of
                        // it and false for none. A saved command moves a group only from false to
                        // null; a group already true stays true.
                        if (group.IsMarkedThreeState == false)
                        {
                            group.IsMarkedThreeState = null;
                        }
                        command.IsMarked = true;
                    }
                }
            }
            // Union uses default equality, so an extension that appears in both sequences is
            // handled once.
            foreach (var dynamicViewModelCommandExtension in commandExtensions.OfType<IDynamicViewModelCommandExtensionBase>().Union(constructiveCommandExtensions))
            {
                // Extensions in the ConstructiveDynamicCommands group, and extensions with
                // ShowInContextMenu off, never appear in the dialog.
                if (dynamicViewModelCommandExtension.GroupName == "ConstructiveDynamicCommands" || !dynamicViewModelCommandExtension.ShowInContextMenu)
                {
                    continue;
                }
                var group = contextMenuConfigurationViewModel.ContextMenuGroups.FirstOrDefault(grp => grp.Name == dynamicViewModelCommandExtension.GroupName);
                if (group == null)
                {
                    group = contextMenuConfigurationViewModel.CreateItemInContextMenuGroups(true);
                    group.SetName(dynamicViewModelCommandExtension.GroupName);
                    if (contextMenuConfiguration.ContextMenuGroups.Any(grp => grp.Name == dynamicViewModelCommandExtension.GroupName))
                    {
                        group.IsMarkedThreeState = true;
                    }
                }
                var command = group.CreateItemInContextMenuCommands(true);
                command.SetName(dynamicViewModelCommandExtension.Name);
                // Generic extensions prefer DevianceSubMenuName, but fall back to SubMenuName when
                // that value is null or still holds an unfilled "{0}" placeholder.
                if (dynamicViewModelCommandExtension is IGenericDynamicViewModelCommandExtension genericCommand)
                {
                    command.LocalizedDisplayName = genericCommand.DevianceSubMenuName;
                    if (command.LocalizedDisplayName == null || command.LocalizedDisplayName.Contains("{0}"))
                    {
                        command.LocalizedDisplayName = dynamicViewModelCommandExtension.SubMenuName;
                    }
                }
                else
                {
                    command.LocalizedDisplayName = dynamicViewModelCommandExtension.SubMenuName;
                }
                if (contextMenuConfiguration.ContextMenuCommands.Any(cmd => cmd.Name == dynamicViewModelCommandExtension.Name))
                {
                    if (group.IsMarkedThreeState == false)
                    {
                        group.IsMarkedThreeState = null;
                    }
                    command.IsMarked = true;
                }
            }
            // The IETF tag of the UI culture, such as "en-US", is the key looked up in each
            // command's Localizations.
            var cultureInfo = Thread.CurrentThread.CurrentUICulture.IetfLanguageTag;
            foreach (var userDefinedViewModelCommand in userDefinedViewModelCommands)
            {
                var group = contextMenuConfigurationViewModel.ContextMenuGroups.FirstOrDefault(grp => grp.Name == userDefinedViewModelCommand.ContextMenuGroupName);
                if (group == null)
                {
                    group = contextMenuConfigurationViewModel.CreateItemInContextMenuGroups(true);
                    group.SetName(userDefinedViewModelCommand.ContextMenuGroupName);
                    if (contextMenuConfiguration.ContextMenuGroups.Any(grp => grp.Name == userDefinedViewModelCommand.ContextMenuGroupName))
                    {
                        group.IsMarkedThreeState = true;
                    }
                }
                var command = group.CreateItemInContextMenuUserDefinedCommands(true);
                command.SetName(userDefinedViewModelCommand.CommandName);
                // The display name is chosen in this order: a non-blank localization for the
                // current culture, then DisplayNameFallback, then the localized
                // "Name#DevianceContextLocalization" key, then Name localized with Name itself as
                // the default. A blank Name yields an empty string.
                if (userDefinedViewModelCommand.Localizations != null && userDefinedViewModelCommand.Localizations.TryGetValue(cultureInfo, out var localized) && !string.IsNullOrWhiteSpace(localized))
                {
                    command.LocalizedDisplayName = localized;
                }
                else if (!string.IsNullOrEmpty(userDefinedViewModelCommand.DisplayNameFallback))
                {
                    command.LocalizedDisplayName = userDefinedViewModelCommand.DisplayNameFallback;
                }
                else
                {
                    command.LocalizedDisplayName = string.IsNullOrWhiteSpace(userDefinedViewModelCommand.Name)
                        ? string.Empty
                        : $"{userDefinedViewModelCommand.Name}#DevianceContextLocalization".GetLocalizedString()
                          ?? userDefinedViewModelCommand.Name.GetLocalizedString(userDefinedViewModelCommand.Name);
                }
                // User-defined commands are matched against the separate
                // UserDefinedViewModelCommands list by CommandName, not against
                // ContextMenuCommands.
                if (contextMenuConfiguration.UserDefinedViewModelCommands.Any(cmd => cmd.Name == userDefinedViewModelCommand.CommandName))
                {
                    if (group.IsMarkedThreeState == false)
                    {
                        group.IsMarkedThreeState = null;
                    }
                    command.IsMarked = true;
                }
            }
            // A group saved as a whole implies all of its commands, so each command in a fully
            // selected group is marked, even one the saved list did not name.
            foreach (var grp in contextMenuConfigurationViewModel.ContextMenuGroups.Where(grp => grp.IsMarkedThreeState.GetValueOrDefault()))
            {
                foreach (var cmd in grp.ContextMenuCommands)
                {
                    cmd.IsMarked = true;
                }
                foreach (var cmd in grp.ContextMenuUserDefinedCommands)
                {
                    cmd.IsMarked = true;
                }
            }
            // Groups whose commands are all marked are shown as fully selected. All returns true
            // for an empty list, so a group with no commands of a kind also passes that part of
            // the check.
            foreach (var grp in contextMenuConfigurationViewModel.ContextMenuGroups.Where(grp => grp.ContextMenuCommands.All(cmd => cmd.IsMarked) && grp.ContextMenuUserDefinedCommands.All(cmd => cmd.IsMarked)))
            {
                grp.IsMarkedThreeState = true;
            }
            // When the dialog is cancelled, the stored configuration string is left unchanged.
            if (ViewModelService.ViewService.ShowDialog(contextMenuConfigurationViewModel, contextView))
            {
                // Selecting everything or nothing stores null rather than a list. A group left at
                // null (partly selected) blocks both tests, and an empty group list passes the
                // first one.
                if (contextMenuConfigurationViewModel.ContextMenuGroups.All(grp => grp.IsMarkedThreeState.GetValueOrDefault()) || contextMenuConfigurationViewModel.ContextMenuGroups.All(grp => grp.IsMarkedThreeState == false))
                {
                    contextViewModel.ContextMenuConfiguration = null;
                    return;
                }
                contextMenuConfiguration = new ContextMenuConfiguration
                {
                    ContextMenuCommands = new List<ContextMenuCommand>(),
                    ContextMenuGroups = new List<ContextMenuGroup>(),
                    UserDefinedViewModelCommands = new List<ContextMenuCommand>(),
                };
                // The new configuration is tagged with the filter kind "Whitelist", and only the
                // items marked below are written into it.
                contextMenuConfiguration.ContextMenuFilterKind = "Whitelist";
                foreach (var group in contextMenuConfigurationViewModel.ContextMenuGroups)
                {
                    // Only fully selected groups are written as groups. A partly selected group
                    // adds only its marked commands, and a fully selected group also writes each
                    // of its commands.
                    if (group.IsMarkedThreeState.GetValueOrDefault())
                    {
                        contextMenuConfiguration.ContextMenuGroups.Add(new ContextMenuGroup {Name = group.Name});
                    }
                    foreach (var cmd in group.ContextMenuCommands)
                    {
                        if (cmd.IsMarked)
                        {
                            contextMenuConfiguration.ContextMenuCommands.Add(new ContextMenuCommand {Name = cmd.Name});
                        }
                    }
                    foreach (var cmd in group.ContextMenuUserDefinedCommands)
                    {
                        if (cmd.IsMarked)
                        {
                            contextMenuConfiguration.UserDefinedViewModelCommands.Add(new ContextMenuCommand
                            {
                                Name = cmd.Name
                            });
                        }
                    }
                }
                // The XML written here is what FromXml parses the next time this command opens the
                // dialog.
                contextViewModel.ContextMenuConfiguration = contextMenuConfiguration.ToXml();
            }
        }
    }
}
