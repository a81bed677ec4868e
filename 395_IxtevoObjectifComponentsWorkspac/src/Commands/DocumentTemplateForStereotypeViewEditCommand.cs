using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
  /// <summary>
  /// No body; behaviour and enablement come from ViewModelCommand.
  /// </summary>
  [CommandPosition(900)]
  [CommandRequiredAccessRight(AccessKind.None)]
  public class DocumentTemplateForStereotypeViewEditCommand : ViewModelCommand<DocumentTemplateForStereotypeViewModel>
  {
  }
}
