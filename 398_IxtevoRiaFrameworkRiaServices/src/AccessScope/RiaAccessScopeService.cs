namespace Ixtevo.RiaFramework.RiaServices.AccessScope
{
    using System;

    using Ixtevo.RiaFramework.RiaAccessScopes;

    /// <summary>
    /// The access the session's user has to an element: what the element hierarchy grants in the
    /// element's context (or the context default of the session), narrowed by the stereotype's
    /// access, widened by what the entity type guarantees.
    /// </summary>
    public static class RiaAccessScopeService
    {
        public static AccessKind GetElementAccessKind(RiaSession session, long contextId, IElementEntity element, string entityTypeId)
        {
            return GetElementAccessKind(session, contextId, element != null ? element.ElementHierarchyId : null, entityTypeId, element != null ? element.StereoTypeId : null, null);
        }

        /// <summary>
        /// The state of the element narrows the access further where a state scope exists.
        /// </summary>
        public static AccessKind GetElementAccessKind(RiaSession session, long contextId, string hierarchicalOwnerId, string entityTypeId, string stereoTypeId, string currentStateId)
        {
            long userId = session.SessionInfo != null ? session.SessionInfo.UserId : 0;
            AccessKind accessKind = session.SessionInfo != null ? session.SessionInfo.ContextDefaultAccessKind : AccessKind.NotDefined;

            var hierarchy = AccessScope.ElementHierarchyAccessScope;
            if (hierarchy != null && !string.IsNullOrEmpty(hierarchicalOwnerId))
            {
                accessKind = hierarchy.GetAccessKind(session, contextId, userId, hierarchicalOwnerId);
            }

            var stereoTypes = AccessScope.StereoTypeAccessScope;
            if (stereoTypes != null && !string.IsNullOrEmpty(stereoTypeId))
            {
                accessKind = Narrow(accessKind, stereoTypes.GetAccessKind(contextId, userId, stereoTypeId));
            }

            var states = AccessScope.StateAccessScope;
            if (states != null && !string.IsNullOrEmpty(currentStateId))
            {
                accessKind = Narrow(accessKind, states.GetAccessKind(session, contextId, currentStateId));
            }

            Type entityType;
            if (entityTypeId != null && EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(entityTypeId, out entityType))
            {
                var guaranteed = (GuaranteedAcceessKindAttribute)Attribute.GetCustomAttribute(entityType, typeof(GuaranteedAcceessKindAttribute), true);
                if (guaranteed != null && guaranteed.AccessKind != AccessKind.NotDefined)
                {
                    accessKind = accessKind == AccessKind.None || accessKind == AccessKind.NotDefined ? guaranteed.AccessKind : accessKind | guaranteed.AccessKind;
                }
            }
            return accessKind;
        }

        /// <summary>
        /// What both grant; an undefined side does not restrict, and nothing in common is None.
        /// </summary>
        private static AccessKind Narrow(AccessKind accessKind, AccessKind restriction)
        {
            if (accessKind == AccessKind.NotDefined)
            {
                return restriction;
            }
            if (restriction == AccessKind.NotDefined)
            {
                return accessKind;
            }
            var common = accessKind & restriction & ~AccessKind.None;
            return common == AccessKind.NotDefined ? AccessKind.None : common;
        }

        /// <summary>
        /// The access needed to create an entity of the type: the one its attribute names, else
        /// Create.
        /// </summary>
        public static AccessKind GetDeviatingRequiredAccessKindForInsert(string entityTypeFullName)
        {
            Type entityType;
            if (entityTypeFullName != null && EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(entityTypeFullName, out entityType))
            {
                var deviating = (DeviatingRequiredAccessKindForInsertAttribute)Attribute.GetCustomAttribute(entityType, typeof(DeviatingRequiredAccessKindForInsertAttribute), true);
                if (deviating != null)
                {
                    return deviating.AccessKind;
                }
            }
            return AccessKind.Create;
        }
    }
}
