namespace Ixtevo.RiaFramework.RiaDiagramEnums
{
    /// <summary>
    /// Direction of a lane or of a segment of an edge.
    /// </summary>
    public enum OrientationKind
    {
        Horizontal,
        Vertical
    }
}
