namespace Ixtevo.RiaFramework.RiaServices
{
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// Checks on view datas that the server runs before it writes them.
    /// </summary>
    public static class ViewDataExtensions
    {
        /// <summary>
        /// A view data is inserted under its owner: the session must hold Create access on the
        /// owner (as the owner's entity id, read in this session, carries it). Without an owner,
        /// or when it no longer exists (the insert then fails on its own), there is nothing to check.
        /// </summary>
        public static void AssertHasCreateAccessKind(this ViewData viewData, RiaSession session)
        {
            if (viewData == null || viewData.OwnerEntityId == null)
            {
                return;
            }
            var owner = EntityService.QueryEntity(session, viewData.OwnerEntityId);
            if (owner == null)
            {
                return;
            }
            var ownerId = EntityService.GetEntityId(session, owner);
            if (!ownerId.HasCreateAccessKind())
            {
                throw new InsufficientAccessRightsException(AccessKind.Create, ownerId.ElementAccessKind);
            }
        }

        /// <summary>
        /// A view data is updated onto its entity: the session must hold Write access on the entity
        /// (as its entity id, read in this session, carries it). A new view data, or one whose
        /// entity no longer exists (the update then fails on its own), has nothing to check.
        /// </summary>
        public static void AssertHasWriteAccessKind(this ViewData viewData, RiaSession session)
        {
            if (viewData == null || viewData.EntityId == null)
            {
                return;
            }
            var entity = EntityService.QueryEntity(session, viewData.EntityId);
            if (entity == null)
            {
                return;
            }
            var entityId = EntityService.GetEntityId(session, entity);
            if (!entityId.HasWriteAccessKind())
            {
                throw new InsufficientAccessRightsException(AccessKind.Write, entityId.ElementAccessKind);
            }
        }
    }
}
