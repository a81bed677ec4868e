/*
 * Shows a search result view model's found items in a list box, sorted and optionally grouped
 * according to ResultMode. OnApplyTemplate attaches handlers for data-context changes, view-mode
 * changes and Loaded, and all three lead to TriggerDataContextChanged. That method stores the
 * result, binds the list to a fresh empty collection view, sorts a copy of the items and then adds
 * them one by one from a background task. RaiseResultViewModeChanged rebuilds the list from the
 * stored result so that a new ResultMode takes effect.
 */
namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchXaml.Controls
{
  using System;
  using System.ComponentModel;
  using System.Linq;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Data;
  using CoreComponent.CoreViewDatas.Comparer;
  using FullTextSearchViewModels;
  using UserInterfaceComponent.UiCore;
  using UserInterfaceComponent.UiCore.Converters;

  /// <summary>
  /// Interaction logic for SearchResultControl.xaml.
  /// </summary>
  public partial class SearchResultControl : UserControl
  {
    private ListBox _listBox;

    /// <summary>
    /// Holds the last result that was shown, so a mode change can rebuild the list. While it is
    /// null, the rebuild returns early because NewValue is not a view model.
    /// </summary>
    private SearchResultViewModel _currentResult;

    public event EventHandler ResultViewModeChanged;

    /// <summary>
    /// Read only during a rebuild, so setting it has no effect until RaiseResultViewModeChanged is
    /// called.
    /// </summary>
    public ResultViewMode ResultMode { get; set; } = ResultViewMode.Alphanumerical;

    public SearchResultControl()
    {
      this.InitializeComponent();
    }

    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();
      _listBox = this.ResultList;
      this.DataContextChanged += this.TriggerDataContextChanged;
      this.ResultViewModeChanged += this.OnResultViewModeChanged;
      Loaded += OnSearchResultLoaded;
    }

    private void OnSearchResultLoaded(object sender, RoutedEventArgs e)
    {
      if (!(sender is SearchResultControl searchResultControl))
      {
        return;
      }

      if (!(searchResultControl.DataContext is SearchResultViewModel dataContext))
      {
        return;
      }

      // A data context set before the handlers were attached raises no DataContextChanged, so the
      // list is built here from it.
      TriggerDataContextChanged(
        sender,
        new DependencyPropertyChangedEventArgs(DataContextProperty, null, dataContext));
    }

    private void TriggerDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      if (!(sender is SearchResultControl))
      {
        return;
      }

      if (!(e.NewValue is SearchResultViewModel newSearchResultViewModel))
      {
        return;
      }

      _listBox.BeginInit();
      _currentResult = newSearchResultViewModel;
      // A new collection on every call drops the previous result's items instead of mixing them
      // in.
      var incrementalData = new System.Collections.ObjectModel.ObservableCollection<SearchItemViewModel>();
      var incrementalView = new ListCollectionView(incrementalData);
      var binding = new Binding { Source = incrementalView };
      this._listBox.SetBinding(ItemsControl.ItemsSourceProperty, binding);
      // ToList sorts a copy, leaving the view model's own collection in its original order.
      var foundItems = newSearchResultViewModel.FoundItems.ToList();
      switch (this.ResultMode)
      {
        case ResultViewMode.Alphanumerical:
          incrementalView.GroupDescriptions.Add(
            new PropertyGroupDescription("Name", FirstLetterConverter.Instance));
          foundItems.Sort(new SearchResultNaturalSortComparer<SearchItemViewModel>
          (nameof(SearchItemViewModel.Name), ListSortDirection.Ascending));
          break;
        case ResultViewMode.Ranked:
          // Ranked mode puts the highest Rank first and shows no groups.
          foundItems.Sort(new SearchResultNaturalSortComparer<SearchItemViewModel>
          (nameof(SearchItemViewModel.Rank), ListSortDirection.Descending));
          break;
      }

      void AddElements()
      {
        foreach (var item in foundItems)
        {

          // Each add is posted at Background priority, so the list fills gradually while input
          // stays responsive. Invoke blocks this task until the add has run.
          incrementalView.Dispatcher.Invoke(
            System.Windows.Threading.DispatcherPriority.Background,
            new Action(() =>
            {
              if (item != null)
              {
                incrementalData.Add(item);
              }
            }));
          System.Threading.Thread.Sleep(0);
        }
      }

      // The task is not awaited, so the selection reset and the scroll to the top act on the
      // still-empty list.
      new System.Threading.Tasks.Task(AddElements).Start();
      this._listBox.SelectedIndex = -1;

      var findChild = UiHelper.FindChild<ScrollViewer>(_listBox);
      findChild?.ScrollToVerticalOffset(0);
      this._listBox.EndInit();
    }

    private void OnResultViewModeChanged(object sender, EventArgs e)
    {
      if (!(sender is SearchResultControl))
      {
        return;
      }

      this.TriggerDataContextChanged(
        sender,
        new DependencyPropertyChangedEventArgs(DataContextProperty, null, _currentResult));
    }

    /// <summary>
    /// Raises the result view mode changed.
    /// </summary>
    public void RaiseResultViewModeChanged()
    {
      this.ResultViewModeChanged?.Invoke(this, EventArgs.Empty);
    }
  }

  public enum ResultViewMode
  {
    Alphanumerical,
    Ranked
  }
}
