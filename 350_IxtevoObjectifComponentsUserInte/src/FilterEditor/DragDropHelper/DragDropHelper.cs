/*
 * Adds drag-and-drop reordering of XML filter nodes through three attached properties. Setting
 * IsDragSource or IsDropTarget to true wires an element's mouse or drag events to one lazily
 * created shared instance, so every drag uses the same state fields and only one drag is tracked
 * at a time. A left press records the node under the pointer, and a large enough move starts
 * DragDrop.DoDragDrop with that node. The target handlers then compute an insertion point and draw
 * a dragged-item adorner and an insertion adorner. On drop they move the node in the XML and ask
 * the FilterEditorControl to fix operators and refresh its text.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Xml;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using DragDropEffects = System.Windows.DragDropEffects;
using UserControl = System.Windows.Controls.UserControl;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.FilterEditor.DragDropHelper
{
    /// <summary>
    /// The instance members hold the state of the current drag; the static attached-property
    /// callbacks reach them only through Instance.
    /// </summary>
    public class DragDropHelper
    {
        /// <summary>
        /// The format name is the key under which DragSourcePreviewMouseMove stores the dragged
        /// node and under which the target handlers read it back with GetData; data carried under
        /// any other format reads back as null there and is refused.
        /// </summary>
        private readonly DataFormat _format = DataFormats.GetDataFormat("DragDropItemsControl");

        /// <summary>
        /// Setting this to true on a FrameworkElement subscribes it to the press, release and move
        /// handlers, and false unsubscribes them; objects that are not FrameworkElements are
        /// ignored.
        /// </summary>
        public static readonly DependencyProperty IsDragSourceProperty =
            DependencyProperty.RegisterAttached("IsDragSource",
                typeof(bool), typeof(DragDropHelper),
                new UIPropertyMetadata(false, IsDragSourceChanged));

        /// <summary>
        /// Setting this to true also sets AllowDrop and subscribes the element's tunnelling drag
        /// events; false clears AllowDrop and unsubscribes them.
        /// </summary>
        public static readonly DependencyProperty IsDropTargetProperty =
            DependencyProperty.RegisterAttached("IsDropTarget",
                typeof(bool), typeof(DragDropHelper),
                new UIPropertyMetadata(false, IsDropTargetChanged));

        /// <summary>
        /// Read from the source ItemsControl when the dragged adorner is first created, as the
        /// template it is drawn with.
        /// </summary>
        public static readonly DependencyProperty DragDropTemplateProperty =
            DependencyProperty.RegisterAttached("DragDropTemplate",
                typeof(DataTemplate), typeof(DragDropHelper),
                new UIPropertyMetadata(null));

        /// <summary>
        /// Pointer position at the press, in _topControl coordinates; later positions are compared
        /// with it to decide when a drag starts.
        /// </summary>
        private Point _initialMousePosition;
        /// <summary>
        /// Press position minus the dragged container's top-left corner, both in _topControl
        /// coordinates; used by ShowDraggedAdorner.
        /// </summary>
        private Vector _initialMouseOffset;
        /// <summary>
        /// Non-null from a qualifying press until the drag ends or the button is released;
        /// DragSourcePreviewMouseMove does nothing while it is null.
        /// </summary>
        private object _draggedData;

        private DraggedAdorner _draggedAdorner;
        private InsertionAdorner _insertionAdorner;

        /// <summary>
        /// The Window, or a TabControl when no Window is found, used as the common coordinate space
        /// and as the surface whose own drag handlers keep the adorner moving outside drop targets.
        /// </summary>
        private System.Windows.Controls.Control _topControl;

        private System.Windows.Controls.ItemsControl _sourceItemsControl;
        private FrameworkElement _sourceItemContainer;

        /// <summary>
        /// Taken from the sender on each DragEnter, and possibly replaced in DecideDropTarget by an
        /// outer ItemsControl.
        /// </summary>
        private System.Windows.Controls.ItemsControl _targetItemsControl;
        private FrameworkElement _targetItemContainer;
        private bool _hasVerticalOrientation;
        /// <summary>
        /// Set by DecideDropTarget: -1 when the data under the pointer is rejected, 0 for an empty
        /// target.
        /// </summary>
        private int _insertionIndex;
        /// <summary>
        /// True when the insertion point lies before _targetItemContainer; it is copied into the
        /// insertion adorner, which the drop handler reads to choose before or after.
        /// </summary>
        private bool _isInFirstHalf;

        /// <summary>
        /// Because handlers from every source and target are bound to this one object, the drag
        /// state fields above are shared by all of them.
        /// </summary>
        private static DragDropHelper _instance;

        private static DragDropHelper Instance =>
            _instance ?? (_instance = new DragDropHelper());

        public static bool GetIsDragSource(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsDragSourceProperty);
        }

        public static void SetIsDragSource(DependencyObject obj, bool value)
        {
            obj.SetValue(IsDragSourceProperty, value);
        }

        public static bool GetIsDropTarget(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsDropTargetProperty);
        }

        public static void SetIsDropTarget(DependencyObject obj, bool value)
        {
            obj.SetValue(IsDropTargetProperty, value);
        }

        public static DataTemplate GetDragDropTemplate(DependencyObject obj)
        {
            return (DataTemplate)obj.GetValue(DragDropTemplateProperty);
        }

        public static void SetDragDropTemplate(DependencyObject obj, DataTemplate value)
        {
            obj.SetValue(DragDropTemplateProperty, value);
        }

        private static void IsDragSourceChanged(DependencyObject obj,
            DependencyPropertyChangedEventArgs e)
        {
            if (!(obj is FrameworkElement element)) return;
            // Equals compares the boxed new value with true, so only a true bool subscribes; the
            // else branch can remove the same delegates because Instance returns one object after
            // its first use.
            if (Equals(e.NewValue, true))
            {
                element.PreviewMouseLeftButtonDown +=
                                              Instance.DragSourcePreviewMouseLeftButtonDown;
                element.PreviewMouseLeftButtonUp +=
                                                Instance.DragSourcePreviewMouseLeftButtonUp;
                element.PreviewMouseMove += Instance.DragSourcePreviewMouseMove;
            }
            else
            {
                element.PreviewMouseLeftButtonDown -=
                                              Instance.DragSourcePreviewMouseLeftButtonDown;
                element.PreviewMouseLeftButtonUp -=
                                                Instance.DragSourcePreviewMouseLeftButtonUp;
                element.PreviewMouseMove -= Instance.DragSourcePreviewMouseMove;
            }
        }

        private static void IsDropTargetChanged(DependencyObject obj,
            DependencyPropertyChangedEventArgs e)
        {
            if (!(obj is FrameworkElement element)) return;

            if (Equals(e.NewValue, true))
            {
                element.AllowDrop = true;
                element.PreviewDrop += Instance.DropTargetPreviewDrop;
                element.PreviewDragEnter += Instance.DropTargetPreviewDragEnter;
                element.PreviewDragOver += Instance.DropTargetPreviewDragOver;
                element.PreviewDragLeave += Instance.DropTargetPreviewDragLeave;
            }
            else
            {
                element.AllowDrop = false;
                element.PreviewDrop -= Instance.DropTargetPreviewDrop;
                element.PreviewDragEnter -= Instance.DropTargetPreviewDragEnter;
                element.PreviewDragOver -= Instance.DropTargetPreviewDragOver;
                element.PreviewDragLeave -= Instance.DropTargetPreviewDragLeave;
            }
        }

        /// <summary>
        /// Prepares a possible drag without starting it. A press inside a Button is left unhandled
        /// and returns early, so clicks on buttons inside an item never begin a drag. The
        /// ItemsControl found above the clicked element becomes the container, and the one above
        /// that becomes the source list; without a source list the method stops. The node is
        /// recorded only if it is an XmlNode whose name is not the combination operator, so
        /// operators cannot be dragged.
        /// </summary>
        private void DragSourcePreviewMouseLeftButtonDown(object sender,
            MouseButtonEventArgs e)
        {
            if (UiHelper.TryFindParent<System.Windows.Controls.Button>(
                (DependencyObject)e.OriginalSource) != null)
            {
                e.Handled = false;
                return;
            }

            _sourceItemContainer =
                UiHelper.TryFindParent<System.Windows.Controls.ItemsControl>(
                    (DependencyObject)e.OriginalSource);

            _sourceItemsControl =
                UiHelper.TryFindParent<System.Windows.Controls.ItemsControl>(
                    _sourceItemContainer);

            if (_sourceItemsControl == null) return;

            // The Window is used when present; otherwise a TabControl ancestor serves. Both may be
            // null, which the move handler covers by falling back to the sender.
            _topControl = (System.Windows.Controls.Control)Window.GetWindow(_sourceItemsControl) ??
                          UiHelper.TryFindParent<System.Windows.Controls.TabControl>(
                              _sourceItemsControl);

            _initialMousePosition = e.GetPosition(_topControl);

            if (_sourceItemContainer != null && _sourceItemContainer.DataContext is XmlNode &&
                ((_sourceItemContainer.DataContext as XmlNode).Name != FilterXmlFactory.COMBINATIONOPERATOR))
            {
                _draggedData = _sourceItemContainer.DataContext;
            }
        }

        /// <summary>
        /// Starts the drag once Utilities.IsMovementBigEnough accepts the distance between the
        /// press point and the current pointer position.
        /// </summary>
        private void DragSourcePreviewMouseMove(object sender,
            MouseEventArgs e)
        {
            if (_draggedData == null) return;

            if (_topControl == null)
            {
                _topControl = (System.Windows.Controls.Control)sender;
            }

            if (Utilities.IsMovementBigEnough(_initialMousePosition,
                e.GetPosition(_topControl)))
            {
                // Example: a press at (100,50) with the container's top-left corner at (80,40)
                // gives an offset of (20,10).
                _initialMouseOffset = _initialMousePosition -
                    _sourceItemContainer.TranslatePoint(new Point(0, 0),
                        _topControl);

                DataObject data = new DataObject(_format.Name, _draggedData);

                // While the drag runs, the top control accepts drops, and its own DragEnter,
                // DragOver and DragLeave handlers keep the dragged adorner following the pointer
                // outside drop targets; its earlier AllowDrop value is restored afterwards.
                bool previousAllowDrop = _topControl.AllowDrop;
                _topControl.AllowDrop = true;
                _topControl.DragEnter += TopControlDragEnter;
                _topControl.DragOver += TopControlDragOver;
                _topControl.DragLeave += TopControlDragLeave;

                // DoDragDrop blocks until the drag finishes, so the cleanup below runs only after
                // a drop or cancel; the returned effect is not consulted.
                DragDropEffects result = DragDrop.DoDragDrop(
                    (DependencyObject)sender, data, DragDropEffects.Move);

                RemoveDraggedAdorner();
                _topControl.AllowDrop = previousAllowDrop;
                _topControl.DragEnter -= TopControlDragEnter;
                _topControl.DragOver -= TopControlDragOver;
                _topControl.DragLeave -= TopControlDragLeave;

                // Clearing the node stops further moves in the same press from starting a second
                // drag.
                _draggedData = null;
            }
        }

        /// <summary>
        /// A release without a drag ends the pending press, so the next move does nothing.
        /// </summary>
        private void DragSourcePreviewMouseLeftButtonUp(object sender,
            MouseButtonEventArgs e)
        {
            _draggedData = null;
            RemoveDraggedAdorner();
        }

        /// <summary>
        /// The sender is cast to ItemsControl, so a drop target must be one; the cast throws
        /// otherwise. Nothing happens unless a press has set _topControl. When the element under
        /// the pointer carries an XmlLinkedNode, the handler computes the insertion point, shows
        /// the dragged adorner and creates a fresh insertion adorner.
        /// </summary>
        private void DropTargetPreviewDragEnter(object sender, DragEventArgs e)
        {
            if (_topControl == null) return;

            _targetItemsControl = (System.Windows.Controls.ItemsControl)sender;

            XmlLinkedNode destNode =null;
            if (e.OriginalSource is FrameworkElement fe)
            {
                destNode = fe.DataContext as XmlLinkedNode;
            }
            else if (e.OriginalSource is FrameworkContentElement ce)
            {
                destNode = ce.DataContext as XmlLinkedNode;
            }

            if (destNode != null)
            {
                DecideDropTarget(e);

                ShowDraggedAdorner(
                    e.GetPosition(_topControl));

                CreateInsertionAdorner();
            }

            // Marking the tunnelling event handled also marks its bubbling pair, so the top
            // control's DragEnter handler, which sets the effect to None, does not run for events
            // over a target.
            e.Handled = true;
        }

        /// <summary>
        /// Refreshes the insertion point on every move. The effect becomes None when either node is
        /// missing, or when the hovered node lies inside the dragged node, so a node cannot be
        /// dropped into its own subtree. Otherwise the adorners are moved;
        /// UpdateInsertionAdornerPosition does nothing when no insertion adorner exists, for
        /// example after a DragLeave removed it.
        /// </summary>
        private void DropTargetPreviewDragOver(object sender, DragEventArgs e)
        {
            XmlLinkedNode movedNode = e.Data.GetData(_format.Name) as XmlLinkedNode;
            XmlLinkedNode destNode = null;
            if (e.OriginalSource is FrameworkElement fe)
            {
                destNode = fe.DataContext as XmlLinkedNode;
            }
            else if (e.OriginalSource is FrameworkContentElement ce)
            {
                destNode = ce.DataContext as XmlLinkedNode;
            }

            if (destNode != null && movedNode != null)
            {
                // Not Allowing recursive...
                if (!this.IsDropTargetAllowed(movedNode, destNode))
                {
                    e.Effects = System.Windows.DragDropEffects.None;
                }
                else
                {
                    DecideDropTarget(e);

                    ShowDraggedAdorner(
                        e.GetPosition(_topControl));

                    UpdateInsertionAdornerPosition();
                }
            }
            else
            {
                e.Effects = System.Windows.DragDropEffects.None;
            }

            e.Handled = true;
        }

        /// <summary>
        /// Performs the move. The target node comes from the element the insertion adorner
        /// decorates, not from the pointer, so a drop is ignored without an insertion adorner, and
        /// the sender must be a FilterEditorControl. The adorner's IsInFirstHalf chooses insertion
        /// before (true) or after (false) the target node. Both nodes then go through
        /// EnsureOperator and the control's string data is rebuilt.
        /// </summary>
        private void DropTargetPreviewDrop(object sender, DragEventArgs e)
        {
            if (_insertionAdorner == null || _insertionAdorner.AdornedElement == null) return;
            if (!(sender is FilterEditorControl)) return;
            FilterEditorControl filterEditorControl = (FilterEditorControl)sender;

            XmlLinkedNode movedNode = e.Data.GetData(_format.Name) as XmlLinkedNode;
            XmlLinkedNode destNode = null;
            if (_insertionAdorner.AdornedElement is FrameworkElement fe)
            {
                destNode = fe.DataContext as XmlLinkedNode;
            }
            else if (e.OriginalSource is FrameworkContentElement ce)
            {
                destNode = ce.DataContext as XmlLinkedNode;
            }

            if (movedNode != null && destNode != null)
            {
                if (_insertionAdorner.IsInFirstHalf)
                {
                    Utilities.InsertItemInItemsControl(destNode, movedNode,
                       true);
                }
                else
                {
                    Utilities.InsertItemInItemsControl(destNode, movedNode,
                        false);
                }

                filterEditorControl.EnsureOperator(destNode);
                filterEditorControl.EnsureOperator(movedNode);
                filterEditorControl.UpdateStringDataSource();

                RemoveDraggedAdorner();
                RemoveInsertionAdorner();
            }

            // Handled is set even when nothing moved, so the event does not bubble on to the top
            // control.
            e.Handled = true;
        }

        /// <summary>
        /// Removes the insertion marker only when leaving an element that carries an XmlLinkedNode;
        /// the dragged adorner stays.
        /// </summary>
        private void DropTargetPreviewDragLeave(object sender, DragEventArgs e)
        {
            XmlLinkedNode destNode = null;
            if (e.OriginalSource is FrameworkElement fe)
            {
                destNode = fe.DataContext as XmlLinkedNode;
            }
            else if (e.OriginalSource is FrameworkContentElement ce)
            {
                destNode = ce.DataContext as XmlLinkedNode;
            }

            if (destNode != null)
            {
                RemoveInsertionAdorner();
            }

            e.Handled = true;
        }

        /// <summary>
        /// Sets _targetItemContainer, _insertionIndex and _isInFirstHalf from the pointer position,
        /// and can replace _targetItemsControl. Orientation is read from the first item's
        /// container, so the whole target is treated as laid out in one direction.
        /// </summary>
        private void DecideDropTarget(DragEventArgs e)
        {
            int itemsControlCount = _targetItemsControl.Items.Count;
            XmlLinkedNode dataContext = null;
            if (e.OriginalSource is FrameworkElement fe)
            {
                dataContext = fe.DataContext as XmlLinkedNode;
            }
            else if (e.OriginalSource is FrameworkContentElement ce)
            {
                dataContext = ce.DataContext as XmlLinkedNode;
            }

            // The node under the pointer, not the dragged node, is checked against the element
            // type of the target's ItemsSource.
            if (IsDropDataTypeAllowed(dataContext))
            {
                if (itemsControlCount > 0)
                {
                    _hasVerticalOrientation = Utilities.HasVerticalOrientation(
                        _targetItemsControl.ItemContainerGenerator.ContainerFromIndex(
                            0) as FrameworkElement);

                    // A null result means the pointer is not over an item, which is treated as a
                    // drop after the last item.
                    _targetItemContainer = UiHelper.TryFindParent< System.Windows.Controls.ItemsControl>(
                        (DependencyObject)e.OriginalSource);

                    if (_targetItemContainer != null)
                    {
                        // Over a combination operator the marker always goes before it, at the
                        // operator's own index.
                        if (dataContext.Name == FilterXmlFactory.COMBINATIONOPERATOR)
                        {
                            _isInFirstHalf = true;
                            _insertionIndex =
                                _targetItemsControl.ItemContainerGenerator.IndexFromContainer(
                                    _targetItemContainer);
                        }
                        else if ((dataContext.PreviousSibling != null) &&
                                 (dataContext.PreviousSibling.Name == FilterXmlFactory.COMBINATIONOPERATOR))
                        {
                            // For a condition that directly follows an operator, the outer
                            // ItemsControl becomes the target. When Utilities.IsInFirstHalf
                            // reports the first half, the marker moves before the operator.
                            // Example: items A, OR, B with the pointer in B's first half give
                            // index 2, then 1, and OR's container as the target.
                            _targetItemsControl =
                                UiHelper.TryFindParent<System.Windows.Controls.ItemsControl>(
                                    _targetItemContainer);
                            _insertionIndex =
                                _targetItemsControl.ItemContainerGenerator.IndexFromContainer(
                                    _targetItemContainer);
                            System.Windows.Controls.ItemsControl container =
                                _targetItemsControl.ItemContainerGenerator.ContainerFromIndex(
                                    _insertionIndex - 1) as System.Windows.Controls.ItemsControl;
                            Point position = e.GetPosition(_targetItemContainer);

                            _isInFirstHalf = Utilities.IsInFirstHalf(_targetItemContainer,
                                container, position, _hasVerticalOrientation);

                            if (_isInFirstHalf)
                            {
                                _insertionIndex--;
                                _targetItemContainer = container;
                            }
                        }
                        else
                        {
                            // Otherwise the index is the item's own, moved one past it in the
                            // second half; for example, the second half of item 3 gives index 4.
                            Point position = e.GetPosition(_targetItemContainer);

                            _isInFirstHalf = Utilities.IsInFirstHalf(_targetItemContainer,
                               position, _hasVerticalOrientation);

                            _insertionIndex =
                            _targetItemsControl.ItemContainerGenerator.IndexFromContainer(
                                _targetItemContainer);

                            if (!_isInFirstHalf)
                            {
                                _insertionIndex++;
                            }
                        }
                    }
                    else
                    {
                        // Past the last item: the marker is drawn after the last container and the
                        // index equals the item count.
                        _targetItemContainer =
                            _targetItemsControl.ItemContainerGenerator.ContainerFromIndex(
                                itemsControlCount - 1) as FrameworkElement;
                        _isInFirstHalf = false;
                        _insertionIndex = itemsControlCount;
                    }
                }
                else
                {
                    // An empty target has no container, so CreateInsertionAdorner creates no
                    // marker.
                    _targetItemContainer = null;
                    _insertionIndex = 0;
                }
            }
            else
            {
                // Rejected data: index -1 and effect None.
                _targetItemContainer = null;
                _insertionIndex = -1;
                e.Effects = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Null input is refused, and with no ItemsSource any item is accepted. With a generic
        /// IList&lt;T&gt;, the item must be assignable to T; for example, an XmlElement passes for
        /// List&lt;XmlNode&gt; and fails for List&lt;string&gt;. A non-generic IList accepts
        /// anything, and any other source refuses.
        /// </summary>
        private bool IsDropDataTypeAllowed(object draggedItem)
        {
            bool isDropDataTypeAllowed;

            var droptTargetCollection = _targetItemsControl.ItemsSource;
            if (draggedItem != null)
            {
                if (droptTargetCollection != null)
                {
                    var draggedItemType = draggedItem.GetType();
                    var collectionType = droptTargetCollection.GetType();
                    var genericUiListType = collectionType.GetInterface("IList`1");
                    if (genericUiListType != null)
                    {
                        isDropDataTypeAllowed = genericUiListType.GetGenericArguments()[0].IsAssignableFrom(draggedItemType);
                    }
                    else if (typeof(System.Collections.IList).IsAssignableFrom(collectionType))
                    {
                        isDropDataTypeAllowed = true;
                    }
                    else
                        isDropDataTypeAllowed = false;
                }
                else
                {
                    isDropDataTypeAllowed = true;
                }
            }
            else
            {
                isDropDataTypeAllowed = false;
            }

            return isDropDataTypeAllowed;
        }

        // Not Allowing Recursive nested Rules
        private bool IsDropTargetAllowed(XmlNode movedNode, XmlNode refNode)
        {
            // The XPath query collects every descendant of the dragged node whose element name is
            // one of the three filter element names, and the target is refused if it is one of
            // them (compared by reference).
            foreach (XmlNode node in movedNode.SelectNodes(string.Format("descendant::{0} | descendant::{1} | descendant::{2}",
                FilterXmlFactory.PREDICATECONDITION,FilterXmlFactory.COMBINEDCONDITION,FilterXmlFactory.COMBINATIONOPERATOR)))
            {
                if (node == refNode)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Runs only when the pointer is over the top control and no drop target's preview handler
        /// has marked the event handled; it shows the adorner and refuses the drop there.
        /// </summary>
        private void TopControlDragEnter(object sender, DragEventArgs e)
        {
            if (_topControl == null) return;

            ShowDraggedAdorner(e.GetPosition(_topControl));
            e.Effects = DragDropEffects.None;
            e.Handled = true;
        }

        private void TopControlDragOver(object sender, DragEventArgs e)
        {
            if (_topControl == null) return;

            ShowDraggedAdorner(e.GetPosition(_topControl));
            e.Effects = DragDropEffects.None;
            e.Handled = true;
        }

        /// <summary>
        /// The adorner is detached on leaving, and the next ShowDraggedAdorner call creates a fresh
        /// one.
        /// </summary>
        private void TopControlDragLeave(object sender, DragEventArgs e)
        {
            RemoveDraggedAdorner();

            e.Handled = true;
        }

        /// <summary>
        /// On first use this creates the adorner in the source list's adorner layer, with the
        /// source's DragDropTemplate and the dragged node. The position expression reduces to the
        /// current point minus the container's top-left corner: with a press at (100,50), offset
        /// (20,10) and the pointer at (150,90), it sets (70,50).
        /// </summary>
        private void ShowDraggedAdorner(Point currentPosition)
        {
            if (_sourceItemsControl == null) return;

            if (_draggedAdorner == null)
            {
                var adornerLayer = AdornerLayer.GetAdornerLayer(_sourceItemsControl);
                _draggedAdorner = new DraggedAdorner(_draggedData, GetDragDropTemplate(_sourceItemsControl),
                _sourceItemContainer, adornerLayer);
            }

            _draggedAdorner.SetPosition(
                currentPosition.X - _initialMousePosition.X + _initialMouseOffset.X,
            currentPosition.Y - _initialMousePosition.Y + _initialMouseOffset.Y);
        }

        private void RemoveDraggedAdorner()
        {
            if (_draggedAdorner == null) return;

            _draggedAdorner.Detach();
            _draggedAdorner = null;
        }

        private void CreateInsertionAdorner()
        {
            // Nothing is created without a target container, as for an empty target or rejected
            // data.
            if (_targetItemContainer == null) return;

            var adornerLayer = AdornerLayer.GetAdornerLayer(_targetItemContainer);
            _insertionAdorner = new InsertionAdorner(_hasVerticalOrientation,
                    _isInFirstHalf, _targetItemContainer, adornerLayer);
        }

        private void UpdateInsertionAdornerPosition()
        {
            if (_insertionAdorner == null) return;

            // An adorner's AdornedElement is fixed when it is constructed, so a new target needs a
            // new adorner; otherwise only the side flag changes and the adorner is redrawn.
            if (_insertionAdorner.AdornedElement !=
                    _targetItemContainer)
            {
                RemoveInsertionAdorner();
                CreateInsertionAdorner();
            }
            else
            {
                _insertionAdorner.IsInFirstHalf = _isInFirstHalf;
                _insertionAdorner.InvalidateVisual();
            }
        }

        private void RemoveInsertionAdorner()
        {
            if (_insertionAdorner == null) return;

            _insertionAdorner.Detach();
            _insertionAdorner = null;
        }
    }
}
