/*
 * Maps property names to SubsetsPropertyKind values and classifies those kinds.
 * ToSubsetsPropertyKind turns a name given as a string into a kind, and the four predicates answer
 * yes/no questions about that kind. Of the seventeen kinds the parser can return besides None,
 * each is either a collection kind or a reference kind, never both. The owned-elements kinds all
 * lie within the collection kinds, and the owner kinds all lie within the reference kinds. None,
 * and any kind not listed, gives false from every predicate.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon.Enums;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreCommon.Extensions
{
    public static class SubsetsPropertyKindExtensions
    {
        /// <summary>
        /// Matching is exact and case-sensitive against the enum member names, so "Owner" gives
        /// Owner but "owner" gives None; a null name also falls through to None, since no case
        /// matches null.
        /// </summary>
        public static SubsetsPropertyKind ToSubsetsPropertyKind(this string propertyName)
        {
            switch (propertyName)
            {
                case nameof(SubsetsPropertyKind.ChildDiagramElements):
                    return SubsetsPropertyKind.ChildDiagramElements;
                case nameof(SubsetsPropertyKind.ClientElement):
                    return SubsetsPropertyKind.ClientElement;
                case nameof(SubsetsPropertyKind.Clients):
                    return SubsetsPropertyKind.Clients;
                case nameof(SubsetsPropertyKind.Dependencies):
                    return SubsetsPropertyKind.Dependencies;
                case nameof(SubsetsPropertyKind.DiagramElements):
                    return SubsetsPropertyKind.DiagramElements;
                case nameof(SubsetsPropertyKind.DomainElements):
                    return SubsetsPropertyKind.DomainElements;
                case nameof(SubsetsPropertyKind.FollowingSharedParts):
                    return SubsetsPropertyKind.FollowingSharedParts;
                case nameof(SubsetsPropertyKind.MultiEdge):
                    return SubsetsPropertyKind.MultiEdge;
                case nameof(SubsetsPropertyKind.OwnedElements):
                    return SubsetsPropertyKind.OwnedElements;
                case nameof(SubsetsPropertyKind.Owner):
                    return SubsetsPropertyKind.Owner;
                case nameof(SubsetsPropertyKind.PreviousSharedPart):
                    return SubsetsPropertyKind.PreviousSharedPart;
                case nameof(SubsetsPropertyKind.ReferencedElement):
                    return SubsetsPropertyKind.ReferencedElement;
                case nameof(SubsetsPropertyKind.SemanticElement):
                    return SubsetsPropertyKind.SemanticElement;
                case nameof(SubsetsPropertyKind.ServerElement):
                    return SubsetsPropertyKind.ServerElement;
                case nameof(SubsetsPropertyKind.Servers):
                    return SubsetsPropertyKind.Servers;
                case nameof(SubsetsPropertyKind.TopmostSharedPart):
                    return SubsetsPropertyKind.TopmostSharedPart;
                case nameof(SubsetsPropertyKind.UniqueParts):
                    return SubsetsPropertyKind.UniqueParts;
                default:
                    return SubsetsPropertyKind.None;
            }
        }

        /// <summary>
        /// True for the ten multi-valued kinds; a kind such as ClientElement gives false here and
        /// is answered by SubsetsIsReference instead.
        /// </summary>
        public static bool SubsetsIsCollection(this SubsetsPropertyKind enumToCheck)
        {
            switch (enumToCheck)
            {
                case SubsetsPropertyKind.ChildDiagramElements:
                case SubsetsPropertyKind.Clients:
                case SubsetsPropertyKind.Dependencies:
                case SubsetsPropertyKind.DiagramElements:
                case SubsetsPropertyKind.DomainElements:
                case SubsetsPropertyKind.FollowingSharedParts:
                case SubsetsPropertyKind.OwnedElements:
                case SubsetsPropertyKind.Servers:
                case SubsetsPropertyKind.TopmostSharedPart:
                case SubsetsPropertyKind.UniqueParts:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// True for the seven single-valued kinds; together with SubsetsIsCollection this splits
        /// every parsed kind other than None, so exactly one of the two predicates is true for each
        /// of them.
        /// </summary>
        public static bool SubsetsIsReference(this SubsetsPropertyKind enumToCheck)
        {
            switch (enumToCheck)
            {
                case SubsetsPropertyKind.ClientElement:
                case SubsetsPropertyKind.MultiEdge:
                case SubsetsPropertyKind.Owner:
                case SubsetsPropertyKind.PreviousSharedPart:
                case SubsetsPropertyKind.ReferencedElement:
                case SubsetsPropertyKind.SemanticElement:
                case SubsetsPropertyKind.ServerElement:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// True for seven kinds, each of which is also a collection kind; Clients, DiagramElements
        /// and Servers are collection kinds that give false here.
        /// </summary>
        public static bool SubsetsOwnedElements(this SubsetsPropertyKind enumToCheck)
        {
            switch (enumToCheck)
            {
                case SubsetsPropertyKind.ChildDiagramElements:
                case SubsetsPropertyKind.DomainElements:
                case SubsetsPropertyKind.FollowingSharedParts:
                case SubsetsPropertyKind.OwnedElements:
                case SubsetsPropertyKind.TopmostSharedPart:
                case SubsetsPropertyKind.UniqueParts:
                case SubsetsPropertyKind.Dependencies:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// True only for MultiEdge, Owner and PreviousSharedPart, which are all reference kinds;
        /// ClientElement or SemanticElement give false.
        /// </summary>
        public static bool SubsetsOwner(this SubsetsPropertyKind enumToCheck)
        {
            switch (enumToCheck)
            {
                case SubsetsPropertyKind.MultiEdge:
                case SubsetsPropertyKind.Owner:
                case SubsetsPropertyKind.PreviousSharedPart:
                    return true;
                default:
                    return false;
            }
        }
    }
}
