using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
    /// <summary>
    /// Command to copy the content of the package diagram as picture to the clipboard.
    /// </summary>
    [CommandPosition(CommandPositionValues.Secondary_400)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class PackageDiagramWindowCopyAsPictureCommand : ViewModelCommand<PackageDiagramWindowModel>
    {
        /// <inheritdoc />
        public override void Execute(PackageDiagramWindowModel contextViewModel, object contextView)
        {
            // Renders the whole diagram to the clipboard; this needs only read access, per the
            // attribute.
            DiagramService.Export.RenderDiagramToClipboard(contextViewModel);
        }
    }
}
