/*
 * Declares two enums, one naming kinds of conflict and one naming kinds of ReqIF entity.
 */
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.Conflict
{
    public enum ConflictKind
    {
        /// <summary>
        /// As the first member, None equals zero, so it is the default value of ConflictKind.
        /// </summary>
        None,
        DeletedInTarget,
        DeletedInSource,
        Attribute,
        ChildChanged
    }

    public enum ReqIfEntityKind
    {
        Unknown,
        Requirement,
        Specification,
        Relationship,
        RelationGroup,
        Property,
        SpecHierarchy,
        Reference
    }
}
