namespace Ixtevo.RiaFramework.RiaDiagram.CommonRouting
{
    /// <summary>
    /// Describes one lane resize: which lane, what action, how it is checked against the parent
    /// lane, and by how much.
    /// </summary>
    public class LaneResizeParam
    {
        public LaneViewModel Lane { get; set; }
        public ResizeAction Action { get; set; }
        /// <summary>
        /// Parameter to validate the maximum size of the parent lane before resizing the child lane
        /// </summary>
        public ResizeMode Mode { get; set; }
        public double Delta { get; set; }
    }
}
