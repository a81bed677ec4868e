/*
 * Edits a requirements diagram lane through RequirementsDiagramLaneDialogModel. After the base
 * setup, the dialog is made read-only when the lane lacks write access. It also receives the
 * lane's parent diagram, which the save and package selection commands use as an operation input
 * and to build their filters.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    [CommandPosition(1000)]
    public class RequirementsDiagramLaneViewEditCommand : UpdateViewWithDialogCmd<RequirementsDiagramLaneViewModel, RequirementsDiagramLaneDialogModel>
    {
        protected override bool GetExecuteAsync(RequirementsDiagramLaneViewModel contextViewModel, RequirementsDiagramLaneDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(RequirementsDiagramLaneViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        protected override void SetupDialog(RequirementsDiagramLaneViewModel contextViewModel, RequirementsDiagramLaneDialogModel dialogModel)
        {
            base.SetupDialog(contextViewModel, dialogModel);
            dialogModel.IsReadOnly = !contextViewModel.HasWriteAccessKind;
            dialogModel.Diagram = contextViewModel.ParentDiagram;
        }
    }
}
