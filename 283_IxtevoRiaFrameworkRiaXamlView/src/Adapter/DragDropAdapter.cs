/*
 * Translates WPF mouse and drag-and-drop routed events into parameter objects for the drag-drop
 * semantic state machine. CreateEventParams picks a builder by semantic event. Each builder starts
 * from CreateBaseParams with getSenderViewModel true, so the container (the nearest ancestor
 * tagged CONTAINER_ELEMENT) and its ViewModel are found from the handling element rather than from
 * the original source. Builders then add the pointer position relative to that container, the
 * modifier keys, and the dragged and target view models.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace Ixtevo.RiaFramework.RiaXamlView.Adapter
{
  public class DragDropAdapter : BaseAdapter
  {
    public override BaseSemanticStateMachine.BaseSemanticEventParams CreateEventParams(SemanticEvents semanticEvent, object sender, RoutedEventArgs e)
    {
      // Events not listed in the switch return this bare instance, whose container and ViewModel
      // stay unset.
      BaseSemanticStateMachine.BaseSemanticEventParams eventParams = new BaseSemanticStateMachine.BaseSemanticEventParams();

      switch (semanticEvent)
      {
        // MouseMove reaches the machine's Move, which starts the drag.
        case SemanticEvents.PreviewMouseMove:
        case SemanticEvents.MouseMove:
          eventParams = CreateMouseMoveParams(sender, e);
          break;
        case SemanticEvents.DragOver:
          eventParams = CreateDragOverParams(sender, e);
          break;
        case SemanticEvents.Drop:
          eventParams = CreateDropParams(sender, e);
          break;
        case SemanticEvents.DragEnter:
        case SemanticEvents.DragLeave:
          // Enter and leave carry only the base fields: the container, its ViewModel, the Escape
          // cancel flag and the modifiers.
          eventParams = CreateBaseParams<BaseSemanticStateMachine.BaseSemanticEventParams>(sender, e, getSenderViewModel: true);
          break;
        case SemanticEvents.PreviewMouseLeftButtonDown:
          eventParams = CreatePreviewLeftButtonDownParams(sender, e);
          break;
        default:
          break;
      }

      return eventParams;
    }

    private BaseSemanticStateMachine.BaseSemanticEventParams CreatePreviewLeftButtonDownParams(object sender, RoutedEventArgs e)
    {
      var eventParams = CreateBaseParams<DragDropStateMachine.PreviewLeftButtonDownEventParams>(sender, e, getSenderViewModel: true);
      var mouseArgs = e as MouseEventArgs;

      // A non-mouse argument returns the params with no point set.
      if (mouseArgs == null)
        return eventParams;

      // The point stays (0,0) when the container is null or is not a UIElement, for example a
      // FrameworkContentElement.
      Point p1 = new Point();
      if (eventParams.ContainerElement is UIElement)
      {
        p1 = mouseArgs.GetPosition(eventParams.ContainerElement as UIElement);
      }

      eventParams.SemanticPoint = new SemanticPoint(p1.X, p1.Y);

      return eventParams;
    }

    private BaseSemanticStateMachine.BaseSemanticEventParams CreateMouseMoveParams(object sender, RoutedEventArgs e)
    {
      var eventParams = CreateBaseParams<DragDropStateMachine.MouseMoveEventParams>(sender, e, getSenderViewModel: true);
      var mouseArgs = e as MouseEventArgs;

      if (mouseArgs == null)
        return eventParams;

      bool isLeftButtonDown = mouseArgs.LeftButton == MouseButtonState.Pressed;
      eventParams.IsLeftButtonDown = isLeftButtonDown;
      // The system drag thresholds are attached to every move, whether or not a drag has begun.
      eventParams.MinDragDistance = new SemanticPoint(SystemParameters.MinimumHorizontalDragDistance, SystemParameters.MinimumVerticalDragDistance);
      eventParams.SemanticModifierKeys = GetModifierKeys();

      Point p1 = new Point();
      if (eventParams.ContainerElement is UIElement)
      {
        p1 = mouseArgs.GetPosition(eventParams.ContainerElement as UIElement);
      }

      eventParams.SemanticPoint = new SemanticPoint(p1.X, p1.Y);

      // The selection is read only while the left button is held, so plain hover moves leave
      // DragViewModels unset.
      if (eventParams.ViewModel != null && isLeftButtonDown)
        eventParams.DragViewModels = eventParams.ViewModel.GetSelectedChildren(true);

      return eventParams;
    }

    private BaseSemanticStateMachine.BaseSemanticEventParams CreateDragOverParams(object sender, RoutedEventArgs e)
    {
      var eventParams = CreateBaseParams<DragDropStateMachine.DragOverEventParams>(sender, e, getSenderViewModel: true);
      var dragArgs = e as DragEventArgs;

      if (dragArgs == null)
        return eventParams;

      // The raw DragEventArgs is kept on the params, which gives the handler access to the live
      // event.
      eventParams.EventArgs = dragArgs;
      eventParams.SemanticModifierKeys = GetModifierKeys();

      try
      {
        // The payload is read under the "ListDragViewModels" format; data of any other type yields
        // null through the as cast.
        eventParams.DragViewModels = dragArgs.Data.GetData("ListDragViewModels") as IEnumerable<ViewModel>;
      }
      catch (System.Runtime.InteropServices.COMException)
      {
        // StackTrace에 System.Windows.Forms.DataObject.GetDataPresent(이)가 보이는 경우
        // 해당 DragEvent가 발생할 당시에 client side에서 mouse down event가 발생하지 않았을 경우 DragDrop이 제대로 되지 않았다고 판단함.
        // 이 경우에는 GetData 호출 시 COMException 이 발생.
        // See : http://stackoverflow.com/q/9441161/4668673
        eventParams.DragViewModels = null;
      }

      // The target is the DataContext of the element directly under the pointer, which can differ
      // from the container's ViewModel set by CreateBaseParams.
      var container = e.OriginalSource as FrameworkElement;

      if (container != null)
        eventParams.TargetViewModel = container.DataContext as ViewModel;

      return eventParams;
    }

    private BaseSemanticStateMachine.BaseSemanticEventParams CreateDropParams(object sender, RoutedEventArgs e)
    {
      var eventParams = CreateBaseParams<DragDropStateMachine.DropEventParams>(sender, e, getSenderViewModel: true);
      var dragArgs = e as DragEventArgs;

      if (dragArgs == null)
        return eventParams;

      // The payload format is the same as in DragOver.
      eventParams.DragViewModels = dragArgs.Data.GetData("ListDragViewModels") as IEnumerable<ViewModel>;
      eventParams.SemanticModifierKeys = GetModifierKeys();

      var container = e.OriginalSource as FrameworkElement;

      if (container != null)
        eventParams.TargetViewModel = container.DataContext as ViewModel;

      Point p1 = new Point();
      if (eventParams.ContainerElement is UIElement)
      {
        p1 = dragArgs.GetPosition(eventParams.ContainerElement as UIElement);
      }

      // Drop reports the point in Position, not in SemanticPoint as the move and button-down
      // builders do; it is again (0,0) without a UIElement container.
      eventParams.Position = new SemanticPoint(p1.X, p1.Y);

      return eventParams;
    }
  }
}
