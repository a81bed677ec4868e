/*
 * Callback signature for canceled printing; its argument interface declares no members.
 */
namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Services
{
	public delegate void PrintingCanceledEventHandler(object sender, IPrintingCanceledEventHandlerArgs args);

	public interface IPrintingCanceledEventHandlerArgs
	{
	}
}
