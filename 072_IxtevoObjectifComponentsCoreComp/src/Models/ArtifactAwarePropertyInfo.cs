namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.Models
{
    /// <summary>
    /// Properties that are artifact aware (such as revisable entities). A property is artifact aware if it should be copied/referenced
    /// to different artifact. Example A revisable entity offers different copy modes: copy, reference,... etc for each association.
    /// This only targets association (i.e: property with prop type has reference to other entity).
    /// </summary>
    internal class ArtifactAwarePropertyInfo
    {
        /// <summary>
        /// Both values are stored as given, with no null or casing checks.
        /// </summary>
        public ArtifactAwarePropertyInfo(string pascalCasePropertyName, string artifactPropertyStereoType)
        {
            PascalCasePropertyName = pascalCasePropertyName;
            ArtifactPropertyStereoType = artifactPropertyStereoType;
        }

        /// <summary>
        ///     The pascal case name of the property targeted for crosscutting.
        /// </summary>
        public string PascalCasePropertyName { get; }

        /// <summary>
        /// The stereotype that defines how the property is copied or referenced into another
        /// artifact.
        /// </summary>
        public string ArtifactPropertyStereoType { get; }
    }
}
