/*
 * Provides the commands for QuantityKind elements: edit, delete, show the diagrams that contain
 * the element, go to its definition, and save from the QuantityKind dialog. The first four classes
 * are bound to the QuantityKind entity type and ordered by their CommandPosition values, and they
 * hand most of the work to their generic base classes or shared services. The delete, diagram and
 * definition commands act on DevianceContextEntityId; the diagram command falls back to the
 * context view model's EntityId when that is null. The save command either inserts or updates a
 * diagram node, or runs the ordinary save, and BeginExecute runs it on a task that reports
 * failures to ErrorProvider.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands {

    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.QuantityKind")]
    [CommandRequiredAccessRight(AccessKind.Read | AccessKind.Write)]
    [DefaultCommand()]
    [CommandPosition(100)]
    public class QuantityKindCommandsEditCommand : GenericUpdateViewWithDialogCmd<QuantityKindDialogModel> {

        /// <summary>
        /// Leaves the choice between synchronous and asynchronous execution to the base class.
        /// </summary>
        protected override bool GetExecuteAsync(ViewModel contextViewModel, QuantityKindDialogModel inputViewModel) {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }
    
        public override void Execute(ViewModel contextViewModel, object contextView) {
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// Runs the base setup first, then forces the dialog read-only when the model reports no
        /// write access kind, so a reader can open it but not edit. The flag is only ever set here,
        /// never cleared.
        /// </summary>
        protected override void SetupDialog(ViewModel contextViewModel, QuantityKindDialogModel dialogModel) {
            base.SetupDialog(contextViewModel, dialogModel);
            if(!dialogModel.HasWriteAccessKind) {
                dialogModel.IsReadOnly = true;
            }
        }
    }

    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.QuantityKind")]
    [CommandPosition(200)]
    public class QuantityKindCommandsDeleteCommand : GenericDeleteViewCmd {
        
        protected override bool GetExecuteAsync(ViewModel contextViewModel) {
            return base.GetExecuteAsync(contextViewModel);
        }
    
        public override bool CanExecute(ViewModel contextViewModel) {
            return base.CanExecute(contextViewModel);
        }

        /// <summary>
        /// A localized result that starts with '@' is treated as unresolved and replaced by the
        /// built-in English caption.
        /// </summary>
        protected override string GetConfirmCaption(ViewModel contextViewModel, object contextView) {
            string tmp = LocalizationService.Localize("QuantityKindCommandsDeleteCommand_ConfirmCaption");
            if (tmp.StartsWith("@")) {
                tmp = "Delete element";
            }
            return tmp;
        }

        protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView) {
            string tmp = LocalizationService.Localize("QuantityKindCommandsDeleteCommand_ConfirmQuestion");
            if (tmp.StartsWith("@")) {
                tmp = "Are you sure you want to delete {0}?";
            }
            // A QuantityKindNodeViewModel takes its name from the wrapped QuantityKind, and any
            // other view model uses TryGetName. A null name becomes "QuantityKind", so a kind
            // named "Velocity" yields "Are you sure you want to delete Velocity?".
            string elementName = contextViewModel is QuantityKindNodeViewModel ? (contextViewModel as QuantityKindNodeViewModel).QuantityKind.Name : contextViewModel.TryGetName();
            return string.Format(tmp, elementName ?? "QuantityKind");
        }
    
        public override void Execute(ViewModel contextViewModel, object contextView) {
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// Wraps only the target id in a SimpleElementViewModel and asks BlockService's
        /// DeleteElement to remove it, with no extra inputs and no view models to refresh. The
        /// executeAsync flag from the caller is passed through unchanged.
        /// </summary>
        public override void DeleteViewModel(ViewModel contextViewModel, bool executeAsync) {
            var deletionWrapper = new SimpleElementViewModel();
            deletionWrapper.Init(this.DevianceContextEntityId, null);

            ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockService", "DeleteElement", deletionWrapper, Enumerable.Empty<ViewModel>(), Enumerable.Empty<ViewModel>(), executeAsync);
        }

        public override bool TryGetElementName(ViewModel contextViewModel, out string elementName) {
            return contextViewModel.TryGetElementName(this.DevianceContextEntityId, out elementName);
        }

        /// <summary>
        /// Returning true directs the base delete flow to use the reference check, for which
        /// TryGetElementNameAndReferences supplies the name and references.
        /// </summary>
        public override bool DeleteWithReferencesCheck
        {
            get
            {
                return true;
            }
        }

        public override bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName, out System.Collections.Generic.IList<ElementReferenceInfo> referenceNameWithStereoType)
        {
            return contextViewModel.TryGetElementNameAndReferences(this.DevianceContextEntityId, out elementName, out referenceNameWithStereoType);
        }

    }

    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.QuantityKind")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(300)]
    public class QuantityKindCommandsGotoDiagramsCommand : GenericViewModelCommand {

        /// <summary>
        /// If no dialog model comes back, nothing is shown. Otherwise the dialog is shown, and the
        /// callback removes the model from the factory whatever the dialog result.
        /// </summary>
        public override void Execute(ViewModel contextViewModel, object contextView) {
            SelectDiagramsDialogModel viewModelToShow = QueryViewModelToProceed(contextViewModel);
            if (viewModelToShow == null) {
                return;
            }
            ViewModelService.ViewService.ShowDialog(viewModelToShow, contextView, contextViewModel, result => { ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true); });
        }

        /// <summary>
        /// Prefers DevianceContextEntityId and falls back to the context view model's own EntityId
        /// when it is null.
        /// </summary>
        public SelectDiagramsDialogModel QueryViewModelToProceed(ViewModel contextViewModel) {
            return BlockOpenDiagramsService.QueryDialog(contextViewModel, DevianceContextEntityId ?? contextViewModel.EntityId);
        }
    }

    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.QuantityKind")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent()]
    [CommandPosition(400)]
    public class QuantityKindCommandsGotoDefinitionCommand : GenericExecuteCmd {
        /// <summary>
        /// Both the service id and the operation id are passed to GotoDefinitionService by the two
        /// Execute overloads.
        /// </summary>
        protected override string ModelServiceId 
        { 
            get {
                return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
            }
        }
        protected override string OperationId 
        { 
            get 
            { 
                return "QueryBrowserForGotoSemanticElement"; 
            }
        }

        /// <summary>
        /// Only the view model the command was invoked on is refreshed afterwards.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel) {
            return new List<ViewModel> { contextViewModel };
        }
        protected override bool GetExecuteAsync(ViewModel contextViewModel) {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>
        /// Overload for the user interface, which returns nothing; the ViewModel-returning overload
        /// below returns the queried browser instead.
        /// </summary>
        public override void Execute(ViewModel contextViewModel, object contextView) {
            GotoDefinitionService.GotoDefinition(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel));
        }

        /// <summary>
        /// Yields exactly one input, built from DevianceContextEntityId.
        /// </summary>
        protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel) {
            yield return GotoDefinitionService.GetInputViewModel(DevianceContextEntityId);
        }

        public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync) {
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel),
                executeAsync);
        }
    }

    /// <summary>
    /// Requires write access and is not tied to an entity type, unlike the commands above.
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Write)]
    [CommandPosition(600)]
    public class QuantityKindDialogSaveCommand : ViewModelCommand<QuantityKindDialogModel>, IAsyncViewModelCommand {

        public override void Execute(QuantityKindDialogModel contextViewModel, object contextView) {
            // Insert the new QuantityKind as a node element in the diagram instead of performing normal save
            if (contextViewModel.ParentViewModel is QuantityKindNodeDialogModel) {
                // A parent of this type means the dialog edits a diagram node rather than a plain
                // element.
                var nodeDialogModel = contextViewModel.ParentViewModel as QuantityKindNodeDialogModel;

                // The node dialog model is taken out of the factory before it is inserted or
                // updated.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(nodeDialogModel, true);
                // A null EntityId marks a node that does not exist yet, so it is inserted; an
                // existing node is updated in place.
                if (nodeDialogModel.EntityId == null) {
                    InsertNodeViewModel(nodeDialogModel);
                }
                else {
                    ViewModelService.UpdateViewModel(nodeDialogModel);
                }
            }
            else {
                contextViewModel.ExecuteSaveAction<QuantityKindDialogModel, QuantityKindViewModel>();
            }
            // Both paths end here: the dialog is marked clean, the busy flag is cleared and the
            // view is closed.
            contextViewModel.IsDirty = false;
            IsWorking = false;
            ViewModelService.ViewService.CloseView(contextView);
        }

        private void InsertNodeViewModel(QuantityKindNodeDialogModel nodeDialogModel) {
            // The new node goes into the node dialog's parent.
            ViewModel ownerCollection = nodeDialogModel.ParentViewModel;
            // With a container lane, BlockDiagramService inserts the node together with the lane
            // as inputs, refreshes the owner and runs synchronously (false). Without one, the node
            // is inserted into the collection named by GetOwnerCollectionName.
            if (nodeDialogModel.ContainerDiagramLane != null) {
                ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockDiagramService", "InsertNodeWithNodeReferences", ownerCollection, new List<ViewModel> { nodeDialogModel, nodeDialogModel.ContainerDiagramLane }, new List<ViewModel> { ownerCollection }, false);
            } else {
                ViewModelService.InsertViewModelAndQueryResult<QuantityKindNodeViewModel>(ownerCollection, nodeDialogModel, GetOwnerCollectionName(ownerCollection));
            }
        }

        public String GetOwnerCollectionName(ViewModel contextViewModel) {
            // Compares the full type name as a string, so only BlockDiagramWindowModel itself maps
            // to "QuantityKindNodes", and every other owner, subclasses included, maps to
            // "AdditionalChildren".
            if (contextViewModel.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel") {
                return "QuantityKindNodes";
            } else {
                return "AdditionalChildren";
            }
        }

        /// <summary>
        /// Sets the busy flag, then runs Execute on a task. A context that is not a
        /// QuantityKindDialogModel makes the cast throw inside that task, so the error reaches the
        /// continuation.
        /// </summary>
        public void BeginExecute(ViewModel contextViewModel, object contextView) {
            IsWorking = true;
            var task = System.Threading.Tasks.Task.Factory.StartNew(() => Execute((QuantityKindDialogModel)contextViewModel, contextView));

            // Runs whether the task succeeds or fails: each inner exception of a faulted task is
            // added to ErrorProvider, and the busy flag is reset in either case.
            task.ContinueWith((t) =>
            {
                if (task.IsFaulted && task.Exception != null) {
                    foreach (var ex in task.Exception.InnerExceptions) {
                        ErrorProvider.Instance.AddError(ex);
                    }
                }

                IsWorking = false;
            });
        }
    }
}
