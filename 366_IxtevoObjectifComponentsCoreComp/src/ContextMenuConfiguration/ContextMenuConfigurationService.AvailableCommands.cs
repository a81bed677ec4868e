/*
 * Collects the context-menu commands a view model can offer and sorts them into five lists:
 * registered view-model commands, generic entity commands, dynamic extensions, generic dynamic
 * extensions and user-defined commands. GetAvailableContextMenuCommandNames flattens those lists
 * into distinct names. The short overload reads the three show flags from the view model and hands
 * them to the full overload, which does the filtering. Stereotype ids narrow generic and
 * user-defined commands through hierarchical ids from the WorkspaceMenu cache, and the show flags
 * decide whether the user-defined and dynamic lists are filled at all; otherwise those lists stay
 * empty.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ContextMenuConfiguration
{
    public static class ContextMenuConfigurationService
    {
        #region Methods (3) 

        // Public Methods (3) 

        public static IEnumerable<string> GetAvailableContextMenuCommandNames(ViewModel viewModel, params string[] entityTypes)
        {
            List<IViewModelCommand> viewModelCmds;
            List<ViewModelCommandInfo> gnrcViewModelCmds;
            List<IDynamicViewModelCommandExtension> gnrcDynamicViewModelCmds;
            List<IGenericDynamicViewModelCommandExtension> genericDynamicViewModelCmds;
            List<IUserDefinedViewModelCommand> userDefinedViewModelCmds;

            // Ermittle die Commands für das ViewModel
            GetAvailableContextMenuCommands(viewModel, out viewModelCmds, out gnrcViewModelCmds,
                out gnrcDynamicViewModelCmds, out genericDynamicViewModelCmds, out userDefinedViewModelCmds, entityTypes);

            List<string> availableContextMenuCommandNames = new List<string>();
            // Each kind is named differently: registered commands by their runtime type's full
            // name, generic and user-defined commands by CommandName, and extensions by
            // SubMenuName, so all five kinds share one string namespace.
            availableContextMenuCommandNames.AddRange(from cmd in viewModelCmds select cmd.GetType().FullName);
            availableContextMenuCommandNames.AddRange(from cmd in gnrcViewModelCmds select cmd.CommandName);
            availableContextMenuCommandNames.AddRange(from cmd in userDefinedViewModelCmds select cmd.CommandName);
            availableContextMenuCommandNames.AddRange(from cmdExt in gnrcDynamicViewModelCmds select cmdExt.SubMenuName);
            availableContextMenuCommandNames.AddRange(from cmdExt in genericDynamicViewModelCmds select cmdExt.SubMenuName);
            // Distinct drops repeated names, for example the same generic command name reached
            // through two entity types or an extension whose SubMenuName equals a command name;
            // the result is lazily evaluated over the built list.
            return availableContextMenuCommandNames.Distinct();
        }

        /// <summary>
        /// stereoTypeIds defaults to null, which the full overload treats as no stereotype
        /// filtering.
        /// </summary>
        public static void GetAvailableContextMenuCommands(ViewModel viewModel, out List<IViewModelCommand> viewModelCommands,
            out List<ViewModelCommandInfo> genericViewModelCommands,
            out List<IDynamicViewModelCommandExtension> dynamicViewModelCommandExtensions,
            out List<IGenericDynamicViewModelCommandExtension> genericDynamicViewModelCommandExtensions,
            out List<IUserDefinedViewModelCommand> userDefinedViewModelCommands, string[] entityTypes, long[] stereoTypeIds = null)
        {
            // Properties aus ViewModel lesen ob Dynamic commands angezeigt werden sollen oder nicht
            var showDynamicCommands = viewModel.ShowDynamicCommands;
            // Properties aus ViewModel lesen ob Generische Entitäts-Commands angezeigt werden sollen oder nicht
            var showGenericCommands = viewModel.ShowGenericEntityCommands;
            // Properties aus ViewModel lesen ob Dynamic revision commands angezeigt werden sollen oder nicht
            var showDynamicRevisionCommands = viewModel.ShowDynamicRevisionCommands;

            GetAvailableContextMenuCommands(viewModel, out viewModelCommands, out genericViewModelCommands,
                out dynamicViewModelCommandExtensions, out genericDynamicViewModelCommandExtensions,
                out userDefinedViewModelCommands, entityTypes, stereoTypeIds, showGenericCommands, showDynamicCommands,
                showDynamicRevisionCommands);
        }

        public static void GetAvailableContextMenuCommands(ViewModel viewModel, out List<IViewModelCommand> viewModelCommands,
            out List<ViewModelCommandInfo> genericViewModelCommands,
            out List<IDynamicViewModelCommandExtension> dynamicViewModelCommandExtensions,
            out List<IGenericDynamicViewModelCommandExtension> genericDynamicViewModelCommandExtensions,
            out List<IUserDefinedViewModelCommand> userDefinedViewModelCommands, string[] entityTypes, long[] stereoTypeIds,
            bool showGenericCommands, bool showDynamicCommands, bool showDynamicRevisionCommands)
        {
            // Ermittle die Commands für die selektierten Knoten. Hier darf nur der beim Commando registrierte Wert zurück gegeben
            // werden, da sonst Komandos doppelt angezeigt werden können bzw. der komplette Baum durchsucht
            // werden muss.
            var viewModelCommandsDictionary = CommandsAndHandlersAndExtensionsService.GetAllAvailableViewModelCommands(viewModel,
                cmd => cmd.AcceptedContextViewModelType != typeof(ViewModel));

            // Only the dictionary values are kept; the filter above excludes commands whose
            // AcceptedContextViewModelType is exactly the ViewModel base type.
            viewModelCommands = viewModelCommandsDictionary.Values.ToList();

            // Ist DynamicCommands oder GenericCommands, dann in jedem Fall diese ermitteln
            var showCommands = showDynamicCommands || showGenericCommands;
            // entityTypes must not be null, since the loop enumerates it; an empty array yields no
            // generic commands and lets only "*" generic dynamic extensions through below.
            genericViewModelCommands = new List<ViewModelCommandInfo>();
            foreach (var entityType in entityTypes)
            {
                // Ermittle die Commands für die selektierten Knoten
                var cmds = CommandsAndHandlersAndExtensionsService.GetGenericViewModelCommandInfos(entityType);
                // A null or empty stereoTypeIds means every generic command of the entity type is
                // added unfiltered.
                if (stereoTypeIds == null || !stereoTypeIds.Any())
                {
                    genericViewModelCommands.AddRange(cmds);
                }
                else
                {
                    // A command is kept when it fits at least one of the given stereotype ids.
                    genericViewModelCommands.AddRange(cmds.Where(cmd => stereoTypeIds.Any(stId => IsGenericCommandAvailableForStereoType(cmd, stId))));
                }
            }

            // Removes entries returned for several entity types, as far as ViewModelCommandInfo
            // equality treats them as equal.
            genericViewModelCommands = genericViewModelCommands.Distinct().ToList();

            // Ermittle user defined Commands
            userDefinedViewModelCommands = new List<IUserDefinedViewModelCommand>();

            // The lists are created empty so every out parameter is assigned even when the show
            // flags skip the blocks below.
            dynamicViewModelCommandExtensions = new List<IDynamicViewModelCommandExtension>();
            genericDynamicViewModelCommandExtensions = new List<IGenericDynamicViewModelCommandExtension>();

            // Für Customization dürfen nur Commands TOP-Level angezeigt werden
            if (showCommands)
            {
                // User-defined commands are gathered only when dynamic or generic commands are
                // shown, and only those marked as top level in the context menu are kept.
                userDefinedViewModelCommands = GetUserDefinedCommands(entityTypes, stereoTypeIds).Where(cmd => 
                    cmd.IsTopLevelCommandInContextMenu)
                    .ToList();
            }

            // wenn DynamicCommands oder DynamicRevisionCommands angezeigt werden sollen, die Extensions ermitteln
            if (showDynamicCommands || showDynamicRevisionCommands)
            {
                dynamicViewModelCommandExtensions = GetDynamicCommandExtensions(viewModel, showDynamicCommands, showDynamicRevisionCommands);
                // Generic dynamic extensions are further limited to the Entity or EntityOrRevision
                // context, so Revision-only ones are dropped here, and to a wildcard "*" entity
                // type or one of the requested entity types.
                genericDynamicViewModelCommandExtensions = GetGenericDynamicCommandExtensions(viewModel, showDynamicCommands, showDynamicRevisionCommands)
                    .Where(ext => (ext.ExecutionContext == DynamicViewModelCommandExecutionContext.Entity || ext.ExecutionContext == DynamicViewModelCommandExecutionContext.EntityOrRevision)
                                  && (ext.EntityType == "*" || entityTypes.Contains(ext.EntityType))).ToList();
            }
        }
        #endregion Methods 

        #region Utility methods (5) 

        private static bool IsGenericCommandAvailableForStereoType(ViewModelCommandInfo genericViewModelCommand,
            long stereoTypeId)
        {
            // Both cache lookups are keyed by the stereotype id as a string.
            string objectifStereoType = ApplicationService.WorkspaceMenu.GetStereoTypeObjectifTypeFromCache(stereoTypeId.ToString());
            string hierarchicalStereoTypeId = ApplicationService.WorkspaceMenu.GetStereoTypeHierarchicalIdFormCache(stereoTypeId.ToString());

            // The stereotype attributes are read from the runtime type of a fresh command
            // instance, not from the command info itself.
            var stereoTypesFromAttributes = Ixtevo.RiaFramework.RiaViewModel.Commands.GenericeCommandForEntityTypeAttribute.GetFromType(genericViewModelCommand.GetNewCommandInstance().GetType());

            foreach (var attribute in stereoTypesFromAttributes)
            {
                // The entity-type check uses the stereotype's Objectif type; only when it passes
                // does the attribute's stereotype name matter.
                if (genericViewModelCommand.IsValidGenericCommandForEntityTypeId(objectifStereoType))
                {
                    // An attribute without a stereotype name accepts any stereotype of a matching
                    // entity type.
                    if (string.IsNullOrEmpty(attribute.StereoTypeName)) return true;

                    var stereoTypeFromAttribute = ApplicationService.WorkspaceMenu.GetStereotypeByNameFromCache(attribute.StereoTypeName);
                    // The hierarchical id is a comma-separated chain, so a command bound to an
                    // ancestor stereotype also matches its descendants; with hierarchical id
                    // "10,25,40" and an attribute stereotype id of "25", the command is available.
                    if (hierarchicalStereoTypeId.Split(',').Contains(stereoTypeFromAttribute.EntityId.Id)) return true;
                }
            }

            // Reached when the type has no such attributes or none of them matched.
            return false;
        }

        /// <summary>
        /// Keeps only extensions flagged ShowInContextMenu whose execution context is allowed by
        /// the two flags.
        /// </summary>
        private static List<IDynamicViewModelCommandExtension> GetDynamicCommandExtensions(ViewModel contextViewModel, bool showDynamicCommands, bool showDynamicRevisionCommands)
        {
            var result = new List<IDynamicViewModelCommandExtension>();

            var commandExtensions = DynamicViewModelCommandExtensionService.GetDynamicViewModelCommandExtensions();

            foreach (var commandExtension in commandExtensions)
            {
                if (commandExtension.ShowInContextMenu
                    && IsValidCommand(showDynamicCommands, showDynamicRevisionCommands,
                        commandExtension.ExecutionContext))
                {
                    result.Add(commandExtension);
                }
            }

            return result;
        }

        /// <summary>
        /// Maps an execution context to the relevant flag: Entity uses showForEntity, Revision uses
        /// showForRevision, and any other context passes if either flag is set. With showForEntity
        /// false and showForRevision true, Entity gives false while Revision and EntityOrRevision
        /// give true.
        /// </summary>
        private static bool IsValidCommand(bool showForEntity, bool showForRevision,
            DynamicViewModelCommandExecutionContext extensionExecutionContext)
        {
            switch (extensionExecutionContext)
            {
                case DynamicViewModelCommandExecutionContext.Entity:
                    return showForEntity;
                case DynamicViewModelCommandExecutionContext.Revision:
                    return showForRevision;
                default:
                    return showForEntity || showForRevision;
            }
        }

        private static List<IGenericDynamicViewModelCommandExtension> GetGenericDynamicCommandExtensions(ViewModel contextViewModel, bool showDynamicCommands, bool showDynamicRevisionCommands)
        {
            var commandExtensions = new List<IGenericDynamicViewModelCommandExtension>();

            // With both flags off no extension could pass IsValidCommand, so the service is not
            // queried.
            if (!showDynamicCommands && !showDynamicRevisionCommands)
            {
                return commandExtensions;
            }

            // Unlike the non-generic path, no ShowInContextMenu check is applied here; only the
            // execution context filters.
            var commandExtensionsGeneric = DynamicViewModelCommandExtensionService.GetGenericDynamicViewModelCommandExtensions().ToList();

            foreach (var commandExtension in commandExtensionsGeneric)
            {
                if (IsValidCommand(showDynamicCommands, showDynamicRevisionCommands, commandExtension.ExecutionContext))
                {
                    commandExtensions.Add(commandExtension);
                }
            }

            return commandExtensions;
        }

        /// <summary>
        /// An iterator, so the cache lookups run only as the caller enumerates the result.
        /// </summary>
        private static IEnumerable<IUserDefinedViewModelCommand> GetUserDefinedCommands(string[] entityTypes, long[] stereoTypeIds)
        {
            // von Standard abweichende AccessScope/StereoType Logik: kann eigentlich garnicht vorkommen, da es zu einem AccessScope nur einen UserDefinedCommand gibt
            // wenn aber Kunden AccessScopes u.ä. scripten, dann kann ein userdefined Command nicht für alle sichtbaren stereotypes zur selektierten Entität zur verfügung gestellt werden.
            // deshalb wird hier nach den stereotypes gefiltert insofern ein stereotype übergeben wurde
            var checkStereoTypes = stereoTypeIds!=null && stereoTypeIds.Length > 0;

            var availableCommandDefinitions =
                ApplicationService.WorkspaceMenu.GetAvailableUserDefinedCommandDefinitionsFromCache(entityTypes);
            foreach (var command in availableCommandDefinitions)
            {
                if (!checkStereoTypes)
                {
                    // Without stereotype ids every cached definition for the entity types is
                    // returned.
                    yield return command;

                }
                else
                {
                    // The command's AvailableForStereoType name is resolved to a hierarchical id;
                    // if that lookup yields null, the command is skipped while filtering.
                    var commandStereoTypeHid = ApplicationService.WorkspaceMenu.GetStereoTypeHierarchicalIdByNameFromCache(command.AvailableForStereoType);
                    if (commandStereoTypeHid != null)
                    {
                        foreach (var stereoTypeId in stereoTypeIds)
                        {
                            var commandCandidateStereoTypeHid = ApplicationService.WorkspaceMenu.GetStereoTypeHierarchicalIdFormCache(stereoTypeId.ToString());
                            // A prefix match means the candidate stereotype is the command's
                            // stereotype or lies beneath it; for example "10,25" is a prefix of
                            // "10,25,40".
                            if (commandCandidateStereoTypeHid != null && commandCandidateStereoTypeHid.StartsWith(commandStereoTypeHid))
                            {
                                yield return command;
                                // Stops after the first matching id so a command is yielded once
                                // even when several selected stereotypes match.
                                break;
                            }
                        }
                    }
                }
            }
        }

        #endregion Utility methods 
    }
}
