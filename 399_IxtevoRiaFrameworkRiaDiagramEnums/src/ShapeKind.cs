namespace Ixtevo.RiaFramework.RiaDiagramEnums
{
    /// <summary>
    /// The outline of a node, which the routers use to find where an edge meets it.
    /// </summary>
    public enum ShapeKind
    {
        Rectangle,
        Ellipse,
        SmallSquare,
        SmallCircle,

        RECTANGLE = Rectangle,
        ELLIPSE = Ellipse,
    }
}
