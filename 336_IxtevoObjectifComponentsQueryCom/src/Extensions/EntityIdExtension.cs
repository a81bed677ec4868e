/*
 * Builds EntityId values for query results and sets their context kind. When a hierarchical owner
 * id is given, it also sets an element access kind, looked up through the access scope service
 * from the session, context, owner, type, stereotype and state. The shorter overload calls the
 * full one with no stereotype and no current state.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.AccessScope;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.Extensions
{
    internal static class EntityIdExtension
    {
        internal static EntityId CreateEntityId(
            RiaSession session,
            string entityTypeId,
            string entitySuperTypeId,
            string id,
            long version,
            string hierarchicalOwnerId,
            long contextId,
            ContextKind contextKind)
        {
            // Passes null for the stereotype and the current state, so an access-kind lookup made
            // from here sees neither.
            return CreateEntityId(session, entityTypeId, entitySuperTypeId, id, version, null, null, hierarchicalOwnerId, contextId, contextKind);
        }

        internal static EntityId CreateEntityId(
          RiaSession session,
          string entityTypeId,
          string entitySuperTypeId,
          string id,
          long version,
          string stereoTypeId,
          string currentStateId,
          string hierarchicalOwnerId,
          long contextId,
          ContextKind contextKind)
        {
            var entityId = new EntityId(entityTypeId, entitySuperTypeId, id, version, stereoTypeId, currentStateId, contextId)
            {
                ContextKind = contextKind
            };
            // A null, empty or whitespace owner id skips the lookup, so ElementAccessKind is not
            // assigned by this method.
            if (!string.IsNullOrWhiteSpace(hierarchicalOwnerId))
            {
                entityId.ElementAccessKind = RiaAccessScopeService.GetElementAccessKind(
                    session,
                    contextId,
                    hierarchicalOwnerId,
                    entityTypeId,
                    stereoTypeId,
                    currentStateId);
            }
            return entityId;
        }
    }
}
