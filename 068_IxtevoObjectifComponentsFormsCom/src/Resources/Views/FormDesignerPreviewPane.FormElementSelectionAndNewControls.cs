/*
 * Manages the form designer preview pane's selection overlays and the insertion of new controls
 * into designer panels. UpdateFormElementSelection works from the shared selection state
 * (_selectedFormControls, _isLayoutSelected, _layout). It draws a dashed, animated border around
 * the layout and a border around each selected control on two overlay canvases, and it reuses the
 * borders it keeps in _controlSelectionBorders. CheckIsGenerateControlsPossible and
 * UpdateSelectedElementsForPropertiesPane turn that same selection into command flags and into
 * properties-pane content. AddNewControl places a new designer/WPF control pair beside the
 * selected element, and it calls WrapOldAndNewContent when the panel's orientation cannot hold the
 * new element on that side.
 */
#region Using
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Designer;
using Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Helpers;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using UserControl = System.Windows.Controls.UserControl;
#endregion

// ReSharper disable once CheckNamespace
namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Resources.Views
{
    /// <summary>
    ///     Interaktionslogik für FormDesignerPreviewPane.xaml
    /// </summary>
    public partial class FormDesignerPreviewPane : UserControl
    {
        /// <param name="opacity">Parameter für Transparenz</param>
        internal void UpdateFormElementSelection(double opacity)
        {
            // While _isLayoutChanging is set, no overlay work is done and the existing borders
            // stay as they are.
            if (this._isLayoutChanging)
            {
                return;
            }

            if (!(this.DataContext is FormDesignerWindowModel editorWindowData))
            {
                return;
            }

            // These two flags are set before the form grid check, so they follow the selection
            // even when the content is not a Grid.
            IsFormElementSelected = _selectedFormControls.Any();
            CheckIsGenerateControlsPossible();
            var layout = this._layout;

            if (!(this.FormMainContentControl.Content is Grid dsgFormMainGrid))
            {
                return;
            }

            if (this._selectionCanvas == null)
            {
                // The canvas is not hit-testable, so mouse input falls through to the form
                // controls beneath it. Spans of int.MaxValue let it cover every row and column,
                // because WPF clamps spans to the real count. The maximum ZIndex draws it above
                // all siblings.
                this._selectionCanvas = new Canvas { IsHitTestVisible = false };
                dsgFormMainGrid.Children.Add(this._selectionCanvas);
                Grid.SetColumn(this._selectionCanvas, 0);
                Grid.SetRow(this._selectionCanvas, 0);
                Grid.SetColumnSpan(this._selectionCanvas, int.MaxValue);
                Grid.SetRowSpan(this._selectionCanvas, int.MaxValue);
                Panel.SetZIndex(this._selectionCanvas, int.MaxValue);
            }
            else
            {
                // Ggf. an übergeordnetes Grid anpassen, falls neuer Eintrag im Form
                this._selectionCanvas.Children.Clear();
                // If the form content was replaced by a new Grid, the existing canvas is moved
                // from its old parent grid into the current one.
                var grid = this._selectionCanvas.TryFindParent<Grid>();
                if (!grid.Equals(dsgFormMainGrid))
                {
                    grid.Children.Remove(this._selectionCanvas);
                    dsgFormMainGrid.Children.Add(this._selectionCanvas);
                }
            }

            // The layout canvas sits in FormMainGridContainer rather than in the form grid. This
            // lets the layout border be drawn around the grid's outer edges.
            if (this._layoutSelectionCanvas == null)
            {
                this._layoutSelectionCanvas = new Canvas { IsHitTestVisible = false };
                this.FormMainGridContainer.Children.Add(this._layoutSelectionCanvas);
                Grid.SetColumn(this._layoutSelectionCanvas, 0);
                Grid.SetRow(this._layoutSelectionCanvas, 0);
                Grid.SetColumnSpan(this._layoutSelectionCanvas, int.MaxValue);
                Grid.SetRowSpan(this._layoutSelectionCanvas, int.MaxValue);
                Panel.SetZIndex(this._layoutSelectionCanvas, int.MaxValue);
            }
            else
            {
                this._layoutSelectionCanvas.Children.Clear();
            }

            if (this._isLayoutSelected)
            {
                // The dash animation runs only when the layout alone is selected. Once any control
                // is also selected, the layout outline stays static.
                var areLayoutCornersAnimated = this._isLayoutSelected && this._selectedFormControls.Count == 0;
                // Offset of FormMainGrid's top-left corner inside the container. It is the origin
                // for placing the layout border.
                var layoutLocationTransformed = this.FormMainGrid.TransformToAncestor(this.FormMainGridContainer).Transform(new Point(0, 0));

                if (this._layoutSelectionBorder == null)
                {
                    var selectedRectangle = new Rectangle
                    {
                        Stroke = DefaultFocusColorBrush,
                        StrokeDashArray = new DoubleCollection { 2 },
                        StrokeDashCap = PenLineCap.Round,
                        StrokeStartLineCap = PenLineCap.Round,
                        StrokeEndLineCap = PenLineCap.Round,
                        StrokeLineJoin = PenLineJoin.Round,
                        StrokeMiterLimit = 5,
                        StrokeThickness = 2,
                        Opacity = opacity
                    };
                    // Base size is the grid size plus one stroke thickness on each side, then
                    // scaled by zoom. Example: a 400-wide grid with stroke 2 gives 404; at zoom
                    // 1.5 this becomes 606 wide and the stroke becomes 3.
                    var boarder = new Border
                    {
                        CornerRadius = new CornerRadius(3),
                        Width = this.FormMainGrid.ActualWidth + selectedRectangle.StrokeThickness * 2,
                        Height = this.FormMainGrid.ActualHeight + selectedRectangle.StrokeThickness * 2,
                        Child = selectedRectangle
                    };
                    // With a dash array of {2}, one dash plus one gap spans 4 stroke-thickness
                    // units. Animating the offset from 0 to -4 therefore moves exactly one period,
                    // and the forever loop runs without a visible jump.
                    var fadeInAnimation = new DoubleAnimation
                    {
                        From = 0,
                        To = selectedRectangle.StrokeDashArray.Single() * -2,
                        Duration = new Duration(TimeSpan.FromSeconds(2)),
                        AutoReverse = false,
                        RepeatBehavior = RepeatBehavior.Forever
                    };
                    // The animation object is kept in Tag so a later call can restart it on the
                    // reused rectangle.
                    selectedRectangle.Tag = fadeInAnimation;
                    selectedRectangle.BeginAnimation(Shape.StrokeDashOffsetProperty, areLayoutCornersAnimated ? fadeInAnimation : null);
                    // Zoom is applied after the base size was computed from the unscaled stroke.
                    // The left and top positions below then subtract the scaled stroke, which
                    // centers the outline around the grid.
                    selectedRectangle.StrokeThickness *= editorWindowData.ZoomFactor;
                    boarder.Width *= editorWindowData.ZoomFactor;
                    boarder.Height *= editorWindowData.ZoomFactor;
                    this._layoutSelectionCanvas.Children.Add(boarder);
                    Canvas.SetLeft(boarder, layoutLocationTransformed.X - selectedRectangle.StrokeThickness);
                    Canvas.SetTop(boarder, layoutLocationTransformed.Y - selectedRectangle.StrokeThickness);
                    this._layoutSelectionBorder = boarder;
                }
                else
                {
                    if (this._layoutSelectionBorder.Child is Rectangle selectedRectangle)
                    {
                        // On reuse, the thickness goes back to 2 and the size is recomputed from
                        // the grid's current ActualWidth and ActualHeight. Repeated updates
                        // therefore do not compound the zoom factor.
                        selectedRectangle.StrokeThickness = 2;
                        selectedRectangle.Opacity = opacity;
                        this._layoutSelectionBorder.Width = this.FormMainGrid.ActualWidth + selectedRectangle.StrokeThickness * 2;
                        this._layoutSelectionBorder.Height = this.FormMainGrid.ActualHeight + selectedRectangle.StrokeThickness * 2;
                        this._layoutSelectionBorder.Width *= editorWindowData.ZoomFactor;
                        this._layoutSelectionBorder.Height *= editorWindowData.ZoomFactor;

                        Canvas.SetLeft(this._layoutSelectionBorder, layoutLocationTransformed.X - selectedRectangle.StrokeThickness);
                        Canvas.SetTop(this._layoutSelectionBorder, layoutLocationTransformed.Y - selectedRectangle.StrokeThickness);

                        // The animation is started only when it is not already running, so a
                        // refresh does not restart the dash phase. It is stopped once controls
                        // join the selection.
                        if (areLayoutCornersAnimated && !selectedRectangle.HasAnimatedProperties)
                        {
                            selectedRectangle.BeginAnimation(Shape.StrokeDashOffsetProperty, selectedRectangle.Tag as DoubleAnimation);
                        }
                        else if (!areLayoutCornersAnimated && selectedRectangle.HasAnimatedProperties)
                        {
                            selectedRectangle.BeginAnimation(Shape.StrokeDashOffsetProperty, null);
                        }
                    }

                    // The canvas was cleared above, so the reused border must be added again.
                    this._layoutSelectionCanvas.Children.Add(this._layoutSelectionBorder);
                }
            }

            foreach (var selectedFormElement in this._selectedFormControls)
            {
                // Tab pages never get a selection border of their own.
                if (selectedFormElement is FormControlTabPageViewModel)
                {
                    continue;
                }

                var elements = TryFindDesignerAndWpfElements(selectedFormElement, dsgFormMainGrid, layout);

                if (!elements.HasValue)
                {
                    continue;
                }

                var wpfControl = elements.Value.WpfControl;

                if (wpfControl == null)
                {
                    continue;
                }

                Point controlLocationTransformed;

                try
                {
                    // TransformToAncestor throws when the grid is not an ancestor of the control.
                    // Controls that are not currently inside the form grid are skipped here, and
                    // any exception from the transform also skips the element.
                    if (!dsgFormMainGrid.IsAncestorOf(wpfControl))
                    {
                        continue;
                    }

                    controlLocationTransformed = wpfControl.TransformToAncestor(dsgFormMainGrid).Transform(new Point(0, 0));
                }
                catch
                {
                    continue;
                }

                // Borders are matched to their form element through DataContext. This lets one
                // Border instance be reused across calls.
                var selectionBorder = this._controlSelectionBorders.FirstOrDefault(
                    exBorder => exBorder.DataContext == selectedFormElement);

                // The animated outline marks the last selected element. When the selection is
                // exactly a tab control plus one of its tab pages, the tab control is animated
                // instead, since the page itself is skipped above.
                var areControlCornersAnimated =
                    selectedFormElement == this._selectedFormControls.Last() ||
                    selectedFormElement is FormControlTabControlViewModel &&
                    this._selectedFormControls.Count == 2 &&
                    this._selectedFormControls.Any(form => form is FormControlTabPageViewModel);

                if (selectionBorder == null)
                {
                    var selectedRectangle = new Rectangle();

                    if (areControlCornersAnimated)
                    {
                        selectedRectangle.Stroke = DefaultFocusColorBrush;
                        selectedRectangle.StrokeDashArray = new DoubleCollection { 2 };
                        selectedRectangle.StrokeDashCap = PenLineCap.Round;
                        selectedRectangle.StrokeStartLineCap = PenLineCap.Round;
                        selectedRectangle.StrokeEndLineCap = PenLineCap.Round;
                        selectedRectangle.StrokeLineJoin = PenLineJoin.Round;
                        selectedRectangle.StrokeMiterLimit = 5;
                        selectedRectangle.StrokeThickness = 2;
                        selectedRectangle.Opacity = opacity;
                    }
                    else
                    {
                        // Secondary selections get a solid, translucent highlight at a third of
                        // the given opacity. The highlight covers the control exactly, with no
                        // dash pattern.
                        selectedRectangle.Fill = DefaultFocusColorBrush;
                        selectedRectangle.Stroke = DefaultFocusColorBrush;
                        selectedRectangle.StrokeThickness = 2;
                        selectedRectangle.StrokeLineJoin = PenLineJoin.Round;
                        selectedRectangle.StrokeDashArray = null;
                        selectedRectangle.StrokeMiterLimit = 5;
                        selectedRectangle.Opacity = 0.33 * opacity;
                    }

                    // The offset target of -4 matches the 4-unit period of the {2} dash array, the
                    // same as for the layout border.
                    var fadeInAnimation = new DoubleAnimation
                    {
                        From = 0,
                        To = -4,
                        Duration = new Duration(TimeSpan.FromSeconds(2)),
                        AutoReverse = false,
                        RepeatBehavior = RepeatBehavior.Forever
                    };
                    selectedRectangle.Tag = fadeInAnimation;
                    selectedRectangle.BeginAnimation(Shape.StrokeDashOffsetProperty, areControlCornersAnimated ? fadeInAnimation : null);

                    var boarder = new Border
                    {
                        CornerRadius = new CornerRadius(30),
                        Width = wpfControl.ActualWidth + selectedRectangle.StrokeThickness * 2,
                        Height = wpfControl.ActualHeight + selectedRectangle.StrokeThickness * 2,
                        Child = selectedRectangle
                    };

                    // Example for a 100x20 control at (10,5) with stroke 2: a translucent
                    // highlight is 100x20 at (10,5), while an animated outline is 104x24 at (8,3),
                    // so the stroke lies just outside the control.
                    if (!areControlCornersAnimated)
                    {
                        boarder.Width = wpfControl.ActualWidth;
                        boarder.Height = wpfControl.ActualHeight;

                        Canvas.SetLeft(boarder, controlLocationTransformed.X);
                        Canvas.SetTop(boarder, controlLocationTransformed.Y);
                    }
                    else
                    {
                        Canvas.SetLeft(boarder, controlLocationTransformed.X - selectedRectangle.StrokeThickness);
                        Canvas.SetTop(boarder, controlLocationTransformed.Y - selectedRectangle.StrokeThickness);
                    }

                    this._selectionCanvas.Children.Add(boarder);
                    // DataContext is what the lookup above and the cleanup below use to tie this
                    // border to its element.
                    boarder.DataContext = selectedFormElement;
                    this._controlSelectionBorders.Add(boarder);
                }
                else
                {
                    if (selectionBorder.Child is Rectangle selectedRectangle)
                    {
                        if (areControlCornersAnimated)
                        {
                            // Fill is reset to transparent because a reused border may carry the
                            // fill from an earlier non-animated state.
                            selectedRectangle.Fill = System.Windows.Media.Brushes.Transparent;
                            selectedRectangle.Stroke = DefaultFocusColorBrush;
                            selectedRectangle.StrokeDashArray = new DoubleCollection { 2 };
                            selectedRectangle.StrokeDashCap = PenLineCap.Round;
                            selectedRectangle.StrokeStartLineCap = PenLineCap.Round;
                            selectedRectangle.StrokeEndLineCap = PenLineCap.Round;
                            selectedRectangle.StrokeLineJoin = PenLineJoin.Round;
                            selectedRectangle.StrokeMiterLimit = 5;
                            selectedRectangle.StrokeThickness = 2;
                            selectedRectangle.Opacity = opacity;
                        }
                        else
                        {
                            selectedRectangle.Fill = DefaultFocusColorBrush;
                            selectedRectangle.Stroke = DefaultFocusColorBrush;
                            selectedRectangle.StrokeThickness = 2;
                            selectedRectangle.StrokeLineJoin = PenLineJoin.Round;
                            // Clearing the dash array removes the dashes left over from an earlier
                            // animated state.
                            selectedRectangle.StrokeDashArray = null;
                            selectedRectangle.StrokeMiterLimit = 5;
                            selectedRectangle.Opacity = 0.33 * opacity;
                        }

                        if (!areControlCornersAnimated)
                        {
                            selectionBorder.Width = wpfControl.ActualWidth;
                            selectionBorder.Height = wpfControl.ActualHeight;
                            Canvas.SetLeft(selectionBorder, controlLocationTransformed.X);
                            Canvas.SetTop(selectionBorder, controlLocationTransformed.Y);
                        }
                        else
                        {
                            selectionBorder.Width = wpfControl.ActualWidth + selectedRectangle.StrokeThickness * 2;
                            selectionBorder.Height = wpfControl.ActualHeight + selectedRectangle.StrokeThickness * 2;
                            Canvas.SetLeft(selectionBorder, controlLocationTransformed.X - selectedRectangle.StrokeThickness);
                            Canvas.SetTop(selectionBorder, controlLocationTransformed.Y - selectedRectangle.StrokeThickness);
                        }

                        // Starting or stopping the animation only on a state change keeps a
                        // running animation's phase intact across refreshes.
                        if (areControlCornersAnimated && !selectedRectangle.HasAnimatedProperties)
                        {
                            selectedRectangle.BeginAnimation(Shape.StrokeDashOffsetProperty, selectedRectangle.Tag as DoubleAnimation);
                        }
                        else if (!areControlCornersAnimated && selectedRectangle.HasAnimatedProperties)
                        {
                            selectedRectangle.BeginAnimation(Shape.StrokeDashOffsetProperty, null);
                        }
                    }

                    // The canvas is emptied at the start of each call, so reused borders are put
                    // back here.
                    if (!this._selectionCanvas.Children.Contains(selectionBorder))
                    {
                        this._selectionCanvas.Children.Add(selectionBorder);
                    }
                }
            }

            // ToList takes a snapshot, so entries can be removed while iterating. Borders whose
            // element is no longer selected are already off the cleared canvas; dropping them from
            // the list discards them.
            foreach (var border in this._controlSelectionBorders.ToList())
            {
                if (this._selectedFormControls.All(form => border.DataContext != form))
                {
                    this._controlSelectionBorders.Remove(border);
                }
            }
        }

        /// <summary>
        /// Finds the panel that new controls would be generated into, if any. With only the layout
        /// selected it is the layout. With one control selected it is that control if it is a
        /// panel. With a tab control and a tab page selected, in either order, it is the tab page
        /// if it is a panel. Every other selection leaves the result null.
        /// </summary>
        private void CheckIsGenerateControlsPossible()
        {
            FormControlPanelViewModel formControlPanel = null;

            if (this._isLayoutSelected && !this._selectedFormControls.Any())
            {
                formControlPanel = this._layout;
            }
            else if (!this._isLayoutSelected && _selectedFormControls.Count == 1)
            {
                // A single selected element that is not a panel gives null, so generation is not
                // possible.
                formControlPanel = this._selectedFormControls.Single() as FormControlPanelViewModel;
            }
            else if (!this._isLayoutSelected && _selectedFormControls.Count == 2)
            {
                if (_selectedFormControls.Count(control => control is FormControlTabControlViewModel) == 1)
                {
                    if (_selectedFormControls.Count(control => control is FormControlTabPageViewModel) == 1)
                    {
                        formControlPanel = _selectedFormControls.Single(control => control is FormControlTabPageViewModel) as
                            FormControlPanelViewModel;
                    }
                }
            } 

            IsGenerateControlsPossible = formControlPanel != null;
        }

        /// <summary>
        /// Convenience overload for the case where the selection changed without a control having
        /// just been created.
        /// </summary>
        private void UpdateSelectedElementsForPropertiesPane()
        {
            this.UpdateSelectedElementsForPropertiesPane(false);
        }
        /// <summary>
        /// Sends the current selection to the properties pane's presenters. It then flushes pending
        /// property edits into the undo history and recomputes whether grouping is possible.
        /// </summary>
        private void UpdateSelectedElementsForPropertiesPane(bool isNewControlCreated)
        {
            if (!(this.DataContext is FormDesignerWindowModel data))
            {
                return;
            }

            // Update properties dialog
            if (data.PropertiesPane != null)
            {
                data.PropertiesPane.ClearSelections();
                // Order matters here: only tab control first and tab page second splits the pair
                // across the two presenters. The reverse order takes the else branch and lists
                // both in the primary presenter.
                if (!this._isLayoutSelected && this._selectedFormControls.Count == 2 &&
                    this._selectedFormControls[0] is FormControlTabControlViewModel &&
                    this._selectedFormControls[1] is FormControlTabPageViewModel)
                {
                    data.PropertiesPane.PrimaryPresenter.SelectedFormControls.Add(this._selectedFormControls[0]);
                    data.PropertiesPane.SecondaryPresenter.SelectedFormControls.Add(this._selectedFormControls[1]);
                }
                else
                {
                    // Both the layout (when selected) and all selected controls go into the
                    // primary presenter together.
                    data.PropertiesPane.PrimaryPresenter.SelectedLayout = this._isLayoutSelected
                        ? this._layout
                        : null;

                    foreach (var formElem in this._selectedFormControls)
                    {
                        data.PropertiesPane.PrimaryPresenter.SelectedFormControls.Add(formElem);
                    }
                }

                // Both presenters are notified even when the secondary one received nothing, so
                // each refreshes after ClearSelections.
                data.PropertiesPane.PrimaryPresenter.TriggerSelectedFormControlsChanged(data.FormUsageKind, isNewControlCreated);
                data.PropertiesPane.SecondaryPresenter.TriggerSelectedFormControlsChanged(data.FormUsageKind, isNewControlCreated);
            }

            // A selection change closes a batch of pending property edits into one undo entry.
            // While an undo is running, no entry is added, but the pending flag is still cleared.
            if (this._areControlPropertyChangesPending)
            {
                if (!this._isUndoInProgress)
                {
                    this._undoHelper.Add(this.DataContext as FormDesignerWindowModel);
                }

                this._areControlPropertyChangesPending = false;
            }

            // Grouping needs at least two selected controls and the layout not selected.
            this.IsGroupingPossible = !this._isLayoutSelected && this._selectedFormControls.Count >= 2;
        }

        internal void ForceUpdateWpfDesigner()
        {
            if (!(this.FormMainContentControl.Content is Grid wpfGrid))
            {
                return;
            }

            // An unconstrained measure followed by an arrange at the current render size and
            // UpdateLayout brings ActualWidth, ActualHeight and transforms up to date for the new
            // content.
            wpfGrid.Measure(new Size(double.MaxValue, double.MaxValue));
            wpfGrid.Arrange(new Rect(wpfGrid.RenderSize));
            wpfGrid.UpdateLayout();
        }

        /// <summary>
        /// Places newContent relative to selectedFormElement inside designerPanel, based on the
        /// hovered side. It returns true once the designer model and the WPF grid are both updated.
        /// </summary>
        private bool AddNewControl(FormControlPanelViewModel designerPanel, Grid wpfGrid, FormControlViewModel selectedFormElement, FormControlPanelViewModel selectedFormElementsPanel, DesignerHoveringHelper.SelectionKind location, DesignerAndWpfControlPair? newContent)
        {
            // The method refuses to add when the panel is the selected element itself or when the
            // selected element belongs to another panel; in both cases nothing is changed.
            if (designerPanel == selectedFormElement || designerPanel != selectedFormElementsPanel)
            {
                return false;
            }

            // Position of the selected element among the panel's contents. It decides the insert
            // index for before or after.
            var selectedControlIndex = designerPanel.FindIndexContent(formElement => formElement == selectedFormElement);

            switch (location)
            {
                case DesignerHoveringHelper.SelectionKind.Top:
                    // A horizontal row cannot hold elements above one another, so the selected
                    // element and the new one are wrapped in a new vertical container. The new
                    // element goes first.
                    if (designerPanel.Orientation == OrientationKind.Horizontal)
                    {
                        newContent = this.WrapOldAndNewContent(
                            wpfGrid,
                            designerPanel,
                            selectedFormElement,
                            selectedControlIndex,
                            newContent,
                            OrientationKind.Vertical,
                            false);
                    }
                    else
                    {
                        // In a vertical panel, inserting at the selected index puts the new
                        // element above and shifts the selected one down.
                        designerPanel.InsertContent(selectedControlIndex, newContent.Value.DesignerControl);
                    }

                    break;

                case DesignerHoveringHelper.SelectionKind.Left:
                    if (designerPanel.Orientation == OrientationKind.Horizontal)
                    {
                        // In a horizontal panel, inserting at the selected index puts the new
                        // element to the left.
                        designerPanel.InsertContent(selectedControlIndex, newContent.Value.DesignerControl);
                    }
                    else
                    {
                        // A vertical panel cannot hold elements side by side, so both are wrapped
                        // in a horizontal container with the new element first.
                        newContent = this.WrapOldAndNewContent(
                            wpfGrid,
                            designerPanel,
                            selectedFormElement,
                            selectedControlIndex,
                            newContent,
                            OrientationKind.Horizontal,
                            false);
                    }

                    break;

                case DesignerHoveringHelper.SelectionKind.Bottom:
                    if (designerPanel.Orientation == OrientationKind.Horizontal)
                    {
                        // Same wrap as for Top, but with true, so the old element comes first and
                        // the new one below it.
                        newContent = this.WrapOldAndNewContent(
                            wpfGrid,
                            designerPanel,
                            selectedFormElement,
                            selectedControlIndex,
                            newContent,
                            OrientationKind.Vertical,
                            true);
                    }
                    else
                    {
                        // Example: with the selected element at index 2, the new element goes to
                        // index 3, directly below it.
                        designerPanel.InsertContent(selectedControlIndex + 1, newContent.Value.DesignerControl);
                    }

                    break;

                case DesignerHoveringHelper.SelectionKind.Right:
                    if (designerPanel.Orientation == OrientationKind.Horizontal)
                    {
                        // Inserting after the selected index puts the new element to its right.
                        designerPanel.InsertContent(selectedControlIndex + 1, newContent.Value.DesignerControl);
                    }
                    else
                    {
                        newContent = this.WrapOldAndNewContent(
                            wpfGrid,
                            designerPanel,
                            selectedFormElement,
                            selectedControlIndex,
                            newContent,
                            OrientationKind.Horizontal,
                            true);
                    }

                    break;

                default:
                    // Any other selection kind appends the new element at the end of the panel.
                    designerPanel.AddContent(newContent.Value.DesignerControl);
                    break;
            }

            if (!newContent.HasValue)
            {
                return false;
            }

            // This is either the new control itself or, after a wrap, the container grid that now
            // holds the old and new elements.
            wpfGrid.Children.Add(newContent.Value.WpfControl);
            newContent.Value.DesignerControl.SetParentViewModel(designerPanel);
            newContent.Value.DesignerControl.FireTopMostViewModelChanged();

            // Layouts are recomputed for the whole form grid, not only this panel, because the
            // insert can shift other controls.
            LayoutBuilder.UpdateAllControlLayouts(this.FormMainContentControl.Content as Grid, this._layout);
            this.AddGridHandlers(wpfGrid);

            return true;
        }

        /// <summary>
        /// Replaces the selected element in designerPanel with a new grid container of the given
        /// orientation that holds both the old and the new element. It returns the container's
        /// designer/WPF pair so the caller adds the container in place of the old element.
        /// </summary>
        private DesignerAndWpfControlPair? WrapOldAndNewContent(
           Grid wpfGrid,
           FormControlPanelViewModel designerPanel,
           FormControlViewModel selectedFormElement,
           int indexOfSelectedControl,
           DesignerAndWpfControlPair? newContent,
           OrientationKind newPanelOrientation,
           bool insertNewAfterOldContent)
        {
            var elementToInsert = new DesignerAndWpfControlPair(newContent.Value.DesignerControl, newContent.Value.WpfControl);

            var containerDesignerAndWpf = DesignerLayoutBuilder.CreateGrid(newPanelOrientation);
            // The old element's designer and WPF pair are looked up from the selected element. Its
            // WPF control is moved into the container below.
            var oldElementDesignerAndWpf = TryFindDesignerAndWpfElements(selectedFormElement);

            var customGridDesigner = (FormControlPanelViewModel)containerDesignerAndWpf.DesignerControl;
            var customGridWpf = (Grid)containerDesignerAndWpf.WpfControl;

            // assign anchors
            if (newPanelOrientation == OrientationKind.Horizontal)
            {
                // The container takes over the old element's sizing on the cross axis. A
                // horizontal container copies the vertical sizing, and a vertical container copies
                // the horizontal sizing.
                containerDesignerAndWpf.DesignerControl.VerticalSizing = oldElementDesignerAndWpf.Value.DesignerControl.VerticalSizing;
            }
            else
            {
                containerDesignerAndWpf.DesignerControl.HorizontalSizing = oldElementDesignerAndWpf.Value.DesignerControl.HorizontalSizing;
            }

            // remove old element and store for later creation
            wpfGrid.Children.Remove(oldElementDesignerAndWpf.Value.WpfControl);

            // create and store parent grids for old and new element
            customGridDesigner.AddContent(elementToInsert.DesignerControl);
            // The WPF element must leave wpfGrid before it is added to the container, because a
            // WPF element can have only one parent panel.
            customGridWpf.Children.Add(elementToInsert.WpfControl);

            if (insertNewAfterOldContent)
            {
                // With insertNewAfterOldContent, the old element is put at index 0, giving the
                // order old, new. Otherwise it is appended, giving new, old. Only the designer
                // content order differs; the WPF children are added in the same order in both
                // cases.
                customGridDesigner.InsertContent(0, oldElementDesignerAndWpf.Value.DesignerControl);
            }
            else
            {
                customGridDesigner.AddContent(oldElementDesignerAndWpf.Value.DesignerControl);
            }

            customGridWpf.Children.Add(oldElementDesignerAndWpf.Value.WpfControl);

            // add custom grid to parent panel, replacing former element
            designerPanel.SetContent(indexOfSelectedControl, containerDesignerAndWpf.DesignerControl);

            // update new element
            newContent = new DesignerAndWpfControlPair(containerDesignerAndWpf.DesignerControl, containerDesignerAndWpf.WpfControl);

            // The returned pair is the container's pair. SetContent above has already put the
            // container at the old element's index.
            return newContent;
        }
    }
}
