using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
    /// <summary>
    /// Opens the satisfied requirement's dialog read-only in a floating pane, as the requirement
    /// component opens its own satisfied requirements; the dialog type is resolved by name, so this
    /// component needs no reference to the requirement view models.
    /// </summary>
    [CommandPosition(1000)]
    [CommandRequiredAccessRight]
  public class SatisfiedRequirementViewOpenCommand : ViewModelCommand<SatisfiedRequirementViewModel>
  {
    public override void Execute(SatisfiedRequirementViewModel contextViewModel, Object contextView)
    {
      ViewModelService.CursorService.StronglyOverrideCursor();
      try
      {
        ViewModel requirementDialogModel = ViewModelService.QueryViewModel(Type.GetType("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementDialogModel,RequirementViewModels"),
                                                                           contextViewModel.RequirementId);
        requirementDialogModel.GetType().GetProperty("IsReadOnly")?.SetValue(requirementDialogModel, true);

        // A second request for a dialog already open shows the warning instead of a second pane.
        if (!WpfViewService.PaneService.IsPaneOpened(requirementDialogModel, true))
        {
          WpfViewService.PaneService.OpenFloatingPane(requirementDialogModel);
        }
        else
        {
          String message = LocalizationService.Localize("_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningMessage");
          String caption = LocalizationService.Localize("_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningCaption");
          ViewModelService.ViewService.ShowMessageBox(message, caption, contextViewModel);
        }
      }
      finally
      {
        ViewModelService.CursorService.ResetOverrideCursor();
      }
    }
  }
}
