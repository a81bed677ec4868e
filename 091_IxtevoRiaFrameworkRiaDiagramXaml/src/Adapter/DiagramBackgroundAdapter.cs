/*
 * Translates mouse events on the diagram background into the parameter objects of the diagram
 * background state machine. CreateEventParams dispatches each semantic event to its own builder.
 * The builders differ in what they record: cursor point, click count, modifier keys, button state,
 * wheel delta, and the container view model found through the main window or the visual root. Left
 * press, move and wheel points are shifted by the diagram's viewport offset into diagram
 * coordinates. The right press point stays in container coordinates, and release carries no point.
 * Move and wheel also redirect the params to the parent diagram when the view model that was hit
 * is a child of one.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using static Ixtevo.RiaFramework.RiaViewModel.Handler.BaseSemanticStateMachine;
using Ixtevo.RiaFramework.RiaXamlView.Adapter;

namespace Ixtevo.RiaFramework.RiaDiagramXamlView.Adapter
{
    public class DiagramBackgroundAdapter : BaseAdapter
    {
        /// <summary>
        /// Events outside the six handled here get an empty BaseSemanticEventParams.
        /// </summary>
        public override BaseSemanticEventParams CreateEventParams(SemanticEvents semanticEvent, object sender, RoutedEventArgs e)
        {
            BaseSemanticEventParams eventParams = new BaseSemanticEventParams();

            switch (semanticEvent)
            {
                case SemanticEvents.PreviewMouseLeftButtonDown:
                    eventParams = CreatePreviewLeftButtonDownParams(sender, e);
                    break;
                case SemanticEvents.MouseLeftButtonDown:
                    eventParams = CreateLeftButtonDownParams(sender, e);
                    break;
                case SemanticEvents.MouseLeftButtonUp:
                    eventParams = CreateLeftButtonUpParams(sender, e);
                    break;
                case SemanticEvents.MouseRightButtonDown:
                    eventParams = CreateRightButtonDownParams(sender, e);
                    break;
                case SemanticEvents.MouseMove:
                    eventParams = CreateMouseMoveParams(sender, e);
                    break;
                case SemanticEvents.MouseWheel:
                    eventParams = CreateMouseWheelParams(sender, e);
                    break;
            }

            return eventParams;
        }

        private BaseSemanticEventParams CreatePreviewLeftButtonDownParams(object sender, RoutedEventArgs e)
        {
            BaseDiagramBackgroundStateMachine.PreviewLeftButtonDownEventParams eventParams = CreateBaseParams<BaseDiagramBackgroundStateMachine.PreviewLeftButtonDownEventParams>(sender, e);

            if (e is MouseButtonEventArgs)
            {
                MouseButtonEventArgs mouseButtonEventArgs = (MouseButtonEventArgs)e;
                eventParams.ClickCount = mouseButtonEventArgs.ClickCount;
                // On a double or later click whose original source lies inside a Button, ViewModel
                // is cleared, so the state machine receives no view model for that click. Single
                // clicks keep their view model whatever they hit.
                if (eventParams.ClickCount > 1)
                {
                    var dependencyObject = e.OriginalSource as DependencyObject;
                    // Check if it is a Button style element, do not return ViewModel if parent is button
                    if (dependencyObject != null && DiagramViewportControlsAdapter.TryFindParent<System.Windows.Controls.Button>(dependencyObject) != null) eventParams.ViewModel = null;
                }
            }

            // Resolved from the original source, the innermost element hit, not from the sender.
            eventParams.ContainerViewModel = GetContainerViewModel(e.OriginalSource);

            return eventParams;
        }

        private BaseSemanticEventParams CreateLeftButtonDownParams(object sender, RoutedEventArgs e)
        {
            BaseDiagramBackgroundStateMachine.LeftButtonDownEventParams eventParams = CreateBaseParams<BaseDiagramBackgroundStateMachine.LeftButtonDownEventParams>(sender, e);

            if (e is MouseEventArgs)
            {
                Point pos = new Point();
                if (eventParams.ContainerElement is UIElement) pos = (e as MouseEventArgs).GetPosition(eventParams.ContainerElement as UIElement);
                eventParams.SemanticPoint = new SemanticPoint(pos.X, pos.Y);
            }
            // ClickCount is 2 for a double click, 3 for a triple, and so on, as counted by WPF.
            if (e is MouseButtonEventArgs)
            {
                MouseButtonEventArgs mouseButtonEventArgs = (MouseButtonEventArgs)e;
                eventParams.ClickCount = mouseButtonEventArgs.ClickCount;
            }

            // Modifier keys are sampled through GetModifierKeys at the moment the params are
            // built, not when the button went down.
            eventParams.SemanticModifierKeys = GetModifierKeys();
            eventParams.ContainerViewModel = GetContainerViewModel(e.OriginalSource);

            // Example: a press at (10, 20) with ViewportX 300 and ViewportY 0 yields SemanticPoint
            // (310, 20).
            if (eventParams.ViewModel is DiagramViewModel)
            {
                DiagramViewModel viewModel = eventParams.ViewModel as DiagramViewModel;
                eventParams.SemanticPoint.X += viewModel.ViewportX;
                eventParams.SemanticPoint.Y += viewModel.ViewportY;
            }

            return eventParams;
        }

        private BaseSemanticEventParams CreateRightButtonDownParams(object sender, RoutedEventArgs e)
        {
            // The right press point is left in container coordinates with no viewport offset, and
            // no container view model is looked up.
            BaseDiagramBackgroundStateMachine.RightButtonDownEventParams eventParams = CreateBaseParams<BaseDiagramBackgroundStateMachine.RightButtonDownEventParams>(sender, e);

            if (e is MouseEventArgs)
            {
                Point pos = new Point();
                if (eventParams.ContainerElement is UIElement) pos = (e as MouseEventArgs).GetPosition(eventParams.ContainerElement as UIElement);
                eventParams.SemanticPoint = new SemanticPoint(pos.X, pos.Y);
            }

            eventParams.SemanticModifierKeys = GetModifierKeys();
       
            return eventParams;
        }

        private BaseSemanticEventParams CreateLeftButtonUpParams(object sender, RoutedEventArgs e)
        {
            // Release carries only the base fields and the modifier keys, with no position or
            // click count.
            BaseDiagramBackgroundStateMachine.LeftButtonUpEventParams eventParams = CreateBaseParams<BaseDiagramBackgroundStateMachine.LeftButtonUpEventParams>(sender, e);

            eventParams.SemanticModifierKeys = GetModifierKeys();
            return eventParams;
        }

        private BaseSemanticEventParams CreateMouseMoveParams(object sender, RoutedEventArgs e)
        {
            BaseDiagramBackgroundStateMachine.MouseMoveEventParams eventParams = CreateBaseParams<BaseDiagramBackgroundStateMachine.MouseMoveEventParams>(sender, e, true);

            if (e is MouseEventArgs)
            {
                Point pos = new Point();
                if (eventParams.ContainerElement is UIElement) pos = (e as MouseEventArgs).GetPosition(eventParams.ContainerElement as UIElement);
                eventParams.SemanticPoint = new SemanticPoint(pos.X, pos.Y);
                // Lets the state machine see whether the left button is held during this move
                // without relying on an earlier press event.
                eventParams.IsLeftButtonDown = (e as MouseEventArgs).LeftButton == MouseButtonState.Pressed;
            }

            eventParams.SemanticModifierKeys = GetModifierKeys();

            if (eventParams.ViewModel is DiagramViewModel)
            {
                DiagramViewModel viewModel = eventParams.ViewModel as DiagramViewModel;
                eventParams.SemanticPoint.X += viewModel.ViewportX;
                eventParams.SemanticPoint.Y += viewModel.ViewportY;
            }
            else if (eventParams.ViewModel.ParentViewModel != null && eventParams.ViewModel.ParentViewModel is DiagramViewModel)
            {
                // When the view model that was hit is not the diagram but its direct parent is,
                // the params switch to that parent so the state machine works on the diagram. Only
                // one level up is checked. Example: a node whose parent diagram has ViewportX 50
                // and ViewportY 0, with the cursor at (10, 20), gives ViewModel set to the diagram
                // and SemanticPoint (60, 20).
                eventParams.ViewModel = eventParams.ViewModel.ParentViewModel;
                DiagramViewModel viewModel = eventParams.ViewModel as DiagramViewModel;
                eventParams.SemanticPoint.X += viewModel.ViewportX;
                eventParams.SemanticPoint.Y += viewModel.ViewportY;
            }

            return eventParams;
        }


        private BaseSemanticEventParams CreateMouseWheelParams(object sender, RoutedEventArgs e)
        {
            BaseDiagramBackgroundStateMachine.MouseWheelEventParams eventParams = CreateBaseParams<BaseDiagramBackgroundStateMachine.MouseWheelEventParams>(sender, e);
            if (e is MouseWheelEventArgs)
            {
                // With neither a UIElement sender nor a UIElement container, the point stays at
                // (0,0) before any viewport offset. Wheel points can therefore be relative to a
                // different element than the one the other builders use.
                Point pos = new Point();

                // If element that raises event is UIElement, then we know the coordinates. Otherwise they have to be calculated from inner element using GetPosition
                if (sender is UIElement) pos = (e as MouseWheelEventArgs).GetPosition(sender as UIElement);
                else if (eventParams.ContainerElement is UIElement) pos = (e as MouseWheelEventArgs).GetPosition(eventParams.ContainerElement as UIElement);

                eventParams.SemanticPoint = new SemanticPoint(pos.X, pos.Y);
                // Delta is the raw wheel delta from WPF. It is positive when the wheel turns away
                // from the user and commonly 120 per notch.
                eventParams.Delta = (e as MouseWheelEventArgs).Delta;
            }

            if (eventParams.ViewModel is DiagramViewModel)
            {
                DiagramViewModel viewModel = eventParams.ViewModel as DiagramViewModel;
                eventParams.SemanticPoint.X += viewModel.ViewportX;
                eventParams.SemanticPoint.Y += viewModel.ViewportY;
            }
            else if (eventParams.ViewModel.ParentViewModel != null && eventParams.ViewModel.ParentViewModel is DiagramViewModel)
            {
                // Same one-level redirection to a parent DiagramViewModel as for mouse moves, with
                // the same offset arithmetic.
                eventParams.ViewModel = eventParams.ViewModel.ParentViewModel;
                DiagramViewModel viewModel = eventParams.ViewModel as DiagramViewModel;
                eventParams.SemanticPoint.X += viewModel.ViewportX;
                eventParams.SemanticPoint.Y += viewModel.ViewportY;
            }

            return eventParams;
        }

        /// <summary>
        /// The visual root of the original source is also consulted when the main window's
        /// DataContext is set but of another type, because the as-cast yields null. The result is
        /// null when neither place holds a ViewModel, or when the source is not a FrameworkElement
        /// and the window gives none.
        /// </summary>
        private static ViewModel GetContainerViewModel(object originalSource)
        {
            // Container is the DataContext of the MainWindow if it is a ViewModel
            // Otherwise the container is the DataContext of the root element
            ViewModel viewModel = null;

            if (Application.Current.MainWindow != null && Application.Current.MainWindow.DataContext != null)
            {
                viewModel = Application.Current.MainWindow.DataContext as ViewModel;
            }

            if (viewModel == null && originalSource is FrameworkElement)
            {
                viewModel = (BaseAdapter.GetRootElement(originalSource as FrameworkElement).DataContext as ViewModel);
            }

            return viewModel;
        }
    }
}
