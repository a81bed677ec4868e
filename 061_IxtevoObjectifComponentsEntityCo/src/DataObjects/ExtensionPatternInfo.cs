namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions.DataObjects
{
    /// <summary>
    /// Data Object to enable multiple reference of extension pattern using the stereotype.
    /// </summary>
    public class ExtensionPatternInfo
    {
        /// <summary>
        /// Gets or sets the extension pattern Id.
        /// </summary>
        public long PatternId { get; set; }

        /// <summary>
        /// Gets or sets the context stereotype Id.
        /// </summary>
        public long ContextElementStereoTypeId { get; set; }
    }
}
