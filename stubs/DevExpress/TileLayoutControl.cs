// Stand-in for DevExpress.Xpf.LayoutControl's TileLayoutControl and Tile (DevExpress WPF, commercial, not served).
// Written from the project's callers: a panel that flows its tiles in rows, reports a click on a tile, and, while
// AllowItemMoving is on, lets the user drag a tile to another place, reporting each new position and the drag's end.
// Bound to ItemsSource, it makes one tile per item from ItemTemplate (whose root is the tile) and moves a dragged
// item in the source list as well.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Core;

namespace DevExpress.Xpf.LayoutControl
{
    /// <summary>One tile of a <see cref="TileLayoutControl"/>.</summary>
    public class Tile : ContentControl
    {
    }

    public class TileClickEventArgs : EventArgs
    {
        public TileClickEventArgs(Tile tile)
        {
            Tile = tile;
        }

        public Tile Tile { get; private set; }
    }

    /// <summary>Lays out its tiles left to right in rows; tiles can be clicked and, if allowed, moved by dragging.</summary>
    public class TileLayoutControl : WrapPanel
    {
        public static readonly DependencyProperty AllowItemMovingProperty = DependencyProperty.Register(
            "AllowItemMoving", typeof(bool), typeof(TileLayoutControl), new PropertyMetadata(true));

        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            "ItemsSource", typeof(IEnumerable), typeof(TileLayoutControl), new PropertyMetadata(null, OnItemsSourceChanged));

        public static readonly DependencyProperty ItemTemplateProperty = DependencyProperty.Register(
            "ItemTemplate", typeof(DataTemplate), typeof(TileLayoutControl), new PropertyMetadata(null, (d, e) => ((TileLayoutControl)d).GenerateTiles()));

        private Tile pressedTile;
        private Point pressPoint;
        private bool dragging;
        private bool movingItem;

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (TileLayoutControl)d;
            if (e.OldValue is INotifyCollectionChanged oldItems)
                oldItems.CollectionChanged -= control.OnItemsChanged;
            if (e.NewValue is INotifyCollectionChanged newItems)
                newItems.CollectionChanged += control.OnItemsChanged;
            control.GenerateTiles();
        }

        private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (!movingItem)
                GenerateTiles();
        }

        /// <summary>One tile per item of ItemsSource, the item its DataContext.</summary>
        private void GenerateTiles()
        {
            if (ItemsSource == null)
                return;
            Children.Clear();
            foreach (var item in ItemsSource)
            {
                var content = ItemTemplate != null ? ItemTemplate.LoadContent() : null;
                var tile = content as Tile ?? new Tile { Content = content ?? item };
                tile.DataContext = item;
                Children.Add(tile);
            }
        }

        public bool AllowItemMoving
        {
            get { return (bool)GetValue(AllowItemMovingProperty); }
            set { SetValue(AllowItemMovingProperty, value); }
        }

        public event EventHandler<TileClickEventArgs> TileClick;

        /// <summary>Raised when a dragged tile takes a new place; NewValue is its new index.</summary>
        public event EventHandler<ValueChangedEventArgs<int>> ItemPositionChanged;

        /// <summary>Raised when a drag that moved tiles ends.</summary>
        public event EventHandler EndDrag;

        private Tile TileAt(object source)
        {
            var element = source as DependencyObject;
            while (element != null && element != this)
            {
                var tile = element as Tile;
                if (tile != null && Children.Contains(tile))
                    return tile;
                element = System.Windows.Media.VisualTreeHelper.GetParent(element);
            }
            return null;
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            pressedTile = TileAt(e.OriginalSource);
            pressPoint = e.GetPosition(this);
            dragging = false;
        }

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            base.OnPreviewMouseMove(e);
            if (pressedTile == null || e.LeftButton != MouseButtonState.Pressed || !AllowItemMoving)
                return;
            var position = e.GetPosition(this);
            if (!dragging)
            {
                if (Math.Abs(position.X - pressPoint.X) < SystemParameters.MinimumHorizontalDragDistance &&
                    Math.Abs(position.Y - pressPoint.Y) < SystemParameters.MinimumVerticalDragDistance)
                    return;
                dragging = true;
                CaptureMouse();
            }
            var target = TileAt(InputHitTest(position));
            if (target == null || target == pressedTile)
                return;
            int oldIndex = Children.IndexOf(pressedTile);
            int newIndex = Children.IndexOf(target);
            Children.RemoveAt(oldIndex);
            Children.Insert(newIndex, pressedTile);
            var items = ItemsSource as IList;
            if (items != null && !items.IsFixedSize && !items.IsReadOnly)
            {
                movingItem = true;
                try
                {
                    var item = items[oldIndex];
                    items.RemoveAt(oldIndex);
                    items.Insert(newIndex, item);
                }
                finally
                {
                    movingItem = false;
                }
            }
            ItemPositionChanged?.Invoke(pressedTile, new ValueChangedEventArgs<int>(oldIndex, newIndex));
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonUp(e);
            var tile = pressedTile;
            pressedTile = null;
            if (dragging)
            {
                dragging = false;
                ReleaseMouseCapture();
                EndDrag?.Invoke(this, EventArgs.Empty);
            }
            else if (tile != null && tile == TileAt(e.OriginalSource))
            {
                TileClick?.Invoke(this, new TileClickEventArgs(tile));
            }
        }
    }
}
