/*
 * Lets the user pick the package that a ReqIF export uses for exchange, and stores its id and name
 * in the export data view. Execute shows a wait cursor and asks the browser service for a
 * select-element dialog filtered to packages. It then resets the cursor and shows the dialog
 * modally. After a confirmed choice it copies the package's EntityId and Name, or clears both when
 * the choice is not a system package. The cursor is reset again in a finally block.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands
{
    [CommandPosition(700)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ReqIfExportDialogExchangeViewSelectReqIfExchangePackageCommand : ExecuteCmd<ReqIfExportDialogExchangeViewModel>
    {
        /// <summary>
        /// These service and operation ids are passed to ViewModelService.ExecuteOperation to build
        /// the selection dialog.
        /// </summary>
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        protected override string OperationId
        {
            get { return "QueryBrowser"; }
        }

        /// <summary>
        /// Only the exchange view model itself is refreshed after the browser query.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(ReqIfExportDialogExchangeViewModel contextViewModel)
        {
            return new List<ViewModel>() { contextViewModel };
        }

        protected override bool GetExecuteAsync(ReqIfExportDialogExchangeViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(ReqIfExportDialogExchangeViewModel contextViewModel, object contextView)
        {
            try
            {
                // The wait cursor is overridden only for the exchange view model type while the
                // dialog model is built.
                ViewModelService.CursorService.StronglyOverrideCursor(Ixtevo.RiaFramework.RiaViewModel.CursorState.Wait, typeof(ReqIfExportDialogExchangeViewModel));
                bool executeAsync = this.GetExecuteAsync(contextViewModel);
                List<ViewModel> viewModelsToRefresh = this.GetViewModelsToRefresh(contextViewModel);
                // The filter runs over IElement with the collection name "*". Its only
                // sub-condition is an IsOfType predicate for IPackage, so the browser offers
                // package elements.
                Filter browserDataFilter = new Filter
                {
                    ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                    CollectionName = "*",
                    Condition =
                        new CombinedCondition()
                        .AddSubCondition(new PredicateCondition() { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage" })
                };

                // The browser operation returns the dialog model, which is cast directly. The
                // exchange view model is used both as context and as input.
                SelectElementDialogModel selectElementDialogModel = (SelectElementDialogModel)ViewModelService.ExecuteOperation(this.ModelServiceId, this.OperationId,
                    contextViewModel, contextViewModel, new Filter[] { browserDataFilter }, viewModelsToRefresh, executeAsync, null);
                // Reset is turned off, and List access is enough to pick an element.
                selectElementDialogModel.IsResetDisabled = true;
                selectElementDialogModel.RequiredAccessKind = AccessKind.List;
                // The cursor is restored before the modal dialog opens, so the user does not see
                // the wait cursor while choosing.
                ViewModelService.CursorService.ResetOverrideCursor();

                // The id and name change only when ShowDialog returns true. Otherwise the previous
                // package choice stays.
                if (ViewModelService.ViewService.ShowDialog(selectElementDialogModel, contextView))
                {
                    // Only a SystemPackageViewModel is accepted. Any other confirmed selection,
                    // including none, sets both id and name to null.
                    if (selectElementDialogModel.SelectedElement is SystemPackageViewModel)
                    {
                        SystemPackageViewModel system = (SystemPackageViewModel)selectElementDialogModel.SelectedElement;
                        contextViewModel.ReqIfFileExportDataView.ReqIfExchangePackageId = system.EntityId;
                        contextViewModel.ReqIfFileExportDataView.ReqIfExchangePackageName = system.Name;
                    }
                    else
                    {
                        contextViewModel.ReqIfFileExportDataView.ReqIfExchangePackageId = null;
                        contextViewModel.ReqIfFileExportDataView.ReqIfExchangePackageName = null;
                    }
                }
            }
            finally
            {
                // The finally block restores the cursor even when the browser operation or the
                // dialog throws.
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }
}
