namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition
{
  using System;
  using System.Collections.Generic;
  using Ixtevo.RiaFramework.RiaViewModel;

  /// <summary>
  /// Service for creating and opening panes.
  /// </summary>
  public interface IWpfPaneService
  {
    /// <summary>
    /// Opens browser pane for specific view model in layout region for browser pane.
    /// </summary>
    void OpenBrowserPane(ViewModel viewModel, bool allowMultiple = false);

    /// <summary>
    /// Opens browser pane for specific view model in layout region for browser pane.
    /// </summary>
    /// <param name="viewModel">ViewModel to open in browser pane</param>
    /// <param name="allowMultiple">Ability to have multiple panes opened with same view model</param>    
    /// <param name="saveModel">save the browser pane to workspace layout</param>
    /// <param name="reactivatePaneWithRefresh">should our always reactivate refresh the content</param>
    /// <param name="closeOnRefresh">Close the pane when the check for refresh returns true</param>
    void OpenBrowserPane(ViewModel viewModel, bool allowMultiple, bool saveModel, bool reactivatePaneWithRefresh, bool closeOnRefresh = false);

    /// <summary>
    /// Closes the pane with the specified oldViewModel and opens a new pane with the specified newViewModel.
    /// </summary>
    void ReplaceBrowserPane(ViewModel oldViewModel, ViewModel newViewModel);

    /// <summary>
    /// Opens browser pane for specific view model in layout region for browser pane.
    /// </summary>
    /// <param name="viewModel">ViewModel to open in browser pane</param>
    /// <param name="allowMultiple">Ability to have multiple panes opened with same view model</param>    
    /// <param name="saveModel">save the browser pane to workspace layout</param>
    /// <param name="reactivatePaneWithRefresh">should our always reactivate refresh the content</param>
    /// <param name="closeOnRefresh">Close the pane when the check for refresh returns true</param>
    /// <param name="openAtTop">open the pane at top</param>
    void OpenBrowserPane(ViewModel viewModel, bool allowMultiple, bool saveModel, bool reactivatePaneWithRefresh, bool closeOnRefresh, bool openAtTop);

    /// <summary>
    /// Opens floating pane with specific view model in layout region for floating panes.
    /// </summary>
    void OpenFloatingPane(ViewModel viewModel, bool adjustSizeToApplication = false, object resourceKey = null);

    /// <summary>
    /// Tries to open the specified form view model in a pane.
    /// </summary>
    bool TryOpenFormPane(ViewModel formViewModel);

    /// <summary>
    /// Opens view model in document host - in the middle of the application.
    /// </summary>
    /// <param name="viewModel">Model to open in the document host.</param>
    void OpenInDocumentContentHost(ViewModel viewModel);

    /// <summary>
    /// Opens view model in document host - in the middle of the application.
    /// </summary>
    /// <param name="viewModel">Model to open in the document host.</param>
    /// <param name="activateDiagramAfterOpening">if true the opened pane is activated/brought to front</param>
    void OpenInDocumentContentHost(ViewModel viewModel, bool activateDiagramAfterOpening);

    /// <summary>
    /// Opens view model in document host - in the middle of the application.
    /// </summary>
    /// <param name="viewModel">Model to open in the document host.</param>
    /// <param name="activateDiagramAfterOpening">if true the opened pane is activated/brought to front</param>
    /// <param name="saveInLayout">if true the document pane should be saved in the worksapce layout</param>
    /// <param name="refreshTabHeaderOnReactivate">optimize refresh calls and only refesh the tab header when this parameter is specifically set to true</param>
    void OpenInDocumentContentHost(ViewModel viewModel, bool activateDiagramAfterOpening, bool saveInLayout, bool refreshTabHeaderOnReactivate);

    /// <summary>
    /// Opens view model in document host - in the middle of the application.
    /// </summary>
    /// <param name="viewModel">Model to open in the document host.</param>
    /// <param name="activateDiagramAfterOpening">if true the opened pane is activated/brought to front</param>
    /// <param name="saveInLayout">if true the document pane should be saved in the worksapce layout</param>
    /// <param name="refreshTabHeaderOnReactivate">optimize refresh calls and only refesh the tab header when this parameter is specifically set to true</param>
    /// <param name="revisonDate">The last modified date-time. An existing pane is only reactivated if the last modified timestamp is the same. Otherwise the old pnae will be closed, and a new pane with a new revision will be created.</param>
    void OpenInDocumentContentHost(ViewModel viewModel, bool activateDiagramAfterOpening, bool saveInLayout, bool refreshTabHeaderOnReactivate, DateTime revisonDate);

    /// <summary>
    /// Opens view model in document host - in the middle of the application.
    /// </summary>
    /// <param name="viewModel">Model to open in the document host.</param>
    /// <param name="activateDiagramAfterOpening">if true the opened pane is activated/brought to front</param>
    /// <param name="saveInLayout">if true the document pane should be saved in the worksapce layout</param>
    /// <param name="refreshTabHeaderOnReactivate">optimize refresh calls and only refesh the tab header when this parameter is specifically set to true</param>
    /// <param name="revisonDate">The last modified date-time. An existing pane will be ignored. An new pane with a new revision will always created.</param>
    /// <param name="alwaysCreateNewPane">When this parameter is set to true, an already existing pane with the same ID will always be ignored ond a new pane gets created.</param>
    void OpenInDocumentContentHost(ViewModel viewModel, bool activateDiagramAfterOpening, bool saveInLayout, bool refreshTabHeaderOnReactivate, DateTime revisonDate, bool alwaysCreateNewPane);

    /// <summary>
    /// Opens the project navigation pane
    /// </summary>
    void OpenProjectNavigationPane(ViewModel projectViewModel);

    /// <summary>
    ///  Opens browser pane for specific view model in navigation region
    /// </summary>
    /// <param name="viewModel"></param>
    /// <param name="allowMultiple"></param>
    void OpenNavigationPane(ViewModel viewModel, bool allowMultiple = false);

    /// <summary>
    ///  Opens browser pane for specific view model in navigation region
    /// </summary>
    /// <param name="viewModel"></param>
    /// <param name="allowMultiple"></param>
    void OpenNavigationPane(ViewModel viewModel, bool allowMultiple, bool saveModel);

    /// <summary>
    /// Opens a specified view in the output region of the application.
    /// </summary>
    /// <param name="viewModel"></param>
    void OpenOutputPane(ViewModel viewModel, bool silent = false);

    /// <summary>
    /// Open the specified view as a preview pane.
    /// </summary>
    /// <param name="windowModel"></param>
    void OpenPreviewPane(ViewModel windowModel);

    /// <summary>
    /// Closes all panes in the working layer with the same context.
    /// </summary>
    /// <param name="paneContextViewModel">ViewModel (usually workspace) used to determine context of view models.</param>
    void ClosePanesInDocumentContentHost(ViewModel paneContextViewModel);

    /// <summary>
    /// Closes all panes in the working layer with any context.
    /// </summary>
    /// <param name="paneContextViewModel">ViewModel (usually workspace) used to determine context of view models.</param>
    void ClosePanesExceptInDocumentContentHost(ViewModel paneContextViewModel);

    /// <summary>
    /// Close all visible panes in the dock manager and save layout.
    /// </summary>
    void CloseDockManagerPanes(bool saveSettings);

    /// <summary>
    /// Close all visible panes within the dock manager for a context change.
    /// </summary>
    bool CloseDockManagerPanesForContextChange(bool saveSettings);

    /// <summary>
    /// Should only be used for context change
    /// </summary>
    /// <param name="oldViewModel"></param>
    /// <param name="newViewModel"></param>
    void ChangeWindowDataContext(ViewModel oldViewModel, ViewModel newViewModel);

    /// <summary>
    /// Should only be used for context change
    /// </summary>
    /// <param name="contentControl"></param>
    /// <param name="newViewModel"></param>
    void ChangeClosableContentControlDataContext(object contentControl, ViewModel newViewModel);

    /// <summary>
    /// Sets up the tab group pane inside the split pane of the left dock area.
    /// </summary>
    void InitTabGroupPaneForLeftDockAreaSplitPane();

    /// <summary>
    /// Moves focus to the first element of the view whose data context is the given view model.
    /// </summary>
    void FocusFirstElement(ViewModel viewModelAsDataContext);

    /// <summary>
    /// Find a pane by a specifig viewmodel
    /// </summary>
    /// <param name="viewModel">the viewModel where to look for the pane with</param>
    /// <param name="checkWithIdsFromViewModel">normally we only check if the instanceIds are the same. If we need more granularity we can also check with the id of the viewModel</param>
    /// <returns></returns>
    bool IsPaneOpened(ViewModel viewModel, bool checkWithIdsFromViewModel = true);

    /// <summary>
    /// Update pane name of pane with old viewmodel instance
    /// </summary>
    /// <param name="oldViewModel"> old view model </param>
    /// <param name="newViewModel"> new view model </param>
    void UpdatePaneName(ViewModel oldViewModel, ViewModel newViewModel);

    /// <summary>
    /// Tests if a content pane for the viewModel is already open but not loaded from the Layout
    /// </summary>
    /// <param name="paneContextViewModel">viewModel to test</param>
    /// <returns>true if it is contained in the document control</returns>
    bool IsContentPaneDockedToDocumentContentHost(ViewModel paneContextViewModel);

    /// <summary>
    /// Save the layout for a context change
    /// </summary>
    void SaveLayoutForContextChange();

    /// <summary>
    /// Save the data context for context change
    /// </summary>
    void SaveDataContextForContextChange();

    /// <summary>
    /// Load a saved layout
    /// </summary>
    bool LoadLayout(string layout);

    /// <summary>
    /// Load the saved layout for a context change
    /// </summary>
    bool LoadLayoutForContextChange();

    /// <summary>
    /// Get a saved layout
    /// </summary>
    /// <returns></returns>
    string GetLayout();

    /// <summary>
    /// Saves dockmanager layout and application layout settings
    /// </summary>
    void SaveSettings();

    /// <summary>
    /// Clear all opened documents for the given context view model
    /// </summary>
    void ClearContext(ViewModel contextViewModel);

    /// <summary>
    /// Clear all opened documents and floating windows
    /// </summary>
    void ClearAllContexts();

    /// <summary>
    /// Hides all open floating panes
    /// </summary>
    void HideFloatingPanes();

    /// <summary>
    /// Shows all floating panes
    /// </summary>
    void ShowFloatingPanes();

    /// <summary>
    /// Gets the pane for the viewModel if the viewModel is represented of a pane in the dockmanager
    /// </summary>
    /// <param name="viewModel">view model to search for</param>
    /// <returns></returns>
    object GetPane(ViewModel viewModel);

    /// <summary>
    /// Returns all ViewModels of all open panes that attempts to the given predicate.
    /// Only Panes with a DataContext of type <see cref="ViewModel"/> will be considered.
    /// </summary>
    IEnumerable<ViewModel> GetPaneViewModels(Func<ViewModel, bool> predicate);

    /// <summary>
    /// Returns all ViewModels of all open panes that have the given TViewModelType as type.
    /// Only Panes with a DataContext of type <see cref="ViewModel"/> will be considered.
    /// </summary>
    IEnumerable<TViewModelType> GetPaneViewModels<TViewModelType>() where TViewModelType : class;

    /// <summary>
    /// Activates a specified context independend pane
    /// </summary>
    void ActivateContextIndependentPane(ViewModel viewModel, string paneViewModelName);

    /// <summary>
    /// Close a specified context independend pane
    /// </summary>
    void CloseContextIndependentPaneInDocumentContentHost(ViewModel paneContextViewModel, string paneViewModelName);

    /// <summary>
    /// Get a specified context independend pane
    /// </summary>
    object GetContextIndependetPane(ViewModel viewModel, string paneViewModelName);

    /// <summary>
    /// True if a content pane for the view model is open.
    /// </summary>
    bool IsContentPaneOpened(ViewModel viewModel);

    /// <summary>
    /// Indicates if the navigation bar is contained in the layout xml file
    /// </summary>
    /// <param name="layout">layout xml</param>
    /// <returns>Indicates if the navigation bar is contained in the layout</returns>
    bool IsNavigationBarInSettings(string layout);
  }
}
