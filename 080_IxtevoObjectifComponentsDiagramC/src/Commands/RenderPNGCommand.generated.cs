using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Commands
{
  /// <summary>
  /// Declares the command with its menu position and required Create right only; its behaviour
  /// comes entirely from ViewModelCommand.
  /// </summary>
  [CommandPosition(2100)]
  [CommandRequiredAccessRight(AccessKind.Create)]
  public class NoteNodeViewToggleNoteContentVisibilityCommand : ViewModelCommand<NoteNodeViewModel>
  {
  }
}
