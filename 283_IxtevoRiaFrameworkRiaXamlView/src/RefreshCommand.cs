/*
 * Defines a routed Refresh command that is bound once, at class level, for every FrameworkElement,
 * so it works without per-control bindings. Executed resolves a ViewModel from the focused element
 * or the event source and lifts it to the ancestor that should refresh. It then shows a wait
 * cursor and calls Refresh on that ViewModel; errors go to ErrorProvider.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Windows;
using System.Windows.Input;

namespace Ixtevo.RiaFramework.RiaXamlView
{
  public class RefreshCommand : RoutedUICommand
  {
    static readonly RoutedUICommand _refreshCommand;

    public static RoutedUICommand Instance
    {
      get { return RefreshCommand._refreshCommand; }
    }

    static RefreshCommand()
    {
      _refreshCommand = new RoutedUICommand("Refresh", "Refresh", typeof(RefreshCommand));

      // The binding is registered when the static constructor runs, which happens on first use of
      // a static member such as Instance.
      CommandManager.RegisterClassCommandBinding(typeof(FrameworkElement),
        new CommandBinding(_refreshCommand, Executed, CanExecute));
    }

    public static void Executed(object sender, ExecutedRoutedEventArgs e)
    {
      if (ViewModelService.Instance == null)
        return;

      try
      {
        // 현재 focus된 FrameworkElement의 ViewModel을 기준으로 refresh를 실행한다.
        ViewModel viewModel = null;
        if (Keyboard.FocusedElement is FrameworkElement)
        {
          var element = (FrameworkElement)Keyboard.FocusedElement;
          if (element.DataContext is ViewModel)
            viewModel = (ViewModel)element.DataContext;
          else if (element.DataContext != null)
          {
            // When the DataContext is a wrapper, a public DataItem property declared as object is
            // read to get the ViewModel.
            var property = element.DataContext.GetType().GetProperty(
              "DataItem", typeof(object));
            if (property != null)
              viewModel = property.GetValue(element.DataContext, null) as ViewModel;
          }
        }
        else if (e.OriginalSource is FrameworkElement)
        {// if nothing focused using OriginalSource element
          var element = (FrameworkElement)e.OriginalSource;
          if (element.DataContext is ViewModel)
            viewModel = (ViewModel)element.DataContext;
        }
        if (viewModel == null || viewModel.IsManualRefreshDisabled)
          return;

        viewModel = GetViewModelToRefresh(viewModel);
        if (viewModel == null)
          return;

        // The cursor override is set before the EntityId check and reset in finally, even when no
        // refresh happens; failures while resetting are swallowed.
        ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait,
          viewModel.GetType());
        if (viewModel.EntityId != null || viewModel.IgnoreEntityIdOnRefresh)
        {
          if (!viewModel.IsRefreshing)
          {
            viewModel.Refresh(false);
          }
        }
      }
      catch (Exception ex)
      {
        ErrorProvider.Instance.AddError(ex);
      }
      finally
      {
        try
        {
          ViewModelService.CursorService.ResetOverrideCursor();
        }
        catch { }
      }
    }

    public static void CanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = true;
    }

    private static ViewModel GetViewModelToRefresh(ViewModel viewModel)
    {
      ViewModel refreshViewModel;
      // Climbs to the nearest self-or-ancestor flagged RefreshViewOnManualChildRefresh, falling
      // back to the start. Example: child C (no flag, no EntityId) sits under P (EntityId set),
      // which sits under R (flagged, no EntityId, not ignoring). R is chosen but lacks an id, and
      // the climb from R's parent finds nothing, so null is returned and P is never refreshed.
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

      if (refreshViewModel.EntityId != null || refreshViewModel.IgnoreEntityIdOnRefresh)
        return refreshViewModel;

      // find the nearest enititiy id while iterating upwards in the hierarchy
      refreshViewModel = refreshViewModel.ParentViewModel;
      // Above the chosen ViewModel only EntityId counts; IgnoreEntityIdOnRefresh is checked on the
      // chosen one alone.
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
