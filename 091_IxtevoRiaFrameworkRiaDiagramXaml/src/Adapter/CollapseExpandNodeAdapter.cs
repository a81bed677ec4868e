/*
 * Builds the click parameters for the collapse/expand state machine and copies the view model's
 * collapsed height into them.
 */
using System;
using System.Windows;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using static Ixtevo.RiaFramework.RiaViewModel.Handler.BaseSemanticStateMachine;
using Ixtevo.RiaFramework.RiaXamlView.Adapter;

namespace Ixtevo.RiaFramework.RiaDiagramXamlView.Adapter
{
    public class CollapseExpandNodeAdapter : BaseAdapter
    {
        /// <summary>
        /// Only Click is mapped; any other event gets an empty BaseSemanticEventParams.
        /// </summary>
        public override BaseSemanticEventParams CreateEventParams(SemanticEvents semanticEvent, object sender, RoutedEventArgs e)
        {
            BaseSemanticEventParams eventParams = new BaseSemanticEventParams();

            switch (semanticEvent)
            {
                case SemanticEvents.Click:
                    eventParams = CreateClickParams(sender, e);
                    break;
            }

            return eventParams;
        }

        private BaseSemanticEventParams CreateClickParams(object sender, RoutedEventArgs e)
        {
            CollapseExpandNodeStateMachine.ClickEventParams eventParams = CreateBaseParams<CollapseExpandNodeStateMachine.ClickEventParams>(sender, e);
            ViewModel viewModel = eventParams.ViewModel;

            try
            {
                // Reflection looks up a public instance property named CollapsedHeight of type
                // double on the view model's runtime type, so the view model class needs no shared
                // interface. A missing property, one of another type, or a null view model all end
                // in the catch below. That catch replaces the original exception and its details
                // with a plain Exception.
                eventParams.CollapsedHeight = (double)viewModel.GetType().GetProperty("CollapsedHeight", typeof(double)).GetValue(viewModel, null);
            }
            catch (Exception)
            {
                throw new Exception("no CollapsedHeight property");
            }

            return eventParams;
        }
    }
}
