/*
 * Declares position, size and stacking order for a node dialog view model.
 */
namespace Ixtevo.RiaFramework.RiaDiagram
{
    public interface INodeDialogViewModel
    {
        long ZIndex { get; set; }

        double X { get; set; }

        double Y { get; set; }

        double Height { get; set; }

        double Width { get; set; }
    }
}
