using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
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
    /// Domain service implementation for <see cref="Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas.ActivityDiagramViewData"/> and <see cref="Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram"/> or <see cref="Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramRevision"/>.
    /// </summary>
    public class ActivityDiagramViewDataService : EntityAndRevisionViewDataServiceBase<ActivityDiagramViewData, ActivityDiagram, ActivityDiagramRevision>
    {
        /// <summary>
        /// Copies data from an entity domain object to an entity view data collection.
        /// Note that this method should be overridden in case of entities inherited from Element in order that the child classes' properties should also be copied.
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
        protected override void CopyFromEntity(RiaSession session, ActivityDiagramViewData resultViewData, object parentEntity, ActivityDiagram sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter, ChildCounts childCounts)
		{
            var childDepth = System.Math.Max(0, depth - 1);

            // extensions on instances can have an arbitrary type, so the IEnumerable is used here
			IEnumerable<KeyValuePair<object, System.Type>> additionalChildren = new List<KeyValuePair<object, System.Type>>();
            var additionalChildrenChildCounts = (Dictionary<string, long>)null;
			// When this level expands, the extension children are loaded fully. Otherwise the bulk
			// child counts are passed along so the extensions can report counts without loading
			// everything.
			if (sourceEntity != null && depth > 0)
			    additionalChildren = ViewDataServiceFactory.LoadExtendingEntities<ActivityDiagramViewData>(session, "AdditionalChildren", sourceEntity, filter);
            else if (sourceEntity != null)
            {
                // These per-extension counts travel with the lazy collection below. They stay null
                // when depth is above 0.
                additionalChildrenChildCounts = childCounts.GetExtensionChildrenCounts("AdditionalChildren");
                additionalChildren = ViewDataServiceFactory.LoadExtendingEntities<ActivityDiagramViewData>(session, "AdditionalChildren", sourceEntity, filter, childCounts);
            }
            
            
            // A non-null wrapper is assumed to have a non-null Instance. Name, stereotype and
            // state are all read through it.
            if (sourceEntity != null && sourceEntity.Instance.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
            }
            
            
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are fetched in one query only at depth 1 and passed down to
                // the additional children.
                if (depth == 1)
                {
                    var parentId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, parentId);
                }

                
                resultViewData.Name = sourceEntity.Instance.Name;
                
                
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                // The element state is built from the wrapped instance, not the wrapper, and
                // carries the entity type through.
                resultViewData.CurrentElementStateView = ViewDataServiceFactory.QueryViewData<CurrentElementStateViewData>(session, sourceEntity.Instance, entityType, depth, filter);
                resultViewData.AdditionalChildren = ViewDataServiceFactory.QueryLazyViewDataCollection<ViewData>(session, additionalChildren, depth, filter, grandChildCounts, additionalChildrenChildCounts);
                

                // The owner is the activity the diagram belongs to; it is left unset when there is
                // none.
                if (sourceEntity.Activity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Activity);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

				// Even without a source entity, an initialised state view is created from the
				// parent entity, so the property is filled on both branches.
				resultViewData.CurrentElementStateView = ViewDataServiceFactory.InitViewData<CurrentElementStateViewData>(session, parentEntity, entityType, depth, filter);
            }
        }

		/// <summary>
		/// Copies data from an entity domain object to an entity view data collection.
		/// Note that this method should be overridden in case of entities inherited from Element in order that the child classes' properties should also be copied.
		/// Otherwise the compiler issues the following tip: 'The Copy...FromEntity methods of the ViewData domain service must be overridden if the Entity is inherited from another Entity'
		/// </summary>
		/// <param name="session">The entity session.</param>
		/// <param name="resultViewData">The target view data.</param>
		/// <param name="parentEntity">The parent entity (if any).</param>
		/// <param name="sourceEntity">The source entity.</param>
		/// <param name="depth">The recursion depth.</param>
		/// <param name="filter">The view data filter.</param>
		/// <param name="childCounts">Child counts (already retrieved by bulk queries).</param>
		protected override void CopyFromEntityRevision(RiaSession session, ActivityDiagramViewData resultViewData, object parentEntity, ActivityDiagramRevision sourceEntity, int depth, IEnumerable<Filter> filter, ChildCounts childCounts)
		{
            var childDepth = System.Math.Max(0, depth - 1);

            // extensions on instances can have an arbitrary type, so the IEnumerable is used here
			IEnumerable<KeyValuePair<object, System.Type>> additionalChildren = new List<KeyValuePair<object, System.Type>>();
            var additionalChildrenChildCounts = (Dictionary<string, long>)null;
			// This is the same expansion rule as for the entity: full load at depth above 0,
			// otherwise loading guided by the bulk counts.
			if (sourceEntity != null && depth > 0)
			    additionalChildren = ViewDataServiceFactory.LoadExtendingEntities<ActivityDiagramViewData>(session, "AdditionalChildren", sourceEntity, filter);
            else if (sourceEntity != null)
            {
                additionalChildrenChildCounts = childCounts.GetExtensionChildrenCounts("AdditionalChildren");
                additionalChildren = ViewDataServiceFactory.LoadExtendingEntities<ActivityDiagramViewData>(session, "AdditionalChildren", sourceEntity, filter, childCounts);
            }
            
            
            // Instance must be non-null whenever the revision wrapper is non-null.
            if (sourceEntity != null && sourceEntity.Instance.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
            }
            
            
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are fetched in bulk only at depth 1.
                if (depth == 1)
                {
                    var parentId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, parentId);
                }

                
                resultViewData.Name = sourceEntity.Instance.Name;
                
                
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                // Unlike the entity overload, no entity type is passed when building the state
                // view for a revision.
                resultViewData.CurrentElementStateView = ViewDataServiceFactory.QueryViewData<CurrentElementStateViewData>(session, sourceEntity.Instance, depth, filter);
                resultViewData.AdditionalChildren = ViewDataServiceFactory.QueryLazyViewDataCollection<ViewData>(session, additionalChildren, depth, filter, grandChildCounts, additionalChildrenChildCounts);
                
            }
        }
	}
}
