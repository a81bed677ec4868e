using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate.Criterion;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    /// <summary>
    /// Implementation of <see cref="ActivityBacklogViewData"/> loading.
    /// </summary>
    public class ActivityBacklogViewDataService : EntityAndRevisionViewDataServiceBase<ActivityBacklogViewData, ActivityRealizePackageRship, ActivityRealizePackageRshipRevision>
    {
        /// <summary>
        /// Copies data from domain entity to view data.
        /// </summary>
        /// <param name="session">The <see cref="RiaSession"/>. Must NOT be null.</param>
        /// <param name="resultViewData">The result view data to fill in. Must NOT be null.</param>
        /// <param name="parentEntity">The parent domain entity. May be null.</param>
        /// <param name="sourceEntity">The source domain entity. May be null.</param>
        /// <param name="entityType">The type of entity to fetch</param>
        /// <param name="depth">The depth of children to load. 0 means none, negative value means recursive all</param>
        /// <param name="filter">The filter that should be applied when querying. May be null.</param>
        protected override void CopyFromEntity(RiaSession session, ActivityBacklogViewData resultViewData, object parentEntity, ActivityRealizePackageRship sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // A null source means a new entity is being prepared, so only the owner can be filled,
            // from the parent in the else branch below.
            if (sourceEntity != null)
            {
                // Each reference is checked on its own, so a link with only an activity or only a
                // package still fills the fields it has; the rest keep their current values.
                if (sourceEntity.Activity != null)
                {
                    resultViewData.ActivityId = EntityService.GetEntityId(session, sourceEntity.Activity);
                }
                if (sourceEntity.Package != null)
                {
                    resultViewData.PackageId = EntityService.GetEntityId(session, sourceEntity.Package);
                    // The package name is sent along with its id so the screen can show it without
                    // loading the package.
                    resultViewData.PackageName = sourceEntity.Package.Name;
                }
                if (sourceEntity.Owner != null)
                {
                    // The owner id is only set when an owner exists; otherwise OwnerEntityId keeps
                    // whatever value it had.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            // When creating a new entity we want the parent entity id.
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Copies data from view data to domain entity.
        /// </summary>
        /// <param name="session">The <see cref="RiaSession"/>. Must NOT be null.</param>
        /// <param name="targetEntity">The target domain entity to fill. Must NOT be null.</param>
        /// <param name="sourceViewData">The source view data. Must NOT be null.</param>
        protected override void CopyToEntity(RiaSession session, ActivityRealizePackageRship targetEntity, ActivityBacklogViewData sourceViewData)
        {
            // Both references are replaced on every save; an id that resolves to nothing sets the
            // reference to whatever QueryEntity returns for it.
            targetEntity.Package = EntityService.QueryEntity<IPackage>(session, sourceViewData.PackageId);
            targetEntity.Activity = EntityService.QueryEntity<Activity>(session, sourceViewData.ActivityId);
            // Saving here means the entity is persisted as part of the copy, not left to the
            // caller.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Creates new domain entity.
        /// </summary>
        /// <param name="session">The <see cref="RiaSession"/>. Must NOT be null.</param>
        /// <param name="parentEntity">The parent domain entity. May be null.</param>
        /// <param name="sourceViewData">The source view data to use when creating entity. Must not be null.</param>
        /// <returns>A new domain entity.</returns>
        protected override ActivityRealizePackageRship CreateEntity(RiaSession session, object parentEntity, ActivityBacklogViewData sourceViewData)
        {
            // The two-argument overload decides the parent kind and returns null for an unknown
            // parent, which would make the next lines throw.
            ActivityRealizePackageRship entity = CreateEntity(session, parentEntity);
            // When the view data has no activity, it falls back to the parent activity; this
            // writes back into the caller's view data, so the later copy to the entity sees the
            // same activity.
            if (sourceViewData.ActivityId == null)
            {
                // ParentActivity is only set when the parent was an Activity; for an IElement
                // parent it is unset here.
                sourceViewData.ActivityId = EntityService.GetEntityId(session, entity.ParentActivity);
            }
            entity.Name = string.Empty;
            // This needs a non-null parent whose element context is a Project; a null parent
            // throws inside the extension call, and a context that is not a Project gives null and
            // throws on GetStereoTypeByType.
            entity.StereoType = (parentEntity.CastToIElement().GetElementContext(session) as Project).GetStereoTypeByType(session, entity.GetType());
            return entity;
        }

        /// <summary>
        /// Creates a new domain entity.
        /// </summary>
        /// <param name="session">The <see cref="RiaSession"/>. Must NOT be null.</param>
        /// <param name="parentEntity">The parent domain entity. May be null.</param>
        /// <returns>A new domain entity.</returns>
        protected override ActivityRealizePackageRship CreateEntity(RiaSession session, object parentEntity)
        {
            ActivityRealizePackageRship entity = null;
            // Order matters: Activity is tested before IElement so an activity parent sets
            // ParentActivity instead of the generic Parent.
            if (parentEntity is Activity)
            {
                Activity activity = (Activity)parentEntity;
                entity = new ActivityRealizePackageRship();
                entity.ParentActivity = activity;
            }
            else if (parentEntity is IElement)
            {
                IElement element = (IElement)parentEntity;
                entity = new ActivityRealizePackageRship();
                entity.Parent = element;
            }

            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Wrappers are unwrapped and the call recurses with the wrapped instance; a
                // wrapper around another wrapper recurses again.
                entity = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            // Returns null when the parent matches none of the kinds above.
            return entity;
        }

        /// <summary>
        /// Copies data from domain entity to view data.
        /// </summary>
        /// <param name="session">The <see cref="RiaSession"/>. Must NOT be null.</param>
        /// <param name="resultViewData">The result view data to fill in. Must NOT be null.</param>
        /// <param name="parentEntity">The parent domain entity. May be null.</param>
        /// <param name="sourceEntity">The source domain entity. May be null.</param>
        /// <param name="depth">The depth of children to load. 0 means none, negative value means recursive all</param>
        /// <param name="filter">The filter that should be applied when querying. May be null.</param>
        protected override void CopyFromEntityRevision(RiaSession session, ActivityBacklogViewData resultViewData, object parentEntity, ActivityRealizePackageRshipRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            // Revisions carry no owner, so unlike CopyFromEntity the owner id is not filled, not
            // even from the parent.
            if (sourceEntity != null)
            {
                if (sourceEntity.Activity != null)
                {
                    resultViewData.ActivityId = EntityService.GetEntityId(session, sourceEntity.Activity);
                }
                if (sourceEntity.Package != null)
                {
                    resultViewData.PackageId = EntityService.GetEntityId(session, sourceEntity.Package);
                    resultViewData.PackageName = sourceEntity.Package.Name;
                }
            }
        }

    }
}
