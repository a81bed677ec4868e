/*
 * Nine direction values: Undetermined, four straight sides and four diagonal corners.
 */
namespace Ixtevo.RiaFramework.RiaDirectRouting
{
    internal enum SegmentDirection
    {
        Undetermined,
        Left,
        Top,
        Right,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }
}
