/*
 * Saves the current package dialog and replaces it in the same window with a fresh dialog of the
 * same kind. When the dialog sits under a package node dialog, the node dialog is saved instead
 * and a new node dialog is built from its settings; if the node's parent is a diagram, a temporary
 * node is also added to that diagram through the view service's dispatch. Otherwise the package
 * dialog itself is saved, with the organization or system package view model chosen from the
 * owner's context kind. Both paths then swap the window's data context to the new dialog and focus
 * its first element. BeginExecute runs Execute on a task pool thread and reports any faults
 * through ErrorProvider.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
    /// <summary>
    /// Command <see cref="PackageDialogSaveAndNewCommand"/> to save the changes of a modified <see cref="PackageDialogModel"/>, close the view, 
    /// creates a new temporary node in diagrams - if the owner is a diagram - and initializes a new <see cref="PackageDialogModel"/>.
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Create)]
    [CommandPosition(1400)]
    public class PackageDialogSaveAndNewCommand : ViewModelCommand<PackageDialogModel>, IAsyncViewModelCommand
    {
        private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DialogService";
        private const string OperationId    = "InsertAndInitViewData";

        /// <summary>
        /// Save the given <paramref name="contextViewModel"/> and initializes a new Dialog of the matching type.
        /// </summary>
        public PackageDialogModel SaveDialogAndInitNew(PackageDialogModel contextViewModel)
        {
            // The owner's context kind, not IsContextOrganization, picks the view model type: a
            // dialog owned in an Organization context saves through OrgPackageViewModel, and any
            // other kind goes through SystemPackageViewModel.
            bool isContextOrg = contextViewModel.OwnerEntityId.ContextKind == ContextKind.Organization;

            PackageDialogModel newDialog = isContextOrg
                ? contextViewModel.ExecuteSaveAndNewAction<PackageDialogModel, OrgPackageViewModel>()
                : contextViewModel.ExecuteSaveAndNewAction<PackageDialogModel, SystemPackageViewModel>();
            
            // Copied onto the new dialog so that successive save-and-new rounds keep the flag in
            // step with the owner's context kind.
            newDialog.IsContextOrganization = isContextOrg;

            return newDialog;
        }
        
        /// <inheritdoc cref="ViewModelCommand{TContextViewModel}.Execute"/><br/>
        public override void Execute(PackageDialogModel contextViewModel, object contextView)
        {
            // A package dialog nested in a node dialog is handled through that node dialog; this
            // branch returns early, before the factory removal at the end of the method.
            if(contextViewModel.ParentViewModel is PackageNodeDialogModel)
            {
                var nodeDialog = (PackageNodeDialogModel) contextViewModel.ParentViewModel;
                // The new node dialog's parents are the old node dialog's own parent, if there is
                // one; otherwise an empty list is passed.
                List<ViewModel> parents = new List<ViewModel>();
                if (nodeDialog.ParentViewModel != null)
                {
                    parents.Add(nodeDialog.ParentViewModel);
                }
                // The save-and-new extension saves the node dialog and returns the new one,
                // receiving null as its first argument and the parent list as its second.
                PackageNodeDialogModel dialogModel = nodeDialog.ExecuteSaveAndNewAction<PackageNodeDialogModel, PackageNodeViewModel>(null, parents);
                // The node settings are copied from the saved dialog, and the stereotype colour is
                // carried over separately right after.
                dialogModel.CopyNodeDialogProperties<PackageNodeDialogModel>(nodeDialog);
                dialogModel.StereoTypeCustomColor = nodeDialog.StereoTypeCustomColor;
                var parent = nodeDialog.ParentViewModel;
                // Only a diagram parent gets a visible temporary node; other parents just receive
                // the new dialog.
                if (parent is DiagramViewModel diagram)
                {
                    // The diagram changes are queued through AsyncDispatch rather than made on the
                    // thread running Execute, which is a task pool thread when the command starts
                    // from BeginExecute.
                    ViewModelService.ViewService.AsyncDispatch(
                        new Action(() =>
                        {
                            var node = dialogModel.InitNewTempNode<PackageNodeViewModel>(diagram.EntityId, diagram);
                            node.InitSemanticElementAndAttachTmpNodeToPropertyChanged(diagram.OwnerEntityId, dialogModel);
                            node.StereoTypeCustomColor = dialogModel.StereoTypeCustomColor;
                            // GetOwnerPropertyName picks the target collection from the diagram's
                            // type: a PackageDiagramWindowModel gets "PackageNodes", and a type
                            // not listed in the switch falls back to "Packages".
                            diagram.AddNode(node, GetOwnerPropertyName(diagram));
                            diagram.BringToFront(node);
                        }));
                }

                // Static dialog data is copied from the old semantic element to the new one right
                // away, not inside the queued action.
                DialogSaveAndNewService.CopyStaticDialogData(nodeDialog.SemanticElement, dialogModel.SemanticElement);
                
                // The same window stays open but is now bound to the new node dialog; focus then
                // moves to its first element.
                WpfViewService.PaneService.ChangeWindowDataContext(nodeDialog, dialogModel);
                WpfViewService.PaneService.FocusFirstElement(dialogModel);
                return;
            }
           
            // Plain package dialogs take this path.
            PackageDialogModel newDialog = SaveDialogAndInitNew(contextViewModel);

            WpfViewService.PaneService.ChangeWindowDataContext(contextViewModel, newDialog);
            WpfViewService.PaneService.FocusFirstElement(newDialog);

            // After change the window's datacontext the old dialog is not needed anymore.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel);
        }

        /// <summary>
        /// Maps the runtime type name of the owning view model to the property that holds new
        /// packages; a null view model makes the switch value null and yields the default
        /// "Packages".
        /// </summary>
        public string GetOwnerPropertyName(ViewModel contextViewModel)
        {
            switch(contextViewModel?.GetType().FullName)
            {
                case "Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.PackageDiagramWindowModel":
                    return "PackageNodes";
                case "Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.PatternViewModel":
                    return "AdditionalChildren";
                default:
                    return "Packages";
            }
        }

        #region IAsyncViewModelCommand
        /// <inheritdoc cref="IAsyncViewModelCommand.BeginExecute(RiaFramework.RiaViewModel.ViewModel, object)"/> <br/>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            // IsWorking stays true until the continuation below runs, whether Execute succeeds or
            // fails.
            IsWorking = true;
            // The cast runs inside the task, so a context that is not a PackageDialogModel faults
            // the task, and the continuation reports the error.
            Task beginExecute = Task.Factory.StartNew(() => Execute((PackageDialogModel)contextViewModel, contextView));

            beginExecute.ContinueWith(c =>
            {
                // Each inner exception of the task's AggregateException is handed to ErrorProvider
                // on its own; nothing is rethrown.
                if (beginExecute.IsFaulted && beginExecute.Exception != null)
                {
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
