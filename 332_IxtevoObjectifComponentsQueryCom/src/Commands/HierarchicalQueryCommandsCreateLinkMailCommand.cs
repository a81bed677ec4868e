/*
 * Defines a command that its attributes bind to HierarchicalQuery entities, with Read access and
 * menu position 700. Its Execute hands the context view model and DevianceContextEntityId to
 * LinkCreatorService.TryCreateLinkMail.
 */
namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
    using RiaFramework.RiaViewModel.Commands;

    /// <summary>
    /// Behaviour for command that is used to create link mail for Query
    /// </summary>    
    [CommandPosition(700)]
    [GenericeCommandForEntityType(typeof(HierarchicalQuery))]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class HierarchicalQueryCommandsCreateLinkMailCommand : GenericViewModelCommand
    {
        public override void Execute(RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView)
        {
            // The class declares no fields, so each run depends only on the arguments and the
            // inherited DevianceContextEntityId; null is passed as the last argument.
            LinkCreatorService.TryCreateLinkMail(contextViewModel, DevianceContextEntityId, null);
        }
    }
}
