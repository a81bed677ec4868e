/*
 * Lets the user pick the owner of a document being inserted, either a package or an existing
 * document. Execute preloads the current owner, filters the browser to packages and documents,
 * runs the browser-service operation with the view models to refresh, expands the tree at the
 * current owner and shows the dialog modally. When the dialog returns true, the owner is set
 * through SetOwnerEntityId together with the picked name, or cleared when the selection is of any
 * other type.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels.Commands
{
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(800)]
    public class InsertDocumentDialogSelectParentCommand : ExecuteCmd<InsertDocumentDialogModel>
    {
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        protected override string OperationId
        {
            get { return "QueryElementBrowserAndPreloadFirstInput"; }
        }

        /// <summary>
        /// A null contextViewModel makes the command do nothing.
        /// </summary>
        public override void Execute(InsertDocumentDialogModel contextViewModel, object contextView)
        {
            if (contextViewModel != null)
            {
                // The refresh list is passed to the browser operation with the query and filter.
                System.Collections.Generic.List<ViewModel> viewModelsToRefresh = GetViewModelsToRefresh(contextViewModel);

                QueryBrowserInfoModel queryBrowserInfoModel = new QueryBrowserInfoModel()
                {
                    PreLoadedEntityId = contextViewModel.OwnerEntityId
                };
                queryBrowserInfoModel.InitNew();

                Filter typeFilter = GetTypeFilter();


                // Direct cast; a different model type from the operation throws
                // InvalidCastException.
                SelectElementDialogModel selectElementDialogModel = (SelectElementDialogModel)ViewModelService.ExecuteOperation(ModelServiceId, OperationId,
                    contextViewModel, queryBrowserInfoModel, new[] { typeFilter }, viewModelsToRefresh);

                // Expands the tree to the current owner only when one is set.
                if (contextViewModel.OwnerEntityId != null)
                {
                    BrowserService.ExpandSelectElementBrowser(selectElementDialogModel, contextViewModel.OwnerEntityId);
                }

                // When ShowDialog returns false, the owner stays as it was.
                if (ViewModelService.ViewService.ShowDialog(selectElementDialogModel, contextView))
                {
                    // The filter admits any IPackage, but only a SystemPackageViewModel is
                    // accepted here; any other selected view model type, or none, lands in the
                    // else branch and clears the owner.
                    if (selectElementDialogModel.SelectedElement is SystemPackageViewModel systemPackageViewModel)
                    {
                        contextViewModel.SetOwnerEntityId(selectElementDialogModel.SelectedElement.EntityId);
                        contextViewModel.NewlySelectedPackageName = systemPackageViewModel.Name;
                    }
                    else if (selectElementDialogModel.SelectedElement is DocumentViewModel documentViewModel)
                    {
                        // A document can also own the new document; its name still goes into
                        // NewlySelectedPackageName.
                        contextViewModel.SetOwnerEntityId(selectElementDialogModel.SelectedElement.EntityId);
                        contextViewModel.NewlySelectedPackageName = documentViewModel.Name;
                    }
                    else
                    {
                        // The owner is cleared through SetOwnerEntityId rather than by assigning a
                        // property.
                        contextViewModel.SetOwnerEntityId(null);
                        contextViewModel.NewlySelectedPackageName = "";
                    }

                }
            }
        }
        /// <summary>
        /// IsOfType IPackage OR IsOfType Document, so only packages and documents appear in the
        /// browser.
        /// </summary>
        private static Filter GetTypeFilter()
        {
            CombinedCondition topCombinedCondition = new CombinedCondition();
            topCombinedCondition.AddSubCondition(new PredicateCondition() { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage" });
            topCombinedCondition.AddSubCondition(new PredicateCondition() { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Document", CombinationOperatorToPreviousCondition = Operator.OR });

            return new Filter()
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = topCombinedCondition
            };
        }
    }
}
