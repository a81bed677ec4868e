/*
 * Maps Activity entities to ActivityViewData and back, and creates new activities under a parent.
 * CopyFromEntity copies the scalar scheduling fields and builds the nested collections for control
 * flows, resources and child activities. At depth 0, when a child count is already known, it keeps
 * only that count instead of loading the children. CopyToEntity writes the scalars back, saves the
 * activity, and then reconciles the three owned lists. CreateEntity links the new activity to its
 * parent according to the parent's type, and the view-data overload then assigns a generated
 * identifier.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    public class ActivityViewDataService : EntityViewDataServiceBase<ActivityViewData, Activity>
    {
        protected override void CopyFromEntity(
          RiaSession session,
          ActivityViewData resultViewData,
          object parentEntity,
          Activity sourceEntity,
          Type entityType,
          int depth,
          IEnumerable<Filter> filter,
          ChildCounts childCounts)
        {
            // Defaults are no children loaded and no known count.
            IEnumerable<Activity> childActivities = new List<Activity>();
            long? childActivityCount = new long?();
            if (sourceEntity != null)
            {
                // Children are loaded when depth is above 0 or when no cached "ChildActivities"
                // count exists. Otherwise only the count is kept. For example, at depth 0 with a
                // cached count of 5, childActivities stays empty and childActivityCount becomes 5.
                if (depth > 0 || !childCounts.GetChildCount("ChildActivities").HasValue)
                    childActivities = GetItems(session, sourceEntity.ChildActivities, "ChildActivities", filter);
                else if (sourceEntity != null)
                    childActivityCount = childCounts.GetChildCount("ChildActivities");
            }

            if (sourceEntity != null && sourceEntity.StereoType != null)
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            if (sourceEntity == null)
            {
                // With no source and no parent the view data is left unchanged.
                if (parentEntity == null)
                    return;
                resultViewData.OwnerEntityId = EntityService.GetEntityId(parentEntity);
            }
            else
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are fetched only at depth 1 and passed into every nested
                // collection query below. At other depths they stay null.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.Position = sourceEntity.Position;
                resultViewData.StartDate = sourceEntity.StartDate;
                resultViewData.EndDate = sourceEntity.EndDate;
                resultViewData.DurationUnit = sourceEntity.DurationUnit;
                // Duration maps to DurationInTicks, and Workload maps to WorkloadInResourceTicks.
                // CopyToEntity reverses both mappings.
                resultViewData.DurationInTicks = sourceEntity.Duration;
                resultViewData.Restriction = sourceEntity.Restriction;
                resultViewData.WorkloadUnit = sourceEntity.WorkloadUnit;
                resultViewData.RestrictionDate = sourceEntity.RestrictionDate;
                resultViewData.WorkloadInResourceTicks = sourceEntity.Workload;
                resultViewData.IsStarted = sourceEntity.IsStarted;
                resultViewData.IsFinished = sourceEntity.IsFinished;
                resultViewData.CalculationMode = sourceEntity.CalculationMode;
                resultViewData.Name = sourceEntity.Name;
                // Each related collection is read through GetItems with its collection name and
                // the filter before it is converted.
                IEnumerable<ControlFlow> inputControlFlows =
                  GetItems(session, sourceEntity.InputControlFlows, "InputControlFlows", filter);
                IEnumerable<ControlFlow> outputControlFlows =
                  GetItems(session, sourceEntity.OutputControlFlows, "OutputControlFlows", filter);
                IEnumerable<ActivityResource> activityResources =
                  GetItems(session, sourceEntity.ActivityResources, "ActivityResources", filter);
                resultViewData.InputControlFlows =
                  ViewDataServiceFactory.QueryViewDataCollection<PredecessorViewData>(session,
                                                                                      inputControlFlows, depth,
                                                                                      filter, grandChildCounts);
                resultViewData.OutputControlFlows =
                  ViewDataServiceFactory.QueryViewDataCollection<SuccessorViewData>(session, outputControlFlows,
                                                                                    depth, filter, grandChildCounts);
                resultViewData.ActivityResources =
                  ViewDataServiceFactory.QueryViewDataCollection<ActivityResourceViewData>(session,
                                                                                           activityResources,
                                                                                           depth, filter,
                                                                                           grandChildCounts);
                // At depth 0 the lazy collection receives only the count and the list, which may
                // be empty, so the number of children is known without loading them. At deeper
                // levels the loaded children are converted with depth, filter and grandchild
                // counts.
                if (depth == 0)
                    resultViewData.ChildActivities =
                      ViewDataServiceFactory.QueryLazyViewDataCollection<ActivityViewData>(session, childActivityCount,
                                                                                           childActivities);
                else
                  resultViewData.ChildActivities =
                    ViewDataServiceFactory.QueryLazyViewDataCollection<ActivityViewData>(session,
                                                                                         childActivities,
                                                                                         depth, filter,
                                                                                         grandChildCounts);
                // A project parent takes precedence as owner. Otherwise Owner is used, and if
                // neither exists OwnerEntityId stays unset.
                if (sourceEntity.ParentAsProject != null)
                {
                    resultViewData.OwnerEntityId =
                      EntityService.GetEntityId(sourceEntity.ParentAsProject);
                }
                else
                {
                    if (sourceEntity.Owner == null)
                        return;
                    resultViewData.OwnerEntityId =
                      EntityService.GetEntityId(sourceEntity.Owner);
                }
            }
        }

        /// <summary>
        /// Only scalar fields and the three owned lists are written here. The parent and owner
        /// links are not changed.
        /// </summary>
        protected override void CopyToEntity(
          RiaSession session,
          Activity targetEntity,
          ActivityViewData sourceViewData)
        {
            targetEntity.Position = sourceViewData.Position;
            targetEntity.StartDate = sourceViewData.StartDate;
            targetEntity.EndDate = sourceViewData.EndDate;
            targetEntity.DurationUnit = sourceViewData.DurationUnit;
            targetEntity.Duration = sourceViewData.DurationInTicks;
            targetEntity.Restriction = sourceViewData.Restriction;
            targetEntity.WorkloadUnit = sourceViewData.WorkloadUnit;
            targetEntity.RestrictionDate = sourceViewData.RestrictionDate;
            targetEntity.Workload = sourceViewData.WorkloadInResourceTicks;
            targetEntity.IsStarted = sourceViewData.IsStarted;
            targetEntity.IsFinished = sourceViewData.IsFinished;
            targetEntity.CalculationMode = sourceViewData.CalculationMode;
            targetEntity.Name = sourceViewData.Name;
            // The activity is saved first, and its owned lists are then reconciled against it.
            session.SaveOrUpdate(targetEntity);
            // Each owned list is reconciled from the matching view-data collection, with the
            // activity passed as the owner.
            ViewDataServiceFactory.SaveOwnedEntityList<ControlFlow, PredecessorViewData>(session, targetEntity,
                                                                                         targetEntity.InputControlFlows,
                                                                                         sourceViewData.InputControlFlows);
            ViewDataServiceFactory.SaveOwnedEntityList<ControlFlow, SuccessorViewData>(session,
                                                                                       targetEntity,
                                                                                       
                                                                                       targetEntity
                                                                                           .OutputControlFlows,
                                                                                       sourceViewData
                                                                                           .OutputControlFlows);
            ViewDataServiceFactory
              .SaveOwnedEntityList<ActivityResource, ActivityResourceViewData>(session, targetEntity,
                                                                               
                                                                               targetEntity.ActivityResources,
                                                                               sourceViewData.ActivityResources);
        }

        /// <summary>
        /// sourceViewData is not read here. Creation goes through the parent-based overload, and
        /// the identifier is generated only after the entity exists and is linked to its parent.
        /// </summary>
        protected override Activity CreateEntity(
          RiaSession session,
          object parentEntity,
          ActivityViewData sourceViewData)
        {
            Activity entity = this.CreateEntity(session, parentEntity);
            entity.Identifier = ActivityViewDataService.GenerateActivityIdentifier(session, entity);
            return entity;
        }

        /// <summary>
        /// The Activity and Project cases are checked before the general IElement case, so those
        /// parents get their dedicated link properties. A wrapper is unwrapped and the method
        /// retried on the wrapped instance. Any other type yields null. A null parent fails every
        /// check and reaches parentEntity.GetType().
        /// </summary>
        protected override Activity CreateEntity(RiaSession session, object parentEntity)
        {
            Activity entity = null;
            if (parentEntity is Activity)
            {
                Activity activity = (Activity)parentEntity;
                entity = new Activity();
                entity.Parent = activity;
            }
            else if (parentEntity is Project)
            {
                Project project = (Project)parentEntity;
                entity = new Activity();
                entity.ParentAsProject = project;
            }
            else if (parentEntity is IElement)
            {
                IElement element = (IElement)parentEntity;
                entity = new Activity();
                // For a general element parent, the activity is linked by adding it to the
                // element's owned elements.
                element.AddItemToOwnedElements(entity);
            }
            else if (typeof(Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
                entity = this.CreateEntity(session, ((Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper)parentEntity).GetInstance());
            return entity;
        }

        private static string GenerateActivityIdentifier(RiaSession session, Activity activity)
        {
            // The identifier is generated from the activity's stereotype and the activity itself.
            return IdentifierGeneration.GenerateIdentifier(session, activity.StereoType, activity, true);
        }
    }
}
