/*
 * Lets the user pick the source query of a REST API configuration from a browser dialog. Execute
 * asks QueryDialog for the dialog model. QueryDialog builds it by calling the browser service
 * operation named by ModelServiceId and OperationId, with a preloaded entity and the filter set
 * from GetFilters, then expands it to the current source query. When the dialog returns true,
 * ProcessSelection writes the chosen hierarchical query or query instance into the configuration
 * and clears the other kind. A cleared selection resets both, and any other entity type raises a
 * localized error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel.Extensions;
using RiaFilter = Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels.Commands
{
    /// <summary>
    /// Command to select source query in the browser
    /// </summary>
    [CommandPosition( 2000 ), CommandRequiredAccessRight( AccessKind.None )]
    public class
        RestApiConfigurationDialogSelectSourceQueryCommand : SelectFromDialogAndProcessCmd<
            RestApiConfigurationDialogModel, SelectElementOrActivityDialogModel>
    {
        /// <inheritdoc/>
        protected override string ModelServiceId
        {
            // Names the model service whose operation builds the selection dialog in QueryDialog.
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        /// <inheritdoc/>
        protected override string OperationId
        {
            get { return "QueryBrowserForSelectElementOrActivity"; }
        }

        /// <summary>
        /// Process the result and update Source Query.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="dialogModel">Dialog model.</param>
        /// <returns>The view models that are being processed</returns>
        public override IEnumerable<ViewModel> ProcessSelection(
            RestApiConfigurationDialogModel contextViewModel,
            SelectElementOrActivityDialogModel dialogModel )
        {
            ViewModel selectedModel = dialogModel.SelectedElement;

            // A null selection clears both the hierarchical query and the query instance, leaving
            // the configuration with no source query.
            if ( selectedModel is null )
            {
                contextViewModel.HierarchicalQueryId = null;
                contextViewModel.HierarchicalQueryName = null;
                contextViewModel.QueryInstanceId = null;
                contextViewModel.QueryInstanceName = null;
                return null;
            }

            // The entity type id decides which of the two source kinds was picked; both checks are
            // exact, case-sensitive string comparisons.
            string entityType = selectedModel.EntityId.EntityTypeId;

            bool queryIsHierarchicalQuery =
                entityType
                == "Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQuery";
            bool queryIsQueryInstance =
                entityType
                == "Ixtevo.Objectif.Components.EntityComponent.Entities.QueryInstance";

            // Any other entity type is rejected with a localized message, including a package,
            // which the element filter also admits. The exception leaves ProcessSelection before
            // any field is assigned, so the configuration stays unchanged.
            if ( !( queryIsQueryInstance || queryIsHierarchicalQuery ) )
            {
                throw new Exception(LocalizationService.BuildMessage("RestApiConfigurationDialog_Error_SelectSourceQuery" )
                );
            }
            // One kind is set and the other cleared, so after this step the configuration holds
            // only one of the two. For example, picking a query instance after a hierarchical
            // query nulls the hierarchical query id and name.
            if ( queryIsHierarchicalQuery )
            {
                contextViewModel.HierarchicalQueryId = selectedModel.EntityId;
                contextViewModel.HierarchicalQueryName = selectedModel.TryGetName();
            }
            else
            {
                contextViewModel.HierarchicalQueryId = null;
                contextViewModel.HierarchicalQueryName = null;
            }

            if ( queryIsQueryInstance )
            {
                contextViewModel.QueryInstanceId = selectedModel.EntityId;
                contextViewModel.QueryInstanceName = selectedModel.TryGetName();
            }
            else
            {
                contextViewModel.QueryInstanceId = null;
                contextViewModel.QueryInstanceName = null;
            }
            // Null is returned because the changes are made directly on contextViewModel and no
            // further view models are processed.
            return null;
        }

        /// <summary>
        /// Builds the four browser filters, each bound to a context type and to all collections
        /// ("*"). Query instances and hierarchical queries are tested by their context predicates
        /// against the Requirement wrapper type. Elements are limited to packages and the two query
        /// types. Packages must match either of two package hierarchy predicates.
        /// </summary>
        private IEnumerable<RiaFilter.Filter> GetFilters()
        {
            RiaFilter.CombinedCondition packageCondition = new RiaFilter.CombinedCondition();
            // The second sub-condition joins the first with OR, so a package passes if either
            // predicate holds; the first sub-condition sets no combination operator.
            packageCondition.AddSubCondition(
                new RiaFilter.PredicateCondition
                {
                    PredicateType = "HierarchicalQueryInPackageHierarchyHasContextOf",
                    Param = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement",
                } );
            packageCondition.AddSubCondition(
                new RiaFilter.PredicateCondition
                {
                    PredicateType = "QueryInstanceInPackageHierarchyHasContextOf",
                    Param = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement",
                    CombinationOperatorToPreviousCondition = RiaFilter.Operator.OR
                } );

            RiaFilter.Filter packageFilter = new RiaFilter.Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                CollectionName = "*",
                Condition = packageCondition
            };

            // Three IsOfType checks chained with OR admit an element that is a package, a query
            // instance or a hierarchical query.
            RiaFilter.CombinedCondition elementCondition = new RiaFilter.CombinedCondition();
            elementCondition.AddSubCondition(
                new RiaFilter.PredicateCondition
                {
                    PredicateType = "IsOfType",
                    Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
                } );
            elementCondition.AddSubCondition(
                new RiaFilter.PredicateCondition
                {
                    PredicateType = "IsOfType",
                    Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.QueryInstance",
                    CombinationOperatorToPreviousCondition = RiaFilter.Operator.OR
                } );
            elementCondition.AddSubCondition(
                new RiaFilter.PredicateCondition
                {
                    PredicateType = "IsOfType",
                    Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQuery",
                    CombinationOperatorToPreviousCondition = RiaFilter.Operator.OR
                } );

            RiaFilter.Filter elementFilter = new RiaFilter.Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = elementCondition
            };
            RiaFilter.Filter queryInstanceFilter = new RiaFilter.Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.QueryInstance",
                CollectionName = "*",
                Condition = new RiaFilter.PredicateCondition
                {
                    PredicateType = "QueryInstanceHasContextOf",
                    Param = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement"
                }
            };
            RiaFilter.Filter hierarchicalQueryFilter = new RiaFilter.Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQuery",
                CollectionName = "*",
                Condition = new RiaFilter.PredicateCondition
                {
                    PredicateType = "HierarchicalQueryHasContextOf",
                    Param = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement"
                }
            };

            return new[] { queryInstanceFilter, hierarchicalQueryFilter, elementFilter, packageFilter };
        }

        /// <inheritdoc/>
        public override void Execute(RestApiConfigurationDialogModel contextViewModel, object contextView)
        {
            SelectElementOrActivityDialogModel selectElementDialogModel = QueryDialog(contextViewModel);
            // Reset is enabled so the selection can be cleared, which ProcessSelection handles by
            // nulling both source query fields.
            selectElementDialogModel.IsResetDisabled = false;

            // ShowDialog returns a nullable bool; only an explicit true applies the selection, so
            // false or null leaves the configuration untouched.
            Boolean? dialogResult = ViewModelService.ViewService.ShowDialog(selectElementDialogModel, contextView);
            if ( dialogResult == true)
            {
                this.ProcessSelection(contextViewModel, selectElementDialogModel);
            }
        }

        /// <inheritdoc/>
        public override SelectElementOrActivityDialogModel QueryDialog( RestApiConfigurationDialogModel contextViewModel )
        {
            // The current SourceQueryId, which may be null, is handed to the browser as its
            // preloaded entity.
            QueryBrowserInfoModel queryBrowserInfo = new QueryBrowserInfoModel
            {
                PreLoadedEntityId = contextViewModel.SourceQueryId
            };

            queryBrowserInfo.InitNew();

            IEnumerable<RiaFilter.Filter> filters = GetFilters();

            // The operation's result is cast to the dialog type; a result of another type would
            // throw InvalidCastException here.
            SelectElementOrActivityDialogModel selectElementOrActivityDialogModel =
                (SelectElementOrActivityDialogModel)ViewModelService.ExecuteOperation(
                    ModelServiceId,
                    OperationId,
                    contextViewModel,
                    queryBrowserInfo,
                    filters,
                    Enumerable.Empty<ViewModel>() );

            // Expansion happens only when a source query is already set; otherwise the browser is
            // returned as the operation built it.
            if ( contextViewModel.SourceQueryId != null )
            {
                BrowserService.ExpandSelectElementBrowser( selectElementOrActivityDialogModel, contextViewModel.SourceQueryId );
            }

            return selectElementOrActivityDialogModel;
        }
    }
}
