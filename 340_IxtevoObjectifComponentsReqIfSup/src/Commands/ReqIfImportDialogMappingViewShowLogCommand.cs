/*
 * Read-access command on the import mapping view that shows the view model's ImportLog as a dialog
 * through the framework view service, passing the context view.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands
{
  [CommandPosition( 4000 )]
  [CommandRequiredAccessRight( AccessKind.Read )]
  public class ReqIfImportDialogMappingViewShowLogCommand : ViewModelCommand<ReqIfImportDialogMappingViewModel>
  {

    #region ViewModelCommand overrides

    public override void Execute( ReqIfImportDialogMappingViewModel contextViewModel, object contextView )
    {
      RiaFramework.RiaViewModel.ViewModelService.ViewService.ShowDialog( contextViewModel.ImportLog, contextView );
    }

    #endregion ViewModelCommand overrides
  }
}
