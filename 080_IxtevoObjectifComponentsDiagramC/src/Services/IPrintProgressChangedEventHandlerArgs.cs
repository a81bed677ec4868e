/*
 * Defines the callback signature for print progress, whose arguments expose only a page number.
 */
namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Services
{
	public delegate void PrintProgressChangedEventHandler(object sender, IPrintProgressChangedEventHandlerArgs args);

	public interface IPrintProgressChangedEventHandlerArgs
	{
		int PageNumber { get; }
	}
}
