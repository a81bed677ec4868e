using Ixtevo.RiaFramework.RiaDiagram;

namespace Ixtevo.RiaFramework.RiaDiagramXamlView.Adapter
{
    /// <summary>
    /// Layout defaults of the diagram views: the middle label of an edge is its edge label.
    /// </summary>
    public static class IxtevoLayout
    {
        public const LabelType LabelType_MIDDLE = LabelType.Edge;
    }
}
