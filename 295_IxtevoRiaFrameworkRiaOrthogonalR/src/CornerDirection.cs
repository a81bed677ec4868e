namespace Ixtevo.RiaFramework.RiaOrthogonalRouting
{
    /// <summary>
    /// An enumerator that denotes the direction of a node corner.
    /// </summary>
    public enum CornerDirection
    {
        /// <summary>
        /// Listed clockwise starting at the top left corner.
        /// </summary>
        TopLeft,

        TopRight,

        BottomRight,

        BottomLeft
    }
}
