/*
 * Default edit command on model activities. It requires write access and updates the activity
 * through a dialog. Redirection is decided by the shared extension from the context entity id.
 * After the base prepares the dialog, the dialog's read-only state is set from its write-access
 * flag.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
   [CommandPosition(100)]
   [DefaultCommand ()]
   [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivity")]
   [CommandRequiredAccessRight(AccessKind.Write)]
   public class ActivityCommandsEditCommand : GenericUpdateViewWithDialogCmd<ActivityDialogModel>
   {
      public override bool IsViewModelCommandRedirected (ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
      {
         // Unlike the create-diagram command, no type name is passed; only the context entity id
         // and modifier keys go to the extension.
         return DefaultCommandExtension.IsViewModelCommandRedirected (contextViewModel, DevianceContextEntityId, areModifierKeysPressed, out redirectionCommand);
      }
      protected override bool GetExecuteAsync(ViewModel contextViewModel, ActivityDialogModel inputViewModel)
      {
         bool result = base.GetExecuteAsync(contextViewModel, inputViewModel);
         return result;
      }

      public override void Execute(ViewModel contextViewModel, object contextView)
      {
         base.Execute(contextViewModel, contextView);
      }

      protected override void SetupDialog(ViewModel contextViewModel, Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityDialogModel dialogModel)
      {
         // Base setup runs first. The next line then overrides whatever read-only state the base
         // left: HasWriteAccessKind false gives IsReadOnly true, and true leaves the dialog
         // editable.
         base.SetupDialog(contextViewModel, dialogModel);
         dialogModel.IsReadOnly = !dialogModel.HasWriteAccessKind;
      }
   }
}
