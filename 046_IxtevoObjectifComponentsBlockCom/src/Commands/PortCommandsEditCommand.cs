/*
 * Provides the default edit command for port entities, and it requires both read and write rights.
 * It opens a PortDialogModel through the generic update-with-dialog base class. Before that, it
 * can redirect to another command depending on the entity and the modifier keys. SetupDialog makes
 * the dialog read-only when the user lacks write access, so the port can still be viewed.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{

  [CommandPosition(100)]
  [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Port")]
  [DefaultCommand]
  [CommandRequiredAccessRight(AccessKind.Write | AccessKind.Read)]
  public class PortCommandsEditCommand : GenericUpdateViewWithDialogCmd<PortDialogModel>
  {
    public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
    {
      // The decision and the replacement command both come from the context view model's extension
      // for the same entity id, with the modifier-key state passed through.
      return contextViewModel.IsViewModelCommandRedirected(DevianceContextEntityId, areModifierKeysPressed, out redirectionCommand);
    }

    protected override bool GetExecuteAsync(ViewModel contextViewModel, PortDialogModel inputViewModel)
    {
      // This only forwards to the base.
      return base.GetExecuteAsync(contextViewModel, inputViewModel);
    }

    public override void Execute(ViewModel contextViewModel, object contextView)
    {
      base.Execute(contextViewModel, contextView);
    }

    protected override void SetupDialog(ViewModel contextViewModel, PortDialogModel dialogModel)
    {
      // Base setup runs first, and the read-only flag is then applied on top of whatever the base
      // configured.
      base.SetupDialog(contextViewModel, dialogModel);
      // A dialog without write access still opens, but with IsReadOnly set to true.
      if (!dialogModel.HasWriteAccessKind)
      {
        dialogModel.IsReadOnly = true;
      }
    }
  }
}
