using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
	/// <summary>This class is responsible for Web Service API related tasks
	/// to create, read, update, delete CustomElement per ViewData
	/// </summary>
	public class BlockNodeCustomElementViewDataService :
		EntityAndRevisionViewDataServiceBase<BlockNodeCustomElementViewData, CustomElement, CustomElementRevision>
	{
        /// <summary>
        /// Copies the data over from the database entities to the view data
        /// <br />Copy values and IObservableViewData structures. 
        /// <br />Recurse for entity associations based on depth, controlled by framework session. 
        /// </summary>
        /// <param name="session"></param>
        /// <param name="resultViewData">The target view data</param>
        /// <param name="parentEntity">The logical parent entity of the source entity</param>
        /// <param name="sourceEntity">The data source</param>
        /// <param name="entityType">The type of the association to copy from the parent entity; null if association is not part of parent entity</param>
        /// <param name="depth">The maximum depth of recursion. Note that following association leaves always their parent object, but may recurse based on the session copy depth value.
        /// <br />The copy depth akademy protect the application from runaway complex graphs or recursive relations.</param>
        /// <param name="filter">A filter defining which objects and attributes should be ommitted</param>		
        protected override void CopyFromEntity(RiaSession session, BlockNodeCustomElementViewData resultViewData, object parentEntity, CustomElement sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The child depth is computed but the state view is queried with the full depth.
            var childDepth = Math.Max(0, depth - 1);
            // The hierarchy is read only when the instance has a stereotype, so an element without
            // one leaves it unset.
            if (sourceEntity != null && sourceEntity.Instance.StereoType != null)
            {// security: has derived from might newly generated not to exist stereotype
                resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
            }
            if (sourceEntity != null)
            {
                // Grandchild counts are fetched only at depth 1.
                if (depth == 1)
                {
                    var sourceEntityEntityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, sourceEntityEntityId);
                }
                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
				// The current state is built from the wrapped instance and is passed the
				// association type, which the revision path does not pass.
				resultViewData.CurrentElementStateView = ViewDataServiceFactory.QueryViewData<CurrentElementStateViewData>(session, sourceEntity.Instance, entityType, depth, filter);
                if (sourceEntity.Block != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Block);
                }

            }
            else
            {
                // Without a source entity the owner id comes from the parent entity, when there is
                // one.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
				// The state view is still initialised from the parent, so the client always gets a
				// state view, even for a new element.
				resultViewData.CurrentElementStateView = ViewDataServiceFactory.InitViewData<CurrentElementStateViewData>(session, parentEntity, entityType, depth, filter);
            }
        }
        /// <summary>
        /// Copies the revision data over to view data
        /// </summary>
        /// <param name="session"></param>
        /// <param name="resultViewData">The target view data</param>
        /// <param name="parentEntity">The logical parent entity of the source entity</param>
        /// <param name="sourceEntity">The data source</param>
        /// <param name="depth">The maximum depth of recursion. Note that following association leaves always their parent object, but may recurse based on the session copy depth value.
        /// <br />The copy depth akademy protect the application from runaway complex graphs or recursive relations.</param>
        /// <param name="filter">A filter defining which objects and attributes should be ommitted</param>		
        protected override void CopyFromEntityRevision(RiaSession session, BlockNodeCustomElementViewData resultViewData, object parentEntity, CustomElementRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            var childDepth = Math.Max(0, depth - 1);
            // Here null-conditional access also guards a null instance, which the entity path does
            // not check.
            if (sourceEntity?.Instance?.StereoType != null)
            {// security: has derived from might newly generated not to exist stereotype
                resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
            }
            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    var sourceEntityEntityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, sourceEntityEntityId);
                }
                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
				// No owner id and no initialised state view are set for a revision when the source
				// is null; the view data keeps its defaults.
				resultViewData.CurrentElementStateView = ViewDataServiceFactory.QueryViewData<CurrentElementStateViewData>(session, sourceEntity.Instance, depth, filter);
            }
        }   
	}
}
