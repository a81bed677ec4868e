/*
 * Provides the default edit command for custom elements: through the update-with-dialog base it
 * opens a CustomElementDialogModel for the element. Redirection to another command is delegated to
 * the context view model's extension method using DevianceContextEntityId. After the base prepares
 * the dialog, a dialog without write access is switched to read-only.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
   [CommandPosition(200)]
   [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.CustomElement")]
   [DefaultCommand]
   [CommandRequiredAccessRight(AccessKind.Write)]
   public class CustomElementCommandsEditCommand : GenericUpdateViewWithDialogCmd<CustomElementDialogModel>
   {
      public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
      {
         // The extension decides both the result and the redirection command, passing through
         // whether modifier keys are pressed.
         return contextViewModel.IsViewModelCommandRedirected(DevianceContextEntityId, areModifierKeysPressed, out redirectionCommand);
      }

      protected override bool GetExecuteAsync(ViewModel contextViewModel, CustomElementDialogModel inputViewModel)
      {
         return base.GetExecuteAsync(contextViewModel, inputViewModel);
      }

      public override void Execute(ViewModel contextViewModel, object contextView)
      {
         base.Execute(contextViewModel, contextView);
      }

      protected override void SetupDialog(ViewModel contextViewModel, CustomElementDialogModel dialogModel)
      {
         base.SetupDialog(contextViewModel, dialogModel);

         // This runs after the base setup, so it takes effect over it; it only ever sets read-only
         // and never clears it.
         if (!dialogModel.HasWriteAccessKind)
         {
            dialogModel.IsReadOnly = true;
         }
      }
   }
}
