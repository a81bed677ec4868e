/*
 * Exposes a form node's settable position, size, stacking order, and the entity ids of its
 * container and diagram.
 */
namespace Ixtevo.RiaFramework.RiaViewData
{
	public interface IFormNodeView
	{
		double X { get; set; }
		double Y { get; set; }
		double Width { get; set; }
		double Height { get; set; }
		long ZIndex { get; set; }

		EntityId ContainerEntityId { get; set; }
		EntityId DiagramEntityId { get; set; }
	}
}
