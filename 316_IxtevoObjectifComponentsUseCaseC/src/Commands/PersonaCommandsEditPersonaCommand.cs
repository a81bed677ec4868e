/*
 * Opens the persona edit dialog (PersonaDialogModel) through the generic update-with-dialog base,
 * for both Persona and PersonaRevision. As the default command it needs only read access.
 * SetupDialog then makes the dialog read-only whenever the user lacks write access or the context
 * id refers to a revision, so viewing stays possible while editing is blocked.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    [CommandPosition(300)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.Persona")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.PersonaRevision")]
    [DefaultCommand]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class PersonaCommandsEditPersonaCommand : GenericUpdateViewWithDialogCmd<PersonaDialogModel>
    {

        /// <summary>
        /// DefaultCommandExtension decides whether the default command is redirected, and to which
        /// command, from the context entity id and the modifier-key state.
        /// </summary>
        public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
        {
            return DefaultCommandExtension.IsViewModelCommandRedirected(contextViewModel, DevianceContextEntityId, areModifierKeysPressed, out redirectionCommand);
        }


        protected override bool GetExecuteAsync(ViewModel contextViewModel, PersonaDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        protected override void SetupDialog(ViewModel contextViewModel, PersonaDialogModel dialogModel)
        {
            // Base setup runs before the read-only check, so the check sees the dialog as the base
            // prepared it.
            base.SetupDialog(contextViewModel, dialogModel);
            if (!dialogModel.HasWriteAccessKind || DevianceContextEntityId.EntityIdKind == RiaFramework.RiaViewData.EntityIdKind.EntityRevision)
            {
                dialogModel.IsReadOnly = true;
            }
        }

        
    }
}
