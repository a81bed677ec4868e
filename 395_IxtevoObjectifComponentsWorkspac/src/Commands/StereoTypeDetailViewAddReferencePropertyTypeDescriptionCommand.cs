/*
 * Edits the description of the detail view's selected reference property type through the same
 * dialog model used for plain property types. Name, type and description are copied into a new
 * dialog model, and the model is marked clean. A confirmed dialog writes back only the
 * description, a cancelled one goes to OnCancelDialog, and OnDisposeDialog runs afterwards either
 * way.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
  [CommandPosition(5300)]
  public class StereoTypeDetailViewAddReferencePropertyTypeDescriptionCommand : UpdateViewWithDialogCmd<StereoTypeDetailViewModel, StereotypeDetailViewPropertyTypeDescriptionDialogModel>
  {
    protected override bool GetExecuteAsync(StereoTypeDetailViewModel contextViewModel, StereotypeDetailViewPropertyTypeDescriptionDialogModel inputViewModel)
    {
      return base.GetExecuteAsync(contextViewModel, inputViewModel);
    }

    public override void Execute(StereoTypeDetailViewModel contextViewModel, object contextView)
    {
      StereotypeDetailViewPropertyTypeDescriptionDialogModel stereoTypeDetailViewPropertyTypeDescriptionDialogModel 
        = new StereotypeDetailViewPropertyTypeDescriptionDialogModel();
      stereoTypeDetailViewPropertyTypeDescriptionDialogModel.Name = contextViewModel.SelectedReferencePropertyType.Name;
      stereoTypeDetailViewPropertyTypeDescriptionDialogModel.Type = contextViewModel.SelectedReferencePropertyType.Type;
      stereoTypeDetailViewPropertyTypeDescriptionDialogModel.Description = contextViewModel.SelectedReferencePropertyType.Description;
      // Set after the three copies so that they form the clean starting state.
      stereoTypeDetailViewPropertyTypeDescriptionDialogModel.IsDirty = false;
      try
      {
        if (ViewModelService.ViewService.ShowDialog(stereoTypeDetailViewPropertyTypeDescriptionDialogModel, contextView))
        {
          contextViewModel.SelectedReferencePropertyType.Description = stereoTypeDetailViewPropertyTypeDescriptionDialogModel.Description;
        }
        else
          OnCancelDialog(stereoTypeDetailViewPropertyTypeDescriptionDialogModel);   
      }
      finally
      {
        OnDisposeDialog(stereoTypeDetailViewPropertyTypeDescriptionDialogModel);
      }
    }

    /// <summary>
    /// Execute dereferences SelectedReferencePropertyType, so the command is enabled only while one
    /// is selected and the base check passes.
    /// </summary>
    public override bool CanExecute(StereoTypeDetailViewModel contextViewModel)
    {
      return base.CanExecute(contextViewModel) && contextViewModel.SelectedReferencePropertyType != null;
    }
  }
}
