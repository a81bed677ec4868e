/*
 * Menu command for SpecHierarchy entities that passes the current context view model and the
 * inherited DevianceContextEntityId to LinkCreatorService to save the artefact as a link file. The
 * attributes put it at command position 500, ahead of the hyperlink and mail variants, and require
 * only Read access.
 */
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands
{
    /// <summary>
    /// SpecHierarchyCommandsCreateLinkFileCommand.
    /// <see cref="SpecHierarchyCommandsCreateLinkFileCommand"/>
    /// </summary>
    [CommandPosition(500)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.SpecHierarchy")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class SpecHierarchyCommandsCreateLinkFileCommand : GenericViewModelCommand
    {
        /// <param name="contextViewModel">
        /// ContextViewModel of ReqIfSupportComponent.SpecificationHierarchyCommandCreateLinkFileCommand.
        /// </param>
        /// <param name="contextView">
        /// ContextView of ReqIfSupportComponent.SpecificationHierarchyCommandCreateLinkFileCommand.
        /// </param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The view argument plays no part, and the command does nothing after this call, so
            // success or failure is left entirely to the service's own handling.
            LinkCreatorService.TrySaveArtefactAsLinkFile(contextViewModel, DevianceContextEntityId);
        }
    }
}
