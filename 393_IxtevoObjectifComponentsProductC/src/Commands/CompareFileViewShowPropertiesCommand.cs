/*
 * Opens the file product's properties dialog for the compared file in read-only mode.
 * QueryViewModelToProceed builds the dialog model from the file view model, and ShowView displays
 * it modally. Both gates require an EntityId.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
  /// <summary>
  /// Shows the properties dialog for the selected entity.
  /// </summary>
  [CommandPosition(2300)]
  [CommandRequiredAccessRight]
  public class CompareFileViewShowPropertiesCommand : ProceedToNextViewCmd<CompareFileViewModel, FileProductDialogViewModel>
  {
    public override FileProductDialogViewModel QueryViewModelToProceed( CompareFileViewModel contextViewModel )
    {
      FileProductDialogViewModel viewModel = ViewModelService.QueryViewModel<FileProductDialogViewModel>( contextViewModel );
      // Marked read-only so the properties can only be viewed from the compare view.
      viewModel.IsReadOnly = true;
      return viewModel;
    }

    protected override void ShowView( FileProductDialogViewModel viewModelToShow )
    {
      // The dialog model is removed from the factory when the dialog closes, whatever its result.
      ViewModelService.ViewService.ShowDialog(
        viewModelToShow,
        null,
        null,
        ( result ) => { ViewModelFactory.RemoveViewModelInstanceFromFactory( viewModelToShow ); } );
    }

    public override bool CanExecute( CompareFileViewModel contextViewModel )
    {
      return base.CanExecute( contextViewModel ) && ( contextViewModel != null && contextViewModel.EntityId != null );
    }

    public override bool IsVisible( CompareFileViewModel contextViewModel )
    {
      return base.IsVisible( contextViewModel ) && ( contextViewModel != null && contextViewModel.EntityId != null );
    }
  }
}
