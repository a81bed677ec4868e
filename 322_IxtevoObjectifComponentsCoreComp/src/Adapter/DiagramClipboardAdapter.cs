/*
 * Turns a routed clipboard event from a diagram view into ClipboardEventParams, taking the view
 * model from the sender's DataContext and setting the cut flag from the semantic event.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using static Ixtevo.RiaFramework.RiaViewModel.Handler.BaseSemanticStateMachine;
using static Ixtevo.RiaFramework.RiaViewModel.Handler.ClipboardStateMachine;
using Ixtevo.RiaFramework.RiaXamlView.Adapter;
using System.Windows;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Adapter
{
    public class DiagramClipboardAdapter : ExtendableClipboardAdapter
    {
        public override BaseSemanticEventParams CreateEventParams(SemanticEvents semanticEvent, object sender, RoutedEventArgs e)
        {
            var eventParams = CreateBaseParams<ClipboardEventParams>(sender, e, true);
            if (sender is FrameworkElement)
                eventParams.ViewModel = (sender as FrameworkElement).DataContext as ViewModel;
            // Only CutToClipboard sets IsCut; any other semantic event, such as a copy or paste,
            // leaves it false.
            eventParams.IsCut = semanticEvent == SemanticEvents.CutToClipboard;
            return eventParams;
        }
    }
}
