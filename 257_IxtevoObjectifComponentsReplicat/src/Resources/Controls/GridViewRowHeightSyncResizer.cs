/*
 * A resizer for grid view cells that keeps every resizer in the same row at one shared height. On
 * its first render, each resizer records its own natural height. It then sets itself and the
 * siblings already rendered to the tallest height recorded so far. Later height changes go to
 * every resizer in the row, and auto-size returns each one to its own recorded height. Siblings
 * are found through the enclosing GridViewRowPresenter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationXaml.Resources.Controls
{
    public class GridViewRowHeightSyncResizer : Resizer
    {
        internal double InitialActualHeight
        {
            get;
            private set;
        }

        internal bool IsActualHeightSet
        {
            get;
            private set;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            // The height is captured only once per instance; later renders skip it.
            if (IsActualHeightSet)
            {
                return;
            }

            InitialActualHeight = ActualHeight;
            IsActualHeightSet = true;

            // For example, if the siblings recorded 20 and 30 and this one has 25, all three
            // become 30. If this one had 40, all would become 40. With no sibling rendered yet,
            // its own height is used.
            var resizerWithAdjustedHeights = GetResizers(false).Where(r => r.IsActualHeightSet).ToList();
            double adjustedHeight = resizerWithAdjustedHeights.Any() ? resizerWithAdjustedHeights.Max(i => i.InitialActualHeight) : InitialActualHeight;
            if (InitialActualHeight > adjustedHeight)
            {
                adjustedHeight = InitialActualHeight;
            }

            // Siblings that have not rendered yet are left alone; each takes the row height when
            // its own first render runs.
            foreach (var resizer in resizerWithAdjustedHeights)
            {
                resizer.Height = adjustedHeight;
            }

            Height = adjustedHeight;
        }

        protected override void SetHeight(double newHeight)
        {
            // The new height goes to every resizer in the row, including this one.
            foreach (GridViewRowHeightSyncResizer resizer in GetResizers(true))
            {
                resizer.Height = newHeight;
            }
        }

        protected override void SetAutoSize()
        {
            if (!IsAutoSizeEnabled)
            {
                return;
            }

            foreach (GridViewRowHeightSyncResizer grdResizer in GetResizers(true))
            {
                FrameworkElement element = grdResizer;
                // Each resizer goes back to its own first-render height, not a shared one, and its
                // width is reset to auto.
                element.Height = grdResizer.InitialActualHeight;
                element.Width = double.NaN;
            }
        }

        private IList<GridViewRowHeightSyncResizer> GetResizers(bool includeCurrentResizer)
        {
            var gridViewRowPresenter = UiHelper.FindVisualAncestor<System.Windows.Controls.GridViewRowPresenter, System.Windows.Controls.ListView>(this);
            if (gridViewRowPresenter != null)
            {
                return UiHelper.FindVisualChildren<GridViewRowHeightSyncResizer>(gridViewRowPresenter)
                    .Where(r => includeCurrentResizer || !r.Equals(this)).ToList();
            }

            // With no row presenter, the resizer acts on its own.
            return includeCurrentResizer ? new List<GridViewRowHeightSyncResizer> { this } : new List<GridViewRowHeightSyncResizer>();
        }
    }
}
