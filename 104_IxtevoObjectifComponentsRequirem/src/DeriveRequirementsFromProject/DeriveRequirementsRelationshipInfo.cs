/*
 * Immutable record of one source relationship: its id, the client and server element ids it
 * connects, and a subtype name. The import cache stores these keyed by RelationshipId.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.DeriveRequirementsFromProject
{
    internal class DeriveRequirementsRelationshipInfo
    {
        public DeriveRequirementsRelationshipInfo(long relationshipId, long clientElementId, long serverElementId,

            string subTypeName)
        {
            RelationshipId = relationshipId;
            ClientElementId = clientElementId;
            ServerElementId = serverElementId;
            SubTypeName = subTypeName;
        }

        public long RelationshipId { get; }
        public long ClientElementId { get; }
        public long ServerElementId { get; }
        public string SubTypeName { get; }
    }

}
