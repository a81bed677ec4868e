/*
 * Supplies PatternActivityViewData for activities shown as a tree. CopyFromEntity copies an
 * activity's name, position, kind, stereotype and owner, then attaches child activities as a lazy
 * collection of the same view-data type. Whether children are loaded or only counted depends on
 * depth and on counts the caller already holds. At depth 1, grand-child counts are fetched and
 * passed along with the children. A null activity yields an element owned by the parent entity,
 * and LoadExtendingEntities supplies activities to other view data through named extension points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    public class PatternActivityViewDataService : EntityViewDataServiceBase<PatternActivityViewData, Activity>
    {
        protected override void CopyFromEntity(RiaSession session, PatternActivityViewData resultViewData, object parentEntity, Activity sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter, ChildCounts childCounts)
        {
            int childrenDepth = Math.Max(0, depth - 1);

            IEnumerable<Activity> childActivitiesSource = new List<Activity>();
		    
            long? childActivitiesChildCount = null;
		    if(sourceEntity != null)
            {
				// Children are fetched when depth is positive or when no count for
				// "ChildActivities" is known. Only at depth 0 with a known count is that count
				// kept instead, and then the source stays empty.
				if((depth > 0) || (!childCounts.GetChildCount("ChildActivities" ).HasValue))
				{
		            childActivitiesSource = GetItems<Activity>(session,sourceEntity.ChildActivities, "ChildActivities", filter);
				} else
				{
					childActivitiesChildCount = childCounts.GetChildCount("ChildActivities");
				}

            }

            if(sourceEntity != null && sourceEntity.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
                if(sourceEntity.ActivityKind != ActivityKind.Activity)
                {
                    // Replace changes every occurrence, including inside longer words. So for any
                    // kind other than Activity, each "Milestone" becomes "MilestoneReference" and
                    // each "Activity" becomes "ActivityReference".
                    resultViewData.StereoTypeHierarchy = resultViewData.StereoTypeHierarchy.Replace("Milestone", "MilestoneReference");
                    resultViewData.StereoTypeHierarchy = resultViewData.StereoTypeHierarchy.Replace("Activity", "ActivityReference");
                }
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grand-child counts are looked up by entity id only at depth 1; at any other
                // depth null reaches the collection call below.
                if(depth == 1)
                {
                    var currentEntityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, currentEntityId);
                }
                resultViewData.Name = sourceEntity.Name;
                resultViewData.Position = sourceEntity.Position;
                resultViewData.ActivityKind = sourceEntity.ActivityKind;
                	
            
                    if(sourceEntity.StereoType != null)
                    {
                        resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                        resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                    }
            
                    // Element state is queried with this call's full depth, filter and entity
                    // type.
                    resultViewData.CurrentElementStateView = ViewDataServiceFactory.QueryViewData<CurrentElementStateViewData>(session, sourceEntity, entityType, depth, filter);
			    
                // At depth 0 the lazy collection gets the stored count and a source that may be
                // empty. At greater depths it gets the loaded children with depth, filter and the
                // grand-child counts.
                if (depth == 0)
                {
                    resultViewData.ChildActivities = ViewDataServiceFactory.QueryLazyViewDataCollection<PatternActivityViewData>(session, childActivitiesChildCount, childActivitiesSource);
				} else
                {
                    resultViewData.ChildActivities = ViewDataServiceFactory.QueryLazyViewDataCollection<PatternActivityViewData>(session, childActivitiesSource, depth, filter, grandChildCounts);
				}

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else 
            {
                // Without an activity, the owner comes from the parent entity when there is one.
                // Element state is initialised from the parent rather than queried.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                resultViewData.CurrentElementStateView = ViewDataServiceFactory.InitViewData<CurrentElementStateViewData>(session, parentEntity, entityType, depth, filter);
            }
		}
        /// <summary>
        /// Switches on the grand-child counting used for lazy loading; the counting itself runs
        /// through CountGrandChildEntities.
        /// </summary>
        protected override bool EnableCalculationOfGrandChildCountForLazyLoading { get => true; }

        /// <summary>
        /// Counting is delegated to ChildCountService for the given entity id and the grand-child
        /// description.
        /// </summary>
        protected override GrandChildCounts CountGrandChildEntities(RiaSession session, EntityId entityId, ViewDataChildEntityInformation viewDataGrandChildEntityInformation)
        {
            return Ixtevo.Objectif.Components.ServiceComponent.EntityViewDataServiceExtensions.ChildCountService.CountGrandChildElements(session, entityId, viewDataGrandChildEntityInformation);
        }

        /// <summary>
        /// Lazily yields each activity that an extension point of a known parent view data should
        /// show, paired with PatternActivityViewData as its view-data type. The parent type is
        /// matched by full name and the point by name. Each block needs a different full name, so
        /// at most one block yields per call, and unmatched combinations yield nothing. Nothing
        /// runs until the result is enumerated.
        /// </summary>
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {
            // A pattern contributes its own PatternActivities; every other block contributes the
            // project's RootActivities.
            if(parentViewDataType.FullName == "Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData" && extensionPointName == "AdditionalChildren" && parentEntity is Pattern)
            {
                foreach(var dataEntity in GetItems<Activity>(session, ((Pattern)parentEntity).PatternActivities, "PatternActivities", filter))
                {
                    yield return new KeyValuePair<object, Type>(dataEntity, typeof(PatternActivityViewData));
                }
            }
            if(parentViewDataType.FullName == "Ixtevo.Objectif.Components.ActivityBrowserComponent.ActivityBrowserViewDatas.ActivityBrowserViewData" && extensionPointName == "AdditionalChildren" && parentEntity is Project)
            {
                foreach(var dataEntity in GetItems<Activity>(session, ((Project)parentEntity).RootActivities, "RootActivities", filter))
                {
                    yield return new KeyValuePair<object, Type>(dataEntity, typeof(PatternActivityViewData));
                }
            }
            if(parentViewDataType.FullName == "Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.SelectProjectElementBrowserViewData" && extensionPointName == "AdditionalChildren" && parentEntity is Project)
            {
                foreach(var dataEntity in GetItems<Activity>(session, ((Project)parentEntity).RootActivities, "RootActivities", filter))
                {
                    yield return new KeyValuePair<object, Type>(dataEntity, typeof(PatternActivityViewData));
                }
            }
            // This parent uses the extension point "RootActivities" rather than
            // "AdditionalChildren".
            if(parentViewDataType.FullName == "Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas.SelectVariantOwnerDialogData" && extensionPointName == "RootActivities" && parentEntity is Project)
            {
                foreach(var dataEntity in GetItems<Activity>(session, ((Project)parentEntity).RootActivities, "RootActivities", filter))
                {
                    yield return new KeyValuePair<object, Type>(dataEntity, typeof(PatternActivityViewData));
                }
            }
            // Here the extension point is named "Activities".
            if(parentViewDataType.FullName == "Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ActivityContextViewData" && extensionPointName == "Activities" && parentEntity is Project)
            {
                foreach(var dataEntity in GetItems<Activity>(session, ((Project)parentEntity).RootActivities, "RootActivities", filter))
                {
                    yield return new KeyValuePair<object, Type>(dataEntity, typeof(PatternActivityViewData));
                }
            }
        }
    }
}
