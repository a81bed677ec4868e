/*
 * Defines a command that its attributes bind to HierarchicalQuery entities, with Read access and
 * menu position 500. Its Execute hands the context view model and DevianceContextEntityId to
 * LinkCreatorService.TrySaveArtefactAsLinkFile.
 */
namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
    using RiaFramework.RiaViewModel.Commands;

    /// <summary>
    /// Behaviour for command that is used to create link file for Query
    /// </summary>    
    [CommandPosition(500)]
    [GenericeCommandForEntityType(typeof(HierarchicalQuery))]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class HierarchicalQueryCommandsCreateLinkFileCommand : GenericViewModelCommand
    {
        public override void Execute(RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView)
        {
            // The class declares no fields, so each run depends only on the arguments and the
            // inherited DevianceContextEntityId; null is passed as the last argument.
            LinkCreatorService.TrySaveArtefactAsLinkFile(contextViewModel, DevianceContextEntityId, null);
        }
    }
}
