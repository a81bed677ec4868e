/*
 * Opens an enumeration value in its edit dialog as the default command and requires write access
 * through its attribute. Redirection is resolved from DevianceContextEntityId. After the base
 * prepares the dialog, the dialog is switched to read-only when it reports no write access. The
 * other overrides only defer to the base.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
    [CommandPosition(100)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IEnumerationValue")]
    [DefaultCommand]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class EnumerationValueCommandsEditCommand : GenericUpdateViewWithDialogCmd<EnumerationValueDialogModel>
    {
        public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
        {
            // Lets the view model decide, from DevianceContextEntityId and the modifier keys,
            // whether another command runs instead.
            return contextViewModel.IsViewModelCommandRedirected(this.DevianceContextEntityId, areModifierKeysPressed, out redirectionCommand);
        }
        
        protected override bool GetExecuteAsync(ViewModel contextViewModel, EnumerationValueDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        protected override void SetupDialog(ViewModel contextViewModel, EnumerationValueDialogModel dialogModel)
        {
            base.SetupDialog(contextViewModel, dialogModel);
            
            // This check runs after the base setup so it acts on the prepared dialog. The flag is
            // only set here and never cleared, so a dialog that is already read-only stays
            // read-only.
            if (!dialogModel.HasWriteAccessKind)
                dialogModel.IsReadOnly = true;
        }
    }
}
