/*
 * Turns raw WPF mouse events into parameter objects for the scroll state machine. Left-button
 * down, move and up each get their own params type, carrying the pointer position relative to the
 * sender. Down and up also carry the event timestamp, and down also records the sender when it is
 * itself a ScrollViewer. Any other event falls through to a plain base params object.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using static Ixtevo.RiaFramework.RiaViewModel.Handler.BaseSemanticStateMachine;
using static Ixtevo.RiaFramework.RiaViewModel.Handler.ScrollStateMachine;

namespace Ixtevo.RiaFramework.RiaXamlView.Adapter
{
    /// <summary>
    /// Adapter to create paremeter object for <see cref="SemanticEvents.PreviewMouseLeftButtonDown"/>,
    /// <see cref="SemanticEvents.PreviewMouseLeftButtonUp"/>, <see cref="SemanticEvents.PreviewMouseMove"/>
    ///  for <see cref="ScrollStateMachine"/>
    /// </summary>
    public class ScrollAdapter : BaseAdapter
    {
        /// <inheritdoc />
        public override BaseSemanticEventParams CreateEventParams(SemanticEvents semanticEvent, object sender, RoutedEventArgs e)
        {
            // Returned unchanged for any event not matched by the switch below.
            var parmas = new BaseSemanticEventParams();
            switch (semanticEvent)
            {
                case SemanticEvents.PreviewMouseLeftButtonDown:
                    parmas = CreatePreviewLeftButtonDownParams(sender, e);
                    break;
                case SemanticEvents.PreviewMouseMove:
                    parmas = CreatePreviewMouseMoveParams(sender, e);
                    break;
                case SemanticEvents.PreviewMouseLeftButtonUp:
                    parmas = CreatePreviewLeftButtonUpParams(sender, e);
                    break;
            }

            return parmas;
        }

        private BaseSemanticEventParams CreatePreviewLeftButtonDownParams(object sender, RoutedEventArgs e)
        {
            var parmas = this.CreateBaseParams<PreviewLeftButtonDownEventParams>(sender, e);
            // Requires e to be a MouseEventArgs, because the as-cast result is used directly and
            // any other argument type throws a NullReferenceException.
            var position = (e as MouseEventArgs).GetPosition(sender as FrameworkElement);
            parmas.Position = new SemanticPoint(position.X, position.Y);
            // Timestamp is the WPF input time in milliseconds, so the down and up times can be
            // compared.
            parmas.TimeStamp = (e as MouseEventArgs).Timestamp;
            parmas.ScrollViewerObject = GetScrollViewer(sender as FrameworkElement);

            return parmas;
        }

        private BaseSemanticEventParams CreatePreviewMouseMoveParams(object sender, RoutedEventArgs e)
        {
            var parmas = this.CreateBaseParams<PreviewMouseMoveEventParams>(sender, e);
            var position = (e as MouseEventArgs).GetPosition(sender as FrameworkElement);
            // Moves carry only the position; no timestamp or scroll viewer is recorded.
            parmas.Position = new SemanticPoint(position.X, position.Y);

            return parmas;
        }

        private BaseSemanticEventParams CreatePreviewLeftButtonUpParams(object sender, RoutedEventArgs e)
        {
            var parmas = this.CreateBaseParams<PreviewLeftButtonUpEventParams>(sender, e);
            var position = (e as MouseEventArgs).GetPosition(sender as FrameworkElement);
            parmas.Position = new SemanticPoint(position.X, position.Y);
            parmas.TimeStamp = (e as MouseEventArgs).Timestamp;

            return parmas;
        }

        /// <summary>
        /// Checks only the element itself, with no walk through the visual tree, so a null item or
        /// any element that is not a ScrollViewer returns null.
        /// </summary>
        private FrameworkElement GetScrollViewer(FrameworkElement item)
        {
            DependencyObject dependencyObjectItem = item;
            if (dependencyObjectItem is ScrollViewer)
            {
                return dependencyObjectItem as FrameworkElement;
            }

            return null;
        }
    }
}
