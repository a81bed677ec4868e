using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
  /// <summary>
  /// Removes the template from its stereotype's detail view, as the detail view's remove command
  /// removes the selected one; it sits after edit.
  /// </summary>
  [CommandPosition(1000)]
  [CommandRequiredAccessRight(AccessKind.None)]
  public class DocumentTemplateForStereotypeViewDeleteCommand : ViewModelCommand<DocumentTemplateForStereotypeViewModel>
  {
    public override void Execute(DocumentTemplateForStereotypeViewModel contextViewModel, object contextView)
    {
      if (!(contextViewModel.ParentViewModel is StereoTypeDetailViewModel stereoTypeDetailViewModel))
        return;

      // The selection is cleared first when it points at this template, so the view no longer
      // shows the template being removed.
      if (stereoTypeDetailViewModel.SelectedDocumentTemplate == contextViewModel)
        stereoTypeDetailViewModel.SelectedDocumentTemplate = null;
      stereoTypeDetailViewModel.RemoveSelectedDocumentTemplateViewModel(contextViewModel);
    }

    /// <summary>
    /// Removal needs an editable detail view, as the detail view's remove command does.
    /// </summary>
    public override bool CanExecute(DocumentTemplateForStereotypeViewModel contextViewModel)
    {
      return contextViewModel?.ParentViewModel is StereoTypeDetailViewModel stereoTypeDetailViewModel && !stereoTypeDetailViewModel.IsReadOnly;
    }
  }
}
