/*
 * Edits the description of the detail view's selected property type in a dialog. Execute copies
 * name, type and description into a new dialog model and marks it clean. On confirmation only the
 * description is written back; cancelling calls OnCancelDialog, and OnDisposeDialog runs in every
 * case. CanExecute adds to the base check that a property type is selected, which Execute relies
 * on when it reads SelectedPropertyType.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
  [CommandPosition(5200)]
  public class StereoTypeDetailViewAddPropertyTypeDescriptionCommand : UpdateViewWithDialogCmd<StereoTypeDetailViewModel, StereotypeDetailViewPropertyTypeDescriptionDialogModel>
  {
    protected override bool GetExecuteAsync(StereoTypeDetailViewModel contextViewModel, StereotypeDetailViewPropertyTypeDescriptionDialogModel inputViewModel)
    {
      return base.GetExecuteAsync(contextViewModel, inputViewModel);
    }

    public override void Execute(StereoTypeDetailViewModel contextViewModel, object contextView)
    {
      StereotypeDetailViewPropertyTypeDescriptionDialogModel stereoTypeDetailViewPropertyTypeDescriptionDialogModel 
        = new StereotypeDetailViewPropertyTypeDescriptionDialogModel
        {
          Description = contextViewModel.SelectedPropertyType.Description,
          Name = contextViewModel.SelectedPropertyType.Name,
          Type = contextViewModel.SelectedPropertyType.Type,
        };
      // IsDirty is reset after the initializer, so the copied values form the dialog's clean
      // starting state.
      stereoTypeDetailViewPropertyTypeDescriptionDialogModel.IsDirty = false;
      try
      {
        // Name and type are shown in the dialog but are not written back from it.
        if (ViewModelService.ViewService.ShowDialog(stereoTypeDetailViewPropertyTypeDescriptionDialogModel, contextView))
        {
          contextViewModel.SelectedPropertyType.Description = stereoTypeDetailViewPropertyTypeDescriptionDialogModel.Description;                        
        }
        else
          OnCancelDialog(stereoTypeDetailViewPropertyTypeDescriptionDialogModel);   
      }
      finally
      {
        OnDisposeDialog(stereoTypeDetailViewPropertyTypeDescriptionDialogModel);
      }
    }

    public override bool CanExecute(StereoTypeDetailViewModel contextViewModel)
    {
      return base.CanExecute(contextViewModel) && contextViewModel.SelectedPropertyType != null;
    }
  }
}
