using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels.Commands
{
  /// <summary>Edit the selected PatternViewGroup</summary>
  [CommandRequiredAccessRight(AccessKind.Write)]
  [CommandPosition(1100)]
  public class PatternViewGroupViewEditCommand : UpdateViewWithDialogCmd<PatternViewGroupViewModel, PatternViewGroupDialogModel>
  {
    protected override bool GetExecuteAsync(
      PatternViewGroupViewModel contextViewModel,
      PatternViewGroupDialogModel inputViewModel)
    {
      return base.GetExecuteAsync(contextViewModel, inputViewModel);
    }

    /// <summary>Execute the command.</summary>
    /// <param name="contextViewModel">The view model affected by this command.</param>
    /// <param name="contextView">The GUI element that triggered this command.</param>
    public override void Execute(PatternViewGroupViewModel contextViewModel, object contextView)
    {
      base.Execute(contextViewModel, contextView);
    }

    /// <summary>Prepares the have access model</summary>
    /// <param name="contextViewModel">ContextViewModel</param>
    /// <param name="dialogModel">DialogModel</param>
    protected override void SetupDialog(
      PatternViewGroupViewModel contextViewModel,
      PatternViewGroupDialogModel dialogModel)
    {
      base.SetupDialog(contextViewModel, dialogModel);
      // Without write access the dialog still opens, but read-only, so the group can be viewed and
      // not changed.
      if (dialogModel.HasWriteAccessKind)
        return;
      dialogModel.IsReadOnly = true;
    }
  }
}
