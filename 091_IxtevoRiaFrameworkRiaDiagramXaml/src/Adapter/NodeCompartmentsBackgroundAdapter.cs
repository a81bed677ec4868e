/*
 * Adds nothing of its own: every semantic event is handed to the base adapter's CreateEventParams,
 * and that result is returned unchanged.
 */
using System;
using System.Windows;

using Ixtevo.RiaFramework.RiaXamlView.Adapter;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using Ixtevo.RiaFramework.RiaDiagram.Handler;


namespace Ixtevo.RiaFramework.RiaDiagramXamlView.Adapter
{
    public class NodeCompartmentsBackgroundAdapter : BaseAdapter
    {
        #region def Methods
        public override BaseSemanticStateMachine.BaseSemanticEventParams CreateEventParams(SemanticEvents semanticEvent, Object sender, RoutedEventArgs e)
        {
            BaseSemanticStateMachine.BaseSemanticEventParams eventParams = new BaseSemanticStateMachine.BaseSemanticEventParams();
            // Whatever the base adapter builds for this event, null included, is what callers
            // receive.
            eventParams = base.CreateEventParams(semanticEvent, sender, e);
            return eventParams;
        }

        #endregion
    }
}
