/*
 * Edit command for internal block diagrams, with the same dialog-then-open flow as the block
 * diagram edit command. The base Execute runs the dialog, and UpdateDialogModel, called during
 * that run, keeps the dialog model in the instance field. Execute then checks OpenDiagram and
 * opens the queried InternalBlockDiagramWindowModel in the document content host. Default-command
 * redirection uses DevianceContextEntityId.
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
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")]
    public class InternalBlockDiagramCommandsEditCommand : GenericUpdateViewWithDialogCmd<InternalBlockDiagramDialogModel> {
        /// <summary>
        /// Captured in UpdateDialogModel for Execute; it is cleared at the start of each run of this
        /// instance.
        /// </summary>
        private InternalBlockDiagramDialogModel _dialogModel;

        public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand) {
            return DefaultCommandExtension.IsViewModelCommandRedirected(contextViewModel, this.DevianceContextEntityId, areModifierKeysPressed, out redirectionCommand);
        }

        public override void Execute(ViewModel contextViewModel, object contextView) {
            this._dialogModel = null;
            base.Execute(contextViewModel, contextView);
            // No window opens when the base run never reached UpdateDialogModel or OpenDiagram is
            // false.
            if (this._dialogModel == null || !this._dialogModel.OpenDiagram)
                return;
            WpfViewService.PaneService.OpenInDocumentContentHost(GetDiagramModel(this._dialogModel));
        }

        public override void UpdateDialogModel(
          ViewModel contextViewModel,
          InternalBlockDiagramDialogModel dialogModel,
          bool executeAsync) {
            base.UpdateDialogModel(contextViewModel, dialogModel, executeAsync);
            this._dialogModel = dialogModel;
        }

        public static InternalBlockDiagramWindowModel GetDiagramModel(
          InternalBlockDiagramDialogModel dialogModel) => ViewModelService.QueryViewModel<InternalBlockDiagramWindowModel>(dialogModel, 1, null);

        protected override void SetupDialog(ViewModel contextViewModel, InternalBlockDiagramDialogModel dialogModel) {
            base.SetupDialog(contextViewModel, dialogModel);
            // Dialogs with write access keep the read-only state set by the base setup, and only
            // missing write access forces IsReadOnly to true. The block diagram edit command, by
            // contrast, always assigns IsReadOnly.
            if (dialogModel.HasWriteAccessKind)
                return;
            dialogModel.IsReadOnly = true;
        }
    }
}
