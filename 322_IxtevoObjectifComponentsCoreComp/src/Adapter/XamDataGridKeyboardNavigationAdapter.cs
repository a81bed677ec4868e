/*
 * Converts routed events from a XamDataGrid into keyboard navigation parameters. Only
 * PreviewKeyDown yields KeyDownEventParams carrying the pressed key and the view model from the
 * originating element's data context; every other event gets an empty BaseSemanticEventParams.
 */
using System.Windows;
using System.Windows.Input;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using static Ixtevo.RiaFramework.RiaViewModel.Handler.BaseSemanticStateMachine;
using static Ixtevo.RiaFramework.RiaViewModel.Handler.SelectStateMachine;
using Ixtevo.RiaFramework.RiaXamlView.Adapter;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Adapter
{
    public class XamDataGridKeyboardNavigationAdapter : BaseAdapter
    {
        public override BaseSemanticEventParams CreateEventParams(SemanticEvents semanticEvent, object sender, RoutedEventArgs e)
        {
            var evtArgs = new BaseSemanticEventParams();
            if (semanticEvent == SemanticEvents.PreviewKeyDown) {
                evtArgs = CreatePreviewKeyDownParams(sender, e);
            }
            return evtArgs;
        }

        public BaseSemanticEventParams CreatePreviewKeyDownParams(object sender, RoutedEventArgs e)
        {
            var keyDownEventParams = CreateBaseParams<KeyDownEventParams>(sender, e);
            // Key stays at its default value when the event is not a KeyEventArgs.
            if (e is KeyEventArgs) {
                var keyEventArgs = e as KeyEventArgs;
                keyDownEventParams.Key = keyEventArgs.Key;
            }
            // OriginalSource is used so the inner element that raised the key event, not the grid,
            // supplies the view model.
            if (e.OriginalSource is FrameworkElement)
                keyDownEventParams.ViewModel = (e.OriginalSource as FrameworkElement).DataContext as ViewModel;
            return keyDownEventParams;
        }
    }
}
