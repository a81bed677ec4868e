/*
 * Edits an activity diagram through ActivityDiagramDialogModel and can then open the diagram
 * window. Execute clears the captured dialog model, runs the base dialog flow and, if
 * UpdateDialogModel captured a model whose OpenDiagram flag is set, opens the matching
 * ActivityDiagramWindowModel in the document host. SetupDialog makes the dialog read-only when the
 * user lacks write access.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    [CommandPosition(100)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")]
    [DefaultCommand]
    [CommandRequiredAccessRight(AccessKind.Write | AccessKind.Read)]
    public class ActivityDiagramCommandsEditCommand : GenericUpdateViewWithDialogCmd<ActivityDiagramDialogModel>
    {      
        /// <summary>
        /// Written only by UpdateDialogModel and read by Execute after the base flow returns; it
        /// holds state for one run at a time.
        /// </summary>
        private ActivityDiagramDialogModel _dialogModel;

        public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
        {
            // Delegates the default-command redirect decision to DefaultCommandExtension, keyed by
            // DevianceContextEntityId and whether modifier keys are pressed.
            return DefaultCommandExtension.IsViewModelCommandRedirected(contextViewModel, DevianceContextEntityId, areModifierKeysPressed, out redirectionCommand);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // Cleared first so a dialog model kept from an earlier run cannot trigger opening the
            // diagram again.
            _dialogModel = null;
            base.Execute(contextViewModel, contextView);          

            // Both conditions must hold: the dialog model was captured during this run and its
            // OpenDiagram flag is set.
            if (_dialogModel != null && _dialogModel.OpenDiagram)
            {
                WpfViewService.PaneService.OpenInDocumentContentHost(GetDiagramModel(_dialogModel));
            }            
        }

        public override void UpdateDialogModel(ViewModel contextViewModel, ActivityDiagramDialogModel dialogModel, bool executeAsync)
        {
            base.UpdateDialogModel(contextViewModel, dialogModel, executeAsync);
            // Stored after the base update so Execute can read OpenDiagram once base.Execute
            // returns.
            _dialogModel = dialogModel;
        }

        public static ActivityDiagramWindowModel GetDiagramModel(ActivityDiagramDialogModel dialogModel)
        {
            // Depth 1 matches the query depth that the open command uses for the same window
            // model.
            return ViewModelService.QueryViewModel<ActivityDiagramWindowModel>(dialogModel, 1);
        }

        protected override void SetupDialog(ViewModel contextViewModel, ActivityDiagramDialogModel dialogModel)
        {
            base.SetupDialog(contextViewModel, dialogModel);
            // The dialog is read-only exactly when HasWriteAccessKind is false.
            dialogModel.IsReadOnly = !dialogModel.HasWriteAccessKind;
        }          
    }
}
