/*
 * Copies the activity diagram shown in the window to the clipboard as a rendered picture by
 * delegating to the diagram export service, and needs only read access.
 */
using CoreViewDatas = Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Services;
using ActivityModelViewDatas = Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    [CommandPosition(1700)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ActivityDiagramWindowCopyAsPictureCommand : ViewModelCommand<ActivityDiagramWindowModel>
    {
        public override void Execute(ActivityDiagramWindowModel contextViewModel, object contextView)
        {
            // The window view model itself is passed as the diagram to render.
            DiagramService.Export.RenderDiagramToClipboard(contextViewModel); 
        }
    }
}
