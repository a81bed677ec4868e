/*
 * Turns raw WPF drag, drop and mouse events from a list control into semantic parameter objects
 * for the list drag-and-drop state machine. CreateEventParams sends each event kind to its own
 * builder and passes anything else to the base adapter. Each builder starts from CreateBaseParams
 * and adds what the state machine needs: dragged view models, the target view model under the
 * cursor, which half of the target the cursor is in, modifier keys, and positions relative to the
 * container element. Dragged items are taken from the selected items on mouse move, and drag-over
 * and drop read them back from the drag data under the "ListDragViewModels" key.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using static Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Handlers.ListViewDragDropStateMachine;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Extensions;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using static Ixtevo.RiaFramework.RiaViewModel.Handler.BaseSemanticStateMachine;
using static Ixtevo.RiaFramework.RiaViewModel.Handler.DragDropStateMachine;
using Ixtevo.RiaFramework.RiaXamlView.Adapter;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Adapter
{
  public class ListViewDragDropAdapter : DragDropAdapter
  {
    public override BaseSemanticEventParams CreateEventParams(SemanticEvents semanticEvent, object sender, RoutedEventArgs e)
    {
      var eventParam = new BaseSemanticEventParams();
      // Only DragOver, Drop, PreviewMouseLeftButtonDown and MouseMove get list-specific
      // parameters; every other event goes to the default branch.
      switch (semanticEvent)
      {
        case SemanticEvents.DragOver:
          eventParam = CreateDragOverParams(sender, e);
          break;
        case SemanticEvents.Drop:
          eventParam = CreateDropParams(sender, e);
          break;
        case SemanticEvents.PreviewMouseLeftButtonDown:
          eventParam = CreatePreviewLeftButtonDownParams(sender, e);
          break;
        case SemanticEvents.MouseMove:
          eventParam = CreateMouseMoveParams(sender, e);
          break;
        default:
          eventParam = base.CreateEventParams(semanticEvent, sender, e);
          break;
      }
      return eventParam;
    }

    private BaseSemanticEventParams CreateDragOverParams(object sender, RoutedEventArgs e)
    {
      var param = CreateBaseParams<ListViewDragOverEventParams>(sender, e, true);

      param.EventArgs = e;
      // The dragged view models come from the drag data under this key; if the key is missing or
      // holds something other than an IEnumerable<ViewModel>, the as-cast leaves DragViewModels
      // null.
      param.DragViewModels = ((DragEventArgs)e).Data.GetData("ListDragViewModels") as IEnumerable<ViewModel>;
      param.SemanticModifierKeys = GetModifierKeys();

      // The element directly under the cursor supplies the target: its DataContext becomes
      // TargetViewModel, or null when that context is not a ViewModel. The cast requires the
      // original source to be a FrameworkElement.
      var targetViewModel = ((FrameworkElement)e.OriginalSource).DataContext as ViewModel;
      param.TargetViewModel = targetViewModel;

      var originalSource = (FrameworkElement)e.OriginalSource;
      param.TargetElement = originalSource;
      var actualHeight = originalSource.ActualHeight;
      var position = (e as DragEventArgs).GetPosition(originalSource);
      // The split is at exactly half the element height, and the midpoint counts as upper: with
      // ActualHeight 20, Y 10 is upper half and Y 10.5 is lower half, so the two flags are
      // complementary.
      param.IsCursorWithinUpperHalf = position.Y <= actualHeight / 2;
      param.IsCursorWithinLowerHalf = position.Y > actualHeight / 2;

      return param;
    }

    private BaseSemanticEventParams CreateDropParams(object sender, RoutedEventArgs e)
    {
      var param = CreateBaseParams<ListViewDropEventParams>(sender, e, true);

      param.DragViewModels = ((DragEventArgs)e).Data.GetData("ListDragViewModels") as IEnumerable<ViewModel>;
      param.SemanticModifierKeys = GetModifierKeys();

      var targetViewModel = ((FrameworkElement)e.OriginalSource).DataContext as ViewModel;
      param.TargetViewModel = targetViewModel;

      var originalSource = (FrameworkElement)e.OriginalSource;
      var actualHeight = originalSource.ActualHeight;
      var position = (e as DragEventArgs).GetPosition(originalSource);
      param.IsCursorWithinUpperHalf = position.Y <= actualHeight / 2;
      param.IsCursorWithinLowerHalf = position.Y > actualHeight / 2;

      var itemsControl = sender as ItemsControl;
      if (itemsControl != null)
      {
        // AffectedViewModels is the whole bound collection filtered to ViewModel items; OfType is
        // deferred, so the collection is read when the sequence is enumerated. If the sender is
        // not an ItemsControl, neither this nor ClientSideResort is set.
        var list = itemsControl.Items.SourceCollection;
        param.AffectedViewModels = list.OfType<ViewModel>();
        param.ClientSideResort = ListBoxExtension.GetClientSideResort(itemsControl);
      }

      return param;
    }

    private BaseSemanticEventParams CreatePreviewLeftButtonDownParams(object sender, RoutedEventArgs e)
    {
      var param = CreateBaseParams<PreviewLeftButtonDownEventParams>(sender, e, true);

      // These ancestor searches flag presses that land inside a scroll bar or a combo box; a third
      // search below does the same for text boxes, passing the sender's type to the search.
      if (UiHelper.TryFindParent<ScrollBar>((DependencyObject)e.OriginalSource) != null)
        param.OriginalSourceIsScrollViewer = true;

      if (UiHelper.TryFindParent<ComboBox>((DependencyObject)e.OriginalSource) != null)
        param.OriginalSourceIsComboBox = true;

      Point semanticLocation = new Point();
      // The press position is taken relative to the container element from the base params; if
      // that element is not a UIElement the point stays at (0,0).
      var cellsPanel = param.ContainerElement as UIElement;
      if (cellsPanel != null)
      {
        semanticLocation = (e as System.Windows.Input.MouseEventArgs).GetPosition(cellsPanel);
      }

      param.SemanticPoint = new SemanticPoint(semanticLocation.X, semanticLocation.Y);
      param.OriginalSourceIsTextBoxBase = (UiHelper.TryFindParent<TextBoxBase>((DependencyObject)e.OriginalSource, sender.GetType()) != null);
      return param;
    }
    
    private BaseSemanticEventParams CreateMouseMoveParams(object sender, RoutedEventArgs e)
    {
      var param = CreateBaseParams<MouseMoveEventParams>(sender, e, true);

      // The left-button state decides below whether dragged items are collected at all.
      var isLeftButtonDown = (e as System.Windows.Input.MouseEventArgs).LeftButton == System.Windows.Input.MouseButtonState.Pressed;
      param.IsLeftButtonDown = isLeftButtonDown;
      // The system's minimum horizontal and vertical drag distances travel with every move event
      // as one SemanticPoint, X horizontal and Y vertical.
      param.MinDragDistance = new SemanticPoint(SystemParameters.MinimumHorizontalDragDistance, SystemParameters.MinimumVerticalDragDistance);
      param.SemanticModifierKeys = GetModifierKeys();

      Point semanticLocation = new Point();
      var cellsPanel = param.ContainerElement as UIElement;
      if (cellsPanel != null)
      {
        semanticLocation = (e as System.Windows.Input.MouseEventArgs).GetPosition(cellsPanel);
      }

      param.SemanticPoint = new SemanticPoint(semanticLocation.X, semanticLocation.Y);

      var itemsControl = param.ContainerElement as ItemsControl;
      if (isLeftButtonDown && (itemsControl != null))
      {
        var list = itemsControl.Items.SourceCollection;
        if (list != null)
        {
          // The query is deferred, so IsSelected is checked when DragViewModels is enumerated
          // rather than now. An empty selection gives an empty sequence, not null; a null source
          // collection leaves DragViewModels unset.
          IEnumerable<ViewModel> items = from viewModel in list.OfType<ViewModel>()
                                         where viewModel.IsSelected
                                         select viewModel;
          param.DragViewModels = items;
        }
      }

      return param;
    }
  }
}
