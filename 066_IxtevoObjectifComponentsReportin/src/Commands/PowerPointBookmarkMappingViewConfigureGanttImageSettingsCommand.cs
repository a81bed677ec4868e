/*
 * Opens a Gantt image settings dialog for a PowerPoint bookmark mapping, seeded from the mapping's
 * Parameter, and copies the updated Parameter back only when the dialog is confirmed.
 */
namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
{
  using  Ixtevo.RiaFramework.RiaAccessScopes;
  using  Ixtevo.RiaFramework.RiaViewModel;
  using  Ixtevo.RiaFramework.RiaViewModel.Commands;

  [CommandPosition(1700)]
  [CommandRequiredAccessRight(AccessKind.Read)]
  public class PowerPointBookmarkMappingViewConfigureGanttImageSettingsCommand : ViewModelCommand<PowerPointBookmarkMappingViewModel>
  {
    public override void Execute(PowerPointBookmarkMappingViewModel contextViewModel, object contextView)
    {
      var ganttImageSettingsViewModel = new PowerPointBookmarkConfigureGanttImageDialogModel();
      ganttImageSettingsViewModel.InitNew(contextViewModel.EntityId);
      ganttImageSettingsViewModel.Parameter = contextViewModel.Parameter;
      // Parameter is assigned before this call because the call initializes the dialog from it.
      ganttImageSettingsViewModel.InitViewModelFromParameter();

      try
      {
        if (ViewModelService.ViewService.ShowDialog(ganttImageSettingsViewModel, contextView))
        {
          // UpdateParameter runs before the copy, so the mapping receives the edited values rather
          // than the parameter it handed in.
          ganttImageSettingsViewModel.UpdateParameter();
          contextViewModel.Parameter = ganttImageSettingsViewModel.Parameter;
        }
      }
      finally
      {
        // The dialog model is removed from the factory whether the dialog was confirmed, cancelled
        // or threw.
        ViewModelFactory.RemoveViewModelInstanceFromFactory(ganttImageSettingsViewModel, true);
      }
    }
  }
}
