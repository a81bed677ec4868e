/*
 * Guards form operations by checking that the caller holds a create, read or write right on a
 * context entity, and throws InsufficientAccessRightsException when it does not. The six
 * convenience methods each fix one AccessKind and forward to one of the two AssertFormEntityRight
 * overloads. The IElement overload first resolves the entity's EntityId through the session and
 * then hands off to the EntityId overload, which does the actual flag test.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services
{
    public static class FormEntityRightCheckService
    {
        public static void AssertFormEntityCreateRight(this IElement contextEntity, RiaSession session) =>
            contextEntity.AssertFormEntityRight(session, AccessKind.Create);

        public static void AssertFormEntityReadRight(this IElement contextEntity, RiaSession session) =>
            contextEntity.AssertFormEntityRight(session, AccessKind.Read);

        public static void AssertFormEntityWriteRight(this IElement contextEntity, RiaSession session) =>
            contextEntity.AssertFormEntityRight(session, AccessKind.Write);

        public static void AssertFormEntityCreateRight(this EntityId contextEntityId) =>
            contextEntityId.AssertFormEntityRight(AccessKind.Create);

        public static void AssertFormEntityReadRight(this EntityId contextEntityId) =>
            contextEntityId.AssertFormEntityRight(AccessKind.Read);

        public static void AssertFormEntityWriteRight(this EntityId contextEntityId) =>
            contextEntityId.AssertFormEntityRight(AccessKind.Write);

        public static void AssertFormEntityRight(this IElement contextEntity, RiaSession session, AccessKind expectedAccessKind)
        {
            if (session == null)
            {
                throw new ArgumentNullException(nameof(session));
            }

            // When no id can be resolved, the method returns without checking anything, so an
            // entity without an id passes every assertion.
            var contextEntityId = EntityService.GetEntityId(session, contextEntity);

            if (contextEntityId == null)
            {
                return;
            }

            contextEntityId.AssertFormEntityRight(expectedAccessKind);
        }

        public static void AssertFormEntityRight(this EntityId contextEntityId, AccessKind expectedAccessKind)
        {
            if (contextEntityId == null)
            {
                return;
            }

            // HasFlag requires every bit of expectedAccessKind to be present in ElementAccessKind,
            // so a combined expected value demands all of its bits.
            if (!contextEntityId.ElementAccessKind.HasFlag(expectedAccessKind))
            {
                throw new InsufficientAccessRightsException(expectedAccessKind, contextEntityId.ElementAccessKind);
            }
        }
    }
}
