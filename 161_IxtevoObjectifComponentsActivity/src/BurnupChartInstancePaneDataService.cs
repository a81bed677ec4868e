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
    /// The ViewDataService for BurnupChartInstancePaneData
    /// </summary>
    public class BurnupChartInstancePaneDataService :
        EntityViewDataServiceBase<BurnupChartInstancePaneData, Activity>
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
            BurnupChartInstancePaneData resultViewData,
            object parentEntity,
            Activity sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            // This list stays empty, so the data-point query below only ever runs over an empty
            // source.
            IEnumerable<KeyPerformanceIndicator> ChildEntities = new List<KeyPerformanceIndicator>();
            if (sourceEntity != null)
            {
                // The chart data is computed by a service resolved by name, and a renamed class or
                // command breaks only at run time.
                BurnupChartInstancePaneData burnupChartDataPane = (BurnupChartInstancePaneData)ModelServiceFactory.ExecuteCommand(
                    session,
                    "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.AgileEarnedValueService",
                    "CalculateBurnupChartPane",
                    sourceEntity,
                    Enumerable.Empty<ViewData>(),
                    filter);

                resultViewData.Name = burnupChartDataPane.Name;
                resultViewData.ActivityName = burnupChartDataPane.ActivityName;
                // The data points and their maximum are taken from the same computed result, so
                // the chart scale matches its points.
                resultViewData.MaxValueStoriesCompleted = burnupChartDataPane.MaxValueStoriesCompleted;

                // Copy child entities
                resultViewData.DataPoints = burnupChartDataPane.DataPoints;
                // Returning here keeps the computed data points from being replaced by the empty
                // query at the end.
                return;
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }

            // With no source activity the pane gets an empty point collection rather than null.
            resultViewData.DataPoints = ViewDataServiceFactory.QueryViewDataCollection<BurnupChartInstanceDataPointViewData>(session, ChildEntities, depth, filter);
        }

        /// <summary>
        /// Copies values from view data to Activity entity. 
        /// </summary>
        /// <param name="session">The session</param>
        /// <param name="targetEntity">The target entity, i.e. the entity we are copying to</param>
        /// <param name="sourceViewData">The view data to be copied from</param>
        protected override void CopyToEntity(RiaSession session, Activity targetEntity, BurnupChartInstancePaneData sourceViewData)
        {
            // No view data value is copied, so saving only persists the activity as it already
            // stands.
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

                // The wrapper is unwrapped and the domain object it holds is created with the same
                // rules.
                return this.CreateEntity(session, wrapper.GetInstance());
            }

            // Null comes back when the parent matched none of the known types.
            return entity;
        }
    }
}
