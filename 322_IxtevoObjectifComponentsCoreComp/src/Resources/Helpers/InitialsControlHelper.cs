/*
 * Hides the initials that do not fit in an items control's width and ends the visible run with an
 * ellipsis. TrimmInitials does one pass per width change: it makes the fitting items visible,
 * rebinds their text, then overwrites the last visible item's text when some items are hidden.
 * XamGridScrollChanged hooks grid cell attachment and vertical scrolling. It passes no event data,
 * so the control's current ActualWidth is used.
 */
using System;
using Infragistics.Controls.Grids;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.Controls;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Resources.Helpers
{
    /// <summary>
    /// Provides helper methods for managing and trimming initials in XAML UI elements.
    /// </summary>
    public static class InitialsControlHelper
    {
        /// <summary>
        /// Trims the number of initials displayed in a control based on the available width.
        /// </summary>
        /// <param name="sender">The source of the event, typically an <see cref="ItemsControl"/>.</param>
        /// <param name="e">The event data, which may indicate changes in size.</param>
        public static void TrimmInitials(object sender, SizeChangedEventArgs e)
        {
            // A null e marks a forced pass; size changes that only touch the height are ignored.
            if (e != null && !e.WidthChanged)
            {
                return;
            }

            if (!(sender is ItemsControl itemsControl))
            {
                return;
            }

            var stackPanelOfItemsOrNull = VisualHelper.FindChild<StackPanel>(itemsControl);
            if (stackPanelOfItemsOrNull == null)
            {
                return;
            }

            var numberOfInitials = stackPanelOfItemsOrNull.Children.Count;
            var width = e == null ? itemsControl.ActualWidth : e.NewSize.Width;

            // A single initial is never trimmed.
            if (stackPanelOfItemsOrNull == null || numberOfInitials <= 1)
            {
                return;
            }

            try
            {
                // Each initial takes 30 units with 24 of slack: a width of 96 gives floor(120 /
                // 30) = 4. Below 6 it gives 0, so the later index becomes -1 and the catch leaves
                // all items collapsed.
                var maximumNumberOfInitailsToBeShown = Convert.ToInt32(Math.Floor((width + 24) / 30));

                // show only the initials that fit and restore their text
                for (var i = 0; i < numberOfInitials; i++)
                {
                    var initialsContent = stackPanelOfItemsOrNull.Children[i];
                    initialsContent.Visibility = (i < maximumNumberOfInitailsToBeShown ? Visibility.Visible : Visibility.Collapsed);

                    var textBlock = VisualHelper.FindChild<TextBlock>(initialsContent);
                    // Assigning Text locally drops the binding, so each pass rebinds to bring back
                    // text that an earlier ellipsis replaced.
                    textBlock?.SetBinding(TextBlock.TextProperty,new Binding("Initial"));
                }

                // hide excess Initials and replace the last shown item content with three dots
                var maximumNumberOfInitailsToBeShownFinal = numberOfInitials < maximumNumberOfInitailsToBeShown ? numberOfInitials : maximumNumberOfInitailsToBeShown;
                var lastInitalsContentThatHasBeenShown = VisualHelper.FindChild<TextBlock>(stackPanelOfItemsOrNull.Children[maximumNumberOfInitailsToBeShownFinal - 1]);
                if (lastInitalsContentThatHasBeenShown == null)
                {
                    return;
                }

                if (maximumNumberOfInitailsToBeShownFinal < numberOfInitials)
                {
                    lastInitalsContentThatHasBeenShown.Text = "…";
                }
            }
            catch
            {
                // nothing to do
            }
        }

        /// <summary>
        /// Handles scroll events in a <see cref="Infragistics.Controls.Grids.XamGrid"/> to trim initials in an associated <see cref="ItemsControl"/>.
        /// </summary>
        /// <param name="xamGrid">The <see cref="Infragistics.Controls.Grids.XamGrid"/> containing the cells with initials.</param>
        /// <param name="itemsControl">The <see cref="ItemsControl"/> containing the initials.</param>
        public static void XamGridScrollChanged(XamGrid xamGrid, ItemsControl itemsControl)
        {
            // Handlers are added on every call and never removed, so call this once per grid and
            // control pair.
            xamGrid.CellControlAttached += (s, args) => { TrimmInitials(itemsControl, null); };

            // Without a descendant scroll bar of that name, only cell attachment triggers a pass.
            if (Infragistics.Windows.Utilities.GetDescendantFromName(xamGrid, "VerticalScrollBar") is System.Windows.Controls.Primitives.ScrollBar scrollBar)
            {
                scrollBar.ValueChanged += (s, args) => { TrimmInitials(itemsControl, null); };
            }
        }
    }
}
