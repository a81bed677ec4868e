/*
 * Menu command for SpecHierarchy entities that passes the current context view model and the
 * inherited DevianceContextEntityId to LinkCreatorService to save the artefact as a hyperlink. The
 * attributes put it at command position 600 and require only Read access, so saving a hyperlink
 * never needs a write right on the hierarchy.
 */
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands
{
    /// <summary>
    /// SpecHierarchyCommandsCreateHyperlinkCommand.
    /// <see cref="SpecHierarchyCommandsCreateHyperlinkCommand"/>
    /// </summary>
    [CommandPosition(600)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.SpecHierarchy")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class SpecHierarchyCommandsCreateHyperlinkCommand : GenericViewModelCommand
    {
        /// <param name="contextViewModel">
        /// ContextViewModel of ReqIfSupportComponent.SpecificationHierarchyCommandCreateHyperlinkCommand.
        /// </param>
        /// <param name="contextView">
        /// ContextView of ReqIfSupportComponent.SpecificationHierarchyCommandCreateHyperlinkCommand.
        /// </param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The contextView argument is unused, and nothing is read back after the service call,
            // so every outcome, including a failed attempt, is handled inside the service.
            LinkCreatorService.TrySaveArtefactAsHyperlink(contextViewModel, DevianceContextEntityId);
        }
    }
}
