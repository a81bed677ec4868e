/*
 * Copies the system context diagram shown in the window to the clipboard as a picture, by handing
 * the window model to the diagram export service.
 */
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
    public class SystemContextDiagramWindowCopyAsPictureCommand : ViewModelCommand<SystemContextDiagramWindowModel>
    {
        /// <inheritdoc />
        public override void Execute(SystemContextDiagramWindowModel contextViewModel, object contextView)
        {
            // The window model itself is the diagram to render, and no dialog is involved.
            DiagramService.Export.RenderDiagramToClipboard(contextViewModel);
        }
    }
}
