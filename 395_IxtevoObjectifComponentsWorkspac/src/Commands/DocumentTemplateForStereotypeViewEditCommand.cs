using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
  /// <summary>
  /// Makes the template the selected one of its stereotype's detail view, whose fields edit the
  /// selected template's command settings.
  /// </summary>
  [CommandPosition(900)]
  [CommandRequiredAccessRight(AccessKind.None)]
  public class DocumentTemplateForStereotypeViewEditCommand : ViewModelCommand<DocumentTemplateForStereotypeViewModel>
  {
    public override void Execute(DocumentTemplateForStereotypeViewModel contextViewModel, object contextView)
    {
      if (contextViewModel.ParentViewModel is StereoTypeDetailViewModel stereoTypeDetailViewModel)
        stereoTypeDetailViewModel.SelectedDocumentTemplate = contextViewModel;
    }
  }
}
