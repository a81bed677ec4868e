/*
 * Maps need links drawn on requirements diagrams, and their revisions, to NeedsLinkSimpleViewData
 * for display. Both copy methods read waypoints, edge join kind and stereotype from the wrapped
 * instance, and only the live version records the owning diagram. LoadExtendingEntities plugs the
 * links into the additional children of a requirements diagram view. It pairs each found link with
 * the view data type used to render it.
 */
using System.Collections.Generic;

using System;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
    public class NeedsLinkSimpleViewDataService : EntityAndRevisionViewDataServiceBase<NeedsLinkSimpleViewData, NeedsLink, NeedsLinkRevision>
    {
        #region ViewDataService
        protected override void CopyFromEntity(RiaSession session, NeedsLinkSimpleViewData resultViewData, object parentEntity, NeedsLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
		    
      // Without a source entity, only the owner id is set, taken from the parent so the new link
      // view data knows its diagram.
      if (sourceEntity != null)
      {
        // Layout values come from Instance, the wrapped element, not from the wrapper itself.
        resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
        resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;
        if (sourceEntity.Instance.StereoType != null)
        {
            resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
            resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
        }
        
        // The owning requirements diagram becomes OwnerEntityId; a link without a diagram leaves
        // it unset.
        if (sourceEntity.RequirementsDiagram != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.RequirementsDiagram);
        }
      }
      else
      {
        if (parentEntity != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
        }
      }
	    
        }
        
		/// <summary>
		/// Revision variant: copies layout and stereotype the same way but writes no owner id, and
		/// does nothing for a null source.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, NeedsLinkSimpleViewData resultViewData, object parentEntity, NeedsLinkRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
                resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
            }
        }

		/// <summary>
		/// Matching uses full type names as strings plus the extension point name, so renaming any
		/// of these types or the point stops the links from being returned without an error. The
		/// method is an iterator, so nothing runs until the caller enumerates the result.
		/// </summary>
		public static IEnumerable<KeyValuePair<object,Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
          {
            // Live diagram branch: the parent must be the requirements diagram wrapper, and its
            // diagram children of type NeedsLink are passed through GetItems with the filter under
            // the DiagramChildWrappers key.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramSimpleViewData" && extensionPointName == "AdditionalChildren" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
            {
              var typedEntity = (AbstractDomainEntityWrapper)parentEntity; 
              foreach (var entity in GetItems(session, typedEntity.GetDiagramChildWrappers<NeedsLink>(session), "DiagramChildWrappers", filter))
              {
                yield return new KeyValuePair<object, Type>(entity, typeof(NeedsLinkSimpleViewData));
              }
            }
                        
            // Revision branch for a stored diagram; since the required parent type names differ,
            // at most one of the two branches yields for a given parent, and a call matching
            // neither yields an empty sequence.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramSimpleViewData" && extensionPointName == "AdditionalChildren" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision")
            {
              var typedEntity = (AbstractDomainEntityWrapperRevision)parentEntity; 
              foreach (var entity in GetItems(session, typedEntity.GetDiagramChildWrappers<NeedsLinkRevision>(session), "DiagramChildWrappers", filter))
              {
                yield return new KeyValuePair<object, Type>(entity, typeof(NeedsLinkSimpleViewData));
              }
            }
            
          }
        
		#endregion
        
    }
}
