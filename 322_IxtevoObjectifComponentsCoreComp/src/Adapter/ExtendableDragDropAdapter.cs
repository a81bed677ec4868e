using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using static Ixtevo.RiaFramework.RiaViewModel.Handler.BaseSemanticStateMachine;
using static Ixtevo.RiaFramework.RiaViewModel.Handler.DragDropStateMachine;
using Ixtevo.RiaFramework.RiaXamlView.Adapter;
using static Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Handlers.ExtendableDragDropStateMachine;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using System.Reflection;
using System.Linq;
using System.Runtime.InteropServices;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Adapter
{
    /// <summary>
    /// Adapter for semantic DragDrop state machine
    /// </summary>
    public class ExtendableDragDropAdapter : DragDropAdapter
    {
        /// <summary>
        /// Create semantic event parameter for semantic drag drop events
        /// </summary>
        /// <param name="semanticEvent">Semantic event</param>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event arguments</param>
        /// <returns>Semantic event parameter</returns>
        public override BaseSemanticEventParams CreateEventParams(SemanticEvents semanticEvent, object sender, RoutedEventArgs e)
        {
            // Events not handled below fall through to the base adapter, so this initial value is
            // only a placeholder that every branch replaces.
            BaseSemanticEventParams result = new BaseSemanticEventParams();

            switch (semanticEvent)
            {
                case SemanticEvents.PreviewMouseLeftButtonDown:
                    result = CreatePreviewLeftButtonDownParams(sender, e);
                    break;
                // PreviewMouseMove reaches the machine's PreviewMove, which starts the drag.
                case SemanticEvents.PreviewMouseMove:
                case SemanticEvents.MouseMove:
                    result = CreateMouseMoveParams(sender, e);
                    break;
                case SemanticEvents.DragOver:
                    result = CreateDragOverParams(sender, e);
                    break;
                case SemanticEvents.DragLeave:
                    result = CreateDragLeaveParams(sender, e);
                    break;
                case SemanticEvents.Drop:
                    result = CreateDropParams(sender, e);
                    break;
                case SemanticEvents.QueryContinueDrag:
                    result = CreateQueryContinueDragParams(sender, e);
                    break;
                default:
                    result = base.CreateEventParams(semanticEvent, sender, e);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Create semantic event parameter for PreviewLeftButtonDown semantic event
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event arguments</param>
        /// <returns>Semantic event parameter</returns>
        protected virtual BaseSemanticEventParams CreatePreviewLeftButtonDownParams(object sender, RoutedEventArgs e)
        {
            // Create base parameter, set deep view model and exit method, if no view model exists
            ViewPreviewLeftButtonDownEventParams parameter = CreateBaseParams<ViewPreviewLeftButtonDownEventParams>(sender, e, true);

            // Get mouse position in container element
            Point position = new Point();
            // If the container is not a UIElement the position stays at the origin (0, 0) rather
            // than failing.
            if (parameter.ContainerElement is UIElement)
                position = ((MouseEventArgs)e).GetPosition(parameter.ContainerElement as UIElement);

            // Set specific parameter members
            parameter.SemanticPoint = new SemanticPoint(position.X, position.Y);

            // Set preview or tunnel scroll event flag
            object parentOriginalSourceIsScrollBar = ((DependencyObject)e.OriginalSource).TryFindParent<ScrollBar>();
            // A press inside a scroll bar counts as scrolling, so the state machine can tell it
            // apart from the start of a drag.
            parameter.IsScrolling = (parentOriginalSourceIsScrollBar != null);

            // The parent search is bounded by the sender's type, so a text box is only detected
            // between the original source and the sending control.
            parameter.OriginalSourceIsTextBoxBase = ((DependencyObject)e.OriginalSource).TryFindParent<TextBoxBase>(sender.GetType()) != null;              // for cell editing

            // Return result parameter
            return parameter;
        }

        /// <summary>
        /// Create semantic event parameter for PreviewMouseMove semantic event
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event arguments</param>
        /// <returns>Semantic event parameter</returns>
        protected virtual BaseSemanticEventParams CreateMouseMoveParams(object sender, RoutedEventArgs e)
        {
            // Create base parameter, set deep view model and exit method, if no view model exists
            ViewMouseMoveEventParams result = CreateBaseParams<ViewMouseMoveEventParams>(sender, e, true);

            // Set specific parameters members
            bool isLeftButtonDown = ((MouseEventArgs)e).LeftButton == MouseButtonState.Pressed;
            // Dragged view models are collected only while the left button is held, so a plain
            // hover carries no drag content.
            result.IsLeftButtonDown = isLeftButtonDown;
            // The system drag thresholds go to the state machine, which decides when the movement
            // is far enough to start a drag.
            result.MinDragDistance = new SemanticPoint(SystemParameters.MinimumHorizontalDragDistance, SystemParameters.MinimumVerticalDragDistance);
            result.SemanticModifierKeys = GetModifierKeys();        // Stored pressed modifier keys
            Point position = new Point();
            // Same rule as for button down: without a UIElement container the point stays at (0,
            // 0).
            if (result.ContainerElement is UIElement)
                position = ((MouseEventArgs)e).GetPosition(result.ContainerElement as UIElement);
            result.SemanticPoint = new SemanticPoint(position.X, position.Y);

            // Set drag view models
            if (result.ViewModel != null && isLeftButtonDown)
                result.DragViewModels = result.ViewModel.GetSelectedChildren(true);

            // Get the context view model from the original source
            if (e.OriginalSource is FrameworkElement)
                result.ContextViewModel = (e.OriginalSource as FrameworkElement).DataContext as ViewModel;

            // Set preview or tunnel scroll event flag
            object parentOriginalSourceIsScrollBar = ((DependencyObject)e.OriginalSource).TryFindParent<ScrollBar>();
            result.IsScrolling = (parentOriginalSourceIsScrollBar != null);
            // Like the button-down handler, this lets the state machine avoid starting a drag
            // while text is being selected inside an editor.
            result.OriginalSourceIsTextBoxBase = ((DependencyObject)e.OriginalSource).TryFindParent<TextBoxBase>(sender.GetType()) != null;          // for tree editing

            // Return result
            return result;
        }

        /// <summary>
        /// Get target view model of event handler
        /// </summary>
        /// <param name="e">Routed event argument</param>
        /// <returns>Target view model</returns>
        protected virtual ViewModel GetTargetViewModel(RoutedEventArgs e)
        {
            FrameworkElement originalSource = e.OriginalSource as FrameworkElement;
            // Elements that are not FrameworkElements (for example content elements such as Run)
            // have no DataContext to read, so there is no target.
            if (originalSource == null)
                return null;
            return originalSource.DataContext as ViewModel;
        }

        /// <summary>
        /// Create semantic event parameter for drag over semantic event
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event arguments</param>
        /// <returns>Semantic event parameter</returns>
        protected virtual BaseSemanticEventParams CreateDragOverParams(object sender, RoutedEventArgs e)
        {
            // Create base parameter, set deep view model and exit method, if no view model exists
            ViewDragOverEventParams result = CreateBaseParams<ViewDragOverEventParams>(sender, e, true);

            // Convert UI event argument
            DragEventArgs dragDropEventArgs = e as DragEventArgs;
            // Non-drag arguments yield null instead of a parameter object, so callers must accept
            // a null result here.
            if (dragDropEventArgs == null)
                return null;

            // Set specific parameters members
            result.EventArgs = e;

            // System.Runtime.InteropServices.COMException -> OLE-Prozess wird bereits ausgeführt.
            // Solution: return null -> Yields the same behaviour as 'Dummy-Adapter' that is used when no Adapter is found for ViewModel.
            try { result.DragViewModels = dragDropEventArgs.Data.GetData("ListDragViewModels") as IEnumerable<ViewModel>; }
            catch (COMException)
            {
                // The data object can throw a COMException while an OLE operation is still
                // running; the event then continues with no dragged view models.
                result.DragViewModels = null;
            }
            try
            {
                // Only a file drop carries file names; for any other format, or when reading the
                // data throws, DragFiles stays null.
                if (dragDropEventArgs.Data.GetFormats().Contains(DataFormats.FileDrop))
                {
                    result.DragFiles = dragDropEventArgs.Data.GetData(DataFormats.FileDrop) as string[];
                }
                else
                {
                    result.DragFiles = null;
                }
            }
            catch (Exception)
            {
                result.DragFiles = null;
            }

            result.SemanticModifierKeys = GetModifierKeys();         // Stored pressed modifier keys
            ViewModel targetViewModel = GetTargetViewModel(e);
            result.TargetViewModel = targetViewModel;

            FrameworkElement originalSource = e.OriginalSource as FrameworkElement;
            // Without a FrameworkElement there is no height to measure, so the position flags keep
            // their defaults and the parameter goes back partly filled.
            if(originalSource == null)
                return result;
            result.TargetElement = originalSource;

            // Set cursor position flags inside original source control
            double height = originalSource.ActualHeight;
            Point pointOver = dragDropEventArgs.GetPosition(originalSource);
            // The halves and thirds are two separate splits. For a height of 30, Y = 12 is in the
            // upper half and in the middle third (10 < 12 <= 20).
            result.IsCursorWithinUpperHalf = (pointOver.Y <= height / 2);
            result.IsCursorWithinLowerHalf = (pointOver.Y > height / 2);
            result.IsCursorWithinUpperThird = (pointOver.Y <= height / 3);
            // Each boundary belongs to the band above it, so exactly one third flag is set for any
            // Y.
            result.IsCursorWithinMiddleThird = (pointOver.Y > height / 3 && pointOver.Y <= height - height / 3);
            result.IsCursorWithinLowerThird = (pointOver.Y > height - height / 3);

            // Set the sort criteria via PropertyInfo because other DragDropStateMachines do not have that new ViewModelBase property
            if (targetViewModel != null)
            {
                // The sort criteria are read by reflection, so target view models without that
                // property still work and yield the default value.
                result.CurrentSortCriteria = GetParentSortCriteria(targetViewModel);
            }

            // Return result
            return result;
        }

        /// <summary>
        /// Create semantic event parameter for DragLeave semantic event
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event arguments</param>
        /// <returns>Semantic event parameter</returns>
        protected virtual BaseSemanticEventParams CreateDragLeaveParams(object sender, RoutedEventArgs e)
        {
            // Create base parameter, set deep view model and exit method, if no view model exists
            ViewDragLeaveEventParams parameter = CreateBaseParams<ViewDragLeaveEventParams>(sender, e, true);

            // Set specific parameters members
            FrameworkElement originalSource = e.OriginalSource as FrameworkElement;
            if (originalSource == null)
                return parameter;
            parameter.TargetElement = originalSource;

            // Return parameter
            return parameter;
        }

        /// <summary>
        /// Create semantic event parameter for Drop semantic event
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event arguments</param>
        /// <returns>Semantic event parameter</returns>
        protected virtual BaseSemanticEventParams CreateDropParams(object sender, RoutedEventArgs e)
        {
            // Create base parameter, set deep view model and exit method, if no view model exists
            ViewDropEventParams parameter = CreateBaseParams<ViewDropEventParams>(sender, e, true);

            // Set specific parameters members
            parameter.DragViewModels = (e as DragEventArgs).Data.GetData("ListDragViewModels") as IEnumerable<ViewModel>;
            // Unlike the drag-over handler, these reads are not guarded, so a non-drag argument or
            // a COMException from the data object propagates to the caller.
            parameter.DragFiles = (e as DragEventArgs).Data.GetData(DataFormats.FileDrop) as string[];
            parameter.SemanticModifierKeys = GetModifierKeys();         // Stored pressed modifier keys
            ViewModel targetViewModel = GetTargetViewModel(e);
            parameter.TargetViewModel = targetViewModel;

            FrameworkElement originalSource = e.OriginalSource as FrameworkElement;
            if(originalSource == null)
                return parameter;

            // Set cursor position flags inside original source control
            double height = originalSource.ActualHeight;
            Point pointOver = ((DragEventArgs)e).GetPosition(originalSource);
            // The same half and third split as in drag over, measured on the element under the
            // cursor.
            parameter.IsCursorWithinUpperHalf = pointOver.Y <= (height / 2);
            parameter.IsCursorWithinLowerHalf = pointOver.Y > height / 2;
            parameter.IsCursorWithinUpperThird = pointOver.Y <= height / 3;
            parameter.IsCursorWithinMiddleThird = pointOver.Y > height / 3 && pointOver.Y <= height - (height / 3);
            parameter.IsCursorWithinLowerThird = pointOver.Y > height - (height / 3);

            // Set cursor position in main window
            Point pointRelToWindow = ((DragEventArgs)e).GetPosition(Application.Current.MainWindow);
            parameter.Position = new SemanticPoint(pointRelToWindow.X, pointRelToWindow.Y);

            // Set the sort criteria via PropertyInfo because other DragDropStateMachines do not have that new ViewModelBase property
            parameter.CurrentSortCriteria = GetParentSortCriteria(targetViewModel);

            // Return parameter
            return parameter;
        }

        /// <summary>
        /// The property is looked up by name on the runtime type. A missing property or a null
        /// target gives default(TreeViewSortCriteria); a value of another type makes the cast
        /// throw.
        /// </summary>
        private TreeViewSortCriteria GetParentSortCriteria(ViewModel targetViewModel)
        {
            if (targetViewModel != null)
            {
                PropertyInfo subElementsSortCriteria = targetViewModel.GetType().GetProperty("SubElementsSortCriteria");
                if (subElementsSortCriteria != null)
                {
                    return (TreeViewSortCriteria)subElementsSortCriteria.GetValue(targetViewModel, null);
                }
            }
            return default(TreeViewSortCriteria);
        }

        /// <summary>
        /// Create semantic event parameter for QueryContinueDrag semantic event
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event arguments</param>
        /// <returns>Semantic event parameter</returns>
        protected virtual BaseSemanticEventParams CreateQueryContinueDragParams(object sender, RoutedEventArgs e)
        {
            // Create base parameter, set deep view model and exit method, if no view model exists
            ViewQueryContinueDragEventParams result = CreateBaseParams<ViewQueryContinueDragEventParams>(sender, e, true);
            // A direct cast, so this handler is only valid for events that really carry
            // QueryContinueDragEventArgs.
            QueryContinueDragEventArgs eventArgs = (QueryContinueDragEventArgs)e;

            // Set specific parameters members
            result.IsCancel = eventArgs.EscapePressed;

            // Return result
            return result;
        }
    }
}
