/*
 * Keeps a requirement dialog from taking key input or closing while either save command is
 * running. On load, it flags the first requirement dialog model as having its accumulated planned
 * workload loaded.
 */
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaXamlView;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementXaml.Dialogs
{
  /// <summary>
  /// Interaktionslogik für RequirementDialog.xaml
  /// </summary>
  public partial class RequirementDialog : Window
  {
    #region CTOR

    public RequirementDialog()
    {
      InitializeComponent();
    }
    #endregion

    #region private code

    #region window commands and events

    /// <summary>
    /// Marking the event handled swallows every key press while either save command runs. Any
    /// exception is ignored and the key passes through, for example when a command is missing or is
    /// not a ViewCommand.
    /// </summary>
    private void DockPanel_PreviewKeyDown(object sender, KeyEventArgs e)
    {
      try
      {
        if (((ViewCommand)SaveAndNewButton.Command).IsWorking ||
            ((ViewCommand)SaveButton.Command).IsWorking)
        {
          e.Handled = true;
        }
      }
      catch (System.Exception)
      {
      }
    }

    /// <summary>
    /// Unlike the key handler, this first checks for missing buttons or commands and allows the
    /// close when any is absent.
    /// </summary>
    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
      try
      {
        if (this.SaveAndNewButton == null ||
           this.SaveAndNewButton.Command == null ||
           this.SaveButton == null ||
           this.SaveButton.Command == null)
        {
          //closing of modal (product editor) dialog does not call loaded event
          return;
        }

        if (((ViewCommand)SaveAndNewButton.Command).IsWorking ||
            ((ViewCommand)SaveButton.Command).IsWorking)
        {
          e.Cancel = true;
        }
      }
      catch (System.Exception)
      {
      }
    }

    /// <summary>
    /// Only a RequirementNodeDialogModel is handled. First throws if GetAllChildren yields no
    /// RequirementDialogModel.
    /// </summary>
    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
      var model = this.DataContext as RequirementNodeDialogModel;
      if (model == null)
      {
        return;
      }

      model.GetAllChildren().OfType<RequirementDialogModel>().First().IsAccumulatedPlannedWorkloadLoaded = true;
    }
    #endregion

    #endregion
  }
}
