/*
 * Lets the user pick a query type for a query instance dialog, then rebuilds the dialog's
 * dependent state from that choice. Execute asks the browser service, through ViewModelService,
 * for a selection dialog limited by the two filters built at the bottom of the class. It uses the
 * organization-aware operation when the workspace has an active organization, then shows the
 * dialog. On confirmation, a chosen SystemQueryTypeViewModel resets the query type, its property
 * selection view, the entity type to create, the stereotype views and the detail query instance.
 * An empty selection clears the same state, and cancelling leaves the model untouched.
 */
using System;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
    /// <summary>
    /// Represents the command that lets the user assign a <see cref="QueryType"/> to the
    /// <see cref="QueryInstanceDialogModel"/>.
    /// </summary>
    [CommandPosition(500), CommandRequiredAccessRight(AccessKind.Read)]
    public class QueryInstanceDialogAssignQueryTypeCommand : ViewModelCommand<QueryInstanceDialogModel>
    {
        #region Protected Properties

        /// <summary>
        /// Identifier of the service used for providing select element browsers.
        /// </summary>
        protected string BrowserServiceId
        {
            get
            {
                // Passed as the service identifier to ViewModelService.ExecuteOperation, paired
                // with one of the two operation ids below.
                return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
            }
        }

        /// <summary>
        /// The operation of the browser service which is used for providing the normal browser.
        /// </summary>
        protected string QueryBrowserOperationId
        {
            get
            {
                // Chosen in Execute when WorkspaceService.GetActiveOrganization returns null.
                return "QueryBrowser";
            }
        }

        /// <summary>
        /// The operation of the browser service which is used for providing an organization aware
        /// browser.
        /// </summary>
        protected string QueryOrganizationBrowserOperationId
        {
            get
            {
                // Chosen in Execute instead of QueryBrowserOperationId whenever an active
                // organization exists.
                return "QueryOrganizationBrowserForSelectElement";
            }
        }
        #endregion Protected Properties

        #region Public Methods

        /// <summary>
        /// Executes the assignQueryType command.
        /// </summary>
        public override void Execute(QueryInstanceDialogModel contextViewModel, object contextView)
        {
            // Never filled here; it is handed to the browser operation as its parameter list.
            var parameters = new List<ViewModel>();
            // Both filters go to the browser together, type filter first; see GetTypeFilter and
            // GetStereoTypeFilter for what each one restricts.
            var stereoTypeFilter = GetStereoTypeFilter();
            var typeFilter = GetTypeFilter();

            // Open the query type selection dialog.
            var browserOperationId = WorkspaceService.GetActiveOrganization() != null ? QueryOrganizationBrowserOperationId : QueryBrowserOperationId;
            // The returned model is expected to be either a SelectElementDialogModel or a
            // SelectOrganizationElementDialogModel, and each later step checks for both types.
            var selectationViewModel = ViewModelService.ExecuteOperation(
                BrowserServiceId,
                browserOperationId,
                contextViewModel,
                contextViewModel,
                new[] { typeFilter, stereoTypeFilter },
                parameters);

            // Expand the already selected element
            if (contextViewModel.QueryTypeId != null)
            {
                // When a query type is already assigned, the browser opens expanded to it, so the
                // user sees the current choice.
                BrowserService.ExpandSelectElementBrowser(selectationViewModel, contextViewModel.QueryTypeId);
            }

            // Registers SystemQueryTypeViewModel as a valid selection type on whichever of the two
            // dialog models the operation returned.
            if (selectationViewModel is SelectElementDialogModel)
            {
                (selectationViewModel as SelectElementDialogModel).AddValidViewModelType(typeof(SystemQueryTypeViewModel));
            }
            else if (selectationViewModel is SelectOrganizationElementDialogModel)
            {
                (selectationViewModel as SelectOrganizationElementDialogModel).AddValidViewModelType(typeof(SystemQueryTypeViewModel));
            }

            // ShowDialog returns false on cancel, which skips every change below, including the
            // reset of the create-entity target.
            if (ViewModelService.ViewService.ShowDialog(selectationViewModel, contextView))
            {
                // Stays null when the dialog model is of neither known type, which sends control
                // into the branch that clears the query type.
                ViewModel selectedElement = null;
                if (selectationViewModel is SelectElementDialogModel)
                {
                    selectedElement = (selectationViewModel as SelectElementDialogModel).SelectedElement;
                }
                else if (selectationViewModel is SelectOrganizationElementDialogModel)
                {
                    selectedElement = (selectationViewModel as SelectOrganizationElementDialogModel).SelectedElement;
                }

                if (selectedElement != null)
                {
                    var queryTypeViewModel = selectedElement as SystemQueryTypeViewModel;
                    // Any selected element of another type, such as a package shown for
                    // navigation, ends the command with an exception.
                    if (queryTypeViewModel == null)
                        throw new Exception("Selected element is not queryType.");

                    // If the selection is the same as before do nothing.
                    if (contextViewModel.QueryTypeId != null && contextViewModel.QueryTypeId.EqualsIgnoreVersion(queryTypeViewModel.EntityId))
                        return;


                    // The service decides whether the query type is a domain dependency; a true
                    // result hides the create-entity row, while a false result leaves
                    // ShowToCreateEntityRow as it was.
                    var domainDependancyCheckResult = QueryIsQueryTypeDomainDependency(queryTypeViewModel);
                    contextViewModel.IsQueryTypeDomainDependency = domainDependancyCheckResult.BooleanResult;
                    if (domainDependancyCheckResult.BooleanResult)
                    {
                        contextViewModel.ShowToCreateEntityRow = false;
                    }

                    // Must run before the property selection view is built, because Init reads
                    // contextViewModel.QueryTypeId, which is set here.
                    contextViewModel.SetQueryTypeAndResetProperties(queryTypeViewModel.EntityId, queryTypeViewModel.Name);

                    var queryTypePropertySelectionView = new QueryTypePropertySelectionViewModel();
                    queryTypePropertySelectionView.Init(contextViewModel.QueryTypeId, null);
                    contextViewModel.SetQueryTypePropertySelectionView(queryTypePropertySelectionView);
                    // Loads the selection view's children with short.MaxValue as the depth
                    // argument, asynchronously when the service is configured to do so by default.
                    ViewModelService.LoadChildViewModelsAndRefresh(queryTypePropertySelectionView, short.MaxValue, ViewModelService.ExecuteAsyncByDefault);

                    contextViewModel.ToCreateEntityType = queryTypeViewModel.ContextElementFullName;
                    // Prefers the stereotype name carried by the query type, and only when that is
                    // null looks it up in the workspace menu cache by the context element's full
                    // type name.
                    string stereoTypeName = queryTypeViewModel.ContextStereoTypeName ?? ApplicationService.WorkspaceMenu.GetStereotypeByObjectifTypeFromCache(queryTypeViewModel.ContextElementFullName).TryGetName();
                    UpdateStereoTypeViews(contextViewModel, stereoTypeName);

                    // A query type without a detail query type drops the detail query instance
                    // entirely.
                    if (queryTypeViewModel.DetailQueryTypeId == null)
                    {
                        contextViewModel.DetailQueryInstance = null;
                    }
                    else
                    {
                        if (contextViewModel.DetailQueryInstance == null)
                        {
                            // The detail instance is created only once, initialized with the
                            // dialog's own EntityId, and WhereConditions is cleared only at that
                            // moment.
                            contextViewModel.DetailQueryInstance = new DetailQueryInstanceViewModel();
                            contextViewModel.DetailQueryInstance.InitNew(contextViewModel.EntityId);
                            contextViewModel.WhereConditions = string.Empty;
                        }
                        // An existing detail instance is reused and only switched to the new
                        // detail query type.
                        contextViewModel.DetailQueryInstance.SetQueryTypeAndResetProperties(queryTypeViewModel.DetailQueryTypeId);

                        var detailQueryTypePropertySelectionView = new QueryTypePropertySelectionViewModel();
                        detailQueryTypePropertySelectionView.Init(contextViewModel.DetailQueryInstance.QueryTypeId, null);
                        contextViewModel.DetailQueryInstance.SetQueryTypePropertySelectionView(detailQueryTypePropertySelectionView);
                        ViewModelService.LoadChildViewModelsAndRefresh(detailQueryTypePropertySelectionView, short.MaxValue, ViewModelService.ExecuteAsyncByDefault);
                    }
                }
                else // Nothing was selected. The QueryType selection shall be set to "none".
                {
                    // Clearing mirrors the selection branch: empty name, no property selection
                    // view, no stereotype views and no entity type to create.
                    contextViewModel.SetQueryTypeAndResetProperties(null, string.Empty);

                    contextViewModel.SetQueryTypePropertySelectionView(null);

                    UpdateStereoTypeViews(contextViewModel, null);

                    contextViewModel.ToCreateEntityType = null;
                    // Unlike a query type without detail, clearing keeps the detail instance
                    // object and only resets its query type and selection view.
                    if (contextViewModel.DetailQueryInstance != null)
                    {
                        contextViewModel.DetailQueryInstance.SetQueryTypeAndResetProperties(null);
                        contextViewModel.DetailQueryInstance.SetQueryTypePropertySelectionView(null);
                        contextViewModel.WhereConditions = string.Empty;
                    }
                }
                // Runs for both a chosen and an empty selection, so any confirmed dialog drops the
                // previous create-entity target.
                contextViewModel.ToCreateEntityTargetId = null;
                contextViewModel.ToCreateEntityTargetName = null;
            }
        }

        /// <summary>
        /// Rebuilds the stereotype list from the named stereotype: its sub-stereotypes come first
        /// and the stereotype itself comes last. For example, a stereotype with two sub-stereotypes
        /// yields three views with the parent last. The loop runs over a copy, so removing items
        /// does not change the collection being enumerated. An empty or null name leaves the list
        /// empty and also skips the reset of ToCreateEntityStereotype.
        /// </summary>
        private static void UpdateStereoTypeViews(QueryInstanceDialogModel contextViewModel, string stereoTypeName)
        {
            foreach (var item in new List<StereoTypeViewModel>(contextViewModel.StereoTypeViews))
            {
                contextViewModel.RemoveItemFromStereoTypeViews(item);
            }

            if (string.IsNullOrEmpty(stereoTypeName))
                return;

            var currentStereoType = ApplicationService.WorkspaceMenu.GetStereotypeByNameFromCache(stereoTypeName);
            var stereoTypes = ApplicationService.WorkspaceMenu.GetSubStereotypesFromCache(currentStereoType.EntityId.Id).ToList<ViewModel>();
            stereoTypes.Add(currentStereoType);
            foreach (var stereoType in stereoTypes)
            {
                contextViewModel.CreateItemInStereoTypeViews(true).SetStereotypeName(stereoType.TryGetName());
            }
            contextViewModel.ToCreateEntityStereotype = null;
        }

        /// <summary>
        /// Runs the QueryIsQueryTypeDomainDependency operation of the query instance service on the
        /// selected query type with empty lists; the `as` cast yields null if the operation returns
        /// anything other than a ResultViewModel.
        /// </summary>
        private static ResultViewModel QueryIsQueryTypeDomainDependency(SystemQueryTypeViewModel queryTypeViewModel)
        {
            return ViewModelService.ExecuteOperation(
                    "Ixtevo.Objectif.Components.QueryComponent.QueryServices.QueryInstanceService",
                    "QueryIsQueryTypeDomainDependency",
                    queryTypeViewModel,
                    new List<ViewModel>(),
                    new List<ViewModel>()) as ResultViewModel;
        }

        /// <summary>
        /// Applies the predicate AnyElementInHierarchyHasStereotype with parameter QueryType to the
        /// Packages collection of IPackage contexts.
        /// </summary>
        private static Filter GetStereoTypeFilter()
        {
            return new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                Condition = new PredicateCondition()
                {
                    PredicateType = "AnyElementInHierarchyHasStereotype",
                    Param = "QueryType"
                },
                CollectionName = "Packages",
            };
        }

        private static Filter GetTypeFilter()
        {
            // Builds an OR of two IsOfType checks. The OR sits on the second sub-condition, so an
            // element passes if it is an IPackage or a QueryType. The result applies to every
            // collection ("*") of IElement contexts.
            var combinedCondition = new CombinedCondition();
            combinedCondition.AddSubCondition(new PredicateCondition()
                                        {
                                            PredicateType = "IsOfType",
                                            Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
                                        });
            combinedCondition.AddSubCondition(new PredicateCondition()
                                        {
                                            PredicateType = "IsOfType",
                                            Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.QueryType",
                                            CombinationOperatorToPreviousCondition = Operator.OR
                                        });
            return new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                Condition = combinedCondition,
                CollectionName = "*",
            };
        }
        #endregion Public Methods
    }
}
