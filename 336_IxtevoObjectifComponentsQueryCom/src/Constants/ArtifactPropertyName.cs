/*
 * Collects the names of artifact and artifact-relationship properties as compile-time string
 * constants, so every user shares one spelling. Because they are const, their values are copied
 * into calling code at compile time.
 */
namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.Constants
{
    internal class ArtifactPropertyName
    {
        #region Constants

        public const string ArtifactsProperty = "Artifacts";

        public const string ArtifactRelationshipsProperty = "ArtifactRelationships";

        public const string ClientArtifactRelationshipsProperty = "ClientArtifactRelationships";

        public const string ServerArtifactRelationshipsProperty = "ServerArtifactRelationships";

        public const string ArtifactParentProperty = "ArtifactParent";

        public const string ArtifactRshipParentProperty = "ArtifactRshipParent";

        public const string ArtifactRshipClientProperty = "ArtifactRshipClient";

        public const string ArtifactRshipServerProperty = "ArtifactRshipServer";
        #endregion
    }
}
