/*
 * Builds the command views that a tree of stereo-type view models shows when configuring
 * functional scopes. FindCommandsAndCreateViews flattens the tree and collects each stereo type's
 * context-menu commands in parallel into one concurrent dictionary keyed by stereo type. It then
 * builds or reuses a command view for each command, and finally walks down from the roots to set
 * the hidden flag of newly added views. The second phase reads other stereo types' entries and the
 * third reads views set by the second, so the phases must run in this order. A command that
 * creates types is owned by the stereo type it creates, not only by the one offering it.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.ContextMenu;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ContextMenuConfiguration;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiConfiguration;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    internal partial class FunctionalScopeUtil
    {
        /// <summary>
        /// Used only for the debug messages that bracket each phase.
        /// </summary>
        private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(FunctionalScopeUtil));

        #region Update existing Tree

        /// <summary>
        /// Expects the root stereo types; sub stereo types are reached through SubStereoTypes. When
        /// isExport is true, the views go to GenericCommandViewsForExport instead of the generic
        /// command views.
        /// </summary>
        internal static void FindCommandsAndCreateViews(ICollection<FunctionalScopeConfigurationStereoTypeViewModel> stereoTypeViews,
            string ietfLanguageTag, bool isExport)
        {
            // ToArray materializes the recursive flattening once, so the two parallel passes below
            // share one list instead of re-running the recursion.
            var allStereoTypeViews = FlattenStereoTypeViews(stereoTypeViews).ToArray();
            // Concurrent because it is filled from parallel threads, one entry per stereo type.
            var commandsByStereoType =
                new ConcurrentDictionary<FunctionalScopeConfigurationStereoTypeViewModel, IList<IContextMenuCommandItem>>();

            _logger.Debug("ContextMenuConfiguration started");
            // The configuration and its command and group nodes are read once here and then passed
            // to every stereo type's lookup.
            var doc = UserInterfaceComponent.UiConfiguration.XmlConfigurationManager.Instance.ContextMenuConfiguration();
            var commandNodes = UserInterfaceComponent.UiConfiguration.XmlConfigurationHelpers.GetCommandNodes(doc);
            var groupNodes = UserInterfaceComponent.UiConfiguration.XmlConfigurationHelpers.GetGroupNodes(doc);
            _logger.Debug("ContextMenuConfiguration finished");

            //fill all available commands for each of the given stereo types
            _logger.Debug("GetContextMenuCommandsOfStereoType started");
            // ForAll blocks until every stereo type has added its entry, so the dictionary is
            // complete before the next phase reads it.
            allStereoTypeViews.AsParallel().ForAll(stereoType =>
                GetContextMenuCommandsOfStereoType(
                    stereoType,
                    ietfLanguageTag,
                    commandsByStereoType,
                    commandNodes,
                    groupNodes,
                    isExport));
            _logger.Debug("GetContextMenuCommandsOfStereoType finished");


            //generate new views for each of the found commands
            _logger.Debug("SetGenericCommandViewsOfStereoType started");
            // Each view may take create commands from any stereo type's entry, which is why this
            // pass needs the whole dictionary.
            allStereoTypeViews.AsParallel().ForAll(stereoTypeView => SetGenericCommandViewsOfStereoType(stereoTypeView, commandsByStereoType, isExport));
            _logger.Debug("SetGenericCommandViewsOfStereoType finished");


            _logger.Debug("UpdateIsHiddenOfNewCommandViews started");
            // Only roots are passed, because the method recurses into sub stereo types so that
            // children can inherit their parent's hidden flags.
            stereoTypeViews.AsParallel().ForAll(stereoTypeView => UpdateIsHiddenOfNewCommandViews(stereoTypeView, isExport));
            _logger.Debug("UpdateIsHiddenOfNewCommandViews finished");
        }

        /// <summary>
        /// Lists the given level first, then each level below it. For example, roots A and B, where
        /// A has child C and C has child D, yield A, B, C, D.
        /// </summary>
        internal static IEnumerable<FunctionalScopeConfigurationStereoTypeViewModel> FlattenStereoTypeViews(
            ICollection<FunctionalScopeConfigurationStereoTypeViewModel> stereoTypeViews)
        {
            return stereoTypeViews.Concat(stereoTypeViews.SelectMany(
                stereo => FlattenStereoTypeViews(stereo.SubStereoTypes)));
        }

        private static void GetContextMenuCommandsOfStereoType(FunctionalScopeConfigurationStereoTypeViewModel stereoType,
            string ietfLanguageTag,
            ConcurrentDictionary<FunctionalScopeConfigurationStereoTypeViewModel, IList<IContextMenuCommandItem>>
                commandsByStereoType,
            IDictionary<string, UserInterfaceComponent.UiConfiguration.ContextMenuConfigurationCommandNode> commandNodes,
            IDictionary<string, UserInterfaceComponent.UiConfiguration.ContextMenuConfigurationGroupNode> groupNodes,
            bool isExport)
        {
            // Builds a placeholder view model of the stereo type's entity type, used only to query
            // which commands that type offers.
            var dummy = CreateDummyViewModel(stereoType.StereoTypeObjectiFType, stereoType.StereoTypeId.Id);
            if (dummy == null)
            {
                // An empty entry is still added, because GetNonCreateCommandsForStereoType later
                // reads this key with the indexer. TryAdd keeps the first entry if the same view
                // appears twice.
                commandsByStereoType.TryAdd(stereoType, new IContextMenuCommandItem[] { });
                return;
            }

            commandsByStereoType.TryAdd(stereoType, GetContextMenuCommandInfos(
                dummy, dummy.EntityId.EntityTypeId, Convert.ToInt64(stereoType.StereoTypeId.Id), ietfLanguageTag, commandNodes, groupNodes, isExport));
        }


        /// <summary>
        /// Falls back to the cached entity type of the stereo type id when no type name is given.
        /// It returns null when neither source yields a name. Otherwise the placeholder gets entity
        /// id "0" and numeric id 0.
        /// </summary>
        private static ViewModel CreateDummyViewModel(string entityTypeName, string stereoTypeId)
        {
            if (string.IsNullOrEmpty(entityTypeName) && !string.IsNullOrEmpty(stereoTypeId))
            {
                entityTypeName = CoreComponent.CoreViewServices.ApplicationService.WorkspaceMenu.GetStereoTypeObjectifTypeFromCache(stereoTypeId);
            }
            if (string.IsNullOrEmpty(entityTypeName))
            {
                return null;
            }

            var dummy = new ViewModel();
            dummy.Init(new EntityId(entityTypeName, "0", 0L, stereoTypeId), null);
            return dummy;
        }

        /// <summary>
        /// Wraps each command kind in an adapter implementing IContextMenuCommandItem and appends
        /// the kinds in a fixed order. Any exception is reported to the output provider and yields
        /// an empty list, so one failing type shows no commands instead of aborting the parallel
        /// pass.
        /// </summary>
        private static IList<IContextMenuCommandItem> GetContextMenuCommandInfos(ViewModel contextViewModel, string entityType, long stereoTypeId,
            string ietfLanguageTag, IDictionary<string, ContextMenuConfigurationCommandNode> commandNodes, IDictionary<string, ContextMenuConfigurationGroupNode> groupNodes, bool isExport)
        {
            IList<IContextMenuCommandItem> commandItems = new List<IContextMenuCommandItem>();
            if (contextViewModel == null)
            {
                return commandItems;
            }
            try
            {
                List<IViewModelCommand> viewModelCmds;
                List<ViewModelCommandInfo> genericCmds;
                List<IDynamicViewModelCommandExtension> dynamicCmds;
                List<IGenericDynamicViewModelCommandExtension> genericDynamicCmds;
                List<IUserDefinedViewModelCommand> userDefinedCmds;
                ContextMenuConfigurationService.GetAvailableContextMenuCommands(contextViewModel,
                    out viewModelCmds,
                    out genericCmds,
                    out dynamicCmds,
                    out genericDynamicCmds,
                    out userDefinedCmds,
                    new[] { entityType },
                    new[] { stereoTypeId },
                    true, true, false);

                //Workspace commands
                var workspaceMenuCommands = 
                    GetWorkspaceMenuCommands(entityType);


                AddRange(commandItems, viewModelCmds.Select(viewModelCmd =>
                    new ViewModelCommandItemAdapter(viewModelCmd, commandNodes, groupNodes, isExport)));
                AddRange(commandItems, genericCmds.Select(genericCmd =>
                    new ViewModelCommandInfoItemAdapter(genericCmd, commandNodes, groupNodes, isExport)));
                AddRange(commandItems, dynamicCmds.Select(dynamicCmd =>
                    new DynamicCommandExtensionItemAdapter(dynamicCmd, commandNodes, groupNodes, isExport)));
                // Only generic dynamic commands are filtered by ShowInContextMenu; the other kinds
                // are taken as returned.
                AddRange(commandItems, genericDynamicCmds.Where(cmd => cmd.ShowInContextMenu).Select(
                    genericDynamicCmd => new DynamicCommandExtensionItemAdapter(genericDynamicCmd, commandNodes,
                        groupNodes, isExport)));
                // User-defined adapters take the language tag but not isExport. Workspace adapters
                // below take neither and get no command or group nodes.
                AddRange(commandItems, userDefinedCmds.Select(userDefinedCmd =>
                    new UserDefinedCommandItemAdapter(userDefinedCmd, ietfLanguageTag, commandNodes, groupNodes)));
                AddRange(commandItems, workspaceMenuCommands.Select(userDefinedCmd =>
                    new WorkspaceMenuCommandItemAdapter(userDefinedCmd)));

                return commandItems;
            }
            catch (Exception ex)
            {
                OutputProvider.Instance.AddMessage(MessageType.Error, ex.Message);
                return new List<IContextMenuCommandItem>();
            }
        }

        /// <summary>
        /// Only the exact project entity type gets workspace menu commands. ToArray creates each
        /// command instance once, instead of on every enumeration.
        /// </summary>
        private static IEnumerable<IViewModelCommand> GetWorkspaceMenuCommands(string entityType)
        {
            if (entityType == "Ixtevo.Objectif.Components.EntityComponent.Entities.Project")
            {
                return
                    WorkspaceMenuCommandFactory.GetProjectWorkspaceMenuCommandInfos()
                        .Select(cmdInfo => cmdInfo.GetNewCommandInstance())
                        .ToArray();
            }

            return Enumerable.Empty<IViewModelCommand>();
        }

        /// <summary>
        /// Appends in enumeration order, so the order of the AddRange calls above is the order of
        /// the items.
        /// </summary>
        private static void AddRange(IList<IContextMenuCommandItem> commandItems,
            IEnumerable<IContextMenuCommandItem> commandsToAdd)
        {
            commandsToAdd.ForEach(commandItems.Add);
        }

        /// <summary>
        /// Gives the stereo type one command view for each command it offers, each owned by the
        /// stereo type the command belongs to: kept as the export list when exporting, otherwise
        /// set as the view's generic command views.
        /// </summary>
        private static void SetGenericCommandViewsOfStereoType(FunctionalScopeConfigurationStereoTypeViewModel stereoTypeView,
            IDictionary<FunctionalScopeConfigurationStereoTypeViewModel, IList<IContextMenuCommandItem>> commandsByStereoType,
            bool isExport)
        {
            // Existing views are found in GenericCommandViews even when exporting, so an export
            // reuses the views already shown.
            var commandViews = GetCommandsForStereoType(stereoTypeView, commandsByStereoType)
                .Select(command => GetOrCreateCommandView(stereoTypeView, command.Value, command.Key))
                .ToList();

            if (isExport)
            {
                stereoTypeView.GenericCommandViewsForExport = commandViews;
            }
            else
            {
                stereoTypeView.SetGenericCommandViews(commandViews);
            }
        }

        /// <summary>
        /// A create command offered by another stereo type that is not an ancestor of this view
        /// gets access kind None and remembers its offering stereo type. Otherwise the owner stays
        /// null and the command's required access kind is kept. For example, a command offered by
        /// parent P that creates child C's type keeps its access kind, because IsParentOf(P, C) is
        /// true.
        /// </summary>
        private static FunctionalScopeConfigurationCommandViewModel GetOrCreateCommandView(
            FunctionalScopeConfigurationStereoTypeViewModel stereoTypeView,
            FunctionalScopeConfigurationStereoTypeViewModel originalOwnerStereoType, 
            IContextMenuCommandItem commandItem)
        {
            FunctionalScopeConfigurationStereoTypeViewModel overriddenOwnerStereoType = null;
            AccessKind accessKind = commandItem.RequiredAccessKind;

            if (commandItem.CreatingTypes != null && commandItem.CreatingTypes.Any() && originalOwnerStereoType != stereoTypeView
                //don't change the access Kind if commands parent and original Stereotype are in the same hierarchy
                && !IsParentOf(originalOwnerStereoType, stereoTypeView))
            {
                overriddenOwnerStereoType = originalOwnerStereoType;
                accessKind = AccessKind.None;
            }

            // Views are matched on FullName against the command's Name. Reused views still have
            // their properties reset below.
            var commandView = stereoTypeView.GenericCommandViews.FirstOrDefault(existingCmd => existingCmd.FullName == commandItem.Name);

            if (commandView == null)
            {
                commandView = new FunctionalScopeConfigurationCommandViewModel();
                commandView.InitNew(stereoTypeView.EntityId, stereoTypeView);
            }
            // Top-level commands get no group. The sort weight is the sum of both weights, for
            // example group weight 100 plus command weight 5 gives 105.
            commandView.InitProperties(accessKind, commandItem.Name, commandItem.DisplayName,
                commandItem.IsTopLevelCommand ? null : commandItem.ContextMenuGroup,
                commandItem.ContextMenuGroupWeight + commandItem.ContextMenuWeight);
            commandView.SetOriginalOwnerStereoType(overriddenOwnerStereoType);
            return commandView;
        }

        /// <summary>
        /// Walks the ParentViewModel chain upward, so any ancestor counts, not only the direct
        /// parent. A view is not its own parent unless it appears in its own chain.
        /// </summary>
        private static bool IsParentOf(ViewModel parentViewModel, ViewModel viewModel)
        {
            if (viewModel == null || viewModel.ParentViewModel == null || parentViewModel == null)
            {
                return false;
            }
            if (viewModel.ParentViewModel == parentViewModel)
            {
                return true;
            }
            return IsParentOf(parentViewModel, viewModel.ParentViewModel);
        }

        /// <summary>
        /// A forbidden stereo type gets no commands. Otherwise its own non-create commands are
        /// owned by itself, and create commands come from any stereo type. The two sets cannot
        /// share a command, since one needs no creating types and the other at least one matching
        /// type, so ToDictionary meets no duplicate keys.
        /// </summary>
        private static Dictionary<IContextMenuCommandItem, FunctionalScopeConfigurationStereoTypeViewModel> GetCommandsForStereoType(FunctionalScopeConfigurationStereoTypeViewModel stereoTypeView, IDictionary<FunctionalScopeConfigurationStereoTypeViewModel, IList<IContextMenuCommandItem>> commandsByStereoType)
        {
            if (stereoTypeView.IsForbiddenStereoType)
            {
                return new Dictionary<IContextMenuCommandItem, FunctionalScopeConfigurationStereoTypeViewModel>();
            }

            var commands = GetNonCreateCommandsForStereoType(stereoTypeView, commandsByStereoType).ToDictionary(cmd => cmd, cmd => stereoTypeView);

            var createCommands = GetCreateCommandsForStereoType(stereoTypeView, commandsByStereoType);

            return commands.Union(createCommands).ToDictionary(x => x.Key, x => x.Value);
        }

        /// <summary>
        /// The indexer throws on a missing key. Every flattened view received an entry in the first
        /// phase, even if empty.
        /// </summary>
        private static IEnumerable<IContextMenuCommandItem> GetNonCreateCommandsForStereoType(
            FunctionalScopeConfigurationStereoTypeViewModel stereoTypeView,
            IDictionary<FunctionalScopeConfigurationStereoTypeViewModel, IList<IContextMenuCommandItem>> commandsByStereoType)
        {
            return
                commandsByStereoType[stereoTypeView].Where(
                    cmd => cmd.CreatingTypes == null || !cmd.CreatingTypes.Any());
        }

        /// <summary>
        /// Scans every stereo type's commands for create commands whose creating types match this
        /// view, keeping one per command name. Among offerers, the one whose hierarchy path has
        /// fewer '|' segments wins, and ties keep the first found. For example, if "A|B|C" (3
        /// segments) was found first, a later "A|B" (2) replaces it as owner. The key stays the
        /// first command instance found.
        /// </summary>
        private static IDictionary<IContextMenuCommandItem, FunctionalScopeConfigurationStereoTypeViewModel> GetCreateCommandsForStereoType(
            FunctionalScopeConfigurationStereoTypeViewModel stereoTypeView, IEnumerable<KeyValuePair<FunctionalScopeConfigurationStereoTypeViewModel, IList<IContextMenuCommandItem>>> commandsByStereoType)
        {
            var availableCommands =
                new ConcurrentDictionary<IContextMenuCommandItem, FunctionalScopeConfigurationStereoTypeViewModel>();

            // Uses the same cache fallback as CreateDummyViewModel when the view has no entity
            // type of its own.
            var stereoTypeEntityType =
                string.IsNullOrEmpty(stereoTypeView.StereoTypeObjectiFType) ?
                CoreComponent.CoreViewServices.ApplicationService.WorkspaceMenu.GetStereoTypeObjectifTypeFromCache(stereoTypeView.StereoTypeId.Id) : stereoTypeView.StereoTypeObjectiFType;

            foreach (var stereoType in commandsByStereoType)
            {
                foreach (var cmd in stereoType.Value)
                {
                    if (cmd.CreatingTypes == null)
                    {
                        continue;
                    }

                    if (!cmd.CreatingTypes.Any(type => IsCommandCreatingTypeMatchingStereoType(stereoTypeView, stereoTypeEntityType, type)))
                    {
                        continue;
                    }
                    var existingCmd =
                        availableCommands.FirstOrDefault(
                            existingCmd => existingCmd.Key.Name == cmd.Name);

                    if (existingCmd.Key == null || existingCmd.Value.StereoTypeHierarchy.Split('|').Length >
                        stereoType.Key.StereoTypeHierarchy.Split('|').Length)
                    {
                        availableCommands[existingCmd.Key ?? cmd] = stereoType.Key;
                    }
                }
            }

            return availableCommands;
        }

        /// <summary>
        /// Without a stereo type name on the creating type, only the entity type is compared. If
        /// the view's entity type is unknown, only the stereo type names are compared. Otherwise
        /// both must match.
        /// </summary>
        private static bool IsCommandCreatingTypeMatchingStereoType(
            FunctionalScopeConfigurationStereoTypeViewModel stereoTypeView, string stereoTypeEntityType,
            CommandCreatingType creatingType)
        {
            if (string.IsNullOrEmpty(creatingType.StereoTypeName))
            {
                return stereoTypeEntityType == creatingType.EntityTypeFullName;
            }
            if (string.IsNullOrEmpty(stereoTypeEntityType))
            {
                return stereoTypeView.StereoTypeName == creatingType.StereoTypeName;
            }

            return stereoTypeEntityType == creatingType.EntityTypeFullName &&
                   stereoTypeView.StereoTypeName == creatingType.StereoTypeName;
        }

        /// <summary>
        /// Called first for a root with no parent. It then calls itself for each sub stereo type,
        /// passing this view and its command views by name. Only views in the Added state are
        /// changed, so existing configured flags stay as they are.
        /// </summary>
        private static void UpdateIsHiddenOfNewCommandViews(FunctionalScopeConfigurationStereoTypeViewModel stereoTypeView, bool isExport,
            FunctionalScopeConfigurationStereoTypeViewModel parentStereoType = null,
            IDictionary<string, FunctionalScopeConfigurationCommandViewModel> parentStereoTypeViewModelCommands = null)
        {
            // In normal mode ToList takes a snapshot of the collection before the views are
            // changed.
            IEnumerable<FunctionalScopeConfigurationCommandViewModel> commandViews =
                isExport ? stereoTypeView.GenericCommandViewsForExport : stereoTypeView.GenericCommandViews.ToList();

            foreach (
                var commandView in
                    commandViews.Where(cmd => cmd.ViewModelState == ViewModelState.Added))
            {
                FunctionalScopeConfigurationCommandViewModel parentCommandView;
                // A child copies its parent's hidden flag for the same FullName unless its parent
                // access kind is overridden. Otherwise the view is hidden when it is not available
                // for the stereo type's access kind.
                if (parentStereoType != null && parentStereoTypeViewModelCommands != null &&
                    !stereoTypeView.IsParentAccessKindOverridden &&
                    parentStereoTypeViewModelCommands.TryGetValue(commandView.FullName, out parentCommandView))
                {
                    commandView.SetIsHidden(parentCommandView.IsHidden);
                }
                else
                {
                    commandView.SetIsHidden(!commandView.IsAvailableForAccessKind(stereoTypeView.FunctionScopeAccessKind));
                }
            }

            // Requires unique FullName values within one stereo type, because ToDictionary throws
            // on duplicate keys.
            var commandViewsByName = commandViews.ToDictionary(cmd => cmd.FullName, cmd => cmd);

            foreach (var stereoType in stereoTypeView.SubStereoTypes)
            {
                // Recursion runs depth-first on the calling thread, so each parent's flags are set
                // before its children read them.
                UpdateIsHiddenOfNewCommandViews(stereoType, isExport, stereoTypeView, commandViewsByName);
            }
        }
        #endregion
    }
}
