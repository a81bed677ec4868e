using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    /// <summary>
    /// Show the SystemContextDiagramDialog
    /// </summary>
    [DefaultCommand]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram")]
    [CommandPosition(100)]
    [CommandRequiredAccessRight(AccessKind.Write)]

    public class SystemContextDiagramCommandsEditCommand: GenericUpdateViewWithDialogCmd<SystemContextDiagramDialogModel>
    {
        /// <summary>
        /// This is set during the base execute through UpdateDialogModel and is read after it
        /// returns. It is cleared at the start of each run of the command.
        /// </summary>
        private SystemContextDiagramDialogModel _dialogModel;
        #region Implementations of IViewModelCommand

        /// <summary>
        /// Called to make necesarry checks.
        /// </summary>
        /// <param name="contextViewModel">the view mode, that provider the inital data for the dialog</param>
        /// <param name="areModifierKeysPressed"> Represents the current state of the modifier keys.</param>
        /// <param name="redirectionCommand">The new target command</param>
        /// <returns>true if redirected else false</returns>
        public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
        {
            // Redirection uses DevianceContextEntityId rather than an id taken from the context
            // view model.
            return DefaultCommandExtension.IsViewModelCommandRedirected(contextViewModel, DevianceContextEntityId, areModifierKeysPressed, out redirectionCommand);
        }
        #endregion

        #region Implementations of IGenericUpdateWithDialogCmd<SystemContextDiagramDialogModel>

        /// <summary>
        /// Called to update the context view model with the new data
        /// </summary>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            _dialogModel = null;
            base.Execute(contextViewModel, contextView);
            // Only when the user asked to open the diagram; a null model means the dialog never
            // reached UpdateDialogModel, for example when cancelled.
            if (_dialogModel != null && _dialogModel.OpenDiagram)
            {
                WpfViewService.PaneService.OpenInDocumentContentHost(GetDiagramModel(_dialogModel));
            }
        }
        #endregion

        /// <summary>
        /// Called to update the DialogModel with data.
        /// </summary>
        /// <param name="contextViewModel">the view mode, that provider the inital data for the dialog</param>
        /// <param name="dialogModel">dialog model to be updated with data</param>
        /// <param name="executeAsync">true for asynchronous executio</param>
        public override void UpdateDialogModel(ViewModel contextViewModel, SystemContextDiagramDialogModel dialogModel, bool executeAsync)
        {
            base.UpdateDialogModel(contextViewModel, dialogModel, executeAsync);
            // The model is kept so that Execute can decide afterwards whether to open the diagram.
            _dialogModel = dialogModel;
        }

        /// <summary>
        /// Resolves the window model for the diagram that the dialog edited, so the same diagram
        /// can be opened in a document pane.
        /// </summary>
        public static SystemContextDiagramWindowModel GetDiagramModel(SystemContextDiagramDialogModel dialogModel)
        {
            return ViewModelService.QueryViewModel<SystemContextDiagramWindowModel>(dialogModel);
        }

        #region Implementations of IGenericUpdateWithDialogCmd<SystemContextDiagramDialogModel>

        protected override void SetupDialog(ViewModel contextViewModel,
            SystemContextDiagramDialogModel dialogModel)
        {
            base.SetupDialog(contextViewModel, dialogModel);
            
            // Without write rights the dialog still opens, but read-only.
            if (!dialogModel.HasWriteAccessKind)
            {
                dialogModel.IsReadOnly = true;
            }
        }
    
        #endregion
    }
}
