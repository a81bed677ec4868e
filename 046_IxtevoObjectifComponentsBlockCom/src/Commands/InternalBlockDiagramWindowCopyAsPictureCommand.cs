/*
 * Copies an internal block diagram window to the clipboard as a picture through the diagram export
 * service; it needs only read access and sits at menu position 400.
 */
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Services;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands;

[CommandPosition( 400 )]
[CommandRequiredAccessRight( RiaFramework.RiaAccessScopes.AccessKind.Read )]
public class InternalBlockDiagramWindowCopyAsPictureCommand : ViewModelCommand<InternalBlockDiagramWindowModel>
{
    public override void Execute( InternalBlockDiagramWindowModel contextViewModel, object contextView )
    {
        DiagramService.Export.RenderDiagramToClipboard( contextViewModel );
    }
}
