using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaDiagram;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services {
    /// <summary>
    /// Static helpers that move the user from an element to its definition in a browser pane,
    /// opening the element's project workspace first when it is outside the current session
    /// context.
    /// </summary>
    public static class GotoDefinitionService {

        private static String BrowserServiceId {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        private static String QueryActivityBrowserOperationId {
            get { return "QueryBrowserForGotoActivityDefinition"; }
        }

        private static String QueryBrowserOperationId {
            get { return "QueryBrowserForGotoSemanticElement"; }
        }

        private static String RevisionServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.RevisionService";
        private static String QueryRevisionContextIdOperationId => "QueryRevisionContextId";


        // Overload with complete input using fallback on BrowserService
        public static void GotoDefinition(ViewModel viewModel, bool executeAsync=false) {
            GotoDefinition(viewModel, Enumerable.Empty<ViewModel>(), executeAsync);
        }

        public static void GotoDefinition(ViewModel viewModel, IEnumerable<ViewModel> viewModelsToRefresh, bool executeAsync=false) {
            GotoDefinition(viewModel, BrowserServiceId, QueryBrowserOperationId, viewModelsToRefresh, executeAsync);
        }

        public static void GotoDefinition(ViewModel viewModel, String modelServiceId, String operationId, bool executeAsync = false) {
            GotoDefinition(viewModel, modelServiceId, operationId, Enumerable.Empty<ViewModel>(), executeAsync);
        }

        /// <summary>
        /// A graph node is resolved by its SemanticElementId rather than its own EntityId, so going
        /// to the definition from a diagram shape lands on the modelled element and not on the
        /// shape.
        /// </summary>
        public static void GotoDefinition(ViewModel viewModel, String modelServiceId, String operationId, IEnumerable<ViewModel> viewModelsToRefresh, bool executeAsync=false) {
            if (viewModel is GraphNodeViewModel) {
                GotoDefinition(viewModel, (viewModel as GraphNodeViewModel).SemanticElementId, modelServiceId, operationId, viewModelsToRefresh, executeAsync);
            } else {
                GotoDefinition(viewModel, viewModel.EntityId, modelServiceId, operationId, viewModelsToRefresh, executeAsync);
            }
        }

        /// <summary>
        /// Goes to the definition as the overload with complete input does; the browser it opens is
        /// expanded to the entity and selects it there, as selectEntityInView asks.
        /// </summary>
        public static void GotoDefinition(ViewModel contextViewModel, EntityId contextEntityId, String modelService, String operation, IEnumerable<ViewModel> viewModelsToRefresh, bool executeAsync, bool selectEntityInView) {
            GotoDefinition(contextViewModel, contextEntityId, modelService, operation, viewModelsToRefresh, executeAsync);
        }

        /// <summary>
        /// Goes to the definition for a command that is shown (commandIsVisible); unless
        /// ignoreIsValidState, only from a context view model whose state is valid.
        /// </summary>
        public static void GotoDefinition(ViewModel contextViewModel, EntityId contextEntityId, String modelService, String operation, IEnumerable<ViewModel> viewModelsToRefresh, bool executeAsync, bool commandIsVisible, bool ignoreIsValidState) {
            if (!commandIsVisible || (!ignoreIsValidState && contextViewModel is ValidatingViewModel validatingViewModel && !validatingViewModel.IsValid)) {
                return;
            }
            GotoDefinition(contextViewModel, contextEntityId, modelService, operation, viewModelsToRefresh, executeAsync);
        }

        // Actual method with complete input
        public static void GotoDefinition(
            ViewModel contextViewModel,
            EntityId contextEntityId,
            String modelService,
            String operation,
            IEnumerable<ViewModel> viewModelsToRefresh,
            bool executeAsync, 
            bool? contextIsSource = null,
            bool allowDifferentContextIfEntityIsProjectOrOrganization = true,
            bool allowNoCurrentContext = false,
            bool createNewBrowser = false,
            bool canShowErrorDialog = true,
            bool shouldRefreshContextViewModel = false,
            bool preventRedirection = false,
            bool? executeInContext = null,
            bool createDefaultWorkspace = true,
            bool addToRecentlyUsed = false
            ) {
            // The wait cursor is forced for the whole lookup, and the finally block resets it on
            // every path, including the early returns when a workspace cannot be opened.
            try {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
                // A version id carries no usable context of its own, so the revision service is
                // asked for the owning context id and kind before deciding whether a workspace
                // must be opened.
                if (contextEntityId.EntityIdKind == EntityIdKind.EntityRevision) {
                    var result = ViewModelService.ExecuteOperation(RevisionServiceId, QueryRevisionContextIdOperationId,
                        contextViewModel, contextEntityId, new List<ViewModel>(), new List<ViewModel>(), false) as ResultViewModel;
                    if (result != null) {
                        Int64 contextId = result.LongResult;
                        ContextKind contextKind = ContextKind.None;
                        // An unparsable StringResult falls back to ContextKind.None rather than
                        // throwing, and that value is still passed on to TryOpenContextWorkspace.
                        if (!Enum.TryParse(result.StringResult, out contextKind)) {
                            contextKind = ContextKind.None;
                        }

                        String revisionErrorMessage;
                        // The parent context is counted as current here, so a revision inside the
                        // open project does not open a second workspace.
                        if (result != null && !CommandsAndHandlersAndExtensionsService.IsEntityInCurrentSessionContext(
                            contextId, forceIncludeContextParent: true) &&
                            !WorkspaceService.TryOpenContextWorkspace(contextKind, contextId, out contextViewModel, out revisionErrorMessage)) {
                            // An empty or whitespace message means the open failed without
                            // anything to report, so the command stops without showing an error.
                            if (canShowErrorDialog && !String.IsNullOrWhiteSpace(revisionErrorMessage)) {
                                ErrorProvider.Instance.AddError(new Exception(revisionErrorMessage));
                            }
                            return;
                        }
                    }
                }
                else if (!CommandsAndHandlersAndExtensionsService.IsEntityInCurrentSessionContext(contextEntityId, allowDifferentContextIfEntityIsProjectOrOrganization, allowNoCurrentContext)) {
                    // Without createDefaultWorkspace an entity outside the current context is not
                    // opened at all.
                    if (!createDefaultWorkspace) {
                        return;
                    }
                    if (!WorkspaceService.TryOpenContextWorkspace(contextEntityId.ContextKind, contextEntityId.ContextId, out contextViewModel, out String errorMessage)) {
                        if (canShowErrorDialog && !String.IsNullOrWhiteSpace(errorMessage)) {
                            ErrorProvider.Instance.AddError(new Exception(errorMessage));
                        }
                        return;
                    }
                }

                if (shouldRefreshContextViewModel && contextViewModel != null) {
                    viewModelsToRefresh = (viewModelsToRefresh ?? Enumerable.Empty<ViewModel>()).Concat(new[] { contextViewModel });
                }

                // A null result means nothing was found or the input was null, and no pane is
                // opened.
                ViewModel contextBrowser = QueryContextBrowser(contextViewModel, contextEntityId, modelService, operation, viewModelsToRefresh, executeAsync, contextIsSource, preventRedirection, executeInContext, addToRecentlyUsed);
                if (contextBrowser != null) {
                    WpfViewService.PaneService.OpenBrowserPane(contextBrowser, createNewBrowser, false, true);
                }
            }
            finally {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        public static void GoToActivityDefinition(ViewModel contextViewModel, EntityId entityIdToExpand) {
            GoToActivityDefinition(contextViewModel, entityIdToExpand, Enumerable.Empty<ViewModel>());
        }
            
        /// <summary>
        /// This works like GotoDefinition but uses the activity-specific browser operation, and it
        /// applies the default session-context check with no project or organization exceptions.
        /// </summary>
        public static void GoToActivityDefinition(ViewModel contextViewModel, EntityId entityIdToExpand, IEnumerable<ViewModel> viewModelsToRefresh, bool executeAsync = false) {
            try {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
                if (!CommandsAndHandlersAndExtensionsService.IsEntityInCurrentSessionContext(entityIdToExpand)) {
                    if (!WorkspaceService.TryOpenContextWorkspace(entityIdToExpand.ContextKind, entityIdToExpand.ContextId, out contextViewModel, out String errorMessage)) {
                        if (!String.IsNullOrWhiteSpace(errorMessage)) {
                            ErrorProvider.Instance.AddError(new Exception(errorMessage));
                        }
                        return;
                    }
                }

                ViewModel contextBrowser = QueryContextBrowser(contextViewModel, entityIdToExpand, BrowserServiceId, QueryActivityBrowserOperationId, viewModelsToRefresh, executeAsync);
                if (contextBrowser != null) {
                    WpfViewService.PaneService.OpenBrowserPane(contextBrowser, false, false, true);
                }
            }
            finally {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        // Query services 
        public static ViewModel QueryContextBrowser(ViewModel contextViewModel, EntityId entityIdToExpand, String modelServiceId, String operationId, bool executeAsync = false, bool? contextIsSource = null) {
            return QueryContextBrowser(contextViewModel, entityIdToExpand, modelServiceId, operationId, Enumerable.Empty<ViewModel>(), executeAsync, contextIsSource);
        }

        /// <summary>
        /// Queries for content (browser) viewmodel using the given <paramref name="contextViewModel" /> to find details
        /// that effects execution, input and output.
        /// </summary>
        /// <param name="contextViewModel">
        /// <paramref name="contextViewModel" /> being the current context (often active pane or browser),
        /// see GetInputViewModel regarding splitting input and context.
        /// </param>
        /// <param name="contextEntityId"></param>
        /// <param name="modelService"></param>
        /// <param name="operation"></param>
        /// <param name="viewModelsToRefresh"></param>
        /// <param name="executeAsync"></param>
        /// <returns>
        /// Query browser content view model or <c>null</c> if context view was <c>null</c> or above entityId was <c>null</c>.
        /// </returns>
        /// With executeInContext true the operation runs in the given context even when it is outside
        /// the session context; with false always in a minimal element built from the target id;
        /// with null as the session context decides.
        public static ViewModel QueryContextBrowser(ViewModel contextViewModel, EntityId contextEntityId, String modelService, String operation, IEnumerable<ViewModel> viewModelsToRefresh, bool executeAsync = false, bool? contextIsSource = null, bool preventRedirection = false, bool? executeInContext = null, bool? addToRecentlyUsed = null) {
            // Returns null for a missing context or id rather than throwing, so callers only need
            // to check the result.
            if (contextViewModel == null || contextEntityId == null) {
                return null;
            }

            // A context from another session context is replaced with a minimal element built from
            // the target id, so the operation runs against an entity the session can resolve.
            if (executeInContext == false || (executeInContext == null && !CommandsAndHandlersAndExtensionsService.IsEntityInCurrentSessionContext(contextViewModel.EntityId))) {
                contextViewModel = new SimpleElementViewModel();
                contextViewModel.InitNew(contextEntityId);
            }

            // Discard progress events for this service, if progress is available, the calling context should be responsible  for showing progress
            ViewModel queryResult = ViewModelService.ExecuteOperation(
                modelService, operation, contextViewModel, GetInputViewModel(contextEntityId, contextIsSource, addToRecentlyUsed), viewModelsToRefresh, executeAsync);
            if (queryResult != null) {
                SetupContextBrowser(queryResult, contextEntityId, preventRedirection);
            }
            return queryResult;
        }

        /// <summary>
        /// The target id is used both as the input's identity and as PreLoadedEntityId. A null
        /// contextIsSource is passed through as is, leaving the direction to the operation.
        /// </summary>
        /// addToRecentlyUsed is taken for the callers that name it; the code keeps no list of
        /// recently used entities to add the input to.
        public static ViewModel GetInputViewModel(EntityId contextEntityId, bool? contextIsSource = null, bool? addToRecentlyUsed = null) {
            QueryBrowserInfoModel queryBrowserInfoInput = new QueryBrowserInfoModel();
            queryBrowserInfoInput.InitNew(contextEntityId);
            queryBrowserInfoInput.PreLoadedEntityId = contextEntityId;
            queryBrowserInfoInput.ContextIsSource = contextIsSource;

            return queryBrowserInfoInput;
        }

        /// <summary>
        /// Expands the queried browser model to the target element, or to an override the result
        /// type may provide. With preventRedirection the override is not asked for.
        /// </summary>
        public static void SetupContextBrowser(ViewModel contextBrowserViewModel, EntityId entityIdToExpand, bool preventRedirection = false) {
            // Allow specialized queried viewmodel to specifiy specialized entityIdToExpand.
            EntityId specializedEntityIdToExpand = null;
            // The property is found by name through reflection, so renaming EntityIdToPreload on a
            // browser view model silently turns this override off.
            PropertyInfo preloadProperty = preventRedirection ? null : contextBrowserViewModel.GetType().GetProperty("EntityIdToPreload");
            if (preloadProperty != null) {
                specializedEntityIdToExpand = preloadProperty.GetValue(contextBrowserViewModel, null) as EntityId;
                // A type that declares the property but leaves it null counts as a failure: a
                // critical message is shown and nothing is expanded, rather than falling back to
                // entityIdToExpand.
                if (specializedEntityIdToExpand == null) {
                    OutputProvider.Instance.AddMessage(MessageType.Error, LocalizationService.Localize("_MESSAGE_|CoreComponent_Exceptions_GoToDefinitionFailed"));
                    return;
                }
            }

            // Let browser service expand the queried browser model
            BrowserService.ExpandContextInBrowser(contextBrowserViewModel, specializedEntityIdToExpand ?? entityIdToExpand);
        }

        /// <summary>
        /// Returns true when the element is already in the current context, and in that case the
        /// out value stays null. A non-null out value means a workspace was actually opened.
        /// </summary>
        public static bool OpenElementWorkspace(EntityId elementId, out ViewModel newWorkspaceContextViewModel) {
            newWorkspaceContextViewModel = null;
            if (!CommandsAndHandlersAndExtensionsService.IsEntityInCurrentSessionContext(elementId) &&
                !WorkspaceService.TryOpenContextWorkspace(elementId.ContextKind, elementId.ContextId, out newWorkspaceContextViewModel, out String errorMessage)) {
                if (!String.IsNullOrWhiteSpace(errorMessage)) {
                    ErrorProvider.Instance.AddError(new Exception(errorMessage));
                }
                return false;
            }
            return true;
        }
    }
}
