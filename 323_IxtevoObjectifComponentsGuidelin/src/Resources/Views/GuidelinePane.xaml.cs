/*
 * Code-behind for the guideline pane that handles three kinds of events. Hyperlinks open in a
 * browser through HelpUtility. The mouse wheel scrolls a chapter's ScrollViewer by hand and, once
 * the content is at its edge, moves to the next or previous chapter through the chapter view
 * model's commands. A click on the header of the already checked chapter runs the pane's
 * show-overview command. Failures in the browser launch and in chapter navigation are swallowed,
 * so they never reach the user.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewModels;
using Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewModels.Commands;
using Ixtevo.Objectif.Components.HelpComponent.HelpProvider;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;

namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineXaml.Resources.Views;

public partial class GuidelinePane
{
    /// <summary>
    /// Minimum pause after the last in-range scroll before wheel input at an edge switches
    /// chapters. It stops one continuous wheel spin from scrolling to the end and then jumping
    /// chapters straight away.
    /// </summary>
    private const double ScrollBeyondEdgeDelayInMs = 400;
    private DateTime _lastScrollBeyondEdge = DateTime.MinValue;

    private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
    {
        try
        {
            HelpUtility.LaunchBrowser(e.Uri.OriginalString);
        }
        catch
        {
            // ignored
        }
    }

    private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
    {
        var scrollViewer = (ScrollViewer)sender;
        var down = e.Delta < 0;
        var up = e.Delta > 0;
        // This is true while the offset is below ScrollableHeight, meaning there is still content
        // below to scroll down to.
        var containsScrollableContent = scrollViewer.ScrollableHeight - scrollViewer.VerticalOffset > 0;
        var mousePositionIsPastTop = scrollViewer.VerticalOffset > 0;
        if ((down && containsScrollableContent) || (up && mousePositionIsPastTop))
        {
            // Delta is negative when scrolling down, so subtracting it moves the content down. At
            // offset 100, a Delta of -120 gives offset 220.
            scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - e.Delta);
            // Each in-range scroll restarts the delay, so navigation needs a pause of 400 ms after
            // the last real scroll.
            _lastScrollBeyondEdge = DateTime.Now;
        }
        else if (DateTime.Now - _lastScrollBeyondEdge > TimeSpan.FromMilliseconds(ScrollBeyondEdgeDelayInMs))
        {
            // scrollable content ended, navigate to next or previous chapter
            if (scrollViewer.DataContext is GuidelinePaneChapterViewModel viewModel)
            {
                try
                {
                    // The first matching command in the view model's Commands is used; if there is
                    // none, a fresh instance runs instead.
                    if (down)
                    {
                        (viewModel.Commands.OfType<GuidelinePaneChapterViewGoToNextChapterCommand>().FirstOrDefault()
                         ?? new GuidelinePaneChapterViewGoToNextChapterCommand()).Execute(viewModel, null);
                        
                        // Resetting the timestamp after navigating stops further wheel input from
                        // skipping through several chapters in a row.
                        _lastScrollBeyondEdge = DateTime.Now;
                    }
                    else if (up)
                    {
                        (viewModel.Commands.OfType<GuidelinePaneChapterViewGoToPreviousChapterCommand>().FirstOrDefault()
                         ?? new GuidelinePaneChapterViewGoToPreviousChapterCommand()).Execute(viewModel, null);

                        _lastScrollBeyondEdge = DateTime.Now;
                    }
                }
                catch
                {
                    // ignored;
                }
            }
        }

        // The wheel event is always marked handled, so outer scroll containers never scroll, even
        // when Delta is zero and nothing happens.
        e.Handled = true;
    }

    private void ChapterHeader_MouseDown(object sender, MouseButtonEventArgs e)
    {
        // do nothing if user clicked on the button
        if ((e.OriginalSource as DependencyObject)
            .FindVisualAncestor<Button>() != null)
        {
            return;
        }

        // only a click on the header is handled
        if ((e.OriginalSource as DependencyObject).FindVisualAncestor<ContentPresenter>(cur => cur.Name == "ContentHeader") == null)
        {
            // Only clicks inside the presenter named "ContentHeader", and not on a Button, get
            // past these checks.
            return;
        }

        if (sender is not RadioButton senderRButton)
        {
            return;
        }

        if (senderRButton.DataContext is not GuidelinePaneChapterViewModel senderViewModel)
        {
            return;
        }

        // mouse-down for control above the textbox should send 'show all'
        // but first check that the model is ok
        if (senderViewModel.ParentViewModel is GuidelinePaneModel paneModel)
        {
            // Only a header that is already checked triggers the overview. For an unchecked header
            // the event is not handled, so the RadioButton can check it normally.
            if (senderRButton.IsChecked == true)
            {
                (paneModel.Commands.OfType<GuidelinePaneShowOverviewCommand>().FirstOrDefault()
                 ?? new GuidelinePaneShowOverviewCommand()).Execute(paneModel, null);
                // Marking the event handled stops it from routing any further after the overview
                // command has run.
                e.Handled = true;
            }
        }
    }
}
