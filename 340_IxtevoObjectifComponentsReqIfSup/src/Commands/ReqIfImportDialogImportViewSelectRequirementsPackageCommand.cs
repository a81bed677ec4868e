/*
 * Lets the user pick the requirements target package for a ReqIF import through the core browser
 * dialog. Execute builds a filter that admits only package elements and runs the BrowserService
 * QueryBrowser operation to get a selection dialog model. It asks that model to require write and
 * delete rights, then shows it modally. On confirmation, a selected package becomes the
 * requirements package and also fills any other target package that is still unset; any other
 * selection clears the requirements package instead.
 */
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands
{
    [CommandPosition(600)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class
        ReqIfImportDialogImportViewSelectRequirementsPackageCommand :
            ExecuteCmd<ReqIfImportDialogImportViewModel>
    {
        protected override string ModelServiceId =>
            "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        protected override string OperationId => "QueryBrowser";

        /// <summary>
        /// Only the import view model is handed to the browser operation as a view model to
        /// refresh.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(ReqIfImportDialogImportViewModel contextViewModel)
        {
            return new List<ViewModel>
            {
                contextViewModel
            };
        }

        protected override bool GetExecuteAsync(ReqIfImportDialogImportViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(ReqIfImportDialogImportViewModel contextViewModel, object contextView)
        {
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy,
                    typeof(ReqIfImportDialogImportViewModel));

                bool executeAsync = GetExecuteAsync(contextViewModel);
                List<ViewModel> viewModelsToRefresh = GetViewModelsToRefresh(contextViewModel);

                // Searches every collection ("*") of IElement contexts, narrowed by an IsOfType
                // predicate so that only IPackage elements are offered.
                Filter filter = new Filter
                {
                    ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                    CollectionName = "*"
                };
                CombinedCondition condition = new CombinedCondition();
                condition.AddSubCondition(new PredicateCondition
                {
                    PredicateType = "IsOfType",
                    Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
                });
                filter.Condition = condition;

                // excutes the operation and receives the requested viewmodel
                var brows2DialogModel = (CoreComponent.CoreViewModels.SelectElementDialogModel)
                    ViewModelService.ExecuteOperation(ModelServiceId, OperationId,
                        contextViewModel, contextViewModel, new[]
                        {
                            filter
                        }, viewModelsToRefresh, executeAsync);

                brows2DialogModel.IsResetDisabled = true;

                // Require Write and Delete right
                brows2DialogModel.RequiredAccessKind = AccessKind.Write | AccessKind.Delete;
                brows2DialogModel.RequiredAccessKindCheckEqual = true;

                // The cursor is reset before the modal dialog opens so it is not busy while the
                // user chooses. The finally block resets it again, which covers an exception
                // thrown before this point.
                ViewModelService.CursorService.ResetOverrideCursor();
                
                // shows the selection dialog
                if (ViewModelService.ViewService.ShowDialog(brows2DialogModel, contextView))
                {
                    // Only a SystemPackageViewModel supplies the id and name used here. Any other
                    // selection, including none, clears the requirements package and sets an empty
                    // name. A cancelled dialog changes nothing.
                    if (brows2DialogModel.SelectedElement is PackageComponent.PackageViewModels.SystemPackageViewModel
                        selectedPackage)
                    {
                        SetPackageIds(contextViewModel, selectedPackage.EntityId, selectedPackage.Name);
                    }
                    else
                    {
                        SetPackageIds(contextViewModel, null, string.Empty);
                    }
                }
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// Always overwrites the requirements package, but copies the value into the state machine,
        /// specification, relation group and exchange packages only where their id is still null,
        /// so earlier picks are kept. Example: if only the exchange package was chosen before,
        /// picking package P sets the other four to P. A null id leaves filled slots alone and
        /// gives unset slots an empty name.
        /// </summary>
        private void SetPackageIds(ReqIfImportDialogImportViewModel importView, EntityId packageId, string packageName)
        {
            importView.RequirementsPackageId = packageId;
            importView.RequirementsPackageName = packageName;

            if (importView.StatemachinesPackageId == null)
            {
                importView.StatemachinesPackageId = packageId;
                importView.StatemachinesPackageName = packageName;
            }

            if (importView.SpecificationsPackageId == null)
            {
                importView.SpecificationsPackageId = packageId;
                importView.SpecificationsPackageName = packageName;
            }

            if (importView.RelationGroupsPackageId == null)
            {
                importView.RelationGroupsPackageId = packageId;
                importView.RelationGroupsPackageName = packageName;
            }

            if (importView.ReqIfExchangePackageId == null)
            {
                importView.ReqIfExchangePackageId = packageId;
                importView.ReqIfExchangePackageName = packageName;
            }
        }
    }
}
