/*
 * Menu command for SpecHierarchy entities that passes the current context view model and the
 * inherited DevianceContextEntityId to LinkCreatorService to create a mail carrying a link to the
 * artefact. The attributes put it at command position 700, after the file and hyperlink variants,
 * with only Read access required.
 */
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands
{
    /// <summary>
    /// SpecHierarchyCommandsCreateLinkMailCommand.
    /// <see cref="SpecHierarchyCommandsCreateLinkMailCommand"/>
    /// </summary>
    [CommandPosition(700)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.SpecHierarchy")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class SpecHierarchyCommandsCreateLinkMailCommand : GenericViewModelCommand
    {
        /// <param name="contextViewModel">
        /// ContextViewModel of ReqIfSupportComponent.SpecificationHierarchyCommandCreateLinkMailCommand.
        /// </param>
        /// <param name="contextView">
        /// ContextView of ReqIfSupportComponent.SpecificationHierarchyCommandCreateLinkMailCommand.
        /// </param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The view argument plays no part, and the command does nothing after this call, so
            // success or failure is handled inside the service.
            LinkCreatorService.TryCreateLinkMail(contextViewModel, DevianceContextEntityId);
        }
    }
}
