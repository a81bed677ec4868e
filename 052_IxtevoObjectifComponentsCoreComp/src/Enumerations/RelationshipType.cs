/*
 * Relationship kinds; the numbering skips 3 because UserDefinedInverseReference is 4, so
 * IncomingRole is 5 and later members count on up to Composition at 15.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations
{
    public enum RelationshipType
    {
        // just references
        References = 0,

        ArtifactRelationship = 1,

        UserDefinedReference = 2,

        UserDefinedInverseReference = 4,

        IncomingRole,

        Contextual,

        Owner,

        OneToOne,

        SelfRelationship,

        ManyToMany,

        OneToMany,

        None,

        Outgoing,
        Association,
        Composition
    }
}
