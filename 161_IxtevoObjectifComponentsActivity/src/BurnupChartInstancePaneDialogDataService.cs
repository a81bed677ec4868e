using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    /// <summary>
    /// The ViewDataService for BurnupChartInstancePaneDialogData
    /// </summary>
    public class BurnupChartInstancePaneDialogDataService :
        EntityViewDataServiceBase<BurnupChartInstancePaneDialogData, Activity>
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
            BurnupChartInstancePaneDialogData resultViewData,
            object parentEntity,
            Activity sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            // This list stays empty, so DataPoints is always an empty collection in this dialog.
            IEnumerable<KeyPerformanceIndicator> ChildEntities = new List<KeyPerformanceIndicator>();
            if (sourceEntity != null)
            {
                // Grandchild counts are fetched only at depth 1, the level where the dialog itself
                // is opened.
                if (depth == 1)
                {
                    EntityId sourceEntityEntityId = EntityService.GetEntityId(
                        session,
                        sourceEntity);

                    // Get grand child counts
                    GetGrandChildCounts(session, sourceEntityEntityId);
                }

                resultViewData.Name = sourceEntity.Name;

                // Top-level activities may have no owner, and then OwnerEntityId stays unset.
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(
                        session,
                        sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                // For a new activity only the owner is known, and it comes from the parent it is
                // being created under.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }

            resultViewData.DataPoints = ViewDataServiceFactory.QueryViewDataCollection<BurnupChartInstanceDataPointViewData>(session, ChildEntities, depth, filter);
        }

        /// <summary>
        /// Copies values from view data to Activity entity. 
        /// </summary>
        /// <param name="session">The session</param>
        /// <param name="targetEntity">The target entity, i.e. the entity we are copying to</param>
        /// <param name="sourceViewData">The view data to be copied from</param>
        protected override void CopyToEntity(RiaSession session, Activity targetEntity, BurnupChartInstancePaneDialogData sourceViewData)
        {
            // Only the name is editable here, and the save below persists that one change.
            targetEntity.Name = sourceViewData.Name;
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>Creates a new session-friendly instance of an entity</summary>
        /// <param name="session">A session instance</param>
        /// <param name="parentEntity">The parent to the entity to create (if any)</param>
        /// <returns>A new entity instance</returns>
        protected override Activity CreateEntity(RiaSession session, object parentEntity)
        {
            Activity entity = null;

            // The order of checks decides which parent link is set, so an Activity that is also an
            // IElement is linked through Parent only.
            if (parentEntity is Activity)
            {
                Activity parentActivity = (Activity)parentEntity;

                entity = new Activity();

                entity.Parent = parentActivity;
            }
            else if (parentEntity is Project)
            {
                Project parentProject = (Project)parentEntity;

                entity = new Activity();

                entity.ParentAsProject = parentProject;
            }
            else if (parentEntity is Pattern)
            {
                Pattern parentPattern = (Pattern)parentEntity;

                entity = new Activity();

                entity.ParentAsPattern = parentPattern;
            }
            else if (parentEntity is IElement)
            {
                IElement parentElement = (IElement)parentEntity;

                entity = new Activity();

                // A generic element takes ownership through its owned-elements list rather than
                // through a parent property.
                parentElement.AddItemToOwnedElements(entity);
            }
            else if (parentEntity != null && typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                IDomainEntityWrapper wrapper = (IDomainEntityWrapper)parentEntity;

                return this.CreateEntity(session, wrapper.GetInstance());
            }

            // Null comes back when the parent matched none of the known types.
            return entity;
        }
    }
}
