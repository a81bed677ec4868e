/*
 * Lets a grid show one shared editor control over its active cell through a bubbling routed event.
 * Handlers added with AddRequestAdorningEditorHandler fill in the editor, and a built-in handler
 * that runs after them wraps it in an EditorAdorner over the cell's CellValuePresenter. The grid
 * keeps its current adorner in a private attached property, so each grid has at most one editor
 * adorner. HideAdorner removes it and frees the editor for the next cell.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Infragistics.Windows.DataPresenter;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.XamDataGridExtensions
{
    /// <summary>
    /// The RequestAdorningEditor event of a grid: its handlers give an editor for the active cell
    /// (RequestAdorningEditorRoutedEventArgs.AdorningEditor), which is then shown over that cell in
    /// the adorner layer until HideAdorner.
    /// </summary>
    public static class XamDataGridBehavior
    {
        public static readonly RoutedEvent RequestAdorningEditorEvent = EventManager.RegisterRoutedEvent("RequestAdorningEditor",
            RoutingStrategy.Bubble, typeof(RequestAdorningEditorRoutedEventHandler), typeof(XamDataGridBehavior));

        private static readonly DependencyProperty EditorAdornerProperty = DependencyProperty.RegisterAttached("EditorAdorner",
            typeof(EditorAdorner), typeof(XamDataGridBehavior), new PropertyMetadata(null));

        /// <summary>
        /// One shared delegate, added to every element that gets a handler through
        /// AddRequestAdorningEditorHandler.
        /// </summary>
        private static readonly RequestAdorningEditorRoutedEventHandler ShowAdorningEditorHandler = ShowAdorningEditor;

        public static void AddRequestAdorningEditorHandler(DependencyObject d, RequestAdorningEditorRoutedEventHandler handler)
        {
            // Elements that are not UIElements get no handler and raise no error.
            if (d is UIElement element)
            {
                // The editor is shown by a handler added after the given one, so it sees the
                // editor that handler gave.
                element.RemoveHandler(RequestAdorningEditorEvent, ShowAdorningEditorHandler);
                element.AddHandler(RequestAdorningEditorEvent, handler);
                element.AddHandler(RequestAdorningEditorEvent, ShowAdorningEditorHandler);
            }
        }

        /// <summary>
        /// Removes only the given handler. The show handler stays attached and returns early while
        /// no handler supplies an editor.
        /// </summary>
        public static void RemoveRequestAdorningEditorHandler(DependencyObject d, RequestAdorningEditorRoutedEventHandler handler)
        {
            (d as UIElement)?.RemoveHandler(RequestAdorningEditorEvent, handler);
        }

        public static void HideAdorner(DataPresenterBase grid)
        {
            // Does nothing when the grid is null or holds no adorner, so calling it again has no
            // effect.
            if (grid?.GetValue(EditorAdornerProperty) is EditorAdorner adorner)
            {
                AdornerLayer.GetAdornerLayer(adorner.AdornedElement)?.Remove(adorner);
                // Release detaches the editor as a visual child; removing the adorner from the
                // layer alone would leave the editor parented to it.
                adorner.Release();
                grid.ClearValue(EditorAdornerProperty);
            }
        }

        private static void ShowAdorningEditor(object sender, RequestAdorningEditorRoutedEventArgs e)
        {
            // The sender is the element the handler sits on, so only a grid shows an editor. With
            // no editor given, there is nothing to show.
            if (!(sender is DataPresenterBase grid) || e.AdorningEditor == null)
            {
                return;
            }

            // Hiding first frees the editor: a WPF visual can have only one visual parent, so
            // adding it to the new adorner would fail otherwise. If no layer is found below, the
            // old editor stays hidden.
            HideAdorner(grid);
            var cellValuePresenter = CellValuePresenter.FromCell(e.AdornedCell);
            var adornerLayer = cellValuePresenter == null ? null : AdornerLayer.GetAdornerLayer(cellValuePresenter);
            if (adornerLayer == null)
            {
                return;
            }

            var adorner = new EditorAdorner(cellValuePresenter, e.AdorningEditor);
            adornerLayer.Add(adorner);
            grid.SetValue(EditorAdornerProperty, adorner);
            // Release collapsed the editor, so it is made visible again before it takes focus.
            e.AdorningEditor.Visibility = Visibility.Visible;
            e.AdorningEditor.Focus();
        }

        /// <summary>
        /// Holds the editor over the cell, at the cell's size.
        /// </summary>
        private class EditorAdorner : Adorner
        {
            private readonly Control _editor;

            public EditorAdorner(UIElement adornedElement, Control editor)
                : base(adornedElement)
            {
                _editor = editor;
                AddVisualChild(_editor);
            }

            /// <summary>
            /// Frees the editor, which is reused for the next cell.
            /// </summary>
            public void Release()
            {
                RemoveVisualChild(_editor);
                _editor.Visibility = Visibility.Collapsed;
            }

            protected override int VisualChildrenCount => 1;

            protected override Visual GetVisualChild(int index)
            {
                return _editor;
            }

            protected override Size MeasureOverride(Size constraint)
            {
                // Measured and arranged at the cell's render size, ignoring the layer's
                // constraint, so the editor covers the cell exactly.
                _editor.Measure(AdornedElement.RenderSize);
                return AdornedElement.RenderSize;
            }

            protected override Size ArrangeOverride(Size finalSize)
            {
                _editor.Arrange(new Rect(AdornedElement.RenderSize));
                return finalSize;
            }
        }
    }
}
