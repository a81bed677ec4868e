using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    /// <summary>
    /// The ViewDataService for BurnupChartInstanceDialogData
    /// </summary>
    public class BurnupChartInstanceDialogDataService :
        EntityViewDataServiceBase<BurnupChartInstanceDialogData, BurnupChartInstance>
    {
        /// <summary>
        /// Copies entity values to viewData. ViewData values that belong to an added viewData should not be copied. 
        /// </summary>
        /// <param name="session">The session</param>
        /// <param name="resultViewData">The view data we are copying to</param>
        /// <param name="parentEntity">The parent entity, if we are under a parent</param>
        /// <param name="sourceEntity">The source entity, i.e. the entity whose data we copy to view</param>
        /// <param name="entityType">The type of the source entity.</param>
        /// <param name="depth">The depth to be copied.</param>
        /// <param name="filter">Optional filters to be applied when copying</param>
        protected override void CopyFromEntity(
            RiaSession session,
            BurnupChartInstanceDialogData resultViewData,
            object parentEntity,
            BurnupChartInstance sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            // With no source entity this is a new chart, so only the owner is filled in and Name,
            // ActivityId and ActivityName keep their defaults.
            if (sourceEntity != null)
            {
                // The name is read from Instance, not from the chart itself, so Instance must be
                // set on every chart passed in.
                resultViewData.Name = sourceEntity.Instance.Name;

                // A chart may have no activity, and then ActivityId and ActivityName are left
                // unset.
                if (sourceEntity.Activity != null)
                {
                    resultViewData.ActivityId = EntityService.GetEntityId(
                        session,
                        sourceEntity.Activity);

                    resultViewData.ActivityName = sourceEntity.Activity.Name;
                }

                // The owner is taken from Package only, so a chart created under an element rather
                // than a package gets no OwnerEntityId here.
                if (sourceEntity.Package != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Creates a new session-friendly instance of a BurnupChartInstance-entity
        /// </summary>
        /// <param name="session">The session</param>
        /// <param name="parentEntity">The parent entity, if we are under a parent</param>
        /// <param name="sourceViewData">The source view data, i.e. the view data whose data we copy to entity</param>
        /// <returns>An instance of a BurnupChartInstance-entity</returns>
        protected override BurnupChartInstance CreateEntity(RiaSession session, object parentEntity, BurnupChartInstanceDialogData sourceViewData)
        {
            // The parent-based overload does the placing under a package or element, and this
            // method only adds the stereotype and a name.
            BurnupChartInstance newInstance = this.CreateEntity(session, parentEntity);

            newInstance.StereoType = session.GetGlobalStereoTypeByType(typeof(BurnupChartInstance));

            // The name starts empty so that it is never null before the dialog fills it in.
            newInstance.Name = string.Empty;

            return newInstance;
        }

        /// <summary>
        /// Copies values from view data to BurnupChartInstance entity. 
        /// </summary>
        /// <param name="session">The session</param>
        /// <param name="targetEntity">The target entity, i.e. the entity we are copying to</param>
        /// <param name="sourceViewData">The view data to be copied from</param>
        protected override void CopyToEntity(RiaSession session, BurnupChartInstance targetEntity, BurnupChartInstanceDialogData sourceViewData)
        {
            // The name goes to Instance, mirroring CopyFromEntity, so reading and writing use the
            // same field.
            targetEntity.Instance.Name = sourceViewData.Name;

            // A dialog with no chosen activity can clear the link here, depending on what
            // QueryEntity returns for that id.
            targetEntity.Activity = EntityService.QueryEntity<Activity>(session, sourceViewData.ActivityId);

            // Saving here puts the new or edited chart into the session, and nothing else in this
            // method persists it.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>Creates a new session-friendly instance of an entity</summary>
        /// <param name="session">A session instance</param>
        /// <param name="parentEntity">The parent to the entity to create (if any)</param>
        /// <returns>A new entity instance</returns>
        protected override BurnupChartInstance CreateEntity(RiaSession session, object parentEntity)
        {
            BurnupChartInstance entity = null;

            // A package is checked before an element, so a parent that is both is attached through
            // Package and gets no Instance parent.
            IPackage package = parentEntity as IPackage;

            if (package != null)
            {
                entity = new BurnupChartInstance(session);

                entity.Package = package;

                return entity;
            }

            IElement parentElement = parentEntity as IElement;

            if (parentElement != null)
            {
                entity = new BurnupChartInstance(session);

                entity.Instance.Parent = parentElement;

                return entity;
            }

            // The GetType call throws when parentEntity is null, since neither earlier check
            // matches null.
            if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                IDomainEntityWrapper wrapper = (IDomainEntityWrapper)parentEntity;

                // The wrapper is unwrapped and the same rules are applied to the domain object it
                // holds.
                return this.CreateEntity(session, wrapper.GetInstance());
            }

            // Reached only when the parent matched no known type, and the caller then gets null.
            return entity;
        }
    }
}
