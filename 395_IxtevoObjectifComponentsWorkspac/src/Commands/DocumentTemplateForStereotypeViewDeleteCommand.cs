using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
  /// <summary>
  /// No body; behaviour and enablement come from ViewModelCommand, and it sits after edit.
  /// </summary>
  [CommandPosition(1000)]
  [CommandRequiredAccessRight(AccessKind.None)]
  public class DocumentTemplateForStereotypeViewDeleteCommand : ViewModelCommand<DocumentTemplateForStereotypeViewModel>
  {
  }
}
