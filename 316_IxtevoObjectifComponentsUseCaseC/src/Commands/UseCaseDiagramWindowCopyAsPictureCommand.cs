/*
 * Copies a use case diagram window as a picture by handing the window model to
 * DiagramService.Export.RenderDiagramToClipboard, which does the rendering. Beyond the attribute's
 * write-access requirement, the command adds no checks of its own.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Extensions;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Services;
using Ixtevo.RiaFramework.RiaDiagram;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class UseCaseDiagramWindowCopyAsPictureCommand : ViewModelCommand<UseCaseDiagramWindowModel>
    {
        public override void Execute(UseCaseDiagramWindowModel contextViewModel, object contextView)
        {
            DiagramService.Export.RenderDiagramToClipboard(contextViewModel);
        }
    }
}
