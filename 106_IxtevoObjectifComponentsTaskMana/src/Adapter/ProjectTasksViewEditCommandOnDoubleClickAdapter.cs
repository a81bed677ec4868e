using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Adapter;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using static Ixtevo.RiaFramework.RiaViewModel.Handler.BaseSemanticStateMachine;
using static Ixtevo.RiaFramework.RiaViewModel.Handler.SelectStateMachine;
using System.Windows;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerXaml.Adapter
{
    /// <summary>
    /// Semantic event adapter for <see cref="SemanticEvents"/> in context of <see cref="ProjectTasksView"/>.
    /// </summary>
    public class ProjectTasksViewEditCommandOnDoubleClickAdapter : ExtendableSelectAdapter
    {
        /// <inheritdoc />
        public override BaseSemanticEventParams CreateEventParams(SemanticEvents semanticEvent, object sender, RoutedEventArgs e)
        {
            // Events other than a double click get empty base params with no sender view model.
            var eventParams = new BaseSemanticEventParams();
            if (semanticEvent == SemanticEvents.MouseDoubleClick || semanticEvent == SemanticEvents.PreviewMouseDoubleClick)
            {
                eventParams = CreateMouseDoubleClickEventParamas(sender, e);
            }

            return eventParams;
        }

        #region Private Methods

        /// <summary>
        /// This method is used to create semantic event params for mouse double click.
        /// </summary>
        /// <param name="sender">The object where the routed event handler is attached.</param>
        /// <param name="e">An instance of <see cref="RoutedEventArgs"/>.</param>
        /// <returns>An instance of <see cref="PreviewDoubleClickEventParams"/></returns>
        private BaseSemanticEventParams CreateMouseDoubleClickEventParamas(object sender, RoutedEventArgs e)
        {
            var eventParams = CreateBaseParams<PreviewDoubleClickEventParams>(sender, e);
            // Params are returned without a sender view model when the click did not land on a
            // framework element or a data record row.
            if (!(e.OriginalSource is FrameworkElement frameworkElement))
            {
                return eventParams;
            }

            var dataRecord = frameworkElement.DataContext as Infragistics.Windows.DataPresenter.DataRecord;
            if (dataRecord is null)
            {
                return eventParams;
            }

            // The view model is taken from the row under the mouse, so a double click edits that
            // row even if the grid selection differs.
            eventParams.SenderViewModel = dataRecord.DataItem as ViewModel;
            return eventParams;
        }

        #endregion Private Methods
    }
}
