/*
 * Adds a create command on packages that opens a dialog to make a new Specification. Its position
 * of 100 places it before the relation-group command at 200, and the async decision is left to the
 * base class.
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands
{
  [CommandPosition(100)]
  [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage")]
  [CommandCreatingTypes("Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.Specification")]
  public class SystemPackageViewReqIfCommandsCreateSpecificationCommand : GenericCreateViewWithDialogCmd<SpecificationDialogModel>
  {
    protected override bool GetExecuteAsync(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel, SpecificationDialogModel inputViewModel)
    {
      return base.GetExecuteAsync(contextViewModel, inputViewModel);
    }
  }
}
