/*
 * Opens the actor edit dialog (ActorDialogModel) through the generic update-with-dialog base, for
 * both current actors and actor revisions. As the default command it needs only read access, so
 * users without write rights can still open it. SetupDialog then makes the dialog read-only for
 * those users and for any revision.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    [CommandPosition(300)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IActor")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IActorRevision")]
    [DefaultCommand]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ActorCommandsEditActorCommand : GenericUpdateViewWithDialogCmd<ActorDialogModel>
    {

        /// <summary>
        /// Delegates to DefaultCommandExtension with the context entity id and the modifier-key
        /// state. When it returns true, redirectionCommand holds the command to run instead.
        /// </summary>
        public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
        {
            return DefaultCommandExtension.IsViewModelCommandRedirected(contextViewModel, DevianceContextEntityId, areModifierKeysPressed, out redirectionCommand);
        }
        protected override bool GetExecuteAsync(ViewModel contextViewModel, ActorDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        protected override void SetupDialog(ViewModel contextViewModel, ActorDialogModel dialogModel)
        {
            base.SetupDialog(contextViewModel, dialogModel);
            // Either condition on its own is enough. For example, a user with write access who
            // opens an EntityRevision still gets a read-only dialog.
            if (!dialogModel.HasWriteAccessKind || DevianceContextEntityId.EntityIdKind == RiaFramework.RiaViewData.EntityIdKind.EntityRevision)
            {
                dialogModel.IsReadOnly = true;
            }
        }

        
    }
}
