/*
 * Maps each semantic selection event to the matching builder of the select adapter base: double
 * click (preview and bubbling), left button down and up, got focus, selected item changed,
 * selection changed and key down. Any other event gets an empty BaseSemanticEventParams instead of
 * going to the base dispatcher.
 */
using static Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Handlers.ExtendableSelectStateMachine;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using static Ixtevo.RiaFramework.RiaViewModel.Handler.BaseSemanticStateMachine;
using static Ixtevo.RiaFramework.RiaViewModel.Handler.SelectStateMachine;
using Ixtevo.RiaFramework.RiaXamlView.Adapter;
using System.Windows;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Adapter
{
    public class ExtendableSelectAdapter : SelectAdapter
    {
        /// <inheritdoc />
        public override BaseSemanticEventParams CreateEventParams(SemanticEvents semanticEvent, object sender, RoutedEventArgs e)
        {
            // Returned as is for any event not listed below, because the switch has no default
            // branch.
            BaseSemanticEventParams result = new BaseSemanticEventParams();

            // Each call uses base., so it always runs the SelectAdapter version of the builder,
            // even if a subclass overrides that builder.
            switch (semanticEvent)
            {
                // The preview and the bubbling double click share one builder, so both produce the
                // same kind of parameter.
                case SemanticEvents.PreviewMouseDoubleClick:
                case SemanticEvents.MouseDoubleClick:
                    result = base.CreateDoubleClickParams(sender, e);
                    break;
                case SemanticEvents.PreviewMouseLeftButtonDown:
                    result = base.CreatePreviewLeftButtonDownParams(sender, e);
                    break;
                case SemanticEvents.PreviewMouseLeftButtonUp:
                    result = base.CreatePreviewLeftButtonUpParams(sender, e);
                    break;
                case SemanticEvents.GotFocus:
                    result = base.CreateGotFocusParams(sender, e);
                    break;
                case SemanticEvents.SelectedItemChanged:
                    result = base.CreateSelectedItemChangedParams(sender, e);
                    break;
                case SemanticEvents.SelectionChanged:
                    result = base.CreateSelectionChangedParams(sender, e);
                    break;
                case SemanticEvents.KeyDown:
                    result = base.CreateKeyDownParams(sender, e);
                    break;
            }

            // Return result semantic parameter
            return result;
        }
    }
}
