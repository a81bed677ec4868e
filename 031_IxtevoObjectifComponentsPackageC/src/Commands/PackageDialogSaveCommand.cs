/*
 * Saves a package dialog and closes its view, using one of three save routes. When the package is
 * edited from a package node dialog, the save goes through that node dialog; otherwise it goes
 * through the organization or system package view model, chosen from the owner's context kind. The
 * required right is Create or Write with the Read bit masked out. BeginExecute runs the save on a
 * task pool thread, reports any exceptions through ErrorProvider and clears IsWorking when the
 * task finishes.
 */
using System;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
    /// <summary>
    /// Command <see cref="PackageDialogSaveCommand"/> to save the changes of a <see cref="PackageDialogModel"/> and close the view.
    /// </summary>
    [CommandRequiredAccessRight((AccessKind.Create | AccessKind.Write) & ~AccessKind.Read)]
    [CommandPosition(1500)]
    public class PackageDialogSaveCommand : ViewModelCommand<PackageDialogModel>, IAsyncViewModelCommand
    {
        /// <inheritdoc cref="ViewModelCommand{TContextViewModel}.Execute"/> <br/>
        public override void Execute(PackageDialogModel contextViewModel, object contextView)
        {
            // When the dialog is nested in a node dialog, the save goes through that node dialog;
            // the package dialog's own save actions below are not called on this path.
            if(contextViewModel.ParentViewModel is PackageNodeDialogModel)
            {
                PackageNodeDialogModel nodeDialog = contextViewModel.ParentViewModel as PackageNodeDialogModel;
                // The node dialog is removed from the factory before it is inserted or updated.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(nodeDialog);
                // A null EntityId means the node has never been stored, so it is inserted;
                // otherwise the existing node is updated.
                if(nodeDialog.EntityId == null)
                {
                    // Under a package diagram window, the insert also queries back a
                    // PackageNodeViewModel result; any other parent gets a plain insert under that
                    // parent.
                    if(nodeDialog.ParentViewModel is PackageDiagramWindowModel)
                    {
                        ViewModelService.InsertViewModelAndQueryResult<PackageNodeViewModel>(nodeDialog);
                    }
                    else
                    {
                        ViewModelService.InsertViewModel(nodeDialog.ParentViewModel, nodeDialog);
                    }
                }
                else
                {
                    ViewModelService.UpdateViewModel(nodeDialog);
                }
            }
            else if (contextViewModel.OwnerEntityId.ContextKind == ContextKind.Organization)
            {
                contextViewModel.ExecuteSaveAction<PackageDialogModel, OrgPackageViewModel>();
            }
            else
            {
                contextViewModel.ExecuteSaveAction<PackageDialogModel, SystemPackageViewModel>();
            }

            // These resets run after any of the three save routes returns; if a save call throws,
            // they are skipped and the view stays open.
            contextViewModel.IsDirty = false;
            IsWorking = false;
            // Closing comes last, so the view closes only after the save calls have returned.
            ViewModelService.ViewService.CloseView(contextView);
        }

        /// <summary>
        /// The same mapping as GetOwnerPropertyName in PackageDialogSaveAndNewCommand, except that
        /// the organization browser view model also maps to "AdditionalChildren"; a null view model
        /// yields "Packages".
        /// </summary>
        public string GetOwnerCollectionName(ViewModel contextViewModel)
        {
            switch (contextViewModel?.GetType().FullName)
            {
                case "Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.PackageDiagramWindowModel":
                    return "PackageNodes";
                case "Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.PatternViewModel":
                    return "AdditionalChildren";
                case "Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.OrganizationBrowserViewModel":
                    return "AdditionalChildren";
                default:
                    return "Packages";
            }
        }

        #region IAsyncViewModelCommand
        /// <inheritdoc cref="IAsyncViewModelCommand.BeginExecute"/> <br/>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            // Set before the task starts, so the command reports busy right away.
            IsWorking = true;
            // The cast and the save both run on a task pool thread, so a failure in either faults
            // the task instead of throwing to the caller.
            Task beginExecute = Task.Factory.StartNew(() => Execute((PackageDialogModel)contextViewModel, contextView));

            beginExecute.ContinueWith(c =>
            {
                if (beginExecute.IsFaulted && beginExecute.Exception != null)
                {
                    // Faults are reported one inner exception at a time and are not rethrown;
                    // IsWorking is cleared below whatever the outcome.
                    foreach (Exception e in beginExecute.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(e);
                    }
                }
                IsWorking = false;
            });
        }
        #endregion
    }
}
