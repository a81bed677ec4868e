/*
 * Code-behind for a kanban board pane that reorders the board's elements, switches an "only
 * associated elements" filter, and saves the pane's view settings. Each toggle handler reads the
 * ElementKanbanBoardPaneModel from DataContext and disables both SortToggleButton and MeFilter. It
 * then runs its work on a background task and re-enables both buttons in a continuation scheduled
 * on the UI synchronization context. The three sort handlers give one sorted list to every state
 * group and record the sort kind through UpdateSortingKind, which saves settings only when the
 * kind changed. The two filter handlers set the flag and always save through UpdateSettings.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Resources.Views
{
  using System.Collections.Generic;
  using System.Linq;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Input;
  using CoreViewModels;
  using UserInterfaceComponent.UiControls;
  using CoreViewServices;
  using RiaFramework.RiaViewModel;
  using CoreViewDatas.Enumerations;
  using UserInterfaceComponent.UiCore;
  using RiaFramework.RiaServiceInterface;

  /// <summary>
  /// Interaction logic for ElementKanbanBoardPane.xaml
  /// </summary>
  public partial class ElementKanbanBoardPane : ClosableContentControl
  {
    public ElementKanbanBoardPane()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Scrolls the ScrollViewer inside the element's tooltip rather than anything under the
    /// pointer. Wheel-up gives a positive Delta, so subtracting it moves toward the top; for
    /// example, Delta 120 at offset 300 gives offset 180.
    /// </summary>
    private void InfoIcon_MouseWheel(object sender, MouseWheelEventArgs e)
    {
      FrameworkElement element = sender as FrameworkElement;
      if (element?.ToolTip == null)
      {
        return;
      }

      ScrollViewer sv = UiHelper.FindVisualChild<ScrollViewer>(element.ToolTip as DependencyObject);
      if (sv != null)
      {
        sv.ScrollToVerticalOffset(sv.VerticalOffset - e.Delta);
        // The event is marked handled only when a ScrollViewer was found, so in every other case
        // it keeps routing normally.
        e.Handled = true;
      }
    }

    /// <summary>
    /// The Checked state of the three-state sort toggle orders elements by current state position,
    /// with ties broken by name.
    /// </summary>
    private void SortToggleButton_OnChecked(object sender, RoutedEventArgs e)
    {
      if (!(this.DataContext is ElementKanbanBoardPaneModel kanbanBoardPane))
      {
        return;
      }

      // Disable all filters to prevent Task from being executed several times
      this.SortToggleButton.IsEnabled = false;
      this.MeFilter.IsEnabled = false;

      // The continuation is scheduled with no continuation options, so it runs however the task
      // ends. This means the buttons are re-enabled even if the sort throws.
      System.Threading.Tasks.Task.Factory.StartNew(
        () =>
        {
          List<ElementKanbanBoardPaneElementViewModel> sortedElements = kanbanBoardPane.Elements
            .OrderBy(el => el.CurrentStatePosition)
            .ThenBy(el => el.Name)
            .ToList();

          // Every state group is given the same List instance rather than a copy of its own.
          kanbanBoardPane.StateGroups.ForEach(s =>
              s.ElementCollectionOfPaneModel = sortedElements);

          this.UpdateSortingKind(
            kanbanBoardPane,
            ElementKanbanBoardElementsSortingKind.State);
        }).ContinueWith(
          (task) =>
          {
            // enable filters
            this.SortToggleButton.IsEnabled = true;
            this.MeFilter.IsEnabled = true;
          },
          System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
    }

    /// <summary>
    /// The Unchecked state orders elements by stereotype name, then by name.
    /// </summary>
    private void SortToggleButton_OnUnchecked(object sender, RoutedEventArgs e)
    {
      if (!(this.DataContext is ElementKanbanBoardPaneModel kanbanBoardPane))
      {
        return;
      }

      // Disable all filters to prevent Task from being executed several times
      this.SortToggleButton.IsEnabled = false;
      this.MeFilter.IsEnabled = false;

      System.Threading.Tasks.Task.Factory.StartNew(
        () =>
        {
          List<ElementKanbanBoardPaneElementViewModel> sortedElements = kanbanBoardPane.Elements
            .OrderBy(el => el.StereoTypeName)
            .ThenBy(el => el.Name)
            .ToList();

          kanbanBoardPane.StateGroups.ForEach(s =>
              s.ElementCollectionOfPaneModel = sortedElements);

          this.UpdateSortingKind(
            kanbanBoardPane,
            ElementKanbanBoardElementsSortingKind.Stereotype);
        }).ContinueWith(
          (task) =>
          {
            // enable filters
            this.SortToggleButton.IsEnabled = true;
            this.MeFilter.IsEnabled = true;
          },
          System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
    }

    /// <summary>
    /// Turning the filter on only sets the model flag. There is no change check here, unlike
    /// sorting, so the settings are saved on every click.
    /// </summary>
    private void MeFilter_OnChecked(object sender, RoutedEventArgs e)
    {
      if (!(this.DataContext is ElementKanbanBoardPaneModel kanbanBoardPane))
      {
        return;
      }

      // Disable all filters to prevent Task from being executed several times
      this.SortToggleButton.IsEnabled = false;
      this.MeFilter.IsEnabled = false;

      System.Threading.Tasks.Task.Factory.StartNew(
        () =>
        {
          kanbanBoardPane.OnlyShowAssociatedElementsFilterActive = true;

          this.UpdateSettings(kanbanBoardPane);
        }).ContinueWith(
          (task) =>
          {
            // enable filters
            this.SortToggleButton.IsEnabled = true;
            this.MeFilter.IsEnabled = true;
          },
          System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
    }

    /// <summary>
    /// Mirror of MeFilter_OnChecked that clears the flag, then saves the settings.
    /// </summary>
    private void MeFilter_OnUnchecked(object sender, RoutedEventArgs e)
    {
      if (!(this.DataContext is ElementKanbanBoardPaneModel kanbanBoardPane))
      {
        return;
      }

      // Disable all filters to prevent Task from being executed several times
      this.SortToggleButton.IsEnabled = false;
      this.MeFilter.IsEnabled = false;

      System.Threading.Tasks.Task.Factory.StartNew(
        () =>
        {
          kanbanBoardPane.OnlyShowAssociatedElementsFilterActive = false;

          this.UpdateSettings(kanbanBoardPane);
        }).ContinueWith(
          (task) =>
          {
            // enable filters
            this.SortToggleButton.IsEnabled = true;
            this.MeFilter.IsEnabled = true;
          },
          System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
    }

    /// <summary>
    /// The Indeterminate state is the toggle's third state and orders elements by name alone.
    /// </summary>
    private void SortToggleButton_OnIndeterminate(object sender, RoutedEventArgs e)
    {
      if (!(this.DataContext is ElementKanbanBoardPaneModel kanbanBoardPane))
      {
        return;
      }

      // Disable all filters to prevent Task from being executed several times
      this.SortToggleButton.IsEnabled = false;
      this.MeFilter.IsEnabled = false;

      System.Threading.Tasks.Task.Factory.StartNew(
        () =>
        {
          List<ElementKanbanBoardPaneElementViewModel> sortedElements = kanbanBoardPane.Elements
            .OrderBy(el => el.Name)
            .ToList();

          kanbanBoardPane.StateGroups.ForEach(s =>
             s.ElementCollectionOfPaneModel = sortedElements);

          this.UpdateSortingKind(
            kanbanBoardPane,
            ElementKanbanBoardElementsSortingKind.Name);
        }).ContinueWith(
          (task) =>
          {
            // enable filters
            this.SortToggleButton.IsEnabled = true;
            this.MeFilter.IsEnabled = true;
          },
          System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
    }

    /// <summary>
    /// The sort kind is always written, but the settings are saved only on a real change. For
    /// example, going from Name to State saves, while a second State request leaves the settings
    /// unsaved.
    /// </summary>
    private void UpdateSortingKind(ElementKanbanBoardPaneModel kanbanBoardPane, ElementKanbanBoardElementsSortingKind sortingKind)
    {
      if (kanbanBoardPane == null)
      {
        return;
      }

      bool update = kanbanBoardPane.StateGroupElementsSortKind != sortingKind;
      kanbanBoardPane.StateGroupElementsSortKind = sortingKind;

      if (update)
      {
        this.UpdateSettings(kanbanBoardPane);
      }
    }

    /// <summary>
    /// Saving is skipped when no user is active or the pane has no settings object.
    /// </summary>
    private void UpdateSettings(ElementKanbanBoardPaneModel kanbanBoardPane)
    {
      // Save Settings
      if (ApplicationService.ActiveUser != null
        && kanbanBoardPane.ViewSettings != null)
      {
        // A null EntityId means the settings have not yet been stored, so they are inserted;
        // otherwise the existing record is updated.
        if (kanbanBoardPane.ViewSettings.EntityId == null)
        {
          ViewModelService.InsertViewModel(kanbanBoardPane.ViewSettings, false, null);
        }
        else
        {
          ViewModelService.UpdateViewModel(kanbanBoardPane.ViewSettings, true, null);
        }
      }
    }
  }
}
