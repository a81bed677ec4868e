using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.RiaFramework.RiaViewModel
{
    /// <summary>
    /// A node shown on a diagram (GraphNodeViewModel).
    /// </summary>
    public interface IGraphNodeElementViewModel
    {
        EntityId SemanticElementId { get; }
        double X { get; set; }
        double Y { get; set; }
        double Width { get; set; }
        double Height { get; set; }
        long ZIndex { get; set; }
    }

    /// <summary>
    /// An edge or edge part shown on a diagram.
    /// </summary>
    public interface IGraphEdgeElementViewModel
    {
    }

    /// <summary>
    /// A user designed form offered for a diagram node.
    /// </summary>
    public interface IFormInfo
    {
        string FormName { get; }
        EntityId FormEntityId { get; }
        EntityId FormContextStereoTypeId { get; }
    }
}
