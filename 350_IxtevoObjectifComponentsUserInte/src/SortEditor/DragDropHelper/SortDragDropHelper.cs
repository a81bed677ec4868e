/*
 * Lets users reorder SortItem entries in a list by dragging them with the mouse. Two attached
 * boolean properties connect the handlers of one shared instance to source and target elements.
 * That instance keeps all drag state in its fields, so it can follow only one drag at a time. A
 * left-button press over a ListBoxItem whose DataContext is a SortItem arms a drag, and a large
 * enough mouse move then starts DoDragDrop. On the target, the enter and over handlers work out
 * the insertion point and show an InsertionAdorner. The drop handler asks the SortEditorControl to
 * move the item to the position taken from the hovered item and the chosen half.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.FilterEditor.DragDropHelper;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.SortEditor.DragDropHelper
{
    public class SortDragDropHelper
	{
        /// <summary>
        /// Pointer position at button down, relative to _topControl; each move is compared with it
        /// to decide when the drag threshold has been passed.
        /// </summary>
        private Point _initialMousePosition;
        /// <summary>
        /// Offset from the dragged container's top-left corner to the press point, measured once
        /// when the drag starts.
        /// </summary>
        private Vector _initialMouseOffset;

        /// <summary>
        /// SortItem captured on button down; non-null means a drag is armed or running. It is
        /// cleared on button up and after DoDragDrop returns.
        /// </summary>
        private object _draggedData;
        private DraggedAdorner _draggedAdorner;
        private InsertionAdorner _insertionAdorner;

        /// <summary>
        /// Window that holds the source list, or else its enclosing TabControl; it gets temporary
        /// drag handlers for the length of a drag.
        /// </summary>
        private Control _topControl;
        private ItemsControl _sourceItemsControl;
        private FrameworkElement _sourceItemContainer;
        private ItemsControl _targetItemsControl;
        private FrameworkElement _targetItemContainer;

        private bool _hasVerticalOrientation;
        /// <summary>
        /// Index of the hovered container in the target list: itemsCount when past the last item, 0
        /// for an empty list, -1 when the data type is rejected.
        /// </summary>
        private int _insertionIndex;
        /// <summary>
        /// True when the pointer is in the top or left half of the hovered item, depending on
        /// orientation; it decides between inserting before or after that item.
        /// </summary>
        private bool _isInFirstHalf;

        /// <summary>
        /// Format name under which the dragged SortItem is packed; the target handlers read it back
        /// with the same name and get null for any other data.
        /// </summary>
        private readonly DataFormat _format = DataFormats.GetDataFormat("DragDropItemsControl");

        #region Singleton

        private static SortDragDropHelper _instance;
        /// <summary>
        /// Created on first use; every attached element shares this one instance and its fields.
        /// </summary>
        private static SortDragDropHelper Instance => _instance ?? (_instance = new SortDragDropHelper());

        #endregion

        #region AttachedProperties

        /// <summary>
        /// Setting true subscribes the shared instance's preview mouse handlers on the element;
        /// setting false removes them.
        /// </summary>
        public static readonly DependencyProperty IsDragSourceProperty =
            DependencyProperty.RegisterAttached("IsDragSource", typeof(bool), typeof(SortDragDropHelper), new UIPropertyMetadata(false, IsDragSourceChanged));

        public static bool GetIsDragSource(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsDragSourceProperty);
        }
        public static void SetIsDragSource(DependencyObject obj, bool value)
        {
            obj.SetValue(IsDragSourceProperty, value);
        }

        /// <summary>
        /// Setting true also turns on AllowDrop and subscribes the preview drag handlers; setting
        /// false undoes both.
        /// </summary>
        public static readonly DependencyProperty IsDropTargetProperty =
            DependencyProperty.RegisterAttached("IsDropTarget", typeof(bool), typeof(SortDragDropHelper), new UIPropertyMetadata(false, IsDropTargetChanged));

        public static bool GetIsDropTarget(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsDropTargetProperty);
        }
        public static void SetIsDropTarget(DependencyObject obj, bool value)
        {
            obj.SetValue(IsDropTargetProperty, value);
        }

        #endregion AttachedProperties

        #region Event handlers (static ones: because the Singleton is wired up to these)

        private static void IsDragSourceChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            // Owners that are not FrameworkElements are ignored.
            if (!(obj is FrameworkElement uiElement))
            {
                return;
            }

            if (Equals(e.NewValue, true))
            {
                // The handlers belong to the single shared instance, so the matching
                // unsubscriptions below refer to the same delegate targets.
                uiElement.PreviewMouseLeftButtonDown += Instance.DragSourcePreviewMouseLeftButtonDown;
                uiElement.PreviewMouseLeftButtonUp += Instance.DragSourcePreviewMouseLeftButtonUp;
                uiElement.PreviewMouseMove += Instance.DragSourcePreviewMouseMove;
            }
            else
            {
                uiElement.PreviewMouseLeftButtonDown -= Instance.DragSourcePreviewMouseLeftButtonDown;
                uiElement.PreviewMouseLeftButtonUp -= Instance.DragSourcePreviewMouseLeftButtonUp;
                uiElement.PreviewMouseMove -= Instance.DragSourcePreviewMouseMove;
            }
        }

        private static void IsDropTargetChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (!(obj is FrameworkElement uiElement))
            {
                return;
            }

            if (Equals(e.NewValue, true))
            {
                uiElement.AllowDrop = true;
                uiElement.PreviewDrop += Instance.DropTargetPreviewDrop;
                uiElement.PreviewDragEnter += Instance.DropTargetPreviewDragEnter;
                uiElement.PreviewDragOver += Instance.DropTargetPreviewDragOver;
                uiElement.PreviewDragLeave += Instance.DropTargetPreviewDragLeave;
            }
            else
            {
                uiElement.AllowDrop = false;
                uiElement.PreviewDrop -= Instance.DropTargetPreviewDrop;
                uiElement.PreviewDragEnter -= Instance.DropTargetPreviewDragEnter;
                uiElement.PreviewDragOver -= Instance.DropTargetPreviewDragOver;
                uiElement.PreviewDragLeave -= Instance.DropTargetPreviewDragLeave;
            }
        }

        #endregion

        #region Event handlers (the instance ones...)

        private void DragSourcePreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A press inside a Button is left to the button and does not arm a drag.
            var button = Objectif.Components.UserInterfaceComponent.UiCore.UiHelper.TryFindParent<Button>((DependencyObject)e.OriginalSource);
            if (button != null)
            {
                e.Handled = false;
                return;
            }

            // The press must land inside a ListBoxItem; the ItemsControl above that container is
            // the list being dragged from.
            _sourceItemContainer = Objectif.Components.UserInterfaceComponent.UiCore.UiHelper.TryFindParent<ListBoxItem>(e.OriginalSource as DependencyObject);
            _sourceItemsControl = Objectif.Components.UserInterfaceComponent.UiCore.UiHelper.TryFindParent<ItemsControl>(_sourceItemContainer);
            if (_sourceItemsControl == null || _sourceItemContainer == null)
            {
                //nothing in the list to drag and drop - click on empty filter control
                return;
            }

            // If the mouse was over the scroll bar, we want to let the scroll bar handle the mouse event.
            if (Objectif.Components.UserInterfaceComponent.UiCore.UiHelper.FindVisualAncestor<ScrollBar, TabControl>(e.OriginalSource as DependencyObject) != null)
            {
                return;
            }

            // If the mouse is over a combobox, we want to let the combobox handle the mouse event
            if (Objectif.Components.UserInterfaceComponent.UiCore.UiHelper.FindVisualAncestor<ComboBox, TabControl>(e.OriginalSource as DependencyObject) != null)
            {
                return;
            }
            
			// GetWindow returns null when there is no window ancestor, which is why the TabControl
			// fallback follows.
			Control parentWindow = Window.GetWindow(_sourceItemsControl);

            //it is possible that this ItemsControl is defined in a resource dictionary 
            //and there is no parent Window or TabControl
            var parentTabControl = parentWindow ?? Objectif.Components.UserInterfaceComponent.UiCore.UiHelper.TryFindParent<TabControl>(_sourceItemsControl);
            // This may still be null; the move handler then uses its sender as the top control.
            _topControl = parentTabControl;

            //the drag operation starts when the mouse has moved some distance,
            //so we have to remember this position
            _initialMousePosition = e.GetPosition(_topControl);

            // Only a SortItem data context arms a drag.
            if (_sourceItemContainer.DataContext is SortItem)
            {
                _draggedData = _sourceItemContainer.DataContext;
            }
        }

        private void DragSourcePreviewMouseMove(object sender, MouseEventArgs e)
        {
            // With nothing armed, ordinary mouse moves stop here.
            if (_draggedData == null)
            {
                return;
            }

            if (_topControl == null)
            {
                _topControl = (Control)sender;
            }

            // The drag starts only once IsMovementBigEnough accepts the distance from the press
            // point, so a plain click does not start one.
            if (Utilities.IsMovementBigEnough(_initialMousePosition, e.GetPosition(_topControl)))
            {
                // Initialize the drag & drop operation
                _initialMouseOffset = _initialMousePosition - _sourceItemContainer.TranslatePoint(new Point(0, 0), _topControl);

                var data = new DataObject(_format.Name, _draggedData);

                // The top control's own AllowDrop value is kept so it can be restored after the
                // drag.
                var originalAllowDrop = _topControl.AllowDrop;
                _topControl.AllowDrop = true;
                // Elsewhere in the window, these bubbling handlers show the no-drop effect. Over a
                // target, its preview handlers already mark the event handled, so these handlers
                // do not run there.
                _topControl.DragEnter += TopControlDragEnter;
                _topControl.DragOver += TopControlDragOver;
                _topControl.DragLeave += TopControlDragLeave;

                // DoDragDrop blocks until the item is dropped or the drag is cancelled, so the
                // cleanup below runs after the whole operation.
                DragDrop.DoDragDrop((DependencyObject)sender, data, DragDropEffects.Move);

                RemoveDraggedAdorner();
                _topControl.AllowDrop = originalAllowDrop;
                _topControl.DragEnter -= TopControlDragEnter;
                _topControl.DragOver -= TopControlDragOver;
                _topControl.DragLeave -= TopControlDragLeave;

                // Clearing the item keeps the next mouse move from starting a second drag.
                _draggedData = null;
            }
        }

        private void DragSourcePreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Releasing the button before the threshold cancels the armed drag.
            _draggedData = null; //prepare the drag operation
            RemoveDraggedAdorner();
        }

        private void DropTargetPreviewDragEnter(object sender, DragEventArgs e)
        {
			// Nothing happens until a press on a source item has set _topControl.
			if (_topControl == null)
			{
				return;
			}

            // The drop-target property must sit on an ItemsControl, because this cast throws for
            // any other element.
            _targetItemsControl = (ItemsControl)sender;

            // An adorner is created only when the pointer is over an element whose DataContext is
            // a SortItem.
            var dataContext = GetDataContext(e.OriginalSource);
            if (dataContext != null)
            {
                DecideDropTarget(e);
                CreateInsertionAdorner();
            }

            e.Handled = true;
        }

        private void DropTargetPreviewDragOver(object sender, DragEventArgs e)
        {
            var data = e.Data.GetData(_format.Name) as SortItem;
            var dataContext = GetDataContext(e.OriginalSource);
            // Both the dragged SortItem from the data and a SortItem under the pointer are
            // required; otherwise the no-drop effect is shown.
            if (dataContext != null && data != null)
            {
                if (!IsDropTargetAllowed())
                {
                    e.Effects = DragDropEffects.None;
                }
                else
                {
                    DecideDropTarget(e);
                    UpdateInsertionAdornerPosition();
                }
                
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }

            e.Handled = true;
        }

        private void DropTargetPreviewDrop(object sender, DragEventArgs e)
        {
            // A drop counts only while an insertion adorner is showing, which means a valid item
            // was hovered.
            if (_insertionAdorner == null || _insertionAdorner.AdornedElement == null)
            {
                return;
            }

            // MoveItem and UpdateStringDataSource belong to the editor, so the drop target must be
            // a SortEditorControl.
            if(!(sender is SortEditorControl editor))
            {
                return;
            }

            var data = e.Data.GetData(_format.Name) as SortItem;
            var dataContext = GetDataContext(e.OriginalSource);

            if (data != null && dataContext != null)
            {
                // For example, if the hovered item has Position 3, a drop in its first half gives
                // 3 and a drop in its second half gives 4. The half comes from the adorner, which
                // mirrors the last DragOver.
                var position = _insertionAdorner.IsInFirstHalf ? dataContext.Position : dataContext.Position + 1;
                
                editor.MoveItem(data, position);
                editor.UpdateStringDataSource();

                RemoveDraggedAdorner();
                RemoveInsertionAdorner();
            }

            e.Handled = true; //otherwise, some Drop handlers might transform the data and create another new object (this can be the case on TabControls)
        }

        private void DropTargetPreviewDragLeave(object sender, DragEventArgs e)
        {
            var dataContext = GetDataContext(e.OriginalSource);

            if (dataContext != null)
            {
                //sometimes we get leave events from elements, that are actually not the drop target...
                //this seems to be a bug and this if statement fixes it. We don't remove the adorner when the event comes from child elements.

                RemoveInsertionAdorner();
            }

            e.Handled = true;
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// Sets the target container, insertion index, half and orientation from the pointer. With
        /// 5 items and the pointer over the third container, the index is 2. Past the end, the last
        /// container is used with index 5 and second half.
        /// </summary>
        private void DecideDropTarget(DragEventArgs e)
        {
            int itemsCount = _targetItemsControl.Items.Count;
            var draggedItem = GetDataContext(e.OriginalSource);

            if (IsDropDataTypeAllowed(draggedItem))
            {

                if (itemsCount > 0)
                {
                    // The orientation is read from the first container and applied to the whole
                    // list.
                    _hasVerticalOrientation = Utilities.HasVerticalOrientation(_targetItemsControl.ItemContainerGenerator.ContainerFromIndex(0) as FrameworkElement);
                    _targetItemContainer = Objectif.Components.UserInterfaceComponent.UiCore.UiHelper.TryFindParent<ListBoxItem>((DependencyObject)e.OriginalSource);
                    // The target list is re-read from the hovered container's ancestors, since the
                    // pointer may be over a nested list.
                    _targetItemsControl = Objectif.Components.UserInterfaceComponent.UiCore.UiHelper.TryFindParent<ItemsControl>(_targetItemContainer);
                    if (_targetItemContainer != null)
                    {
                        Point positionRelativToItem = e.GetPosition(_targetItemContainer);
                        _insertionIndex = _targetItemsControl.ItemContainerGenerator.IndexFromContainer(_targetItemContainer);

                        _isInFirstHalf = Utilities.IsInFirstHalf(_targetItemContainer, positionRelativToItem, _hasVerticalOrientation);
                    }
                    else
                    {
                        //we are not over an item - must be over the ItemsControl or beyond the last item
                        _targetItemContainer = _targetItemsControl.ItemContainerGenerator.ContainerFromIndex(itemsCount - 1) as FrameworkElement;
                        _isInFirstHalf = false;
                        _insertionIndex = itemsCount; //insert beyond the last index
                    }
                }
                else
                {
                    _targetItemContainer = null;
                    _insertionIndex = 0; //insert into an empty list
                }
            }
            else
            {
                // A rejected type leaves no container and index -1, and shows the no-drop effect.
                _targetItemContainer = null;
                _insertionIndex = -1; 
                e.Effects = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Reads a SortItem DataContext from either a FrameworkElement or a
        /// FrameworkContentElement; any other source, or any other context type, gives null.
        /// </summary>
        private SortItem GetDataContext(object source)
        {
            if (source is FrameworkElement element)
            {
                return element.DataContext as SortItem;
            }

            if (source is FrameworkContentElement elementContent)
            {
                return elementContent.DataContext as SortItem;
            }

            return null;
        }


        /// <summary>
        /// Checks the dragged item against the target's ItemsSource. A List&lt;SortItem&gt; is
        /// found through IList`1 with SortItem as its argument, so the check passes. A non-generic
        /// IList, a CollectionView or no ItemsSource accepts any type; any other collection is
        /// rejected.
        /// </summary>
        private bool IsDropDataTypeAllowed(object draggedItem)
        {
            if (draggedItem == null)
            {
                return false;
            }

            bool isDropDataTypeAllowed = false;
            var itemsSource = _targetItemsControl.ItemsSource;
            if (itemsSource != null)
            {
                Type draggedType = draggedItem.GetType();
                Type collectionType = itemsSource.GetType();
                // GetInterface looks up the generic IList implementation by its metadata name.
                Type containedType = collectionType.GetInterface("IList`1");
                if (containedType != null)
                {
                    isDropDataTypeAllowed = containedType.GetGenericArguments()[0].IsAssignableFrom(draggedType);
                }
                else if (typeof(System.Collections.IList).IsAssignableFrom(collectionType))
                {
                    isDropDataTypeAllowed = true;
                }
                else if (typeof(System.Windows.Data.CollectionView).IsAssignableFrom(collectionType))
                {
                    isDropDataTypeAllowed = true;
                }
            }
            else
            {
                isDropDataTypeAllowed = true;  // when there is not ItemSource we accept the DataType.
            }
            return isDropDataTypeAllowed;
        }

        private bool IsDropTargetAllowed()
        {
			// Returns true, so DragOver always goes on to place the adorner.
			return true;
        }

        #endregion

        #region Event handlers for the topmost container (e.g. Window)

        /// <summary>
        /// These top-control handlers are subscribed only for the length of a drag, in the move
        /// handler.
        /// </summary>
        private void TopControlDragEnter(object sender, DragEventArgs e)
        {
            if (_topControl == null)
            {
                return;
            }
            e.Effects = DragDropEffects.None;
            e.Handled = true;
        }

        private void TopControlDragOver(object sender, DragEventArgs e)
        {
            if (_topControl == null)
            {
                return;
            }
            e.Effects = DragDropEffects.None;
            e.Handled = true;
        }

        private void TopControlDragLeave(object sender, DragEventArgs e)
        {
            // Leaving the top control removes the dragged adorner.
            RemoveDraggedAdorner();
            e.Handled = true;
        }

        #endregion

        #region DragAdorners

        private void RemoveDraggedAdorner()
        {
            if (_draggedAdorner == null)
            {
                return;
            }

            // Detaching and then nulling the field makes a later call return early.
            _draggedAdorner.Detach();
            _draggedAdorner = null;
        }

        #endregion

        #region InsertionAdorners

        private void CreateInsertionAdorner()
        {
            // With no container (an empty list or a rejected type), no insertion marker is drawn.
            if (_targetItemContainer == null)
            {
                return;
            }
            // The marker is drawn in the adorner layer that holds the hovered container.
            var layer = AdornerLayer.GetAdornerLayer(_targetItemContainer);
            _insertionAdorner = new InsertionAdorner(_hasVerticalOrientation, _isInFirstHalf, _targetItemContainer, layer);
        }

        private void UpdateInsertionAdornerPosition()
        {
            if (_insertionAdorner == null)
            {
                return;
            }

            // When the hovered container has changed, a new adorner is built on it instead of
            // moving the old one.
            if (!ReferenceEquals(_insertionAdorner.AdornedElement, _targetItemContainer))
            {
                RemoveInsertionAdorner();
                CreateInsertionAdorner();
                return;
            }

            // Over the same container, only the half flag changes, followed by a redraw.
            _insertionAdorner.IsInFirstHalf = _isInFirstHalf;
            _insertionAdorner.InvalidateVisual();
        }

        private void RemoveInsertionAdorner()
        {
            if (_insertionAdorner == null)
            {
                return;
            }

            _insertionAdorner.Detach();
            _insertionAdorner = null;
        }
        #endregion
    }
}
