/*
 * Lists the subset property kinds. They follow the SubsetsPropertyName constants one to one and in
 * the same order, with None added first.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreCommon.Enums
{
    public enum SubsetsPropertyKind
    {
        /// <summary>
        /// None has the value 0, so it is what an unset field of this type holds.
        /// </summary>
        None,
        ChildDiagramElements,
        ClientElement,
        Clients,
        Dependencies,
        DiagramElements,
        DomainElements,
        FollowingSharedParts,
        MultiEdge,
        OwnedElements,
        Owner,
        PreviousSharedPart,
        ReferencedElement,
        SemanticElement,
        ServerElement,
        Servers,
        TopmostSharedPart,
        UniqueParts
    }
}
