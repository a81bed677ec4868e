/*
 * Draws hover feedback on a WPF Grid that renders one designer panel and records where a new
 * control would go if the user clicked now. UpdateGridHighlighting is the entry point. It puts an
 * overlay Canvas on top of the grid and finds the control cell under the mouse. IsPointingAbove,
 * IsPointingBelow, IsPointingLeft and IsPointingRight then sort the position into a zone, and the
 * matching HighlightInsert method draws borders and red insertion lines. When a toolbox control is
 * selected, UpdateNewControlPreview appends a faded copy of it from a lazily built cache, and
 * ClearNewControlPreview removes that copy together with its row or column. The fields hold the
 * last call's result for the getters, and _selectionForInsertion also feeds the next call's
 * above/below decision.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer;
using Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Designer;
using Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Resources.Views;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Brushes = System.Windows.Media.Brushes;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Helpers
{
    /// <summary>
    /// One instance serves one FormDesignerPreviewPane. The overlay canvas and the preview element
    /// are created and moved between grids by this instance alone, so all grid changes for hover
    /// feedback should go through its methods.
    /// </summary>
    internal class DesignerHoveringHelper
    {
        /// <summary>
        /// Declared as flags, but every assignment in this class stores a single value, so the
        /// comparisons with == in IsPointingAbove, IsPointingBelow and the preview switch match
        /// exactly one zone.
        /// </summary>
        [Flags]
        public enum SelectionKind
        {
            None = 0,
            Top = 1 << 0,
            Bottom = 1 << 1,
            Left = 1 << 2,
            Right = 1 << 3
        }

        /// <summary>
        /// TryFindResource returns null when the key is missing, and the as-cast turns a non-Brush
        /// into null, so the designer falls back to a fixed colour in both cases. Each read does a
        /// fresh lookup, so a resource change takes effect on the next drawing.
        /// </summary>
        private static Brush DefaultFocusColorBrush => Application.Current.TryFindResource(UserInterfaceComponent.UiCore.Brushes.DefaultFocusColorBrush) as Brush ?? Brushes.SkyBlue;
        private static Brush DefaultHoverColorBrush => Application.Current.TryFindResource(UserInterfaceComponent.UiCore.Brushes.ModernHoverBackgroundColorBrush) as Brush ?? Brushes.SkyBlue;
        private static Brush FormDesignerHoverColorBrush => Application.Current.TryFindResource(UserInterfaceComponent.UiCore.Brushes.ModernTextSelectColorBrush) as Brush ?? Brushes.DodgerBlue;

        /// <summary>
        /// Source of the DataContext (the designer window model), the vertical-wrapping toggle, the
        /// selected toolbox type, and the refresh and selection callbacks.
        /// </summary>
        private readonly FormDesignerPreviewPane _parentDesigner;

        /// <summary>
        /// Overlay that holds every border and line drawn for the current hover. It is null until
        /// the first UpdateGridHighlighting and again after ClearCanvas. It lives in at most one
        /// grid at a time.
        /// </summary>
        private Canvas _highlightCanvas;

        /// <summary>
        /// Control whose cell contained the mouse in the last UpdateGridHighlighting call. It is
        /// null when the mouse was over free panel space or when a container was highlighted with
        /// the pointer tool.
        /// </summary>
        private DesignerAndWpfControlPair? _highlightedControl;
        /// <summary>
        /// Panel and grid that the last hover was evaluated against. It is set on every path that
        /// reaches the control scan or the empty-panel branch.
        /// </summary>
        private PanelAndWpfGridPair? _highlightedFormElementsParent;
        /// <summary>
        /// Zone chosen by the last hover. It is reset to None whenever the result is "append at the
        /// end of the panel". It also shifts the above/below boundary on the next call.
        /// </summary>
        private SelectionKind _selectionForInsertion;

        /// <summary>
        /// Cached control currently shown as the insertion preview, or null. ClearNewControlPreview
        /// uses it to find the grid and the row or column to undo.
        /// </summary>
        private FrameworkElement _wpfElementPreview;

        /// <summary>
        /// Preview controls keyed by the control type's FullName, built once and reused for every
        /// later preview, including in other grids.
        /// </summary>
        private Dictionary<string, DesignerAndWpfControlPair> _previewControlsCache;

        public DesignerHoveringHelper(FormDesignerPreviewPane parentDesigner)
        {
            _parentDesigner = parentDesigner;

            ResetHighlighedAndPreview();
        }

        /// <summary>
        /// Builds the cache on the first preview request. Later calls return at once, so the form
        /// usage kind of the first model passed in decides which control types are available for
        /// the lifetime of this helper.
        /// </summary>
        private void SetupPreviewControlsCache(FormDesignerWindowModel formDesignerWindowModel)
        {
            // The cache is never rebuilt. A control shown as a preview is the same instance each
            // time, only moved between grids.
            if (_previewControlsCache != null) {
                return;
            }

            // No need to refresh any data, just creating the controls once is enough.
            _previewControlsCache = new Dictionary<string, DesignerAndWpfControlPair>();
            // Only the types returned for project and organization contexts and the model's usage
            // kind get a cache entry. Any other selected type makes the dictionary lookup in
            // UpdateNewControlPreview fail.
            foreach (Type formControlType in FormControlAttribute.GetAvailableFormControls(
                         true,
                         FormControlContextAvailabilityKind.Project | FormControlContextAvailabilityKind.Organization,
                         formDesignerWindowModel.FormUsageKind)) {

                _previewControlsCache.Add(
                    formControlType.FullName,
                    DesignerLayoutBuilder.CreateControl(formDesignerWindowModel, formControlType)
                );
            }
        }

        /// <summary>
        /// Only drops references and resets the zone to None. The canvas and any preview element
        /// stay attached to whatever grid they are in.
        /// </summary>
        public void ResetHighlighedAndPreview()
        {
            _highlightedControl = null;
            _highlightedFormElementsParent = null;
            _wpfElementPreview = null;
            _selectionForInsertion = SelectionKind.None;
        }

        /// <summary>
        /// Empties the overlay and detaches it from wpfGrid when it is still a child there. The
        /// field is nulled either way, so the next UpdateGridHighlighting creates a new canvas.
        /// </summary>
        public void ClearCanvas(Grid wpfGrid)
        {
            if (_highlightCanvas != null)
            {
                // to clear all objects in the canvas
                _highlightCanvas.Children.Clear();
                // remove the canvas from the grid
                if (wpfGrid.Children.Contains(_highlightCanvas))
                {
                    wpfGrid.Children.Remove(_highlightCanvas);
                }
                _highlightCanvas = null;
            }
        }

        /// <summary>
        /// Equivalent to a non-dragging hover. With the pointer tool this only highlights
        /// containers and never shows insertion zones.
        /// </summary>
        public bool UpdateGridHighlighting(Point mousePositionRelativeToGrid, Grid wpfGrid, FormControlPanelViewModel designerPanel)
        {
            return UpdateGridHighlighting(mousePositionRelativeToGrid, wpfGrid, designerPanel, false);
        }

        /// <summary>
        /// Returns false when the window model is missing, when no toolbox item is selected, or
        /// when the mouse is in a control's cell but in none of its four zones. Otherwise it
        /// returns true. It reads layout results (Offset, ActualWidth, DesiredSize,
        /// TransformToAncestor), so the grid must already be measured and arranged.
        /// </summary>
        public bool UpdateGridHighlighting(Point mousePositionRelativeToGrid, Grid wpfGrid, FormControlPanelViewModel designerPanel, bool isDragging)
        {
            // Without the designer window model nothing is drawn and the previous overlay content
            // is left unchanged.
            if (_parentDesigner.DataContext is not FormDesignerWindowModel formDesigner)
            {
                return false;
            }

            // The canvas is created lazily and reused. Later calls clear it instead of allocating
            // a new one.
            if (_highlightCanvas == null)
            {
                // Make sure the canvas covers the whole panel so that the highlighting can be drawn anywhere on it.
                _highlightCanvas = new Canvas{ IsHitTestVisible = false };
                // IsHitTestVisible is false on the canvas, so the overlay never captures the mouse
                // events that drive this method.
                wpfGrid.Children.Add(_highlightCanvas);
                Grid.SetColumn(_highlightCanvas, 0);
                Grid.SetRow(_highlightCanvas, 0);
                // Grid clamps spans to the definitions it has, so int.MaxValue makes the canvas
                // cover every cell, including rows or columns the preview adds later.
                Grid.SetColumnSpan(_highlightCanvas, int.MaxValue);
                Grid.SetRowSpan(_highlightCanvas, int.MaxValue);
                // One below int.MaxValue, so the overlay draws above grid children that keep the
                // default z-index of 0, including the preview control added later.
                Panel.SetZIndex(_highlightCanvas, int.MaxValue - 1);
            }
            else
            {
                // Removes the previous call's shapes, so each call draws the hover state from
                // scratch.
                _highlightCanvas.Children.Clear();
                Grid highlightGrid = _highlightCanvas.TryFindParent<Grid>();
                // The canvas is moved when TryFindParent yields a different Grid, so a hover over
                // a nested or rebuilt panel grid draws in that grid's coordinates.
                if (highlightGrid != null && !highlightGrid.Equals(wpfGrid))
                {
                    // needed in the case when a new grid has been created but we need to highlight the same canvas
                    highlightGrid.Children.Remove(_highlightCanvas);
                    wpfGrid.Children.Add(_highlightCanvas);
                }
            }

            // The pointer tool means selecting existing controls; any other selected item is a
            // control type to insert.
            bool isPointerToolSelected = formDesigner.ToolboxPane.Groups.Any(group => group.Items.Any(item => item.IsPointer && item.IsSelected));

            bool isPointingAtControl = false; // false =  pointing at the panel safe zone
            // With nothing selected in the toolbox there is no hover feedback. The overlay has
            // already been cleared above, so the grid shows nothing.
            if (!isPointerToolSelected && !formDesigner.ToolboxPane.Groups.Any(group => group.Items.Any(item => item.IsSelected)))
            {
                return false;
            }

            // Arrow for selecting and cross for inserting. The cursor is set before any early
            // return below, so it follows the tool even when nothing is highlighted.
            wpfGrid.Cursor = isPointerToolSelected ?
                Cursors.Arrow :
                Cursors.Cross;

            if (!isPointerToolSelected)
            {
                _parentDesigner.UpdateFormElementSelection(0.1);
            }

            // Panels with controls are scanned cell by cell. An empty panel only gets a border and
            // the preview in the else branch.
            if (designerPanel.Controls.Count > 0)
            {
                // for grids, the origin is {0,0}
                Point mousePosition = new(mousePositionRelativeToGrid.X, mousePositionRelativeToGrid.Y);

                // Accumulates the extent of the scanned cells along the panel's orientation. After
                // the loop it marks where the end-of-panel line goes and whether free space
                // remains.
                Size combinedSize = new();

                for (var i = 0; i < designerPanel.Controls.Count; i++)
                {
                    FormControlViewModel designerElement = designerPanel.Controls[i];
                    
                    // Controls are paired with their WPF elements by DataContext reference, so
                    // this relies on each generated element having the view model itself as
                    // DataContext.
                    FrameworkElement wpfElement = wpfGrid.Children.Cast<FrameworkElement>().FirstOrDefault(child => child != null && child.DataContext == designerElement);
                    if (wpfElement == null)
                    {
                        // A control without a matching element stops the scan. The code after the
                        // loop then treats the mouse as pointing at free panel space.
                        break;
                    }

                    // Grid coordinates of the element's own origin. They are used for container
                    // highlighting and tab hit tests, which work on the element rather than its
                    // cell.
                    Point relativePosition = wpfElement.TransformToAncestor(wpfGrid).Transform(new Point(0, 0));

                    // Control i is assumed to sit in column i (horizontal) or row i (vertical), so
                    // the cell's Offset gives its origin. When the grid has fewer definitions, the
                    // element's transformed position is used instead. The axis across the
                    // orientation is overwritten below.
                    Point relativeElementPosition = new(
                        wpfGrid.ColumnDefinitions.Count > i ?
                            wpfGrid.ColumnDefinitions[i].Offset :
                            relativePosition.X,
                        wpfGrid.RowDefinitions.Count > i ?
                            wpfGrid.RowDefinitions[i].Offset :
                            relativePosition.Y);
                    
                    // Cell size follows the same rule as the position: the definition's actual
                    // size when it exists, otherwise the element's actual size.
                    Size relativeElementSize = new(
                        wpfGrid.ColumnDefinitions.Count > i ?
                            wpfGrid.ColumnDefinitions[i].ActualWidth :
                            wpfElement.ActualWidth,
                        wpfGrid.RowDefinitions.Count > i ?
                            wpfGrid.RowDefinitions[i].ActualHeight :
                            wpfElement.ActualHeight);

                    // For stretched or centred controls the zones use the whole cell. Otherwise
                    // they use the element's desired size, so the padding beyond a left- or
                    // top-aligned control maps to relative coordinates above 1.
                    Size desiredElementSize = new(
                        (designerElement.HorizontalAlignment == HorizontalAlignmentKind.Stretch || wpfElement.HorizontalAlignment == HorizontalAlignment.Center) ?
                            relativeElementSize.Width :
                            wpfElement.DesiredSize.Width,
                        (designerElement.VerticalAlignment == VerticalAlignmentKind.Stretch || wpfElement.VerticalAlignment == VerticalAlignment.Center) ?
                            relativeElementSize.Height :
                            wpfElement.DesiredSize.Height
                    );

                    // In a horizontal panel each cell spans the full first row, so hit testing
                    // covers the whole height even when the control is shorter. The width adds to
                    // combinedSize, while the height keeps the tallest cell.
                    if (designerPanel.Orientation == OrientationKind.Horizontal)
                    {
                        // horizontal
                        relativeElementPosition.Y = wpfGrid.RowDefinitions.First().Offset;
                        relativeElementSize.Height = wpfGrid.RowDefinitions.First().ActualHeight;

                        combinedSize.Width += relativeElementSize.Width;
                        combinedSize.Height = Math.Max(relativeElementSize.Height, combinedSize.Height);
                    }
                    else
                    {
                        // vertical
                        relativeElementPosition.X = wpfGrid.ColumnDefinitions.First().Offset;
                        relativeElementSize.Width = wpfGrid.ColumnDefinitions.First().ActualWidth;
                        
                        combinedSize.Width = Math.Max(relativeElementSize.Width, combinedSize.Width);
                        combinedSize.Height += relativeElementSize.Height;
                    }

                    // Edges count as inside, so a point on a shared boundary belongs to the
                    // earlier control, because the loop returns or breaks on the first hit.
                    if (mousePosition.X >= relativeElementPosition.X && mousePosition.X <= relativeElementPosition.X + relativeElementSize.Width
                        && mousePosition.Y >= relativeElementPosition.Y && mousePosition.Y <= relativeElementPosition.Y + relativeElementSize.Height)
                    {
                        // Recorded before the zone is known. If no zone matches, these values stay
                        // set while the method returns false.
                        _highlightedControl = new DesignerAndWpfControlPair(designerElement, wpfElement);
                        _highlightedFormElementsParent = new PanelAndWpfGridPair(designerPanel, wpfGrid);

                        // A pointer hover without dragging only highlights containers, so the
                        // insertion zones below are skipped.
                        if (isPointerToolSelected && !isDragging)
                        {
                            // A false result means this cell is not a highlightable container or
                            // the mouse lies outside the element plus its margins. The scan then
                            // continues with the next control.
                            if (!HandlePointingAtControl(wpfGrid, designerElement, mousePosition, relativePosition, wpfElement, ref isPointingAtControl))
                            {
                                continue;
                            }
                            
                            // Border around the whole grid. It is grown by twice the 4-unit stroke
                            // and shifted back by one stroke, so a 200 by 100 grid gets a 208 by
                            // 108 rectangle at (-4, -4), centred on the grid.
                            Rectangle border = new() {
                                Stroke = DefaultFocusColorBrush,
                                StrokeThickness = 4,
                                StrokeLineJoin = PenLineJoin.Round,
                                StrokeMiterLimit = 5,
                                Opacity = 0.5,
                                Width = wpfGrid.ActualWidth + 2 * 4,
                                Height = wpfGrid.ActualHeight + 2 * 4
                            };
                            _highlightCanvas.Children.Add(border);
                            Canvas.SetLeft(border, -border.StrokeThickness);
                            Canvas.SetTop(border, -border.StrokeThickness);

                            // After this break the code below clears _highlightedControl and
                            // returns true early, because HandlePointingAtControl has set
                            // isPointingAtControl.
                            break;
                        }

                        // note that when the designer element position differs from the wpfElement (desired) position theese are the padding areas
                        Point mouseRelativeToElement = new((mousePosition.X - relativeElementPosition.X) / relativeElementSize.Width, (mousePosition.Y - relativeElementPosition.Y) / relativeElementSize.Height);
                        Point mouseRelativeToElementDesired = new((mousePosition.X - relativeElementPosition.X) / desiredElementSize.Width, (mousePosition.Y - relativeElementPosition.Y) / desiredElementSize.Height);

                        // The checks run in the order above, below, left, right, so a corner point
                        // claimed by both IsPointingAbove and IsPointingLeft is always treated as
                        // above. Each Highlight method sets _selectionForInsertion.
                        if (IsPointingAbove(designerElement, designerPanel, mouseRelativeToElement, mouseRelativeToElementDesired, desiredElementSize))
                        {
                            // up
                            HighlightInsertAbove(wpfGrid, designerPanel, relativeElementSize, wpfElement, relativeElementPosition);
                        }
                        else if (IsPointingBelow(designerElement, designerPanel, mouseRelativeToElement, mouseRelativeToElementDesired, desiredElementSize))
                        {
                            // down
                            if (HighlightInsertBelow(wpfGrid, designerPanel, i, relativeElementSize, wpfElement, relativeElementPosition, desiredElementSize, designerElement))
                            {
                                // True means the last control in a vertical panel. Breaking falls
                                // through to the end-of-panel branch, so "below the last control"
                                // is drawn and recorded as an append with SelectionKind.None.
                                break;
                            }
                        }
                        else if (IsPointingLeft(designerElement, designerPanel, mouseRelativeToElement, mouseRelativeToElementDesired, desiredElementSize))
                        {
                            // left
                            HighlightInsertLeft(wpfGrid, designerPanel, relativeElementPosition, wpfElement, relativeElementSize);
                        }
                        else if (IsPointingRight(designerElement, designerPanel, mouseRelativeToElement, mouseRelativeToElementDesired, desiredElementSize))
                        {
                            // right
                            if (HighlightInsertRight(wpfGrid, designerPanel, i, relativeElementSize, wpfElement, relativeElementPosition, designerElement, desiredElementSize))
                            {
                                // True means the last control in a horizontal panel, which also
                                // falls through to the append case after the loop.
                                break;
                            }
                        }
                        else
                        {
                            // The mouse is inside the cell but in none of the zones, for example
                            // in the middle of a control whose insertion directions are all ruled
                            // out. Nothing is drawn for it.
                            return false;
                        }

                        // A zone was found and drawn. Later controls are not examined.
                        return true;
                    }
                }

                // fall through if the mouse is not pointing at any element or the panel safe zone
                _selectionForInsertion = SelectionKind.None;
                _highlightedControl = null;
                _highlightedFormElementsParent = new PanelAndWpfGridPair(designerPanel, wpfGrid);

                // A highlighted container, or a hovered tab header, keeps its own feedback without
                // the panel border or preview.
                if (isPointingAtControl)
                {
                    return true;
                }

                // With the pointer tool and no drag, free panel space gets no highlight.
                if (isPointerToolSelected && !isDragging)
                {
                    return true;
                }

                // Same grid-wide border as used for container highlighting, marking the whole
                // panel as the target.
                Rectangle boundsRect = new() {
                    Stroke = DefaultFocusColorBrush,
                    StrokeThickness = 4,
                    StrokeLineJoin = PenLineJoin.Round,
                    StrokeMiterLimit = 5,
                    Opacity = 0.5,
                    Width = wpfGrid.ActualWidth + 2 * 4,
                    Height = wpfGrid.ActualHeight + 2 * 4
                };
                _highlightCanvas.Children.Add(boundsRect);
                Canvas.SetLeft(boundsRect, -boundsRect.StrokeThickness);
                Canvas.SetTop(boundsRect, -boundsRect.StrokeThickness);

                // construct and highlight a right or bottom ascii preview line for the grid
                Rectangle line = new() {
                    Fill = Brushes.IndianRed,
                    Stroke = Brushes.IndianRed,
                    StrokeThickness = 4,
                    StrokeLineJoin = PenLineJoin.Round,
                    StrokeMiterLimit = 5
                };
                // The red line sits at the end of the scanned cells: a vertical line after the
                // last column in horizontal panels, and a horizontal line after the last row
                // otherwise.
                Point rightBottomPosition;
                if (designerPanel.Orientation == OrientationKind.Horizontal)
                {
                    // vertical line - right
                    rightBottomPosition = new Point(combinedSize.Width, 0);

                    line.Width = 4;
                    line.Height = wpfGrid.ActualHeight;
                }
                else
                {
                    // horizontal line - bottom
                    rightBottomPosition = new Point(0, combinedSize.Height);

                    line.Width = wpfGrid.ActualWidth;
                    line.Height = 4;
                }
                _highlightCanvas.Children.Add(line);
                // Shifts the line back by half its own thickness so it is centred on the boundary.
                // For example, a combined width of 300 and a 4-wide line give Left = 298.
                Canvas.SetLeft(line, designerPanel.Orientation == OrientationKind.Horizontal ? (rightBottomPosition.X - (line.Width / 2)) : rightBottomPosition.X);
                Canvas.SetTop(line, designerPanel.Orientation == OrientationKind.Horizontal ? rightBottomPosition.Y : (rightBottomPosition.Y - (line.Height / 2)));

                // The preview is appended when a horizontal panel has width beyond its cells, or
                // when the grid's height exceeds the combined height. With no spare space only the
                // lines are shown.
                if ((designerPanel.Orientation == OrientationKind.Horizontal && wpfGrid.ActualWidth - combinedSize.Width > 0) ||
                    (wpfGrid.ActualHeight - combinedSize.Height > 0))
                {
                    UpdateNewControlPreview(wpfGrid, designerPanel);
                }
            }
            else
            {
                // Empty panel: the pointer tool shows nothing, while an insertion tool shows the
                // border and appends the preview as the first child.
                if (isPointerToolSelected && !isDragging)
                {
                    return true;
                }

                _selectionForInsertion = SelectionKind.None;
                _highlightedControl = null;
                _highlightedFormElementsParent = new PanelAndWpfGridPair(designerPanel, wpfGrid);
                Rectangle border = new() {
                    Stroke = DefaultFocusColorBrush,
                    StrokeThickness = 4,
                    StrokeLineJoin = PenLineJoin.Round,
                    StrokeMiterLimit = 5,
                    Opacity = 0.5,
                    Width = wpfGrid.ActualWidth + 2 * 4,
                    Height = wpfGrid.ActualHeight + 2 * 4
                };
                _highlightCanvas.Children.Add(border);
                Canvas.SetLeft(border, -border.StrokeThickness);
                Canvas.SetTop(border, -border.StrokeThickness);

                // _selectionForInsertion is None here, so the preview gets a new row or column at
                // index 0.
                UpdateNewControlPreview(wpfGrid, designerPanel);
            }
            return true;
        }

        /// <summary>
        /// Draws a translucent fill over a container under the pointer tool and reports through
        /// isPointingAtControl that the caller must not add panel feedback. relativeElementPosition
        /// receives the element's own transformed origin, not its cell offset.
        /// </summary>
        private bool HandlePointingAtControl(Grid wpfGrid, FormControlViewModel designerElement, Point mousePosition, Point relativeElementPosition, FrameworkElement wpfElement, ref bool isPointingAtControl)
        {
            // Only group boxes and tab pages among the panel types are highlighted. Other panels
            // return false, so the scan moves on to the next control.
            if (designerElement is FormControlPanelViewModel &&
                designerElement is not FormControlGroupBoxViewModel &&
                designerElement is not FormControlTabPageViewModel)
            {
                // plain panels are not highlighted
                return false;
            }

            // The bounds are widened by the element's margins on each side, so hovering in the
            // margin still counts as pointing at the element.
            if (mousePosition.X < relativeElementPosition.X - wpfElement.Margin.Left || mousePosition.X > relativeElementPosition.X + wpfElement.Margin.Right + wpfElement.ActualWidth ||
                mousePosition.Y < relativeElementPosition.Y - wpfElement.Margin.Top || mousePosition.Y > relativeElementPosition.Y + wpfElement.Margin.Bottom + wpfElement.ActualHeight)
            {
                // outside the element
                return false;
            }

            // Tab controls are filled only when the mouse is on the content area. A hovered tab
            // header sets the flag without drawing, which suppresses panel feedback.
            if (designerElement is FormControlTabControlViewModel)
            {
                // pointing at a tab header does not color the tab control
                if (wpfElement is TabControl extractTabControl)
                {
                    bool ifPointingAtTab = false;
                    // Each header is hit-tested in grid coordinates. The cast assumes every item
                    // of the tab control is a TabItem.
                    foreach (var tabItem in extractTabControl.Items.Cast<TabItem>())
                    {
                        Point tabRelativePosition = tabItem.TransformToAncestor(wpfGrid).Transform(new Point(0, 0));
                        if (mousePosition.X >= tabRelativePosition.X && mousePosition.X <= (tabRelativePosition.X + tabItem.ActualWidth) &&
                            mousePosition.Y >= tabRelativePosition.Y && mousePosition.Y <= (tabRelativePosition.Y + tabItem.ActualHeight))
                        {
                            ifPointingAtTab = true;
                            break;
                        }
                    }

                    if (ifPointingAtTab)
                    {
                        isPointingAtControl = true;
                        return true;
                    }
                }
            }

            // highlighting the container by coloring it.
            Rectangle rectangle = new() {
                Width = wpfElement.ActualWidth,
                Height = wpfElement.ActualHeight,
                Fill = FormDesignerHoverColorBrush,
                Stroke = FormDesignerHoverColorBrush,
                StrokeThickness = 4,
                StrokeLineJoin = PenLineJoin.Round,
                Opacity = 0.5
            };
            // The fill is placed at the element's origin with its actual size, so margins are not
            // coloured even though they count for the hit test above.
            _highlightCanvas.Children.Add(rectangle);
            Canvas.SetLeft(rectangle, relativeElementPosition.X);
            Canvas.SetTop(rectangle, relativeElementPosition.Y);

            isPointingAtControl = true;
            return true;
        }

        /// <summary>
        /// Returns whether the mouse is in the element's left zone. By default that is the left 20%
        /// of the desired width. When the height is at most 15% of the width (isSquare), the whole
        /// strip counts. Otherwise the top and bottom thirds are cut diagonally so the corners are
        /// shared with the above and below zones.
        /// </summary>
        private bool IsPointingLeft(FormControlViewModel designerElement, FormControlPanelViewModel designerPanel, Point mouseRelativeToElement, Point mouseRelativeToElementDesired, Size size)
        {
            // safe area for hovering over various part of the element is 20% of element width
            bool isSquare = size.Height / size.Width <= 0.15;
            double triggerWidth = 0.20; // 20%

            // hard-code specific checks for the separator element
            if (designerElement is FormControlSeparatorViewModel)
            {
                // Separators never accept a left insertion in vertical panels. In horizontal
                // panels their left half counts.
                if (designerPanel.Orientation == OrientationKind.Vertical)
                {
                    return false;
                }

                isSquare = true;
                triggerWidth = 0.50; // 50%
            }

            bool isPointingLeft;
            if (isSquare)
            {
                // For example, desired X = 0.1 is left for any Y.
                isPointingLeft = mouseRelativeToElementDesired.X < triggerWidth;
            }
            else
            {
                // With X = 0.1: Y = 0.05 fails (Y must exceed X in the top third), Y = 0.5 passes,
                // and Y = 0.95 fails (it must stay below 1 - X = 0.9).
                isPointingLeft = mouseRelativeToElementDesired.X < triggerWidth // left 20% of the element
                    && ((mouseRelativeToElementDesired.Y < 0.33 && mouseRelativeToElementDesired.Y > mouseRelativeToElementDesired.X)
                    || (mouseRelativeToElementDesired.Y >= 0.33 && mouseRelativeToElementDesired.Y <= 0.66)
                    || (mouseRelativeToElementDesired.Y > 0.66 && mouseRelativeToElementDesired.Y < (1 - mouseRelativeToElementDesired.X)));
            }

            // in vertical panels only the left half of the element counts
            bool isNotLastElementOrInVerticalOrientation = designerPanel.Orientation != OrientationKind.Vertical || mouseRelativeToElementDesired.X < 0.5;

            // Plain panels (panels that are not group boxes) inside a vertical panel never get
            // left or right insertion.
            bool ifDesignerElementIsNotADesignerPanelInHorizontalOrientation = !(designerPanel.Orientation == OrientationKind.Vertical && designerElement is FormControlPanelViewModel && designerElement is not FormControlGroupBoxViewModel);

            // All three conditions must hold. The vertical-panel condition is redundant for the
            // 20% strip but not for separators.
            return isPointingLeft && isNotLastElementOrInVerticalOrientation && ifDesignerElementIsNotADesignerPanelInHorizontalOrientation;
        }

        /// <summary>
        /// Draws the right-insertion line and border and returns false. It returns true without
        /// drawing for the last control of a horizontal panel, so the caller can fall through to
        /// the end-of-panel append.
        /// </summary>
        private bool HighlightInsertRight(Grid wpfGrid, FormControlPanelViewModel designerPanel, int i, Size size, FrameworkElement wpfElement, Point relativePosition, FormControlViewModel designerElement, Size desiredSize)
        {
            // no ascii box preview for the last element
            if (designerPanel.Orientation == OrientationKind.Horizontal && i == designerPanel.Controls.Count - 1)
            {
                return true;
            }

            // Recorded before drawing, so the next hover and the getters see Right even when the
            // preview call below adds nothing.
            _selectionForInsertion = SelectionKind.Right;
            // construct and highlight a right ascii preview line
            Rectangle rightAsciiLine = new()
            {
                Width = 4,
                Height = size.Height - wpfElement.Margin.Top,
                Fill = Brushes.IndianRed,
                Stroke = Brushes.IndianRed,
                StrokeThickness = 4,
                StrokeLineJoin = PenLineJoin.Round,
                StrokeMiterLimit = 5
            };

            _highlightCanvas.Children.Add(rightAsciiLine);
            Canvas.SetTop(rightAsciiLine, relativePosition.Y + wpfElement.Margin.Top);
            // The z-index orders shapes inside the canvas, so the line stays above the border that
            // is added after it.
            Panel.SetZIndex(rightAsciiLine, int.MaxValue);

            if (designerPanel.Orientation == OrientationKind.Horizontal)
            {
                // The line is placed at the cell's right edge plus half the next control's left
                // margin, which centres it in the gap. For example, X 100, width 80 and a next
                // margin of 10 give Left = 100 + 80 - 2 + 5 = 183.
                Canvas.SetLeft(rightAsciiLine, relativePosition.X + size.Width - (rightAsciiLine.Width / 2) + GetNextControlMarginOrDefault(wpfGrid, designerPanel, designerElement).Left / 2);

                Rectangle newBorder = new() {
                    Stroke = DefaultFocusColorBrush,
                    StrokeThickness = 4,
                    StrokeLineJoin = PenLineJoin.Round,
                    StrokeMiterLimit = 5,
                    Opacity = 0.5,
                    Width = wpfGrid.ActualWidth + 2 * 4,
                    Height = wpfGrid.ActualHeight + 2 * 4
                };
                _highlightCanvas.Children.Add(newBorder);
                Canvas.SetLeft(newBorder, -newBorder.StrokeThickness);
                Canvas.SetTop(newBorder, -newBorder.StrokeThickness);

                // A right insertion between controls of a horizontal panel shows no preview
                // control; any earlier preview is removed.
                ClearNewControlPreview();
            }
            else
            {
                // In vertical panels the line follows the control's desired right edge rather than
                // the full cell width.
                Canvas.SetLeft(rightAsciiLine, relativePosition.X + desiredSize.Width - (rightAsciiLine.Width / 2));

                Rectangle border = new() {
                    Stroke = DefaultFocusColorBrush,
                    StrokeThickness = 4,
                    StrokeLineJoin = PenLineJoin.Round,
                    StrokeMiterLimit = 5,
                    Opacity = 0.5,
                    Width = size.Width + 2 * 4,
                    Height = size.Height - wpfElement.Margin.Top + 2 * 4
                };

                _highlightCanvas.Children.Add(border);
                Canvas.SetLeft(border, relativePosition.X - border.StrokeThickness);
                Canvas.SetTop(border, relativePosition.Y + wpfElement.Margin.Top - border.StrokeThickness);

                // In a vertical panel the Right case of UpdateNewControlPreview returns before
                // adding the control, so this call only removes the previous preview.
                UpdateNewControlPreview(wpfGrid, designerPanel);
            }
            return false;
        }

        /// <summary>
        /// Mirror of IsPointingLeft around X = 0.5: the right 20% of the desired width, or the
        /// right half for separators in horizontal panels. The same diagonal corner rules apply.
        /// </summary>
        private bool IsPointingRight(FormControlViewModel designerElement, FormControlPanelViewModel designerPanel, Point mouseRelativeToElement, Point mouseRelativeToElementDesired, Size size)
        {
            // safe area for hovering over various part of the element is 20% of element width
            bool isSquare = size.Height / size.Width <= 0.15;
            double triggerWidth = 0.20; // 20%

            // hard-code specific checks for the separator element
            if (designerElement is FormControlSeparatorViewModel)
            {
                if (designerPanel.Orientation == OrientationKind.Vertical)
                {
                    return false;
                }

                isSquare = true;
                triggerWidth = 0.50; // 50%
            }

            bool isPointingRight;
            if (isSquare)
            {
                // For example, with the default trigger width, desired X above 0.8 counts. Padding
                // beyond a left-aligned control, where X exceeds 1, also counts.
                isPointingRight = mouseRelativeToElementDesired.X > (1 - triggerWidth);
            }
            else
            {
                // With X = 0.9: in the top third Y must exceed 0.1, and in the bottom third Y must
                // stay below 0.9, so the corners near the top and bottom edges go to the vertical
                // zones.
                isPointingRight = mouseRelativeToElementDesired.X > (1 - triggerWidth) // right 20% of the element
                    && ((mouseRelativeToElementDesired.Y < 0.33 && mouseRelativeToElementDesired.Y > (1 - mouseRelativeToElementDesired.X))
                    || (mouseRelativeToElementDesired.Y >= 0.33 && mouseRelativeToElementDesired.Y <= 0.66)
                    || (mouseRelativeToElementDesired.Y > 0.66 && mouseRelativeToElementDesired.Y < mouseRelativeToElementDesired.X));
            }

            // notes for IsPointingLeft apply here
            bool isNotLastElementInVerticalOrientation = designerPanel.Orientation != OrientationKind.Vertical || mouseRelativeToElementDesired.X >= 0.5;
            bool ifDesignerElementIsNotADesignerPanelInHorizontalOrientation = !(designerPanel.Orientation == OrientationKind.Vertical && designerElement is FormControlPanelViewModel && designerElement is not FormControlGroupBoxViewModel);

            // Because the checks run in order above, below, left, right, this zone only wins when
            // none of the other three matched.
            return isPointingRight && isNotLastElementInVerticalOrientation && ifDesignerElementIsNotADesignerPanelInHorizontalOrientation;
        }

        /// <summary>
        /// Sets the Left zone, drops any preview, and draws a border and a red line at the
        /// control's left edge. A horizontal panel gets a panel-wide border and a full-height line.
        /// A vertical panel gets a border around the cell.
        /// </summary>
        private void HighlightInsertLeft(Grid wpfGrid, FormControlPanelViewModel designerPanel, Point relativePosition, FrameworkElement wpfElement, Size size)
        {
            _selectionForInsertion = SelectionKind.Left;

            // Inserting before an existing control has no preview, because UpdateNewControlPreview
            // only appends at the end.
            ClearNewControlPreview();

            if (designerPanel.Orientation == OrientationKind.Horizontal)
            {
                Rectangle border = new() {
                    Stroke = DefaultFocusColorBrush,
                    StrokeThickness = 4,
                    StrokeLineJoin = PenLineJoin.Round,
                    StrokeMiterLimit = 5,
                    Opacity = 0.5,
                    Width = wpfGrid.ActualWidth + 2 * 4,
                    Height = wpfGrid.ActualHeight + 2 * 4
                };
                _highlightCanvas.Children.Add(border);
                Canvas.SetLeft(border, -border.StrokeThickness);
                Canvas.SetTop(border, -border.StrokeThickness);

                // construct and highlight a left preview line for the grid
                var leftLine = new Rectangle {
                    Width = 4,
                    Height = wpfGrid.ActualHeight,
                    Fill = Brushes.IndianRed,
                    Stroke = Brushes.IndianRed,
                    StrokeThickness = 4,
                    StrokeLineJoin = PenLineJoin.Round,
                    StrokeMiterLimit = 5
                };
                _highlightCanvas.Children.Add(leftLine);
                // The line is centred in the control's left margin gap. A cell at X 120 with a
                // left margin of 10 gives Left = 120 - 2 + 5 = 123, so the line is centred at 125.
                Canvas.SetLeft(leftLine, relativePosition.X - (leftLine.Width / 2) + wpfElement.Margin.Left / 2);
                Canvas.SetTop(leftLine, relativePosition.Y);
            }
            else
            {
                // construct a border preview for the grid
                Rectangle border = new() {
                    Stroke = DefaultFocusColorBrush,
                    StrokeThickness = 4,
                    StrokeLineJoin = PenLineJoin.Round,
                    StrokeMiterLimit = 5,
                    Opacity = 0.5,
                    Width = size.Width + 2 * 4,
                    Height = size.Height - wpfElement.Margin.Top + 2 * 4
                };
                // The top margin is cut from the height and the top edge is moved down by it, so
                // the border frames the control without the gap above it.
                _highlightCanvas.Children.Add(border);
                Canvas.SetLeft(border, relativePosition.X - border.StrokeThickness);
                Canvas.SetTop(border, relativePosition.Y + wpfElement.Margin.Top - border.StrokeThickness);

                // construct and highlight a left ascii preview line
                Rectangle leftAsciiLine = new() {
                    Width = 4,
                    Height = size.Height - wpfElement.Margin.Top,
                    Fill = Brushes.IndianRed,
                    Stroke = Brushes.IndianRed,
                    StrokeThickness = 4,
                    StrokeLineJoin = PenLineJoin.Round,
                    StrokeMiterLimit = 5
                };
                _highlightCanvas.Children.Add(leftAsciiLine);
                // The same centring in the left margin as in the horizontal branch, limited to the
                // cell's height below the top margin.
                Canvas.SetLeft(leftAsciiLine, relativePosition.X - (leftAsciiLine.Width / 2) + wpfElement.Margin.Left / 2);
                Canvas.SetTop(leftAsciiLine, relativePosition.Y + wpfElement.Margin.Top);
            }
        }

        /// <summary>
        /// Returns whether the mouse is in the element's bottom zone. The middle 60% of the width
        /// compares Y against a centre that depends on the previous zone. Outside that band, for
        /// elements that are not flat (isSquare false), diagonal corners apply.
        /// </summary>
        private bool IsPointingBelow(FormControlViewModel designerElement, FormControlPanelViewModel designerPanel, Point mouseRelativeToElement, Point mouseRelativeToElementDesired, Size size)
        {
            // the corner areas are 20% of the element width
            bool isSquare = size.Height / size.Width <= 0.15;
            // the center shifts with the current selection so that the highlighting does not flicker between top and bottom
            double center = 0.50;

            // Hysteresis: after Top the boundary moves down to 0.55 (or 0.66 for flat elements),
            // so a mouse at Y = 0.52 stays above instead of flickering.
            if (_selectionForInsertion == SelectionKind.Top)
            {
                center = isSquare ? 0.66 : 0.55;
            }

            // After Bottom the boundary moves up to 0.45 (or 0.34), so small moves back up keep
            // the bottom selection.
            if (_selectionForInsertion == SelectionKind.Bottom)
            {
                center = isSquare ? 0.34 : 0.45;
            }

            // plain panels inside a vertical panel always count as pointing below
            bool isPointingBottom = designerElement is FormControlPanelViewModel &&
                                    designerElement is not FormControlGroupBoxViewModel &&
                                    designerPanel.Orientation == OrientationKind.Vertical;

            // Plain panels in a vertical panel skip the geometry, so any point not already claimed
            // by IsPointingAbove counts as below.
            if (!isPointingBottom)
            {
                if (isSquare)
                {
                    isPointingBottom = mouseRelativeToElementDesired.X > 0.2 && mouseRelativeToElementDesired.X < 0.8 && mouseRelativeToElementDesired.Y >= center;
                }
                else
                {
                    // The corners split diagonally. With X = 0.1, Y must be at least 0.9. With X =
                    // 0.9, Y must be at least 0.9. In the middle band, Y must reach the current
                    // centre.
                    isPointingBottom = mouseRelativeToElementDesired.X < 0.2 &&
                                         (1 - mouseRelativeToElementDesired.Y) <= mouseRelativeToElementDesired.X
                                         || mouseRelativeToElementDesired.X > 0.2 && mouseRelativeToElementDesired.X < 0.8 && mouseRelativeToElementDesired.Y >= center
                                         || mouseRelativeToElementDesired.X > 0.8 && mouseRelativeToElementDesired.Y >= mouseRelativeToElementDesired.X;

                }
            }

            // In vertical panels the lower half is additionally required, even when the hysteresis
            // centre is lower.
            bool isNotLastElementOrHorizontalOrientation = designerPanel.Orientation == OrientationKind.Horizontal || mouseRelativeToElementDesired.Y >= 0.5;
            bool ifDesignerElementIsNotADesignerPanelInVerticalOrientation = !(designerPanel.Orientation == OrientationKind.Horizontal && designerElement is FormControlPanelViewModel && designerElement is not FormControlGroupBoxViewModel);
            // In horizontal panels, above and below are only offered when vertical wrapping is
            // toggled in the designer pane.
            bool ifVerticalWrappingAndOrientationIsHorizontal = _parentDesigner.IsVerticalWrappingToggled || designerPanel.Orientation != OrientationKind.Horizontal;

            // Plain panels in a horizontal panel never take a below insertion.
            return isPointingBottom && isNotLastElementOrHorizontalOrientation && ifDesignerElementIsNotADesignerPanelInVerticalOrientation && ifVerticalWrappingAndOrientationIsHorizontal;
        }

        /// <summary>
        /// Draws the bottom-insertion line and border and returns false. It returns true without
        /// drawing for the last control of a vertical panel, so the caller falls through to the
        /// end-of-panel append.
        /// </summary>
        private bool HighlightInsertBelow(Grid wpfGrid, FormControlPanelViewModel designerPanel, int i, Size size, FrameworkElement wpfElement, Point relativePosition, Size desiredSize, FormControlViewModel designerElement)
        {
            // no ascii box preview for the last element
            if (designerPanel.Orientation != OrientationKind.Horizontal && i == designerPanel.Controls.Count - 1)
            {
                // The last control of a horizontal panel still gets a below insertion here,
                // because only vertical panels fall through.
                return true;
            }

            _selectionForInsertion = SelectionKind.Bottom;

            // construct and highlight a bottom ascii preview line
            Rectangle bottomAsciiLine = new() {
                Width = size.Width - wpfElement.Margin.Left,
                Height = 4,
                Fill = Brushes.IndianRed,
                Stroke = Brushes.IndianRed,
                StrokeThickness = 4,
                StrokeLineJoin = PenLineJoin.Round,
                StrokeMiterLimit = 5
            };
            _highlightCanvas.Children.Add(bottomAsciiLine);
            Canvas.SetLeft(bottomAsciiLine, relativePosition.X + wpfElement.Margin.Left);
            // The z-index keeps the line above the border that is added after it within the
            // canvas.
            Panel.SetZIndex(bottomAsciiLine, int.MaxValue);

            if (designerPanel.Orientation == OrientationKind.Horizontal)
            {
                // In horizontal panels the line follows the control's desired bottom edge, and
                // only the cell is framed.
                Canvas.SetTop(bottomAsciiLine, relativePosition.Y + desiredSize.Height - (bottomAsciiLine.Height / 2));

                Rectangle newBorder = new() {
                    Stroke = DefaultFocusColorBrush,
                    StrokeThickness = 4,
                    StrokeLineJoin = PenLineJoin.Round,
                    StrokeMiterLimit = 5,
                    Opacity = 0.5,
                    Width = size.Width - wpfElement.Margin.Left + 2 * 4,
                    Height = size.Height + 2 * 4
                };
                _highlightCanvas.Children.Add(newBorder);
                Canvas.SetLeft(newBorder, relativePosition.X + wpfElement.Margin.Left - newBorder.StrokeThickness);
                Canvas.SetTop(newBorder, relativePosition.Y - newBorder.StrokeThickness);

                // The Bottom case of UpdateNewControlPreview returns in horizontal panels, so this
                // call only removes the previous preview.
                UpdateNewControlPreview(wpfGrid, designerPanel);
            }
            else
            {
                // The line is centred in the gap before the next control. A cell at Y 40, 30 high,
                // with a next top margin of 8 gives Top = 40 + 30 - 2 + 4 = 72.
                Canvas.SetTop(bottomAsciiLine, relativePosition.Y + size.Height - (bottomAsciiLine.Height / 2) + GetNextControlMarginOrDefault(wpfGrid, designerPanel, designerElement).Top / 2);

                Rectangle newBorder = new() {
                    Stroke = DefaultFocusColorBrush,
                    StrokeThickness = 4,
                    StrokeLineJoin = PenLineJoin.Round,
                    StrokeMiterLimit = 5,
                    Opacity = 0.5,
                    Width = wpfGrid.ActualWidth + 2 * 4,
                    Height = wpfGrid.ActualHeight + 2 * 4
                };
                _highlightCanvas.Children.Add(newBorder);
                Canvas.SetLeft(newBorder, -newBorder.StrokeThickness);
                Canvas.SetTop(newBorder, -newBorder.StrokeThickness);

                // An insertion between rows of a vertical panel shows no preview control.
                ClearNewControlPreview();
            }

            return false;
        }

        /// <summary>
        /// Returns whether the mouse is in the element's top zone. It uses the same centre
        /// hysteresis and corner rules as IsPointingBelow, mirrored. It runs first in the caller,
        /// so its result takes priority over the other zones.
        /// </summary>
        private bool IsPointingAbove(FormControlViewModel designerElement, FormControlPanelViewModel designerPanel, Point mouseRelativeToElement, Point mouseRelativeToElementDesired, Size size)
        {
            // do not allow separator insert in horizontal panels
            if (designerElement is FormControlSeparatorViewModel && designerPanel.Orientation == OrientationKind.Horizontal)
            {
                // Separators in horizontal panels never take an above insertion.
                return false;
            }

            // the corner areas are 20% of the element width
            bool isSquare = size.Height / size.Width <= 0.15;
            // the center shifts with the current selection so that the highlighting does not flicker between top and bottom
            double center = 0.50;

            // Same shift as in IsPointingBelow. Both methods read _selectionForInsertion before
            // the caller overwrites it in this call.
            if (_selectionForInsertion == SelectionKind.Top)
            {
                center = isSquare ? 0.66 : 0.55;
            }

            if (_selectionForInsertion == SelectionKind.Bottom)
            {
                center = isSquare ? 0.34 : 0.45;
            }

            bool isPointingTop;
            if (isSquare)
            {
                isPointingTop = mouseRelativeToElementDesired.X > 0.2 && mouseRelativeToElementDesired.X < 0.8 && mouseRelativeToElementDesired.Y < center;
            }
            else
            {
                // With X = 0.1 the top-left corner needs Y at most 0.1. With X = 0.9 the top-right
                // corner needs Y at most 0.1. The middle band needs Y below the centre.
                isPointingTop = mouseRelativeToElementDesired.X < 0.2 &&
                                    mouseRelativeToElementDesired.Y <= mouseRelativeToElementDesired.X
                                    || mouseRelativeToElementDesired.X > 0.2 && mouseRelativeToElementDesired.X < 0.8 && mouseRelativeToElementDesired.Y < center
                                    || mouseRelativeToElementDesired.X > 0.8 && mouseRelativeToElementDesired.Y <= (1 - mouseRelativeToElementDesired.X);
            }

            // In horizontal panels only the upper half counts, regardless of the hysteresis
            // centre.
            bool isNotLastElementOrVerticalOrientation = designerPanel.Orientation != OrientationKind.Horizontal || mouseRelativeToElementDesired.Y < 0.5;
            bool ifDesignerElementIsNotADesignerPanelInHorizontalOrientation = !(designerPanel.Orientation == OrientationKind.Horizontal && designerElement is FormControlPanelViewModel && designerElement is not FormControlGroupBoxViewModel);
            // Same wrapping rule as in IsPointingBelow: horizontal panels need vertical wrapping
            // toggled.
            bool ifVerticalWrappingAndOrientationIsHorizontal = _parentDesigner.IsVerticalWrappingToggled || designerPanel.Orientation != OrientationKind.Horizontal;

            return isPointingTop && isNotLastElementOrVerticalOrientation && ifDesignerElementIsNotADesignerPanelInHorizontalOrientation && ifVerticalWrappingAndOrientationIsHorizontal;
        }

        /// <summary>
        /// Sets the Top zone, drops any preview, frames the cell (horizontal) or the whole panel
        /// (vertical), and draws a red line across the control's top.
        /// </summary>
        private void HighlightInsertAbove(Grid wpfGrid, FormControlPanelViewModel designerPanel, Size size, FrameworkElement wpfElement, Point relativePosition)
        {
            _selectionForInsertion = SelectionKind.Top;

            // Like Left, Top inserts before a control and so never shows a preview.
            ClearNewControlPreview();

            if (designerPanel.Orientation == OrientationKind.Horizontal)
            {
                Rectangle border = new() {
                    Stroke = DefaultFocusColorBrush,
                    StrokeThickness = 4,
                    StrokeLineJoin = PenLineJoin.Round,
                    StrokeMiterLimit = 5,
                    Opacity = 0.5,
                    Width = size.Width - wpfElement.Margin.Left + 2 * 4,
                    Height = size.Height + 2 * 4
                };
                _highlightCanvas.Children.Add(border);
                // The border starts after the control's left margin so the framed area matches the
                // line width drawn below.
                Canvas.SetLeft(border, relativePosition.X + wpfElement.Margin.Left - border.StrokeThickness);
                Canvas.SetTop(border, relativePosition.Y - border.StrokeThickness);
            }
            else
            {
                var border = new Rectangle {
                    Stroke = DefaultFocusColorBrush,
                    StrokeThickness = 4,
                    StrokeLineJoin = PenLineJoin.Round,
                    StrokeMiterLimit = 5,
                    Opacity = 0.5,
                    Width = wpfGrid.ActualWidth + 2 * 4,
                    Height = wpfGrid.ActualHeight + 2 * 4
                };
                _highlightCanvas.Children.Add(border);
                Canvas.SetLeft(border, -border.StrokeThickness);
                Canvas.SetTop(border, -border.StrokeThickness);
            }

            // construct and highlight a top ascii preview line
            Rectangle topAsciiLine = new() {
                Width = size.Width - wpfElement.Margin.Left,
                Height = 4,
                Fill = Brushes.IndianRed,
                Stroke = Brushes.IndianRed,
                StrokeThickness = 4,
                StrokeLineJoin = PenLineJoin.Round,
                StrokeMiterLimit = 5
            };
            _highlightCanvas.Children.Add(topAsciiLine);
            Canvas.SetLeft(topAsciiLine, relativePosition.X + wpfElement.Margin.Left);
            // The line is centred in the top margin gap. Y 50 with a top margin of 12 gives Top =
            // 50 - 2 + 6 = 54.
            Canvas.SetTop(topAsciiLine, relativePosition.Y - (topAsciiLine.Height / 2) + wpfElement.Margin.Top / 2);
        }

        /// <summary>
        /// Returns the margin of the WPF element bound to the control after designerElement. When
        /// no child's DataContext matches that control, it returns a zero thickness. The result
        /// positions lines centred in the gap between two controls.
        /// </summary>
        private Thickness GetNextControlMarginOrDefault(Grid wpfGrid, FormControlPanelViewModel designerPanel, FormControlViewModel designerElement)
        {
            // The position is found by reference equality, so designerElement must be one of the
            // panel's controls.
            int elementIndex = designerPanel.Controls.IndexOf(
                designerPanel.Controls.First(element => element == designerElement));

            if (designerPanel.Controls.Count > elementIndex - 1)
            {
                FormControlViewModel nextDesignerElement = designerPanel.Controls[elementIndex + 1];
                // The next element is looked up the same way the main scan pairs controls and
                // elements, by DataContext.
                if (wpfGrid.Children.Cast<FrameworkElement>().FirstOrDefault(
                        child => child != null && child.DataContext == nextDesignerElement) is not { } nextWpfElement)
                {
                    return new Thickness(0, 0, 0, 0);
                }

                Thickness? nextMargin = nextWpfElement.Margin;

                return nextMargin.Value;
            }

            return new Thickness(0, 0, 0, 0);
        }

        /// <summary>
        /// Appends the cached control for the selected toolbox type at the end of the panel as a
        /// faded, non-interactive preview. The earlier preview is always removed first. Callers
        /// reach this only with the zone set to Bottom, Right or None, and it adds nothing for
        /// Bottom in horizontal or Right in vertical panels.
        /// </summary>
        private void UpdateNewControlPreview(Grid wpfGrid, FormControlPanelViewModel designerPanel)
        {
            // Read-only designers never show a preview. The old preview is not cleared on this
            // path.
            if (_parentDesigner.DataContext is not FormDesignerWindowModel formDesigner ||
                formDesigner.IsReadOnly)
            {
                return;
            }

            // clear the old preview
            ClearNewControlPreview();

            // nothing to preview if no toolbox item is selected
            if (!formDesigner.ToolboxPane.Groups.Any(group => group.Items.Any(item => item.IsPointer && item.IsSelected)) &&
                !formDesigner.ToolboxPane.Groups.Any(group => group.Items.Any(item => item.IsSelected)))
            {
                return;
            }

            // create the new preview control
            string selectedControlTypeFullName = _parentDesigner.GetSelectedControlInToolbox();
            // A null type name leaves the grid without any preview, since the old one was just
            // removed.
            if (selectedControlTypeFullName == null)
            {
                return;
            }
            
            DesignerAndWpfControlPair selectedControlModelPair;
            try
            {
                // The cache is built on first use and inside the try, so failures while creating
                // controls also surface as the wrapped exception below.
                SetupPreviewControlsCache(formDesigner);
                selectedControlModelPair = _previewControlsCache[selectedControlTypeFullName];
            }
            catch (Exception ex)
            {
                // A type missing from the cache raises KeyNotFoundException from the indexer. It
                // is rethrown with the type name and the original exception as the inner
                // exception.
                throw new Exception($"Failed to find the cached control of type '{selectedControlTypeFullName}'.", ex);
            }

            // The preview must not take mouse input, or it would interfere with the hover hit
            // tests. The opacity marks it as not yet placed.
            selectedControlModelPair.WpfControl.IsHitTestVisible = false;
            selectedControlModelPair.WpfControl.Opacity = 0.6;

            // the cached control may still be attached to another grid
            Grid previousGrid = selectedControlModelPair.WpfControl.TryFindParent<Grid>();
            // A WPF element can have only one parent, so the cached control is detached from the
            // grid that showed it last before it is added again.
            if (previousGrid != null && previousGrid.Children.Contains(selectedControlModelPair.WpfControl))
            {
                previousGrid.Children.Remove(selectedControlModelPair.WpfControl);
            }

            // Previews always append, so the index equals the current count. Three controls put
            // the preview in row or column 3.
            int insertionIndex = designerPanel.Controls.Count;

            switch (_selectionForInsertion)
            {
                case SelectionKind.Bottom:
                    if (designerPanel.Orientation == OrientationKind.Horizontal)
                    {
                        return;
                    }

                    // The new row is star-sized only when the control both uses star sizing and
                    // stretches vertically; otherwise it is auto-sized. This mirrors how a real
                    // control would lay out.
                    wpfGrid.RowDefinitions.Add(new RowDefinition {
                        Height = new GridLength(1,
                            selectedControlModelPair.DesignerControl.VerticalSizing == CellSizingKind.Star &&
                            selectedControlModelPair.DesignerControl.VerticalAlignment == VerticalAlignmentKind.Stretch
                                ? GridUnitType.Star
                                : GridUnitType.Auto)
                    });
                    Grid.SetRow(selectedControlModelPair.WpfControl, insertionIndex);
                    break;

                case SelectionKind.Right:
                    if (designerPanel.Orientation != OrientationKind.Horizontal)
                    {
                        return;
                    }

                    // Same rule for the column, using the horizontal sizing and alignment.
                    wpfGrid.ColumnDefinitions.Add(new ColumnDefinition {
                        Width = new GridLength(1,
                            selectedControlModelPair.DesignerControl.HorizontalSizing == CellSizingKind.Star &&
                            selectedControlModelPair.DesignerControl.HorizontalAlignment == HorizontalAlignmentKind.Stretch
                                ? GridUnitType.Star
                                : GridUnitType.Auto)
                    });
                    Grid.SetColumn(selectedControlModelPair.WpfControl, insertionIndex);
                    break;

                // None means append to the panel, so the axis follows the panel's orientation.
                // This is the case used for empty panels and for the end-of-panel line.
                case SelectionKind.None:
                    if (designerPanel.Orientation == OrientationKind.Horizontal)
                    {
                        wpfGrid.ColumnDefinitions.Add(new ColumnDefinition {
                            Width = new GridLength(1,
                                selectedControlModelPair.DesignerControl.HorizontalSizing == CellSizingKind.Star &&
                                selectedControlModelPair.DesignerControl.HorizontalAlignment == HorizontalAlignmentKind.Stretch
                                    ? GridUnitType.Star
                                    : GridUnitType.Auto)
                        });
                        Grid.SetColumn(selectedControlModelPair.WpfControl, insertionIndex);
                    }
                    else
                    {
                        wpfGrid.RowDefinitions.Add(new RowDefinition {
                            Height = new GridLength(1,
                                selectedControlModelPair.DesignerControl.VerticalSizing == CellSizingKind.Star &&
                                selectedControlModelPair.DesignerControl.VerticalAlignment == VerticalAlignmentKind.Stretch
                                    ? GridUnitType.Star
                                    : GridUnitType.Auto)
                        });
                        Grid.SetRow(selectedControlModelPair.WpfControl, insertionIndex);
                    }
                    break;
            }

            // The preview becomes a regular grid child. Its row or column attached value stays on
            // it and is later used by ClearNewControlPreview to remove the matching definition.
            wpfGrid.Children.Add(selectedControlModelPair.WpfControl);

            selectedControlModelPair.WpfControl.Margin = new Thickness(0, 0, 0, 0);
            // The first control gets no leading margin. Later ones get the default grid spacing
            // before them on the panel's axis, so the preview lines up with the existing gaps.
            if (selectedControlModelPair.DesignerControl.IsMarginUsed && insertionIndex > 0)
            {
                selectedControlModelPair.WpfControl.Margin = designerPanel.Orientation == OrientationKind.Horizontal
                    ? new Thickness(LayoutBuilder.DefaultGridWidth.Value, 0, 0, 0)
                    : new Thickness(0, LayoutBuilder.DefaultGridHeight.Value, 0, 0);
            }

            // Stored only after the control is attached, so an early return above leaves the field
            // null.
            _wpfElementPreview = selectedControlModelPair.WpfControl;
            _parentDesigner.ForceUpdateWpfDesigner();
        }

        /// <summary>
        /// Removes the preview from its grid and deletes the row or column it occupied. Calling it
        /// with no preview does nothing.
        /// </summary>
        public void ClearNewControlPreview()
        {
            if (_wpfElementPreview == null)
            {
                return;
            }

            // The grid is found from the preview itself rather than passed in, because the preview
            // may have been placed in a different grid from the one being hovered.
            Grid wpfGrid = _wpfElementPreview.TryFindParent<Grid>();
            if (wpfGrid != null)
            {
                wpfGrid.Children.Remove(_wpfElementPreview);

                // Definitions are only restored when the grid's DataContext is a panel view model.
                // Otherwise just the child is removed.
                if (wpfGrid.DataContext is FormControlPanelViewModel panel)
                {
                    if (panel.Orientation == OrientationKind.Horizontal)
                    {
                        // A horizontal panel grid with more than one row has row 1 removed and row
                        // 0 made star-sized. Otherwise the column at the preview's index is
                        // removed, for example column 3 after a preview appended behind three
                        // controls.
                        if (wpfGrid.RowDefinitions.Count > 1)
                        {
                            wpfGrid.RowDefinitions[0].Height = new GridLength(1, GridUnitType.Star);
                            wpfGrid.RowDefinitions.RemoveAt(1);
                        }
                        else
                        {
                            // Grid.GetColumn still returns the value set when the preview was
                            // added, even after the element was removed from the grid.
                            int column = Grid.GetColumn(_wpfElementPreview);
                            if (wpfGrid.ColumnDefinitions.Count > column)
                            {
                                wpfGrid.ColumnDefinitions.RemoveAt(column);
                            }
                        }
                    }
                    else
                    {
                        // Mirror for vertical panels: with more than one column, column 1 is
                        // removed and column 0 made star-sized; otherwise the preview's row is
                        // removed.
                        if (wpfGrid.ColumnDefinitions.Count > 1)
                        {
                            wpfGrid.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
                            wpfGrid.ColumnDefinitions.RemoveAt(1);
                        }
                        else
                        {
                            // Guarded by the count so that an index beyond the current definitions
                            // leaves them unchanged.
                            int row = Grid.GetRow(_wpfElementPreview);
                            if (wpfGrid.RowDefinitions.Count > row)
                            {
                                wpfGrid.RowDefinitions.RemoveAt(row);
                            }
                        }
                    }
                }
            }

            // Cleared even when no parent grid was found, so the next preview starts fresh.
            _wpfElementPreview = null;
        }

        /// <summary>
        /// Control under the mouse from the last UpdateGridHighlighting call, or null for free
        /// panel space or container highlighting.
        /// </summary>
        public DesignerAndWpfControlPair? GetHighlightedControl()
        {
            return _highlightedControl;
        }

        /// <summary>
        /// Panel and grid the last hover was evaluated against. Combined with
        /// GetSelectionForInsertion, this tells the caller where to insert.
        /// </summary>
        public PanelAndWpfGridPair? GetHighlightedControlParent()
        {
            return _highlightedFormElementsParent;
        }

        /// <summary>
        /// Zone of the last hover. None together with a parent means append at the end of that
        /// panel.
        /// </summary>
        public SelectionKind GetSelectionForInsertion()
        {
            return _selectionForInsertion;
        }
    }
}
