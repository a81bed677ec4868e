/*
 * Builds semantic parameter objects for the tree drag-and-drop state machine from raw WPF mouse,
 * drag, drop and query-continue-drag events on a tree. CreateEventParams picks one builder per
 * event kind and passes the rest to the base adapter. Mouse events carry the position relative to
 * the container element and whether the pointer is inside a scroll bar; mouse move also collects
 * the view model's selected children while the left button is down. Drag-over and drop read the
 * dragged view models from the "ListDragViewModels" data key, place the cursor on the target in
 * halves and thirds, and add the sort criteria read from the target view model. QueryContinueDrag
 * turns the Escape key into a cancel flag.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls.Primitives;
using static Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Handlers.TreeViewDragDropStateMachine;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using static Ixtevo.RiaFramework.RiaViewModel.Handler.BaseSemanticStateMachine;
using static Ixtevo.RiaFramework.RiaViewModel.Handler.DragDropStateMachine;
using Ixtevo.RiaFramework.RiaXamlView.Adapter;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Adapter
{
  public class TreeViewDragDropAdapter : DragDropAdapter
  {
    public override BaseSemanticEventParams CreateEventParams(SemanticEvents semanticEvent, object sender, RoutedEventArgs e)
    {
      BaseSemanticEventParams eventParam = new BaseSemanticEventParams();
      // Five event kinds get tree-specific parameters, including QueryContinueDrag; all others
      // reach the default branch.
      switch (semanticEvent)
      {
        case SemanticEvents.PreviewMouseLeftButtonDown:
          eventParam = CreatePreviewLeftButtonDownParams(sender, e);
          break;

        case SemanticEvents.MouseMove:
          eventParam = CreateMouseMoveParams(sender, e);
          break;

        case SemanticEvents.DragOver:
          eventParam = CreateDragOverParams(sender, e);
          break;

        case SemanticEvents.Drop:
          eventParam = CreateDropParams(sender, e);
          break;

        case SemanticEvents.QueryContinueDrag:
          eventParam = CreateQueryContinueDragParams(sender, e);
          break;

        default:
          eventParam = base.CreateEventParams(semanticEvent, sender, e);
          break;
      }
      return eventParam;
    }

    private BaseSemanticEventParams CreatePreviewLeftButtonDownParams(object sender, RoutedEventArgs e)
    {
      var param = CreateBaseParams<TreeViewPreviewLeftButtonDownEventParams>(sender, e, true);

      Point semanticLocation = new Point();
      // The position is relative to the container element from the base params and stays at (0,0)
      // when that element is not a UIElement.
      var cellsPanel = param.ContainerElement as UIElement;
      if (cellsPanel != null)
      {
        semanticLocation = (e as System.Windows.Input.MouseEventArgs).GetPosition(cellsPanel);
      }

      param.SemanticPoint = new SemanticPoint(semanticLocation.X, semanticLocation.Y);

      // if the click was inside the scrollbar, we only want the scroll
      ScrollBar scrollBar = UiHelper.TryFindParent<ScrollBar>((DependencyObject)e.OriginalSource);
      // The press counts as scrolling whenever any ScrollBar is an ancestor of the original
      // source.
      param.IsScrolling = scrollBar != null;

      return param;
    }

    private BaseSemanticEventParams CreateMouseMoveParams(object sender, RoutedEventArgs e)
    {
      var param = CreateBaseParams<TreeViewMouseMoveEventParams>(sender, e, true);

      var isLeftButtonDown = (e as System.Windows.Input.MouseEventArgs).LeftButton == System.Windows.Input.MouseButtonState.Pressed;
      param.IsLeftButtonDown = isLeftButtonDown;
      // The system's minimum horizontal and vertical drag distances travel with every move as one
      // SemanticPoint.
      param.MinDragDistance = new SemanticPoint(SystemParameters.MinimumHorizontalDragDistance, SystemParameters.MinimumVerticalDragDistance);
      param.SemanticModifierKeys = GetModifierKeys();

      Point semanticLocation = new Point();
      var cellsPanel = param.ContainerElement as UIElement;
      if (cellsPanel != null)
      {
        semanticLocation = (e as System.Windows.Input.MouseEventArgs).GetPosition(cellsPanel);
      }

      param.SemanticPoint = new SemanticPoint(semanticLocation.X, semanticLocation.Y);

      // TreeView has no ItemsSource property which could be enumerated here
      if ((param.ViewModel != null) && isLeftButtonDown)
        param.DragViewModels = param.ViewModel.GetSelectedChildren(true);

      // if the click was inside the scrollbar, we only want the scroll
      ScrollBar scrollBar = UiHelper.TryFindParent<ScrollBar>((DependencyObject)e.OriginalSource);
      // As with presses, a move over any ScrollBar ancestor sets IsScrolling; this is computed
      // whether or not selected children were collected above, and DragViewModels stays unset when
      // the button is up or the view model is null.
      param.IsScrolling = scrollBar != null;

      return param;
    }

    private BaseSemanticEventParams CreateDragOverParams(object sender, RoutedEventArgs e)
    {
      var param = CreateBaseParams<TreeViewDragOverEventParams>(sender, e, true);

      param.EventArgs = e;
      // The dragged view models are read from the drag data under this key; a missing key or a
      // different data type leaves DragViewModels null.
      param.DragViewModels = ((DragEventArgs)e).Data.GetData("ListDragViewModels") as IEnumerable<ViewModel>;
      param.SemanticModifierKeys = GetModifierKeys();

      var targetViewModel = ((FrameworkElement)e.OriginalSource).DataContext as ViewModel;
      param.TargetViewModel = targetViewModel;

      // TargetElement keeps the element directly under the cursor; its DataContext above supplies
      // TargetViewModel, or null if it is not a ViewModel.
      var originalSource = (FrameworkElement)e.OriginalSource;
      param.TargetElement = originalSource;
      var actualHeight = originalSource.ActualHeight;
      var position = (e as DragEventArgs).GetPosition(originalSource);
      // The split is at half the height, and the midpoint counts as upper: with ActualHeight 20, Y
      // 10 is upper and Y 10.5 is lower.
      param.IsCursorWithinUpperHalf = position.Y <= actualHeight / 2;
      param.IsCursorWithinLowerHalf = position.Y > actualHeight / 2;

      // Thirds use the same height, and each boundary goes to the region above it: with
      // ActualHeight 30, Y 10 is upper third, Y 15 and Y 20 are middle, and Y 20.5 is lower.
      param.IsCursorWithinUpperThird = position.Y <= actualHeight / 3;
      param.IsCursorWithinMiddleThird = (position.Y > actualHeight / 3) && (position.Y <= actualHeight / 3 * 2);
      param.IsCursorWithinLowerThird = position.Y > actualHeight / 3 * 2;

      // Here the sort criteria are read only when a target view model exists; otherwise
      // CurrentSortCriteria keeps the value it had after CreateBaseParams.
      if (targetViewModel != null)
      {
        param.CurrentSortCriteria = GetParentSortCriteria(targetViewModel);
      }

      return param;
    }

    private BaseSemanticEventParams CreateDropParams(object sender, RoutedEventArgs e)
    {
      var param = CreateBaseParams<TreeViewDropEventParams>(sender, e, true);

      param.DragViewModels = ((DragEventArgs)e).Data.GetData("ListDragViewModels") as IEnumerable<ViewModel>;
      param.SemanticModifierKeys = GetModifierKeys();

      var targetViewModel = ((FrameworkElement)e.OriginalSource).DataContext as ViewModel;
      param.TargetViewModel = targetViewModel;

      var originalSource = (FrameworkElement)e.OriginalSource;
      var actualHeight = originalSource.ActualHeight;
      var position = (e as DragEventArgs).GetPosition(originalSource);
      param.IsCursorWithinUpperHalf = position.Y <= actualHeight / 2;
      param.IsCursorWithinLowerHalf = position.Y > actualHeight / 2;

      param.IsCursorWithinUpperThird = position.Y <= actualHeight / 3;
      param.IsCursorWithinMiddleThird = (position.Y > actualHeight / 3) && (position.Y <= actualHeight / 3 * 2);
      param.IsCursorWithinLowerThird = position.Y > actualHeight / 3 * 2;

      // There is no null check here: a null target makes GetParentSortCriteria return
      // TreeViewSortCriteria.Unknown.
      param.CurrentSortCriteria = GetParentSortCriteria(targetViewModel);
      
      return param;
    }

    private TreeViewSortCriteria GetParentSortCriteria(ViewModel targetViewModel)
    {
      // The criteria come from a public property named SubElementsSortCriteria on the target's
      // runtime type, found by reflection. A null target, or a type without that property, gives
      // Unknown.
      var sortCriteriaProperty = targetViewModel == null ? null : targetViewModel.GetType().GetProperty(@"SubElementsSortCriteria");
      if (sortCriteriaProperty != null)
      {
        var sortCriteria = sortCriteriaProperty.GetValue(targetViewModel, null);
        // The value is unboxed to TreeViewSortCriteria, so the property must hold that enum type.
        return (TreeViewSortCriteria)sortCriteria;
      }
      return TreeViewSortCriteria.Unknown;
    }

    private BaseSemanticEventParams CreateQueryContinueDragParams(object sender, RoutedEventArgs e)
    {
      var param = CreateBaseParams<TreeViewQueryContinueDragEventParams>(sender, e, true);

      var qcdEvent = (QueryContinueDragEventArgs) e;
      // IsCancel is true when Escape is pressed during the drag; the state machine decides what
      // follows.
      param.IsCancel = qcdEvent.EscapePressed;

      return param;
    }
  }
}
