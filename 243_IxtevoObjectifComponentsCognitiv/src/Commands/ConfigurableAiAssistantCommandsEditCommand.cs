/*
 * Edit command for ConfigurableAiAssistant entities that opens the update dialog through the
 * generic base and then switches the dialog to read-only when the user lacks write access.
 * GetExecuteAsync and Execute only call their base versions. SetupDialog is the one override that
 * adds behaviour, and it does so after the base setup has run.
 */
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels.Commands;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels.Handlers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Extensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels.Commands
{
    /// <summary>
    /// Registered as the default command for ConfigurableAiAssistant entities. The required access
    /// right combines Read, Write and Delete as flags.
    /// </summary>
    [CommandPosition(100)]
    [GenericeCommandForEntityType(typeof(ConfigurableAiAssistant))]
    [DefaultCommand]
    [CommandRequiredAccessRight(AccessKind.Read | AccessKind.Write | AccessKind.Delete)]
    public class ConfigurableAiAssistantCommandsEditCommand : GenericUpdateViewWithDialogCmd<ConfigurableAiAssistantDialogModel>
    {
        #region - Protected properties -
        protected override bool GetExecuteAsync(ViewModel contextViewModel, ConfigurableAiAssistantDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }
        #endregion

        #region - Public methods -
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
        #endregion

        #region - Protected methods -
        protected override void SetupDialog(ViewModel contextViewModel, ConfigurableAiAssistantDialogModel dialogModel)
        {
            // The base setup runs first, so the read-only flag set below is applied to the dialog
            // as the base populated it.
            base.SetupDialog(contextViewModel, dialogModel);
            // The dialog counts as read-only exactly when the dialog model reports no write
            // access.
            bool isReadonly = dialogModel.HasWriteAccessKind == false;

            // With write access the method returns here and leaves IsReadOnly as the base setup
            // left it. This method never sets the flag back to false.
            if (!isReadonly)
                return;

            dialogModel.IsReadOnly = true;
        }
        #endregion
    }
}
