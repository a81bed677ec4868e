/*
 * Builds semantic parameters for Click events only, and gives every other event an empty
 * parameter. The click parameter is the base parameter with its container element replaced by the
 * sender.
 */
using Infragistics.Controls.Grids;
using static Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Handlers.ExtendableSelectStateMachine;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Extensions;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using static Ixtevo.RiaFramework.RiaViewModel.Handler.BaseSemanticStateMachine;
using Ixtevo.RiaFramework.RiaXamlView.Adapter;
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Adapter
{
    /// <summary>
    /// Adapter that creates the semantic parameters for click events with the sender as container element
    /// </summary>
    public class XamGridStateSelectionAdapter : BaseAdapter
    {
        /// <inheritdoc />
        public override BaseSemanticEventParams CreateEventParams(SemanticEvents semanticEvent, object sender, RoutedEventArgs e)
        {
            // Returned unchanged for any event other than Click.
            var result = new BaseSemanticEventParams();

            if (semanticEvent == SemanticEvents.Click)
            {
                result = CreateClickParams(sender, e);
            }

            return result;
        }

        private BaseSemanticEventParams CreateClickParams(object sender, RoutedEventArgs e)
        {
            var result = this.CreateBaseParams<BaseSemanticEventParams>(sender, e);

            var senderViewModel = result.ViewModel;
            // This overwrites whatever container element CreateBaseParams set. If the sender is
            // not a FrameworkElement, the container becomes null.
            result.ContainerElement = sender as FrameworkElement;

            return result;
        }
    }
}
