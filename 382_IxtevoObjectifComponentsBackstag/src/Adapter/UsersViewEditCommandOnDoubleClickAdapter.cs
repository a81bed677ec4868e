/*
 * Turns a double click in a users view into select-state-machine params whose SenderViewModel is
 * the clicked row's view model. CreateEventParams handles only MouseDoubleClick. Every other
 * semantic event gets an empty BaseSemanticEventParams.
 */
using System.Windows;
using Infragistics.Windows.DataPresenter;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Adapter;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using static Ixtevo.RiaFramework.RiaViewModel.Handler.BaseSemanticStateMachine;
using static Ixtevo.RiaFramework.RiaViewModel.Handler.SelectStateMachine;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Adapter
{
    public class UsersViewEditCommandOnDoubleClickAdapter: ExtendableSelectAdapter
    {
		/// <summary>
		/// Creates information about the EventParams based on the state machine event type.
		/// </summary>
		/// <param name="semanticEvent">The state machine event.</param>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">Event data.</param>
		/// <returns>The corresponding EventParams.</returns>
		public override BaseSemanticEventParams CreateEventParams(SemanticEvents semanticEvent, object sender, RoutedEventArgs e)
		{
			var evParams = new BaseSemanticEventParams();
			switch (semanticEvent)
			{
				case SemanticEvents.MouseDoubleClick:
					evParams = CreateMouseDoubleClickEventParamas(sender, e);
					break;
			}

			return evParams;
	    }

		private BaseSemanticEventParams CreateMouseDoubleClickEventParamas(object sender, RoutedEventArgs e)
		{
			var evParams = CreateBaseParams<PreviewDoubleClickEventParams>(sender, e);

	        if (e.OriginalSource is FrameworkElement src)
	        {
		        UiHelper.TryFindParent<CellValuePresenter>(src);

		        // Inside an Infragistics data presenter the element's DataContext is the
		        // DataRecord, so the view model is unwrapped from its DataItem; a DataItem that is
		        // not a ViewModel gives a null sender.
		        if (src.DataContext is DataRecord dr)
		        {
			        evParams.SenderViewModel = dr.DataItem as ViewModel;
					return evParams;
				}
		        
		        // If the original source is not a FrameworkElement, SenderViewModel stays as
		        // CreateBaseParams set it.
		        evParams.SenderViewModel = src.DataContext as ViewModel;
			}

			return evParams;
		}
    }
}
