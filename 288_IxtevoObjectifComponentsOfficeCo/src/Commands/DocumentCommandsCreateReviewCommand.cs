/*
 * Registers a command at position 700, offered for Document entities and creating Review entities,
 * that opens a ReviewDialogModel dialog; every member defers to GenericCreateViewWithDialogCmd.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels.Commands
{
  [CommandPosition(700)]
  [CommandCreatingTypes("Ixtevo.Objectif.Components.EntityComponent.Entities.Review")]
  [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Document")]
  public class DocumentCommandsCreateReviewCommand : GenericCreateViewWithDialogCmd<ReviewDialogModel>
  {
    /// <summary>
    /// Returns the base class decision on asynchronous execution unchanged, as Execute does for
    /// execution.
    /// </summary>
    protected override bool GetExecuteAsync(ViewModel contextViewModel, ReviewDialogModel inputViewModel)
    {
      return base.GetExecuteAsync(contextViewModel, inputViewModel);
    }

    public override void Execute(ViewModel contextViewModel, object contextView)
    {
      base.Execute(contextViewModel, contextView);
    }
  }
}
