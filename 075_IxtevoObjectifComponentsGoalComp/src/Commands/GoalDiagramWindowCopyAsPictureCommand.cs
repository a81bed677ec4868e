using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    /// <summary>
    /// This command copies the diagram as a picture to the clipboard.
    /// </summary>
    [CommandPosition(500)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class GoalDiagramWindowCopyAsPictureCommand : ViewModelCommand<GoalDiagramWindowModel>
    {
        /// <inheritdoc />
        public override void Execute(GoalDiagramWindowModel contextViewModel, object contextView)
        {
            // The window model is itself the diagram that gets rendered, so the whole diagram goes
            // to the clipboard rather than only the current selection.
            DiagramService.Export.RenderDiagramToClipboard(contextViewModel);
        }
    }
}
