namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Types
{
    /// <summary>
    /// Represents an initials entry of a grid.
    /// </summary>
    public class InitialsGridProperty
    {
        /// <summary>
        /// Gets or sets a value indicating whether the entry is a group.
        /// </summary>
        public bool IsGroup { get; set; }

        /// <summary>
        /// Gets or sets the initial.
        /// </summary>
        public string Initial { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set; }
    }
}
