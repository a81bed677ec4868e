/*
 * Builds context-menu commands that open customized views and saved query instances for entities
 * of one type, which a subclass names through EntityType. An entity id passes only if
 * ShowDynamicCommands accepts it. InternallyGetDynamicCommands then asks the tree query service,
 * in one call, which views exist for the passing ids. Each returned entry becomes commands through
 * BuildDynamicCommands. When run, a command loads its view model through QueryCustomizedViewType
 * or QueryQueryInstance and hands the result to ShowDialog, which opens it in a document host.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Extensions
{
    public abstract class ShowCustomizedViewDynamicCommandExtensionBase : IGenericDynamicViewModelCommandExtension
    {
        /// <summary>
        /// Used both for the available-views lookup and for loading a customized view type;
        /// QueryQueryInstance calls a different service.
        /// </summary>
        private const string QueryViewsServiceId = "Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryRiaServices.TreeQueryService";
        private const string QueryViewsOperationId = "QueryAvailableViewsForContext";

        public string Name
        {
            get { return GetType().FullName; }
        }

        public CommandExtensionKind CommandExtensionKind
        {
            get { return CommandExtensionKind.Dynamic; }
        }

        public virtual bool CreateSubMenu
        {
            get { return true; }
        }

        public virtual string SubMenuName
        {
            // Used by GetSubMenuName only when the menu targets the context view model's own
            // entity.
            get { return LocalizationService.Localize("DynamicMenuHeader_ShowCustomizedViews"); }
        }

        public virtual int CommandPosition
        {
            get { return 2; }
        }

        public virtual bool LoadSubItemsLazy
        {
            get { return true; }
        }

        public virtual string NoLazySubItemsMessage
        {
            get { return "ViewSelectionDialog_Message_NoCustomizedViews"; }
        }

        public virtual bool ShowDynamicCommands(ViewModel contextViewModel, EntityId devianceEntityId)
        {
            // All five conditions must hold and are checked left to right, so a null context or id
            // returns false before any member of the id is read. The access check uses the
            // overridable ContextRequiredAccessKind (Read by default) and
            // RequiresEqualityAccessKindCheck (false by default).
            return contextViewModel != null && devianceEntityId != null && devianceEntityId.EntityTypeId == EntityType && CommandsAndHandlersAndExtensionsService.IsEntityInCurrentSessionContext(devianceEntityId) && devianceEntityId.HasAccessKind(ContextRequiredAccessKind, RequiresEqualityAccessKindCheck);
        }

        public virtual IEnumerable<DynamicViewModelCommand> GetDynamicCommands(ViewModel contextViewModel, IEnumerable<EntityId> devianceEntityIds)
        {
            // A null sequence yields an empty list rather than an exception.
            if (devianceEntityIds == null)
            {
                return new List<DynamicViewModelCommand>();
            }

            // Filters through IsContextValid. For example, three ids where one has a different
            // entity type leave two ids. If none pass, the method returns without calling the
            // service.
            List<EntityId> entityIds = devianceEntityIds.Where(dei => IsContextValid(contextViewModel, dei)).ToList();
            if (!entityIds.Any())
            {
                return new List<DynamicViewModelCommand>();
            }

            return InternallyGetDynamicCommands(contextViewModel, entityIds);
        }

        public virtual IEnumerable<DynamicViewModelCommand> GetDynamicCommands(ViewModel contextViewModel, EntityId devianceEntityId)
        {
            // Uses the same validity rule as the list overload, wrapping the single id in a
            // one-item list.
            if (!IsContextValid(contextViewModel, devianceEntityId))
            {
                return Enumerable.Empty<DynamicViewModelCommand>();
            }

            return InternallyGetDynamicCommands(contextViewModel, new List<EntityId> { devianceEntityId });
        }

        /// <summary>
        /// One QueryCurrentElementStateViewModel is built per id, and all of them go to the service
        /// in a single call, so the number of round trips does not grow with the number of ids.
        /// </summary>
        protected virtual IEnumerable<DynamicViewModelCommand> InternallyGetDynamicCommands(ViewModel contextViewModel, IList<EntityId> devianceEntityIds)
        {
            IList<DynamicViewModelCommand> commands = new List<DynamicViewModelCommand>();

            IList<QueryCurrentElementStateViewModel> viewModelToShow = new List<QueryCurrentElementStateViewModel>();

            foreach (EntityId devianceEntityId in devianceEntityIds)
            {
                QueryCurrentElementStateViewModel eodViewModelToShow = new QueryCurrentElementStateViewModel();
                eodViewModelToShow.Init(devianceEntityId);

                viewModelToShow.Add(eodViewModelToShow);
            }

            List<ViewModel> queriedViewModels = new List<ViewModel>();

            // The result is cast with "as", so a null reply or a reply of another type leaves the
            // command list empty.
            QueryAvailableViewsResultModel views = ViewModelService.ExecuteOperation(QueryViewsServiceId, QueryViewsOperationId, contextViewModel, viewModelToShow, queriedViewModels) as QueryAvailableViewsResultModel;
            if (views == null)
            {
                return commands;
            }

            // Entries without a ContextElementId are skipped. Each entry's commands are bound to
            // that entry's ContextElementId, not to an id from the caller's list.
            foreach (AvailableCustomizedViewTypesModel view in views.EntitiesWithViews.Where(v => v.ContextElementId != null))
            {
                foreach (DynamicViewModelCommand command in BuildDynamicCommands(contextViewModel, view.ContextElementId, view))
                {
                    commands.Add(command);
                }
            }

            return commands;
        }

        protected virtual IEnumerable<DynamicViewModelCommand> BuildDynamicCommands(ViewModel contextViewModel, EntityId devianceEntityId, AvailableCustomizedViewTypesModel availableCustomizedViewModel)
        {
            // Creates one command per available view type. The loader lambda ignores its own
            // argument and queries with the captured view and its EntityId. ShowDialog is passed
            // as the step that displays the loaded model.
            List<DynamicProceedToNextViewCmd> commands = availableCustomizedViewModel.AvailableCustomizedViewTypes.Select( view => new DynamicProceedToNextViewCmd(view.EntityId.Id, view.Name, "CustomizedViewType", viewModelToShow => QueryCustomizedViewType(view, view.EntityId), ShowDialog, devianceEntityId, null, this)).ToList();

            // Query instances are appended after the view types, so they follow them in the
            // returned order. For example, two view types and one query instance give three
            // commands, with the query instance last.
            commands.AddRange(availableCustomizedViewModel.AvailableQueryInstances.Select(view => new DynamicProceedToNextViewCmd(view.EntityId.Id, view.Name, "QueryInstance", viewModelToShow => QueryQueryInstance(view, view.EntityId), ShowDialog, devianceEntityId, null, this )));

            return commands;
        }

        public virtual ViewModel QueryCustomizedViewType(ViewModel viewModelToShow, EntityId devianceEntityId)
        {
            List<ViewModel> queriedViewModels = new List<ViewModel>();

            // Passes the target id with an empty extra-model collection; the freshly created
            // queriedViewModels list is passed along and then discarded.
            return ViewModelService.ExecuteOperation(QueryViewsServiceId, "QueryCustomizedViewType", viewModelToShow, devianceEntityId, Enumerable.Empty<ViewModel>(), queriedViewModels);
        }

        public virtual ViewModel QueryQueryInstance(ViewModel viewModelToShow, EntityId devianceEntityId)
        {
            List<ViewModel> queriedViewModels = new List<ViewModel>();

            // Saved query instances load through the query grid service's Query operation rather
            // than through the tree query service.
            return ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.QueryComponent.QueryServices.QueryGridService", "Query", viewModelToShow, devianceEntityId, Enumerable.Empty<ViewModel>(), queriedViewModels);
        }

        public virtual void ShowDialog(ViewModel contextViewModel)
        {
            // A null model, as returned when nothing was loaded, is not opened.
            if (contextViewModel != null) {WpfViewService.PaneService.OpenInDocumentContentHost(contextViewModel, true, true, false);}
        }

        public string GetSubMenuName(ViewModel contextViewModel, EntityId devianceEntityId)
        {
            // When the context view model's own entity equals the target id, ignoring version,
            // SubMenuName is used. Otherwise the subclass's DevianceSubMenuName is used.
            return contextViewModel.EntityId != null && contextViewModel.EntityId.EqualsIgnoreVersion(devianceEntityId)
                ? SubMenuName
                : DevianceSubMenuName;
        }

        public string GetSubMenuIconName()
        {
            return "TreeViewIcons";
        }

        public string GroupName
        {
            get { return "ManipulativeCommands"; }
        }

        public long Weight
        {
            get { return 4; }
        }

        public bool SupportSharedContextMenuGroup
        {
            get { return true; }
        }

        public virtual bool ShowInContextMenu
        {
            get { return true; }
        }

        public virtual bool ShowInExtendedContextMenuOnly
        {
            get { return false; }
        }

        public string ContextMenuGroupKey
        {
            get { return "DynamicGenericViewGroup_ShowView"; }
        }

        /// <summary>
        /// Returns an empty list unless a subclass overrides it.
        /// </summary>
        public virtual IList<string> GetContextViewModelTypes()
        {
            return new string[] { };
        }

        public virtual IList<string> GetBlacklistedEntityTypes()
        {
            return new string[] { };
        }

        /// <summary>
        /// Delegates to ShowDynamicCommands, so the menu-visibility check and the command filtering
        /// share one rule; overriding either method changes the filtering.
        /// </summary>
        protected virtual bool IsContextValid(ViewModel contextViewModel, EntityId contextEntityId)
        {
            return ShowDynamicCommands(contextViewModel, contextEntityId);
        }

        public DynamicViewModelCommandExecutionContext ExecutionContext
        {
            get { return DynamicViewModelCommandExecutionContext.None; }
        }

        public virtual AccessKind ContextRequiredAccessKind
        {
            get { return AccessKind.Read; }
        }

        public virtual bool RequiresEqualityAccessKindCheck
        {
            get { return false; }
        }

        /// <summary>
        /// Compared with EntityTypeId in ShowDynamicCommands; ids of any other type get no
        /// commands.
        /// </summary>
        public abstract string EntityType { get; }

        /// <summary>
        /// Sub-menu title shown when the target entity differs from the context view model's
        /// entity.
        /// </summary>
        public abstract string DevianceSubMenuName { get; }
    }
}
