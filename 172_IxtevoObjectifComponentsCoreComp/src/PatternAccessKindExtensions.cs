/*
 * Extension methods on IElement that decide whether a refinement or extension pattern may be
 * applied to a context element by checking the session's access kind for it. A refinement requires
 * Create access and an extension requires Write access. Both route through the same check, which
 * resolves the element's entity id via EntityService and asks it whether the required access kind
 * is held.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreExtensions
{
    public static class PatternAccessKindExtensions
    {
        public static bool CanRefinementPatternBeAppliedToContext(this IElement contextElement, RiaSession session)
        {
            return contextElement.HasAccessKindToBeParentElement(session);
        }
        public static bool CanExtensionPatternBeAppliedToContext(this IElement contextElement, RiaSession session)
        {
            return contextElement.HasAccessKindBePlaceholderElement(session);
        }
        public static bool HasAccessKindToBeParentElement(this IElement contextElement, RiaSession session)
        {
            return contextElement.HasContextElementRequiredAccessKind(session, AccessKind.Create);
        }
        public static bool HasAccessKindBePlaceholderElement(this IElement contextElement, RiaSession session)
        {
            return contextElement.HasContextElementRequiredAccessKind(session, AccessKind.Write);
        }
        public static bool HasContextElementRequiredAccessKind(this IElement contextElement, RiaSession session,
            AccessKind requiredAccessKind)
        {
            AccessKind existingAccessKind;
            return contextElement.HasContextElementRequiredAccessKind(session, requiredAccessKind, out existingAccessKind);
        }
        public static bool HasContextElementRequiredAccessKind(this IElement contextElement, RiaSession session,
            AccessKind requiredAccessKind, out AccessKind existingAccessKind)
        {
            // The element's current access kind is reported through the out parameter whether or
            // not the check succeeds, so callers can see what access they actually have.
            var entityId = EntityService.GetEntityId(session, contextElement);
            existingAccessKind = entityId.ElementAccessKind;
            return entityId.HasAccessKind(requiredAccessKind, false);
        }
    }
}
