/*
 * Starts loading the accumulated planned workload for a requirement dialog on a background task
 * once the pane has loaded, so the UI thread is not held up by the query.
 */
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands;

using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls;
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementXaml.Dialogs
{
  public partial class RequirementContentPane : DialogContentControl
  {
    #region CTOR

    public RequirementContentPane()
    {
      InitializeComponent();
    }
    #endregion

    #region private code

    #region window commands and events
    
    /// <summary>
    /// The DataContext must be a RequirementDialogModel, because the direct cast throws otherwise.
    /// A failure inside the command is reported to the shared ErrorProvider and then rethrown,
    /// which leaves the task faulted.
    /// </summary>
    private void ClosableContentControl_Loaded(object sender, RoutedEventArgs e)
    {
      var dialog = (RequirementDialogModel)DataContext;
      var queryCmd = new RequirementDialogQueryAccumulatedPlannedWorkloadCommand();
      Task.Factory.StartNew(() =>
      {
        try
        {
          queryCmd.Execute(dialog, null);
        }
        catch (Exception ex)
        {
          ErrorProvider.Instance.AddError(ex);
          throw;
        }
      });
    }
    #endregion

    #endregion
  }
}
