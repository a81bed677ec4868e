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
  /// Shows or hides the note's content and stores the flag with the node, as the label hide commands
  /// store theirs.
  /// </summary>
  [CommandPosition(2100)]
  [CommandRequiredAccessRight(AccessKind.Create)]
  public class NoteNodeViewToggleNoteContentVisibilityCommand : ViewModelCommand<NoteNodeViewModel>
  {
    public override void Execute(NoteNodeViewModel contextViewModel, object contextView)
    {
      contextViewModel.IsNoteContentVisible = !contextViewModel.IsNoteContentVisible;
      ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel, true);
    }
  }
}
