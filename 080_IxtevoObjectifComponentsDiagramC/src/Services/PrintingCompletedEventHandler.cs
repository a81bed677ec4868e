/*
 * Callback signature for completed printing; its argument interface declares no members.
 */
namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Services
{
	public delegate void PrintingCompletedEventHandler(object sender, IPrintingCompletedEventHandlerArgs args);

	public interface IPrintingCompletedEventHandlerArgs
	{
	}
}
