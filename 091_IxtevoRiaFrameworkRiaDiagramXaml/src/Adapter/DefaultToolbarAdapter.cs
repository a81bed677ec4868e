/*
 * Maps every semantic event to an empty BaseSemanticEventParams, so no sender, position or button
 * data is passed on from any event.
 */
namespace Ixtevo.RiaFramework.RiaDiagramXamlView.Adapter
{
    using Ixtevo.RiaFramework.RiaViewModel.Handler;
    using static Ixtevo.RiaFramework.RiaViewModel.Handler.BaseSemanticStateMachine;
    using Ixtevo.RiaFramework.RiaXamlView.Adapter;
    using System.Windows;

    public class DefaultToolbarAdapter : BaseAdapter
    {
        public override BaseSemanticEventParams CreateEventParams(SemanticEvents semanticEvent, object sender, RoutedEventArgs e)
        {
             return new BaseSemanticEventParams();
        }
    }
}
