/*
 * Copies activity, workload and earned-value domain objects into view data objects for the client,
 * and writes edited view data back. Each service class overrides hooks of
 * EntityViewDataServiceBase: CopyFromEntity fills a view data from an entity, CopyToEntity writes
 * edited fields back and saves through the session, and CreateEntity builds a new entity under a
 * given parent. Child collections are handed to ViewDataServiceFactory, either as loaded items or
 * as a known count, depending on depth and on child counts passed in. The agile earned value pane
 * is produced by a model service command rather than read from an entity. LoadExtendingEntities
 * adds earned value analyses as extra children of a system package view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;


namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    /// <summary>ViewDataService for SelectProjectActivity</summary>
    public class SelectProjectActivityActivityViewDataService : EntityViewDataServiceBase<SelectProjectActivityActivityViewData, Activity>
    {
        /// <summary>
        /// Fills an activity view data and its child activity collection. The depth argument
        /// decides whether children are fetched now or only counted, and at depth 1 grandchild
        /// counts are also looked up and passed along with the children.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, SelectProjectActivityActivityViewData resultViewData, Object parentEntity, Activity sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter, ChildCounts childCounts)
        {
            {
                // Starts as an empty list, so the factory calls below still get a non-null
                // collection when there is no source entity or only a count is used.
                IEnumerable<Activity> childActivitiesCollection = new List<Activity>();
                long? childActivitiesCollectionCount = null;
                if ((sourceEntity != null))
                {
                    // Children are fetched when depth is above 0 or when no count for
                    // "ChildActivities" was supplied. The fetch is skipped only at depth 0 with a
                    // known count. Example: depth 0 and a count of 5 leave the collection empty
                    // and the count at 5.
                    if ((depth > 0) || !childCounts.GetChildCount("ChildActivities").HasValue)
                    {
                        childActivitiesCollection = GetItems(session, sourceEntity.ChildActivities, "ChildActivities", filter);
                    }
                    else
                    {
                        childActivitiesCollectionCount = childCounts.GetChildCount("ChildActivities");
                    }
                }
                
                // The stereotype hierarchy is set only when both the entity and its stereotype
                // exist. Otherwise the field keeps its prior value.
                if (sourceEntity != null && sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
                }
                
                {
                    if ((sourceEntity != null))
                    {
                        GrandChildCounts aggregateCounts = null;
                        // Grandchild counts are fetched only at depth 1 and go into the child
                        // collection call further down. At any other depth aggregateCounts stays
                        // null.
                        if (depth == 1)
                        {
                            EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                            aggregateCounts = GetGrandChildCounts(session, entityId);
                        }

                        resultViewData.Position = sourceEntity.Position;
                        resultViewData.Name = sourceEntity.Name;
                        // A null stereotype leaves StereoTypeId and StereoTypeName unset, so a
                        // blank id reaches CopyToEntity later.
                        if (sourceEntity.StereoType != null)
                        {
                            resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                            resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                        }
                        // At depth 0 the count overload gets both the optional count and the
                        // collection. The collection is empty unless the fetch above ran.
                        if (depth == 0)
                        {
                            resultViewData.ChildActivities = ViewDataServiceFactory.QueryLazyViewDataCollection<SelectProjectActivityActivityViewData>(session, childActivitiesCollectionCount, childActivitiesCollection);
                        }
                        else
                        {
                            // Deeper levels pass depth, filter and the grandchild counts, so the
                            // factory can build the nested activity view data for each child.
                            resultViewData.ChildActivities = ViewDataServiceFactory.QueryLazyViewDataCollection<SelectProjectActivityActivityViewData>(session, childActivitiesCollection, depth, filter, aggregateCounts);
                        }
                        if (sourceEntity.Owner != null)
                        {
                            resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                        }
                    }
                    else if (parentEntity != null)
                    {
                        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                    }
                    
                }
                
            };
        }

        /// <summary>
        /// Writes position, name and stereotype back, then saves. The stereotype is resolved from
        /// StereoTypeId through QueryEntity. Child activities and the owner are not written here.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, Activity targetEntity, SelectProjectActivityActivityViewData sourceViewData)
        {
            targetEntity.Position = sourceViewData.Position;
            targetEntity.Name = sourceViewData.Name;
            targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Builds the activity under its parent through the two-argument overload first and then
        /// generates the identifier. The generator receives the attached activity and its
        /// StereoType as it is at that moment, because CopyToEntity has not yet run on it.
        /// </summary>
        protected override Activity CreateEntity(RiaSession session, Object parentEntity, SelectProjectActivityActivityViewData sourceViewData)
        {
            Activity newActivity = CreateEntity(session, parentEntity);
            
            newActivity.Identifier = GenerateActivityIdentifier(session, newActivity);
            
            return newActivity;
        }
        
        /// <summary>
        /// Chooses how the new activity is linked by testing the parent's runtime type in order,
        /// and the first match wins. An Activity parent sets Parent, a Project parent sets
        /// ParentAsProject, and a Pattern parent sets ParentAsPattern. Any other IElement adds the
        /// activity to its owned elements. If no branch matches, null is returned.
        /// </summary>
        protected override Activity CreateEntity(RiaSession session, Object parentEntity)
        {
            Activity newActivity = null;
            
            if (parentEntity is Activity)
            {
                Activity objectifActivity = (Activity)parentEntity;
                newActivity = new Activity();
                newActivity.Parent = objectifActivity;
            }
            else if (parentEntity is Project)
            {
                Project objectifProject = (Project)parentEntity;
                newActivity = new Activity();
                newActivity.ParentAsProject = objectifProject;
            }
            else if (parentEntity is Pattern)
            {
                Pattern objectifPattern = (Pattern)parentEntity;
                newActivity = new Activity();
                newActivity.ParentAsPattern = objectifPattern;
            }
            else if (parentEntity is IElement)
            {
                IElement objectifIElement = (IElement)parentEntity;
                newActivity = new Activity();
                objectifIElement.AddItemToOwnedElements(newActivity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
                newActivity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance()); 
            }
            return newActivity;
        }
        
        /// <summary>
        /// Delegates to IdentifierGeneration and passes the activity's stereotype and the activity
        /// itself.
        /// </summary>
        static string GenerateActivityIdentifier(RiaSession session, Activity activity)
        {
          return IdentifierGeneration.GenerateIdentifier(session, activity.StereoType, activity, true);
        }
    }
    /// <summary>ViewDataService for QueryWorkloadForRequirements</summary>
    public class QueryWorkloadForRequirementsViewDataService : EntityViewDataServiceBase<QueryWorkloadForRequirementsViewData, object>
    {
        /// <summary>
        /// Copies nothing. The view data keeps whatever values it had when the base class created
        /// it.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, QueryWorkloadForRequirementsViewData resultViewData, Object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            return;
        }
    }
    /// <summary>ViewDataService for ProcessRealizeReqWorkloadCalculation</summary>
    public class ProcessRealizeReqWorkloadCalculationViewDataService : EntityViewDataServiceBase<ProcessRealizeReqWorkloadCalculationViewData, object>
    {
        /// <summary>
        /// Always hands the factory an empty list, so ActivityRealizeReqRships is built from no
        /// items whatever sourceEntity is.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ProcessRealizeReqWorkloadCalculationViewData resultViewData, Object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            {
                IEnumerable<ActivityRealizeReqRship> activityRealizeReqRshipsAccessor = new List<ActivityRealizeReqRship>();
                {
                    
                    resultViewData.ActivityRealizeReqRships = ViewDataServiceFactory.QueryViewDataCollection<ActivityRealizeReqRshipViewData>(session, activityRealizeReqRshipsAccessor, depth, filter);
                }
                
            };
        }
    }
    /// <summary>ViewDataService for AgileEarnedValuePaneData</summary>
    public class AgileEarnedValuePaneDataService : EntityViewDataServiceBase<AgileEarnedValuePaneData, object>
    {
        /// <summary>
        /// With a source entity, the pane data is computed by a model service command and its
        /// result is copied field by field into the instance the base class supplied. Without one,
        /// only the three data point collections are set.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, AgileEarnedValuePaneData resultViewData, Object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            {
                IEnumerable<KeyPerformanceIndicator> agileEarnedValueDataPointsAccessor = new List<KeyPerformanceIndicator>();
                IEnumerable<object> velocityDataPointsAccessor = new List<object>();
                IEnumerable<object> requirementWorkloadPerStateDataPointsAccessor = new List<object>();
                if (sourceEntity != null)
                {
                    // The service and its method are named by strings, and the call receives the
                    // source entity, no view data and the filter. The result is cast to
                    // AgileEarnedValuePaneData.
                    AgileEarnedValuePaneData calculated = (AgileEarnedValuePaneData)ModelServiceFactory.ExecuteCommand(session, "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.AgileEarnedValueService", "CalculateAgileEarnedValuePane", sourceEntity, Enumerable.Empty<ViewData>(), filter);
                    resultViewData.Name = calculated.Name;
                    resultViewData.ActivityName = calculated.ActivityName;
                    resultViewData.ActivityId = calculated.ActivityId;
                    resultViewData.MaxValueStoriesCompleted = calculated.MaxValueStoriesCompleted;
                    resultViewData.MaxValuePerformanceIndex = calculated.MaxValuePerformanceIndex;
                    resultViewData.MaxValueEarnedValue = calculated.MaxValueEarnedValue;
                    resultViewData.MaxValueVelocity = calculated.MaxValueVelocity;
                    resultViewData.SprintDuration = calculated.SprintDuration;
                    resultViewData.EarnedValueKind = calculated.EarnedValueKind;
                    resultViewData.CurrencyUnit = calculated.CurrencyUnit;
                    resultViewData.AgileEarnedValueDataPoints = calculated.AgileEarnedValueDataPoints;
                    resultViewData.VelocityDataPoints = calculated.VelocityDataPoints;
                    resultViewData.RequirementWorkloadPerStateDataPoints = calculated.RequirementWorkloadPerStateDataPoints;
                    // RequirementWorkloadPerStateDataPoints is copied from the calculated result
                    // as well. The null-source branch below fills it with an empty collection.
                    return;
                }
                // When there is no source entity, all three collections are built by the factory
                // from the empty lists above. Every other field keeps its prior value.
                resultViewData.AgileEarnedValueDataPoints = ViewDataServiceFactory.QueryViewDataCollection<AgileEarnedValueDataPointData>(session, agileEarnedValueDataPointsAccessor, depth, filter);
                resultViewData.VelocityDataPoints = ViewDataServiceFactory.QueryViewDataCollection<AgileEarnedValueVelocityDataPointData>(session, velocityDataPointsAccessor, depth, filter);
                resultViewData.RequirementWorkloadPerStateDataPoints = ViewDataServiceFactory.QueryViewDataCollection<WorkloadPerStateDataPointData>(session, requirementWorkloadPerStateDataPointsAccessor, depth, filter);
            };
        }
    }
    /// <summary>ViewDataService for AgileEarnedValueDataPointData</summary>
    public class AgileEarnedValueDataPointDataService : EntityViewDataServiceBase<AgileEarnedValueDataPointData, KeyPerformanceIndicator>
    {
        /// <summary>
        /// Copies one key performance indicator point: its date and its completed and planned
        /// workload. The owner id comes from parentEntity, and only when both the source and the
        /// parent exist.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, AgileEarnedValueDataPointData resultViewData, Object parentEntity, KeyPerformanceIndicator sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            {
                if (sourceEntity != null)
                {
                    resultViewData.Date = sourceEntity.Date;
                    resultViewData.StoriesCompletedWorkload = sourceEntity.StoriesCompletedWorkload;
                    resultViewData.StoriesPlannedWorkload = sourceEntity.StoriesPlannedWorkload;
                    if (parentEntity != null)
                    {
                        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                    }
                    
                }
                
            };
        }
    }
    /// <summary>ViewDataService for EarnedValueAnalysis</summary>
    public class EarnedValueAnalysisViewDataService : EntityViewDataServiceBase<EarnedValueAnalysisViewData, EarnedValueAnalysis>
    {
        /// <summary>
        /// Reads name and stereotype through the analysis's Instance, while the hierarchy comes
        /// from the analysis's own StereoType. The owner is its Package, or the parent entity when
        /// there is no source.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, EarnedValueAnalysisViewData resultViewData, Object parentEntity, EarnedValueAnalysis sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            {
                if (sourceEntity != null)
                {
                    resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
                }
                
                {
                    if (sourceEntity != null)
                    {
                        resultViewData.Name = sourceEntity.Instance.Name;
                        if (sourceEntity.Instance.StereoType != null)
                        {
                            resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                            resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                        }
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
                
            };
        }

        /// <summary>
        /// Extension hook that yields each earned value analysis of a package paired with
        /// EarnedValueAnalysisViewData, so the package view can show them as extra children. Any
        /// other parent type, view type or extension point yields nothing. Because it is an
        /// iterator, nothing is queried until the result is enumerated.
        /// </summary>
        public static IEnumerable<KeyValuePair<Object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {
            // All three conditions must hold. The view type is matched by its full name string, so
            // a renamed view data type would no longer match.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData" && extensionPointName == "AdditionalChildren" && parentEntity is IPackage)
            {
                foreach (object o in GetItems<EarnedValueAnalysis>(session, ((IPackage)parentEntity).GetEarnedValueAnalysis(session), "EarnedValueAnalysis", filter))
                {
                    yield return new KeyValuePair<object, Type>(o, typeof(EarnedValueAnalysisViewData));
                }
            }
            yield break;
        }
    }
    /// <summary>ViewDataService for EarnedValueAnalysisDialogData</summary>
    public class EarnedValueAnalysisDialogDataService : EntityViewDataServiceBase<EarnedValueAnalysisDialogData, EarnedValueAnalysis>
    {
        /// <summary>
        /// Fills the dialog with name, sprint duration, earned value kind and the linked activity's
        /// id and name. The owner is the Package, and the parent entity is used only when there is
        /// no source.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, EarnedValueAnalysisDialogData resultViewData, Object parentEntity, EarnedValueAnalysis sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            {
                if (sourceEntity != null)
                {
                    resultViewData.Name = sourceEntity.Instance.Name;
                    resultViewData.SprintDuration = sourceEntity.SprintDuration;
                    resultViewData.EarnedValueKind = sourceEntity.EarnedValueKind;
                    if (sourceEntity.Activity != null)
                    {
                        resultViewData.ActivityId = EntityService.GetEntityId(session, sourceEntity.Activity);
                        resultViewData.ActivityName = sourceEntity.Activity.Name;
                    }
                    if (sourceEntity.Package != null)
                    {
                        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                    }
                }
                else if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                
            };
        }

        /// <summary>
        /// A new analysis gets the global stereotype registered for EarnedValueAnalysis and an
        /// empty name before the caller sees it.
        /// </summary>
        protected override EarnedValueAnalysis CreateEntity(RiaSession session, Object parentEntity, EarnedValueAnalysisDialogData sourceViewData)
        {
            EarnedValueAnalysis newEVA = CreateEntity(session, parentEntity);
            newEVA.StereoType = session.GetGlobalStereoTypeByType(typeof(EarnedValueAnalysis));
            newEVA.Name = string.Empty;
            return newEVA;
        }
        
        /// <summary>
        /// The name is written to Instance.Name, and the activity is resolved from ActivityId
        /// through QueryEntity&lt;Activity&gt; before saving.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, EarnedValueAnalysis targetEntity, EarnedValueAnalysisDialogData sourceViewData)
        {
            targetEntity.Instance.Name = sourceViewData.Name;
            targetEntity.Activity = EntityService.QueryEntity<Activity>(session, sourceViewData.ActivityId);
            targetEntity.SprintDuration = sourceViewData.SprintDuration;
            targetEntity.EarnedValueKind = sourceViewData.EarnedValueKind;
            session.SaveOrUpdate(targetEntity);
        }
        
        /// <summary>
        /// Links the new analysis by the parent's runtime type, and the first match wins. An
        /// IPackage parent sets Package, and any other IElement becomes Instance.Parent. A wrapper
        /// is unwrapped with GetInstance and tested again, and anything else gives null.
        /// </summary>
        protected override EarnedValueAnalysis CreateEntity(RiaSession session, object parentEntity)
        {
            EarnedValueAnalysis newEarnedValueAnalysis = null;
            if (parentEntity is IPackage)
            {
                IPackage objectifIPackage = (IPackage)parentEntity;
                newEarnedValueAnalysis = new EarnedValueAnalysis(session);
                newEarnedValueAnalysis.Package = objectifIPackage;
            }
            else if (parentEntity is IElement)
            {
                IElement objectifIElement = (IElement)parentEntity;
                newEarnedValueAnalysis = new EarnedValueAnalysis(session);
                newEarnedValueAnalysis.Instance.Parent = objectifIElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
                newEarnedValueAnalysis = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return newEarnedValueAnalysis;
        }
    }
    /// <summary>ViewDataService for AgileEarnedValueVelocityDataPointData</summary>
    public class AgileEarnedValueVelocityDataPointDataService : EntityViewDataServiceBase<AgileEarnedValueVelocityDataPointData, object>
    {
        /// <summary>
        /// Copies nothing, so the velocity point view data keeps the values it was created with.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, AgileEarnedValueVelocityDataPointData resultViewData, Object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            return;
        }
    }
}
