using System.Collections.Generic;

using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System.Linq;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions;
using System.ComponentModel.DataAnnotations;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDataServices
{
    /// <summary>
    /// Domain service implementation for <see cref="Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas.ActivityViewData"/> and <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivity"/> or <see cref="Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ModelActivityRevision"/>.
    /// </summary>
    public class ActivityViewDataService : EntityAndRevisionViewDataServiceBase<ActivityViewData, ModelActivity, ModelActivityRevision>
    {
        /// <summary>
        /// Copies data from an entity domain object to an entity view data collection.
        /// Note that this method should be overridden in case of entities inherited from ActivityElement in order that the child classes' properties should also be copied.
        /// Otherwise the compiler issues the following tip: 'The Copy...FromEntity methods of the ViewData domain service must be overridden if the Entity is inherited from another Entity'
        /// </summary>
        /// <param name="session">The entity session.</param>
        /// <param name="resultViewData">The target view data.</param>
        /// <param name="parentEntity">The parent entity (if any).</param>
        /// <param name="sourceEntity">The source entity.</param>
        /// <param name="entityType">The entity type of the entity.</param>
        /// <param name="depth">The recursion depth.</param>
        /// <param name="filter">The view data filter.</param>
        /// <param name="childCounts">Child counts (already retrieved by bulk queries).</param>
        protected override void CopyFromEntity(RiaSession session, ActivityViewData resultViewData, object parentEntity, ModelActivity sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter, ChildCounts childCounts)
		{
            var childDepth = System.Math.Max(0, depth - 1);

            // assume there won't be any child added
            long? activityDiagramsChildCount = null;

            // reuse existing activity diagram entity wrappers to avoid repeated queries
            IEnumerable<ActivityDiagram> activityDiagrams = new List<ActivityDiagram>();
            // Children are loaded only when this level expands them (depth above 0) or when no
            // bulk count exists for "ActivityDiagrams". Otherwise only the precomputed count is
            // kept and the list stays empty, so the client can load it lazily.
            if (sourceEntity != null && (depth > 0 || childCounts.GetChildCount("ActivityDiagrams") == null))
            activityDiagrams = GetItems(session, sourceEntity.GetActivityDiagrams(session), "ActivityDiagrams", filter);
            else if (sourceEntity != null)
                activityDiagramsChildCount = childCounts.GetChildCount("ActivityDiagrams");

			// assume there won't be any child added
			long? modelActivityElementsChildCount = null;

			// reuse existing activity element entity wrappers to avoid repeated queries
			IEnumerable<ModelActivityElement> modelActivityElements = new List<ModelActivityElement>();
			// Same rule as for diagrams, but the precomputed count is looked up under "Actions"
			// while the items are fetched under "ModelActivityElements". Both keys must be kept in
			// step with the bulk count query.
			if (sourceEntity != null && (depth > 0 || childCounts.GetChildCount("Actions") == null))
			modelActivityElements = GetItems(session, sourceEntity.ModelActivityElements, "ModelActivityElements", filter);
			else if(sourceEntity!=null)
				modelActivityElementsChildCount = childCounts.GetChildCount("Actions");

			// An empty list needs no filtering. Count() enumerates the sequence once here, and the
			// filtered sequence below is enumerated again when it is used.
			if (modelActivityElements.Count() > 0)
            {
                // Only Action and Diagram kinds become Actions children; every other element kind
                // is dropped. Where is deferred, so the filter runs each time the result is
                // enumerated.
                modelActivityElements = modelActivityElements.Where(e => e.Kind.Equals(ActivityElementKind.Action) || e.Kind.Equals(ActivityElementKind.Diagram));
            }

            
            // The stereotype hierarchy is filled only when a stereotype is set; otherwise the
            // property keeps its default.
            if (sourceEntity != null && sourceEntity.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }
            
            
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are fetched in one query only when this level is the last one
                // expanded (depth 1). They are handed to the child collections so those children
                // can report counts without querying one by one. At any other depth they stay
                // null.
                if (depth == 1)
                {
                    var parentId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, parentId);
                }

                resultViewData.Name = sourceEntity.Name;
                resultViewData.Note = sourceEntity.Note;
                
                
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }

                // At depth 0 a collection is built from the count alone, or from the loaded items
                // when no count was available. At deeper levels the items are converted with the
                // current depth and filter.
                if (depth == 0)
                {
                    resultViewData.ActivityDiagrams = ViewDataServiceFactory.QueryLazyViewDataCollection<ActivityDiagramViewData>(session, activityDiagramsChildCount, activityDiagrams);
                
					resultViewData.Actions = ViewDataServiceFactory.QueryLazyViewDataCollection<ActivityElementViewData>(session, modelActivityElementsChildCount, modelActivityElements);
                }
                else
                {
                    resultViewData.ActivityDiagrams = ViewDataServiceFactory.QueryLazyViewDataCollection<ActivityDiagramViewData>(session, activityDiagrams, depth, filter, grandChildCounts);

					resultViewData.Actions = ViewDataServiceFactory.QueryLazyViewDataCollection<ActivityElementViewData>(session, modelActivityElements, depth, filter, grandChildCounts);
                    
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

		/// <summary>
		/// This method is evaluated via reflection when child classes (in Entity Framework terms - derived classes) are loaded.
		/// It retrieves view data entities for extensions places on the parent view data.  
		/// </summary>
		/// <param name="session">The current session.</param>
		/// <param name="parentViewDataType">Type of the view data which is parent of the eventually returned ones</param>
		/// <param name="extensionPointName">This name uniquely identifies the extension point which is handled by this method.</param>
		/// <param name="parentEntity">The parent entity.</param>
		/// <param name="filter">The view data filter.</param>
		/// <returns>Collection of entities of newly created view data *and* their types</returns>
		public static IEnumerable<KeyValuePair<object, System.Type>> LoadExtendingEntities(RiaSession session, System.Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {
            
            // Extensions are matched on the parent view data's full type name as a string, so
            // renaming or moving that class stops this branch from matching, with no compile
            // error. The method is an iterator, so no query runs until the result is enumerated.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData" && extensionPointName == "AdditionalChildren" && parentEntity is IPackage)
            {
                foreach (var item in GetItems(session, ((IPackage) parentEntity).ModelActivities, "ModelActivities", filter))
                    {
                        yield return new KeyValuePair<object, System.Type>(item, typeof(ActivityViewData));
                    }
            }
            
            // This is the revision counterpart of the package branch. The checks are independent,
            // so a parent satisfying more than one contributes items from each.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData" && extensionPointName == "AdditionalChildren" && parentEntity is IPackageRevision)
            {
                foreach (var item in GetItems(session, ((IPackageRevision) parentEntity).ModelActivities, "ModelActivities", filter))
                    {
                        yield return new KeyValuePair<object, System.Type>(item, typeof(ActivityViewData));
                    }
            }
            
            // Pattern children come from PatternModelActivities rather than ModelActivities, and
            // are still shown as ActivityViewData.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData" && extensionPointName == "AdditionalChildren" && parentEntity is Pattern)
            {
                foreach (var item in GetItems(session, ((Pattern) parentEntity).PatternModelActivities, "PatternModelActivities", filter))
                    {
                        yield return new KeyValuePair<object, System.Type>(item, typeof(ActivityViewData));
                    }
            }
            
        }

		/// <summary>
		/// Copies data from an entity revision domain object to an entity revision view data collection.
		/// Note that this method should be overridden in case of entities inherited from ActivityElement in order that the child classes' properties should also be copied.
		/// Otherwise the compiler issues the following tip: 'The Copy...FromEntity methods of the ViewData domain service must be overridden if the Entity is inherited from another Entity'
		/// </summary>
		/// <param name="session">The entity session.</param>
		/// <param name="resultViewData">The target view data.</param>
		/// <param name="parentEntity">The parent revision entity (if any).</param>
		/// <param name="sourceEntity">The source entity revision.</param>
		/// <param name="depth">The recursion depth.</param>
		/// <param name="filter">The view data filter.</param>
		/// <param name="childCounts">Child counts (already retrieved by bulk queries).</param>
		protected override void CopyFromEntityRevision(RiaSession session, ActivityViewData resultViewData, object parentEntity, ModelActivityRevision sourceEntity, int depth, IEnumerable<Filter> filter, ChildCounts childCounts)
		{
            var childDepth = System.Math.Max(0, depth - 1);

            // assume there won't be any child added
            long? activityDiagramsChildCount = null;

            // reuse existing activity diagram entity wrappers to avoid repeated queries
            IEnumerable<ActivityDiagramRevision> activityDiagrams = new List<ActivityDiagramRevision>();
            // Children are loaded only when this level expands them or when no bulk count exists.
            // Otherwise only the count is kept for lazy loading.
            if (sourceEntity != null && (depth > 0 || childCounts.GetChildCount("ActivityDiagrams") == null))
            activityDiagrams = GetItems(session, sourceEntity.GetActivityDiagrams(session), "ActivityDiagrams", filter);
            else if (sourceEntity != null)
                activityDiagramsChildCount = childCounts.GetChildCount("ActivityDiagrams");

			// assume there won't be any child added
			long? modelActivityElementsChildCount = null;

			// reuse existing activity element entity wrappers to avoid repeated queries
			IEnumerable<ModelActivityElementRevision> modelActivityElements = new List<ModelActivityElementRevision>();
			// The count is looked up under "Actions" while the items are fetched under
			// "ModelActivityElements"; both keys must match the bulk count query.
			if (sourceEntity != null && (depth > 0 || childCounts.GetChildCount("Actions") == null))
			modelActivityElements = GetItems(session, sourceEntity.ModelActivityElements, "ModelActivityElements", filter);
			else if(sourceEntity!=null)
				modelActivityElementsChildCount = childCounts.GetChildCount("Actions");

			// Any() stops at the first element instead of counting the whole sequence.
			if (modelActivityElements.Any())
            {
                // Only Action and Diagram kinds are exposed as Actions; the deferred filter runs
                // again on each enumeration.
                modelActivityElements = modelActivityElements.Where(e => e.Kind.Equals(ActivityElementKind.Action) || e.Kind.Equals(ActivityElementKind.Diagram));
            }

            
            if (sourceEntity != null && sourceEntity.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }
            
            
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are fetched in bulk only at depth 1 and stay null at other
                // depths.
                if (depth == 1)
                {
                    var parentId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, parentId);
                }

                resultViewData.Name = sourceEntity.Name;
                resultViewData.Note = sourceEntity.Note;
                
                
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }

                // At depth 0 the collections rely on the count, or on the loaded items when no
                // count was available. At deeper levels they are converted with the depth and
                // filter.
                if (depth == 0)
                {
                    resultViewData.ActivityDiagrams = ViewDataServiceFactory.QueryLazyViewDataCollection<ActivityDiagramViewData>(session, activityDiagramsChildCount, activityDiagrams);

					resultViewData.Actions = ViewDataServiceFactory.QueryLazyViewDataCollection<ActivityElementViewData>(session, modelActivityElementsChildCount, modelActivityElements);
                }
                else
                {
                    resultViewData.ActivityDiagrams = ViewDataServiceFactory.QueryLazyViewDataCollection<ActivityDiagramViewData>(session, activityDiagrams, depth, filter, grandChildCounts);

					resultViewData.Actions = ViewDataServiceFactory.QueryLazyViewDataCollection<ActivityElementViewData>(session, modelActivityElements, depth, filter, grandChildCounts);
                    
                }

                
            }
        }
	}
}
