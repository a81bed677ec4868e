/*
 * Builds "apply pattern" context-menu commands for entities of the single type that a subclass
 * names in EntityType. ShowDynamicCommands and the two GetDynamicCommands overloads run the same
 * context and entity checks. InternallyGetDynamicCommands then sends one element-state query per
 * valid entity to the pattern dialog service, and turns each returned pattern into an
 * ApplyPatternDynamicViewModelCommand. After that it removes the query result from
 * ViewModelService. A command, when run, fetches the pattern setting dialog through
 * QueryPatternSettingDialog and passes it to ShowDialog, which may apply the pattern at once
 * without showing anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Commands;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Extensions
{
    public abstract class ApplyPatternDynamicCommandExtensionBase : IGenericDynamicViewModelCommandExtension
    {
        /// <summary>
        /// A format string with two slots: {0} receives the pattern name and {1} the shortened
        /// element name in GetDisplayName.
        /// </summary>
        private const string CommandWithNameLocalizationKey = "ContextMenuGroup_DynamicGenericPatternGroup_ApplyPattern_CommandWithName";

        private const string PatternIconName = "Pattern";
        /// <summary>
        /// Chosen by GetIconName when the pattern reports a valid configuration; otherwise
        /// PatternIconName is used.
        /// </summary>
        private const string PatternWithValidConfigurationIconName = "PatternIsValidConfiguration";

        /// <summary>
        /// Service and operation ids passed to ViewModelService.ExecuteOperation; the result is
        /// expected to be a QueryAvailablePatternsResultViewModel.
        /// </summary>
        private const string QueryPatternServiceId = "Ixtevo.Objectif.Components.PatternComponent.PatternServices.PatternDialogService";
        private const string QueryPatternOperationId = "QueryAvailablePatterns";

        /// <summary>
        /// Header used by GetSubMenuName when the context view model is not the entity the pattern
        /// would be applied to.
        /// </summary>
        public abstract string DevianceSubMenuName { get; }

        /// <summary>
        /// Compared with EntityId.EntityTypeId using string ==, an ordinal and case-sensitive
        /// match; ids of any other type produce no commands.
        /// </summary>
        public abstract string EntityType { get; }


        /// <summary>
        /// The runtime type's full name, so each subclass reports a distinct name even though this
        /// getter is inherited.
        /// </summary>
        public string Name
        {
            get { return GetType().FullName; }
        }

        public CommandExtensionKind CommandExtensionKind
        {
            get { return CommandExtensionKind.SyncModelViewModelCommandExtension; }
        }

        public virtual bool CreateSubMenu
        {
            get { return true; }
        }

        /// <summary>
        /// Header used when the context view model is the deviance entity itself (see
        /// GetSubMenuName).
        /// </summary>
        public virtual string SubMenuName
        {
            get { return LocalizationService.Localize("DynamicMenuHeader_ApplyPattern"); }
        }

        public virtual int CommandPosition
        {
            get { return 1; }
        }

        public virtual bool LoadSubItemsLazy
        {
            get { return true;  }
        }

        /// <summary>
        /// Returns the localization key itself; it is not passed through LocalizationService here.
        /// </summary>
        public virtual string NoLazySubItemsMessage
        {
            get { return "PatternSelectionDialog_Message_NoPatterns"; }
        }

        /// <summary>
        /// Applies the same rules as IsContextValid plus IsDevianceEntityValid, in order: null id,
        /// project/organization context, access kind, session context, and finally the type match
        /// and PatternService.CanExecuteApplyPattern.
        /// </summary>
        public virtual bool ShowDynamicCommands(ViewModel contextViewModel, EntityId devianceEntityId)
        {
            if (null == devianceEntityId)
            {
                return false;
            }

            // Without an active project, the call passes only if the subclass allows organizations
            // and one is active. For example, an artifact extension with an active organization
            // and no project continues, while an activity extension returns false.
            if (null == WorkspaceService.GetActiveProject() && (!CanApplyPatternInOrganization || null == WorkspaceService.GetActiveOrganization()))
            {
                return false;
            }

            if (false == devianceEntityId.HasAccessKind(ContextRequiredAccessKind, RequiresEqualityAccessKindCheck))
            {
                return false;
            }

            if (false == CommandsAndHandlersAndExtensionsService.IsEntityInCurrentSessionContext(devianceEntityId))
            {
                return false;
            }

            return devianceEntityId.EntityTypeId == EntityType && PatternService.CanExecuteApplyPattern(contextViewModel);
        }

        /// <summary>
        /// Checks the parameters, queries the available patterns for the valid entities
        /// and returns one command per pattern. If no pattern is available, an empty enumeration is returned.
        /// </summary>
        public IEnumerable<DynamicViewModelCommand> GetDynamicCommands(ViewModel contextViewModel, IEnumerable<EntityId> devianceEntityIds)
        {
            // An invalid context returns an empty sequence before the id list is enumerated, and a
            // null list is treated as empty.
            if (!IsContextValid(contextViewModel) || devianceEntityIds == null)
            {
                return Enumerable.Empty<DynamicViewModelCommand>();
            }

            // Ids of other types, without the required access or outside the session context are
            // dropped. For example, with one activity id and two goal ids, the activity extension
            // keeps one. ToList materializes the filter so it runs only once.
            var validDevianceEntities = devianceEntityIds.Where(IsDevianceEntityValid).ToList();

            if (!validDevianceEntities.Any())
            {
                return Enumerable.Empty<DynamicViewModelCommand>();
            }

            return InternallyGetDynamicCommands(contextViewModel, validDevianceEntities);
        }

        public virtual IEnumerable<DynamicViewModelCommand> GetDynamicCommands(ViewModel contextViewModel, EntityId devianceEntityId)
        {
            if (!IsContextValid(contextViewModel) || !IsDevianceEntityValid(devianceEntityId))
            {
                return Enumerable.Empty<DynamicViewModelCommand>();
            }

            // Wraps the single id so that both overloads share the same query and command-building
            // path.
            return InternallyGetDynamicCommands(contextViewModel, new List<EntityId> { devianceEntityId });
        }

        private IEnumerable<DynamicViewModelCommand> InternallyGetDynamicCommands(ViewModel contextViewModel, List<EntityId> devianceEntityIds)
        {
            IList<DynamicViewModelCommand> results = new List<DynamicViewModelCommand>();
            IList<QueryCurrentElementStateViewModel> elementQueries = new List<QueryCurrentElementStateViewModel>();

            foreach (var devianceEntityId in devianceEntityIds)
            {
                // Every query gets the same ParentViewEntityId, taken from the context's parent,
                // or null when the context has no parent.
                var elementQuery = new QueryCurrentElementStateViewModel
                {
                    ParentViewEntityId = null != contextViewModel.ParentViewModel ? contextViewModel.ParentViewModel.EntityId : null
                };

                elementQuery.Init(devianceEntityId, null);

                elementQueries.Add(elementQuery);
            }

            IList<ViewModel> queryList = new List<ViewModel>();

            // The as cast yields null when the operation returns nothing or a different type; the
            // code below handles that case.
            var queryResult = ViewModelService.ExecuteOperation(QueryPatternServiceId, QueryPatternOperationId, contextViewModel, elementQueries, queryList, false, null) as QueryAvailablePatternsResultViewModel;

            // Keeps only entries that have a context element id and at least one available
            // pattern. If queryResult is null, the null-conditional leaves the whole expression
            // null.
            var entitiesWithPatterns = queryResult?.EntitiesWithPatterns.Where(ewp => ewp.ContextElementId != null && ewp.AvailablePatterns.Count > 0).ToList();

            if (entitiesWithPatterns == null || !entitiesWithPatterns.Any())
            {
                // The result view model is removed on this empty path as well;
                // RemoveResultsFromFactory ignores null.
                RemoveResultsFromFactory(queryResult);
                return results;
            }

            var fullLocalizationString = LocalizationService.Localize(CommandWithNameLocalizationKey);

            var groupedByEntityType = entitiesWithPatterns.GroupBy(ewp => ewp.ContextElementId.EntityTypeId);

            foreach (var groupOfPatternForSameType in groupedByEntityType)
            {
                // Several entities of same type => need different names
                var isMultiplePerEntityType = groupOfPatternForSameType.Count() > 1;

                foreach (var availablePatternsForContextElement in groupOfPatternForSameType)
                {
                    // The result's ContextElementId, not the originally passed id, becomes the
                    // entity the command targets.
                    var commandsToAdd = BuildDynamicCommands(contextViewModel, availablePatternsForContextElement.ContextElementId, availablePatternsForContextElement, isMultiplePerEntityType, fullLocalizationString);

                    foreach (var pattern in commandsToAdd)
                    {
                        results.Add(pattern);
                    }
                }
            }

            // The commands built above still reference pattern view models taken from this result,
            // because InitCommand's lambdas capture them.
            RemoveResultsFromFactory(queryResult);

            return results;
        }

        private void RemoveResultsFromFactory(QueryAvailablePatternsResultViewModel queryResult)
        {
            if (queryResult == null)
            {
                return;
            }
            
            ViewModelService.RemoveViewModel(queryResult);
        }


        /// <summary>
        /// Skips patterns whose apply command is flagged as a top-level context-menu command. The
        /// Select is lazy and runs when the caller enumerates it, which the loop in
        /// InternallyGetDynamicCommands does at once.
        /// </summary>
        protected virtual IEnumerable<DynamicViewModelCommand> BuildDynamicCommands(ViewModel contextViewModel, EntityId devianceEntityId, AvailablePatternsViewModel availablePatterns, bool isMultiplePerEntityType, string fullLocalizationString)
        {
            return availablePatterns.AvailablePatterns
                .Where(ap => !ap.ApplyCommandIsTopLevelCommandInContextMenu)
                .Select(pattern => InitCommand(contextViewModel, devianceEntityId, pattern, availablePatterns.ContextElementName, isMultiplePerEntityType, fullLocalizationString));
        }

        private ApplyPatternDynamicViewModelCommand InitCommand(ViewModel contextViewModel, EntityId devianceEntityId, AvailablePatternViewModel pattern, String contextElementName, bool isMultiplePerEntityType, string fullLocalizationString)
        {
            // The command id is the pattern's raw id. The first lambda builds the dialog view
            // model when the command runs, and the second hands it to ShowDialog with the original
            // context.
            return new ApplyPatternDynamicViewModelCommand(pattern.EntityId.Id, GetDisplayName(pattern.Name, contextElementName, fullLocalizationString, isMultiplePerEntityType), GetIconName(pattern),
                viewModel => QueryPatternSettingDialog(contextViewModel, devianceEntityId, pattern),
                viewModelToShow => { ShowDialog(viewModelToShow, contextViewModel); },
                devianceEntityId, pattern.EntityId, null, this);
        }

        /// <summary>
        /// Builds apply-pattern parameters from the deviance id and passes the context view model
        /// as the only parent action before asking PatternService for the setting dialog.
        /// </summary>
        public virtual ViewModel QueryPatternSettingDialog(ViewModel contextViewModel, EntityId devianceEntityId, AvailablePatternViewModel patternModel)
        {
            var applyPatternParameters = PatternService.CreateContextViewModel(devianceEntityId);
            List<ViewModel> parentActionList = new List<ViewModel> {contextViewModel};
            return PatternService.QuerySettingDialog(applyPatternParameters, parentActionList, patternModel, null);
        }

        public virtual void ShowDialog(ViewModel viewModelToShow, ViewModel contextViewModel)
        {

            // Check if the dialog would be empty first. If so, just execute the command without ever showing the dialog.
            if (ApplyPatternService.TryApplyPatternWithoutDialog(viewModelToShow))
            {
                return;
            }

            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, contextViewModel);
        }

        /// <summary>
        /// Returns SubMenuName when the context view model is the deviance entity (compared
        /// ignoring version). It returns DevianceSubMenuName when the context has no entity id or a
        /// different one.
        /// </summary>
        public string GetSubMenuName(ViewModel contextViewModel, EntityId devianceEntityId)
        {
            if (contextViewModel.EntityId == null || !contextViewModel.EntityId.EqualsIgnoreVersion(devianceEntityId))
            {
                return DevianceSubMenuName;
            }

            return SubMenuName;
        }

        public string GetSubMenuIconName()
        {
            return "ApplyPattern";
        }

        // IGenericDynamicViewModelCommandExtension

        public string GroupName
        {
            get { return "ManipulativeCommands"; }
        }

        public long Weight
        {
            get { return 49; }
        }

        public bool SupportSharedContextMenuGroup
        {
            get { return true; }
        }

        public string ContextMenuGroupKey
        {
            get { return "DynamicGenericPatternGroup_ApplyPattern"; }
        }

        public virtual IList<string> GetContextViewModelTypes()
        {
            return new string[0];
        }

        public virtual IList<string> GetBlacklistedEntityTypes()
        {
            return new string[0];
        }

        // Checks

        private bool IsContextValid(ViewModel contextViewModel)
        {
            // Same project/organization rule as in ShowDynamicCommands, followed by
            // PatternService.CanExecuteApplyPattern on the context.
            if (null == WorkspaceService.GetActiveProject() && (!CanApplyPatternInOrganization || null == WorkspaceService.GetActiveOrganization()))
            {
                return false;
            }

            return PatternService.CanExecuteApplyPattern(contextViewModel);

        }

        /// <summary>
        /// The &amp;&amp; chain short-circuits, so a null id stops at the first test and is never
        /// dereferenced by the later checks.
        /// </summary>
        private bool IsDevianceEntityValid(EntityId devianceEntityId)
        {
            return devianceEntityId != null
                && devianceEntityId.EntityTypeId == EntityType
                && devianceEntityId.HasAccessKind(ContextRequiredAccessKind, RequiresEqualityAccessKindCheck)
                && CommandsAndHandlersAndExtensionsService.IsEntityInCurrentSessionContext(devianceEntityId);
        }


        // Helper
        private static string GetDisplayName(string patternName, string elementName, string fullStringLocalization, bool buildCompositeName)
        {
            // Only labels whose group holds several entities of one type get a composite name; all
            // others keep the bare pattern name.
            if (!buildCompositeName)
            {
                return patternName;
            }

            var trimmedElementName = elementName == null ? string.Empty : elementName.Trim();

            // A null, empty or whitespace-only element name also falls back to the bare pattern
            // name.
            if (string.IsNullOrWhiteSpace(trimmedElementName))
            {
                return patternName;
            }

            // Names longer than 20 characters are cut to 19 characters plus an ellipsis. For
            // example, "Customer onboarding process" (27 chars) becomes "Customer onboarding…",
            // which is 20 characters.
            var shortElementName = trimmedElementName.Length > 20 ? $"{trimmedElementName.Substring(0, 19)}…" : trimmedElementName;

            return string.Format(fullStringLocalization, patternName, shortElementName);
        }

        private static string GetIconName(AvailablePatternViewModel pattern)
        {
            return pattern.IsConfigurationValid ? PatternWithValidConfigurationIconName : PatternIconName;
        }

        public DynamicViewModelCommandExecutionContext ExecutionContext
        {
            get { return DynamicViewModelCommandExecutionContext.Client; }
        }

        public virtual bool ShowInContextMenu
        {
            get { return true; }
        }

        public virtual bool ShowInExtendedContextMenuOnly
        {
            get { return false; }
        }

        /// <summary>
        /// The default requires AccessKind.All on the entity; subclasses may lower this or turn on
        /// the equality check.
        /// </summary>
        public virtual AccessKind ContextRequiredAccessKind
        {
            get { return  AccessKind.All; }
        }

        public virtual bool RequiresEqualityAccessKindCheck
        {
            get { return false; }
        }

        /// <summary>
        /// The default is false; the artifact, directory product and file product extensions
        /// override it to true.
        /// </summary>
        public virtual bool CanApplyPatternInOrganization
        {
            get { return false; }
        }
    }
}
