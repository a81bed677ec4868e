/*
 * Edit command for block diagrams that runs the base dialog flow and may then open the diagram
 * itself. Execute clears the stored dialog model and runs the base Execute. It relies on
 * UpdateDialogModel being called during that run to keep the dialog model in a field. If a model
 * was stored and its OpenDiagram flag is set, the diagram window model is queried from it and
 * opened in the document content host. SetupDialog ties IsReadOnly to the dialog's write access.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands {
    [DefaultCommand]
    [CommandPosition(100)]
    [CommandRequiredAccessRight(AccessKind.Read | AccessKind.Write)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")]
    public class BlockDiagramCommandsEditCommand : GenericUpdateViewWithDialogCmd<BlockDiagramDialogModel> {
        /// <summary>
        /// Written by UpdateDialogModel and read by Execute after the base run; Execute resets it
        /// to null first, so a run that never updates cannot reuse the model from an earlier run.
        /// </summary>
        private BlockDiagramDialogModel _dialogModel;

        public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand) {
            return DefaultCommandExtension.IsViewModelCommandRedirected(contextViewModel, this.DevianceContextEntityId, areModifierKeysPressed, out redirectionCommand);
        }

        public override void Execute(ViewModel contextViewModel, object contextView) {
            this._dialogModel = null;
            base.Execute(contextViewModel, contextView);
            // No window opens when no dialog model was stored or OpenDiagram is false.
            if (this._dialogModel == null || !this._dialogModel.OpenDiagram)
                return;
            WpfViewService.PaneService.OpenInDocumentContentHost(GetDiagramModel(this._dialogModel));
        }

        public override void UpdateDialogModel(
          ViewModel contextViewModel,
          BlockDiagramDialogModel dialogModel,
          bool executeAsync) {
            base.UpdateDialogModel(contextViewModel, dialogModel, executeAsync);
            this._dialogModel = dialogModel;
        }

        public static BlockDiagramWindowModel GetDiagramModel(BlockDiagramDialogModel dialogModel) => ViewModelService.QueryViewModel<BlockDiagramWindowModel>(dialogModel, 1, null);

        protected override void SetupDialog(ViewModel contextViewModel, BlockDiagramDialogModel dialogModel) {
            base.SetupDialog(contextViewModel, dialogModel);
            dialogModel.IsReadOnly = !dialogModel.HasWriteAccessKind;
        }
    }
}
