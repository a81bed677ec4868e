/*
 * Lets the user pick the target directory product of a REST API configuration from a browser
 * dialog. QueryDialog calls the browser service operation with the current DirectoryProductId
 * preloaded and two filters from GetFilters, then expands the result to that product when one is
 * set. Execute shows the dialog with reset enabled. On a true result, ProcessSelection stores the
 * chosen product's id and name, clears both on a null selection, and rejects any entity that is
 * not a DirectoryProduct with a localized error.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using CoreViewModelExtension = Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions.ViewModelExtension;
using RiaFilter = Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels.Commands
{
    /// <summary>
    /// Command to select Directory Product in the browser
    /// </summary>
    [CommandPosition( 2500 ), CommandRequiredAccessRight( AccessKind.None )]
    public class
        RestApiConfigurationDialogSelectTargetDirectoryProductCommand : SelectFromDialogAndProcessCmd<
        RestApiConfigurationDialogModel, SelectElementOrActivityDialogModel>
    {
        /// <inheritdoc/>
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        /// <inheritdoc/>
        protected override string OperationId
        {
            get { return "QueryBrowserForSelectElementOrActivity"; }
        }
        /// <summary>
        /// Process the result and update Directory Product.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="dialogModel">Dialog model.</param>
        /// <returns>The view models that are being processed</returns>
        public override IEnumerable<ViewModel> ProcessSelection(
            RestApiConfigurationDialogModel contextViewModel,
            SelectElementOrActivityDialogModel dialogModel )
        {
            ViewModel selectedModel = dialogModel.SelectedElement;

            // A null selection clears both product fields and returns before the type check.
            if ( selectedModel is null )
            {
                contextViewModel.DirectoryProductId = null;
                contextViewModel.DirectoryProductName = null;
                return null;
            }

            // Only an exact DirectoryProduct type id is accepted. A package chosen in the browser,
            // which the element filter admits, throws here and leaves both fields as they were.
            if ( selectedModel.EntityId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct" )
            {
                throw new Exception(LocalizationService.BuildMessage("RestApiConfigurationDialog_Error_SelectDirectoryProduct" ));
            }
            contextViewModel.DirectoryProductId = selectedModel.EntityId;
            contextViewModel.DirectoryProductName = CoreViewModelExtension.TryGetName( selectedModel );

            // Null is returned because the selection is applied directly to contextViewModel.
            return null;
        }

        /// <summary>
        /// Builds two browser filters. Packages in the "Packages" collection must satisfy
        /// AnyElementInHierarchyHasStereotype with "DirectoryProduct". Elements in any collection
        /// must be a package or a DirectoryProduct. Unlike the source query command, the package
        /// filter here is bound to a named collection rather than "*".
        /// </summary>
        private IEnumerable<RiaFilter.Filter> GetFilters()
        {
            List<RiaFilter.Filter> filterList = new List<RiaFilter.Filter>();

            RiaFilter.Filter packageHierarchyFilter = new RiaFilter.Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                CollectionName = "Packages",
                Condition = new RiaFilter.PredicateCondition
                {
                    PredicateType = "AnyElementInHierarchyHasStereotype",
                    Param = "DirectoryProduct"
                }
            };

            // The two IsOfType checks are joined with OR, so an element passes when it is of
            // either type.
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
                    Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct",
                    CombinationOperatorToPreviousCondition = RiaFilter.Operator.OR
                } );

            RiaFilter.Filter elementFilter = new RiaFilter.Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = elementCondition
            };

            // The package filter is added before the element filter, and the browser operation
            // receives them in that order.
            filterList.Add( packageHierarchyFilter );
            filterList.Add( elementFilter );

            return filterList;
        }


        /// <inheritdoc/>
        public override void Execute(RestApiConfigurationDialogModel contextViewModel, object contextView)
        {
            SelectElementOrActivityDialogModel selectElementDialogModel = QueryDialog(contextViewModel);

            // With reset enabled the dialog may return no selection, which ProcessSelection turns
            // into clearing the product.
            selectElementDialogModel.IsResetDisabled = false;

            Boolean? dialogResult = ViewModelService.ViewService.ShowDialog(selectElementDialogModel, contextView);
            // Only an explicit true result applies the selection; false or null leaves the
            // configuration unchanged.
            if ( dialogResult == true)
            {
                this.ProcessSelection(contextViewModel, selectElementDialogModel);
            }
        }
        /// <inheritdoc/>
        public override SelectElementOrActivityDialogModel QueryDialog( RestApiConfigurationDialogModel contextViewModel )
        {
            // The current product id, which may be null, becomes the browser's preloaded entity.
            QueryBrowserInfoModel queryBrowserInfo = new QueryBrowserInfoModel
            {
                PreLoadedEntityId = contextViewModel.DirectoryProductId
            };

            queryBrowserInfo.InitNew();

            IEnumerable<RiaFilter.Filter> filters = GetFilters();

            // The result is cast to the dialog type, so an operation returning any other view
            // model type throws InvalidCastException here.
            SelectElementOrActivityDialogModel selectElementOrActivityDialogModel =
                (SelectElementOrActivityDialogModel)ViewModelService.ExecuteOperation(
                    ModelServiceId,
                    OperationId,
                    contextViewModel,
                    queryBrowserInfo,
                    filters,
                    Enumerable.Empty<ViewModel>() );

            // Expansion to the current product is skipped when no product is set yet.
            if ( contextViewModel.DirectoryProductId != null )
            {
                BrowserService.ExpandSelectElementBrowser( selectElementOrActivityDialogModel, contextViewModel.DirectoryProductId );
            }

            return selectElementOrActivityDialogModel;
        }
    }
}
