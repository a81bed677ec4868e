using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels.Commands
{
  /// <summary>Deletes the delete pattern view group selected.</summary>
  [CommandPosition(1200)]
  public class PatternViewGroupViewDeleteCommand : DeleteViewCmd<PatternViewGroupViewModel>
  {
    /// <summary>Calls the method after deleting the object.</summary>
    /// <param name="contextViewModel">Model context</param>
    /// <returns>Returns true to save the object in the database</returns>
    protected override bool GetExecuteAsync(PatternViewGroupViewModel contextViewModel)
    {
      return base.GetExecuteAsync(contextViewModel);
    }

    /// <summary>Checks whether the element can have its deletion command executed.</summary>
    /// <param name="contextViewModel">ContextViewModel</param>
    /// <returns>True if it has permission to delete</returns>
    public override bool CanExecute(PatternViewGroupViewModel contextViewModel)
    {
      return base.CanExecute(contextViewModel);
    }

    /// <summary>Deletion confirmation title method</summary>
    /// <param name="contextViewModel">Context View model </param>
    /// <param name="contextView">Context View</param>
    /// <returns>Returns the deletion confirmation title</returns>
    protected override string GetConfirmCaption(
      PatternViewGroupViewModel contextViewModel,
      object contextView)
    {
      // The caption and question both take the group name as {0}, so the localized texts must use
      // that placeholder.
      return string.Format(LocalizationService.Localize("PatternViewGroupViewDeleteCommand_ConfirmCaption"), contextViewModel.Name);
    }

    /// <summary>Confirmation method to delete the desired object</summary>
    /// <param name="contextViewModel">Context View model </param>
    /// <param name="contextView">Context View</param>
    /// <returns>Returns the confirmation of deletion of the desired object</returns>
    protected override string GetConfirmQuestion(
      PatternViewGroupViewModel contextViewModel,
      object contextView)
    {
      return string.Format(LocalizationService.Localize("PatternViewGroupViewDeleteCommand_ConfirmQuestion"), contextViewModel.Name);
    }

    /// <summary>Delete command execution method</summary>
    /// <param name="contextViewModel">Context View model </param>
    /// <param name="contextView">Context View</param>
    public override void Execute(PatternViewGroupViewModel contextViewModel, object contextView)
    {
      base.Execute(contextViewModel, contextView);
    }
  }
}
