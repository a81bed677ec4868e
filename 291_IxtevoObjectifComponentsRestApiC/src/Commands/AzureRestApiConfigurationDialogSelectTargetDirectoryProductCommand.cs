/*
 * Lets the user pick a directory product as the target of an Azure REST API configuration dialog,
 * using a browser-based selection dialog. QueryDialog preloads the browser with the current
 * DirectoryProductId and asks the operation named by ModelServiceId and OperationId for a
 * selection dialog limited by GetFilters. If a product is already set, it then expands the tree to
 * that product. Execute shows the dialog and passes the result to ProcessSelection only when
 * ShowDialog returns true. ProcessSelection writes the chosen entity id and name back onto the
 * context model, or clears both.
 */
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

// ReSharper disable once CheckNamespace
namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels.Commands {
    [CommandPosition(1900)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class AzureRestApiConfigurationDialogSelectTargetDirectoryProductCommand
        : SelectFromDialogAndProcessCmd<AzureRestApiConfigurationDialogModel, SelectElementOrActivityDialogModel> {
        /// <summary>
        /// Used together with OperationId in QueryDialog's ExecuteOperation call to pick the
        /// backend operation that builds the selection dialog model.
        /// </summary>
        protected override string ModelServiceId =>
            "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        protected override string OperationId => "QueryBrowserForSelectElementOrActivity";

        #region Execute

        /// <summary>
        /// Always returns null, and Execute ignores the return value anyway; the only effect is the
        /// change to contextViewModel's id and name.
        /// </summary>
        public override IEnumerable<ViewModel> ProcessSelection(
            AzureRestApiConfigurationDialogModel contextViewModel, SelectElementOrActivityDialogModel dialogModel) {
            var selectedViewModel = dialogModel.SelectedElement;
            // A null selection clears id and name together, so the stored id and its display name
            // never disagree.
            if (selectedViewModel == null) {
                // Reset selection
                contextViewModel.DirectoryProductId = null;
                contextViewModel.DirectoryProductName = null;
                return null;
            }

            const string directoryProductEntityTypeId =
                "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct";
            // Only an exact match on the entity type id string is accepted. A package or any other
            // element picked in the tree throws with a localized message, and the existing id and
            // name stay unchanged because the assignments below are not reached.
            if (selectedViewModel.EntityId.EntityTypeId != directoryProductEntityTypeId) {
                // Error
                throw new Exception(LocalizationService.BuildMessage("RestApiConfigurationDialog_Error_SelectDirectoryProduct"));
            }

            contextViewModel.DirectoryProductId = selectedViewModel.EntityId;
            // Id and name are set in sequence from the same selected element, so the dialog shows
            // the name that belongs to the stored id.
            contextViewModel.DirectoryProductName = selectedViewModel.TryGetName();
            return null;
        }

        /// <summary>
        /// Returns two filters that QueryDialog passes to the browser operation: one on the
        /// Packages collection of packages and one on every element collection.
        /// </summary>
        private IEnumerable<Filter> GetFilters() {
            var filters = new List<Filter>();

            // Show all directory products in packages which contain at least one directory product.
            // This ensures, that a directory product is hit
            var directoryProductsPathFilter = new Filter {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage", CollectionName = "Packages",
                Condition = new PredicateCondition { PredicateType = "AnyElementInHierarchyHasStereotype", Param = "DirectoryProduct" }
            };
            filters.Add(directoryProductsPathFilter);

            // But show each directory product element in a package and not in another element of type directory product
            var combinedCondition = new CombinedCondition();
            // The second sub-condition carries Operator.OR, so an element passes if it is a
            // package or a directory product; any other element type is filtered out.
            combinedCondition.AddSubCondition(
                new PredicateCondition {
                    PredicateType = "IsOfType",
                    Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
                });
            combinedCondition.AddSubCondition(
                new PredicateCondition {
                    PredicateType = "IsOfType",
                    Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct",
                    CombinationOperatorToPreviousCondition = Operator.OR
                });
            // Unlike the first filter, which targets the Packages collection of IPackage, this one
            // uses the IElement context with CollectionName "*".
            var onlyDirectoryProductAndAllPackagesFilter = new Filter {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement", CollectionName = "*",
                Condition = combinedCondition
            };
            filters.Add(onlyDirectoryProductAndAllPackagesFilter);

            return filters;
        }

        public override void Execute(AzureRestApiConfigurationDialogModel contextViewModel, object contextView) {
            var queryModel = QueryDialog(contextViewModel);
            // Set after QueryDialog returns, so it overrides whatever value the browser operation
            // left in the model.
            queryModel.IsResetDisabled = false;

            // When ShowDialog returns false, the context model is left untouched.
            if (ViewModelService.ViewService.ShowDialog(queryModel, contextView)) {
                ProcessSelection(contextViewModel, queryModel);
            }
        }

        /// <summary>
        ///     Queries the dialog.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <returns>SelectElementOrActivityDialogModel.</returns>
        public override SelectElementOrActivityDialogModel QueryDialog(
            AzureRestApiConfigurationDialogModel contextViewModel) {
            // PreLoadedEntityId takes the current DirectoryProductId, which may be null when no
            // product is set yet; InitNew runs before the model is handed to the operation.
            var queryBrowserInfoModel =
                new QueryBrowserInfoModel {
                    PreLoadedEntityId = contextViewModel.DirectoryProductId
                };
            queryBrowserInfoModel.InitNew();


            var selectModel =
                (SelectElementOrActivityDialogModel) ViewModelService.ExecuteOperation(
                    ModelServiceId,
                    OperationId,
                    contextViewModel,
                    queryBrowserInfoModel,
                    GetFilters(),
                    null);

            // Trigger tree operation only if entity id is not null
            if (contextViewModel.DirectoryProductId != null) {
                // Expands the browser to the stored product so it is visible on opening; skipped
                // when no id is set, since there is nothing to expand to.
                BrowserService.ExpandSelectElementBrowser(selectModel, contextViewModel.DirectoryProductId);
            }

            return selectModel;
        }

        #endregion Execute
    }
}
