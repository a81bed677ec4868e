using System.Collections.Generic;
using System.Diagnostics;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition
{
  /// <summary>
  /// Application level WPF services: message boxes, file dialogs, process launching and shutdown.
  /// </summary>
  public interface IWpfApplicationService
  {
    /// <summary>
    /// Returns export information for the grid shown by the given view model.
    /// </summary>
    string GetExportGridInfo(ViewModel viewModel);

    /// <summary>
    /// Generic information box for warnings requiring user action with okay&amp;cancel
    /// </summary>
    bool ShowWarningMessageBoxOkCancel(string question, string caption);

    /// <summary>
    /// Shows open file dialog.
    /// </summary>
    bool ShowOpenFileDialog(ref string fileName);

    /// <summary>
    /// Shows open file dialog with custom filter.
    /// </summary>
    bool ShowOpenFileDialog(string filter, ref string fileName);

    /// <summary>
    /// Shows save file dialog.
    /// </summary>
    bool ShowSaveFileDialog(string filter, ref string fileName);

    /// <summary>
    /// Shell execute.
    /// </summary>
    /// <param name="statement"></param>
    void ShellExecute(string statement);

    /// <summary>
    /// Shell execute with arguments.
    /// </summary>
    /// <param name="statement"></param>
    /// <param name="arguments"></param>
    void ShellExecute(string statement, string arguments);

    /// <summary>
    /// Shell execute with arguments and specify if a console window should be shown or not.
    /// </summary>
    /// <param name="statement"></param>
    /// <param name="arguments"></param>
    /// <param name="showWindow"></param>
    void ShellExecute(string statement, string arguments, bool showWindow);

    /// <summary>
    /// Start a new process with the specified parameters.
    /// </summary>
    /// <param name="statement"></param>
    /// <param name="arguments"></param>
    /// <param name="showWindow"></param>
    /// <param name="environmentVariables"></param>
    Process StartProcess(string statement, string arguments, bool showWindow, Dictionary<string,string> environmentVariables = null);

    /// <summary>
    /// Closes the Ixtevo Objectif client
    /// </summary>
    void CloseApplication();
  }
}
