/*
 * Saves a generalisation set dialog and swaps the open window to a fresh dialog for the next
 * entry. When the dialog's parent is a GeneralisationSetNodeDialogModel, the node dialog is saved
 * through the DialogService InsertAndInitViewData operation. The new node dialog is placed next to
 * the old one, and a GeneralisationSetNodeViewModel is queued through AsyncDispatch to be added to
 * the parent graph node. Otherwise the plain dialog is saved and its static data copied, and the
 * old model is removed from the factory. In both cases the window data context is changed before
 * focus moves. BeginExecute runs Execute on a task and reports faults to ErrorProvider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaDiagram;
using System.Windows;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Extensions;
using System.Threading.Tasks;
using static Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.WpfViewService;
using System.Windows.Media.Animation;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    [CommandPosition(800), CommandRequiredAccessRight(AccessKind.Write)]
    public class GeneralisationSetDialogSaveAndNewCommand : ViewModelCommand<GeneralisationSetDialogModel>, IAsyncViewModelCommand
    {
        /// <summary>
        /// Service and operation ids used by ExecuteOperation to save a dialog and get its
        /// initialised successor back.
        /// </summary>
        private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DialogService";
        private const string OperationId = "InsertAndInitViewData";

        public override void Execute(GeneralisationSetDialogModel contextViewModel, object contextView)
        {
            // Node path: the new node dialog replaces the parent window's context, and no
            // generalisation validation runs on this path.
            if (contextViewModel.ParentViewModel is GeneralisationSetNodeDialogModel)
            {
                var parent = (GeneralisationSetNodeDialogModel)contextViewModel.ParentViewModel;

                var newNode = SaveNodeDialogAndInitNew(parent);

                // The data context must be switched before FocusFirstElement so that focus lands
                // in the new dialog's controls.
                WpfViewService.PaneService.ChangeWindowDataContext(parent, newNode);

                WpfViewService.PaneService.FocusFirstElement(newNode);
            }
            else
            {
                // SaveDialogAndInitNew checks the parent type again; here it always takes its
                // non-node branch, which also runs the overlap validation.
                var newDialog = SaveDialogAndInitNew(contextViewModel);

                WpfViewService.PaneService.ChangeWindowDataContext(contextViewModel, newDialog);

                WpfViewService.PaneService.FocusFirstElement(newDialog);

                // The old dialog model is dropped from the factory only after the window already
                // shows the new one.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
            }
        }

        /// <summary>
        /// Public entry that returns the new dialog. For a node parent it returns the new node
        /// dialog's SemanticElement, otherwise the dialog produced by InsertAndInitViewData, with
        /// the old parent and static data carried over.
        /// </summary>
        public GeneralisationSetDialogModel SaveDialogAndInitNew(GeneralisationSetDialogModel contextViewModel)
        {
            GeneralisationSetDialogModel newDialog;

            if (contextViewModel.ParentViewModel is GeneralisationSetNodeDialogModel)
            {
                var newNode = SaveNodeDialogAndInitNew((GeneralisationSetNodeDialogModel)contextViewModel.ParentViewModel);

                newDialog = newNode.SemanticElement;
            }
            else
            {
                newDialog = ExecuteOperation(contextViewModel);

                newDialog.SetParentViewModel(contextViewModel.ParentViewModel);

                DialogSaveAndNewService.CopyStaticDialogData(contextViewModel, newDialog);
            }

            // Validation runs only when IsOverlapping differs from
            // OldGeneralisationSetIsOverlapping. Any exception it throws is discarded, so the new
            // dialog is still returned.
            try
            {
                if (contextViewModel.IsOverlapping != contextViewModel.OldGeneralisationSetIsOverlapping)
                {
                    ValidateGeneralisations(contextViewModel);
                }
            }
            catch {}

            return newDialog;
        }

        private GeneralisationSetNodeDialogModel SaveNodeDialogAndInitNew(GeneralisationSetNodeDialogModel contextViewModel)
        {
            var dialogModel = ExecuteOperation(contextViewModel);

            // Position and parent are set before the dispatch below, so InitNode reads the final
            // X, Y, size and ZIndex.
            SetDialogNodePositionAndParent(dialogModel, contextViewModel);

            // The node is built inside AsyncDispatch rather than inline, so the copy of static
            // data and the return below may run before it.
            ViewModelService.ViewService.AsyncDispatch(new Action(() =>
            {
                // The parent is expected to be a GraphNodeViewModel; if it is not, the null
                // parentNode makes InitNew throw inside the dispatched action.
                var parentNode = contextViewModel.ParentViewModel as GraphNodeViewModel;

                var tmpNode = InitNode(dialogModel);

                tmpNode.InitNew(parentNode.EntityId, parentNode.ParentDiagram);

                parentNode.AddNode(tmpNode, "GeneralisationSetNodes");

                // The handler reads tmpNode.GeneralisationSet when the event fires, so assigning
                // it on the next line is early enough.
                AttachTmpNodeToPropertyChanged(tmpNode, dialogModel);

                tmpNode.GeneralisationSet = new GeneralisationSetNodeGeneralisationSetViewModel();

                tmpNode.GeneralisationSet.InitNew(parentNode.OwnerEntityId, tmpNode);

                parentNode.ParentDiagram.BringToFront(tmpNode);
            }));

            DialogSaveAndNewService.CopyStaticDialogData(contextViewModel.SemanticElement, dialogModel.SemanticElement);

            return dialogModel;
        }

        private void ValidateGeneralisations(ViewModel viewModel)
        {
            ViewModelService.ExecuteOperation(
                "Ixtevo.Objectif.Components.BlockComponent.BlockServices.ValidationService",
                "ValidateGeneralisationSet",
                viewModel,
                viewModel,
                Enumerable.Empty<ViewModel>(),
                true);
        }

        private void SetDialogNodePositionAndParent(GeneralisationSetNodeDialogModel dialogModel, GeneralisationSetNodeDialogModel contextViewModel)
        {
            // X, Y and Height are truncated to long for the calculator, so 10.7 becomes 10.
            var point = SubNodeSaveAndNewPositionCalculator.GetPosition(contextViewModel.ParentViewModel as GraphNodeViewModel, (long)contextViewModel.X, (long)contextViewModel.Y, (long)contextViewModel.Height);

            dialogModel.X = point.X;
            dialogModel.Y = point.Y;
            dialogModel.Width = contextViewModel.Width;
            dialogModel.Height = contextViewModel.Height;
            // One ZIndex above the previous node, so the new node is drawn above it.
            dialogModel.ZIndex = contextViewModel.ZIndex + 1;

            dialogModel.SetParentViewModel(contextViewModel.ParentViewModel);
        }

        /// <summary>
        /// The owner list holds the parent view model when there is one and is otherwise empty. The
        /// "as" cast gives null if the service returns another type.
        /// </summary>
        private static TDialogModel ExecuteOperation<TDialogModel>(TDialogModel contextViewModel) where TDialogModel : ViewModel
        {
            var ownerViewModels = new List<ViewModel>();

            if (contextViewModel.ParentViewModel != null)
            {
                ownerViewModels.Add(contextViewModel.ParentViewModel);
            }

            return ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel, ownerViewModels) as TDialogModel;
        }

        /// <summary>
        /// Copies only the geometry; identity and semantic data are set afterwards by InitNew and
        /// the GeneralisationSet assignment.
        /// </summary>
        private static GeneralisationSetNodeViewModel InitNode(GeneralisationSetNodeDialogModel dialogModel)
        {
            return new GeneralisationSetNodeViewModel()
            {
                X = dialogModel.X,
                Y = dialogModel.Y,
                Width = dialogModel.Width,
                Height = dialogModel.Height,
                ZIndex = dialogModel.ZIndex
            };
        }

        /// <summary>
        /// Keeps the diagram node's displayed name in step with the dialog: each change to
        /// SemanticElement's Name is copied onto the node's GeneralisationSet.
        /// </summary>
        private static void AttachTmpNodeToPropertyChanged(GeneralisationSetNodeViewModel tmpNode, GeneralisationSetNodeDialogModel dialogModel)
        {
            dialogModel.SemanticElement.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "Name")
                {
                    tmpNode.GeneralisationSet.Name = dialogModel.SemanticElement.Name;                    
                }
            };
        }

        /// <summary>
        /// IsWorking is set to true, then Execute runs on a Task.Factory task. The continuation
        /// adds each inner exception to ErrorProvider and always resets IsWorking, whether the task
        /// faulted or not. A wrong view model type fails the cast inside the task and is reported
        /// the same way.
        /// </summary>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;

            Task asyncTask = Task.Factory.StartNew(() => Execute((GeneralisationSetDialogModel)contextViewModel, contextView));

            asyncTask.ContinueWith((Task c) =>
            {
                if (asyncTask.IsFaulted && asyncTask.Exception != null)
                {
                    foreach (Exception inner in asyncTask.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(inner);
                    }
                }

                IsWorking = false;
            });
        }
    }
}
