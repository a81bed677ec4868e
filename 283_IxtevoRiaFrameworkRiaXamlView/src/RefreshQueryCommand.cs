/*
 * Defines a routed RefreshQuery command bound at class level to every FrameworkElement. Executed
 * finds the nearest ViewModel DataContext by walking up from the focused element and lifts it to
 * the ancestor that should refresh. It then asks ViewModelService.RefreshViewModel to reload that
 * ViewModel. Unlike RefreshCommand, it sets no wait cursor, has no DataItem fallback, and requires
 * an EntityId, ignoring IgnoreEntityIdOnRefresh.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Ixtevo.RiaFramework.RiaXamlView
{
  public class RefreshQueryCommand : RoutedUICommand
  {
    static readonly RoutedUICommand _refreshQueryCommand;

    public static RoutedUICommand Instance
    {
      get { return RefreshQueryCommand._refreshQueryCommand; }
    }

    static RefreshQueryCommand()
    {
      _refreshQueryCommand = new RoutedUICommand("RefreshQuery", "RefreshQuery", typeof(RefreshQueryCommand));

      CommandManager.RegisterClassCommandBinding(typeof(FrameworkElement),
        new CommandBinding(_refreshQueryCommand, Executed, CanExecute));
    }

    public static void Executed(object sender, ExecutedRoutedEventArgs e)
    {
      try
      {
        // 현재 focus된 FrameworkElement의 ViewModel을 기준으로 refresh를 실행한다.
        ViewModel viewModel = null;
        // The focused element's ancestors are searched too, so focus inside a nested control still
        // finds the enclosing ViewModel.
        if (Keyboard.FocusedElement is FrameworkElement)
          viewModel = TryFindDataContextViewModel((FrameworkElement)Keyboard.FocusedElement);
        else if (e.OriginalSource is FrameworkElement)
        {// if nothing focused using OriginalSource element
          // When focus is not on a FrameworkElement, only the source element's own DataContext is
          // checked, with no walk upward.
          var element = (FrameworkElement)e.OriginalSource;
          if (element.DataContext is ViewModel)
            viewModel = (ViewModel)element.DataContext;
        }
        if (viewModel == null || viewModel.IsManualRefreshDisabled)
          return;

        viewModel = GetViewModelToRefresh(viewModel);
        if (viewModel == null)
          return;

        // The second argument is 1 when the ViewModel's lazy children are already loaded and 0
        // otherwise.
        if (viewModel.EntityId != null && !viewModel.IsRefreshing)
          ViewModelService.RefreshViewModel(viewModel,
            viewModel.AreLazyChildrenLoaded ? 1 : 0, false);
      }
      catch (Exception ex)
      {
        ErrorProvider.Instance.AddError(ex);
      }
    }

    /// <summary>
    /// Recurses one tree level per call until it finds a FrameworkElement with a ViewModel
    /// DataContext or the parent chain ends in null.
    /// </summary>
    private static ViewModel TryFindDataContextViewModel(DependencyObject child)
    {
      var frameworkElement = child as FrameworkElement;
      if (frameworkElement != null)
      {
        var viewModel = frameworkElement.DataContext as ViewModel;
        if (viewModel != null)
          return viewModel;
      }

      var parentObject = GetParentObject(child);
      if (parentObject == null)
        return null;

      return TryFindDataContextViewModel(parentObject);
    }

    private static DependencyObject GetParentObject(DependencyObject child)
    {
      if (child == null)
        return null;

      // ContentElements are handled first because they are not Visuals, and
      // VisualTreeHelper.GetParent does not accept them. They use the content parent, then the
      // logical Parent, and never the visual tree.
      var contentElement = child as ContentElement;

      if (contentElement != null)
      {
        var parent = ContentOperations.GetParent(contentElement);
        if (parent != null)
          return parent;

        var fce = contentElement as FrameworkContentElement;
        return fce?.Parent;
      }

      var frameworkElement = child as FrameworkElement;

      // A FrameworkElement's logical Parent takes precedence over its visual parent, so templated
      // parts climb through the visual tree only when no logical parent exists.
      if (frameworkElement != null)
      {
        var parent = frameworkElement.Parent;
        if (parent != null)
          return parent;
      }

      return VisualTreeHelper.GetParent(child);
    }

    public static void CanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = true;
    }

    private static ViewModel GetViewModelToRefresh(ViewModel viewModel)
    {
      ViewModel refreshViewModel;
      if (viewModel.RefreshViewOnManualChildRefresh)
        return viewModel;
      else
      {
        refreshViewModel = viewModel.ParentViewModel;
        while (refreshViewModel != null)
        {
          if (refreshViewModel.RefreshViewOnManualChildRefresh)
            break;

          refreshViewModel = refreshViewModel.ParentViewModel;
        }
        if (refreshViewModel == null || !refreshViewModel.RefreshViewOnManualChildRefresh)
          refreshViewModel = viewModel;
      }

      // Unlike RefreshCommand, IgnoreEntityIdOnRefresh is not consulted here, so a flagged
      // ViewModel without an EntityId always moves the search on to its ancestors.
      if (refreshViewModel.EntityId != null)
        return refreshViewModel;

      // find the nearest enititiy id while iterating upwards in the hierarchy
      refreshViewModel = refreshViewModel.ParentViewModel;
      while (refreshViewModel != null)
      {
        if (refreshViewModel.EntityId != null)
          return refreshViewModel;

        refreshViewModel = refreshViewModel.ParentViewModel;
      }

      return null;
    }
  }
}
