namespace Ixtevo.RiaFramework.RiaDiagram
{
    /// <summary>
    /// A height here is a fraction of the node's visible compartments and not an absolute size. The
    /// resize handler writes values rounded to 4 places.
    /// </summary>
    public interface ICompartmentViewModel
    {
        /// <summary>
        /// Gets or sets the position.
        /// </summary>
        /// <value>
        /// The position.
        /// </value>
        long Position { get; set; }

        /// <summary>
        /// Gets or sets the height.
        /// </summary>
        /// <value>
        /// The height.
        /// </value>
        double Height { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is visible; otherwise, <c>false</c>.
        /// </value>
        bool IsVisible { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is first visible compartment.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is first visible compartment; otherwise, <c>false</c>.
        /// </value>
        bool IsFirstVisibleCompartment { get; set; }
    }
}
