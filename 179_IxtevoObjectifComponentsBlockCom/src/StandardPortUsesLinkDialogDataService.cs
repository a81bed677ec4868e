/*
 * Maps a StandardPortUsesLink to and from dialog data whose SemanticElement holds the nested
 * dialog data of the linked StandardPortUsesRelationship, built and stored through
 * ViewDataServiceFactory. Reading queries that nested view one level deeper and passes on
 * grand-child counts found at the top level. The owner is taken from a block diagram or an
 * internal block diagram. Writing clears, inserts or re-points the linked relationship depending
 * on the nested view, updates it, and then saves the link.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices {
    public class StandardPortUsesLinkDialogDataService : EntityViewDataServiceBase<StandardPortUsesLinkDialogData, StandardPortUsesLink> {
        ///<summary>
		///Sets attribute values in ViewData from entity + init other ViewData instances
		///</summary>
		protected override void CopyFromEntity(RiaSession session, StandardPortUsesLinkDialogData resultViewData, object parentEntity, StandardPortUsesLink sourceEntity, Type entityType, int depth, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter) {
			
			// Nested views are built one level down, clamped at zero: depth 2 gives 1, and depth 0
			// gives 0.
			var childDepth = Math.Max(0, depth - 1);
			var parentEntity1 = parentEntity;
			// content start OnCopyFromStandardPortUsesLinkToStandardPortUsesLinkDialogData.AD8F11B2-EAC9-406F-B158-DE05E452B3F2
			if (sourceEntity != null) {
				// Counts stay null unless this is the top-level request (depth 1); they are handed
				// to the nested relationship view.
				GrandChildCounts grandChildCounts = null;
				if(depth == 1) {
					var mainEntityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = base.GetGrandChildCounts(session, mainEntityId);
				}
                // A link with no relationship leaves SemanticElement unset.
                if(sourceEntity.StandardPortUsesRelationship != null) {
				    resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<StandardPortUsesDialogData>(session, sourceEntity.StandardPortUsesRelationship, childDepth, filter, grandChildCounts);
                }
				// BlockDiagram is checked first and returns, so it wins over InternalBlockDiagram.
				// With neither, OwnerEntityId stays unset.
				if(sourceEntity.BlockDiagram != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.BlockDiagram);
					return;
				}
				if(sourceEntity.InternalBlockDiagram != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.InternalBlockDiagram);
					return;
				}
			}
			else {
				if (parentEntity != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
                // For a new link, the nested relationship view is initialised from the same
                // parent, one level down.
                resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<StandardPortUsesDialogData>(session, parentEntity1, childDepth, filter);
			}
			// content end
		}
		
		///<summary>
		///Sets attribute values of entity from ViewData + sets relation to other entities
		///</summary>
		protected override void CopyToEntity(RiaSession session, StandardPortUsesLink targetEntity, StandardPortUsesLinkDialogData sourceViewData) {
		
			// content start OnCopyFromStandardPortUsesLinkDialogDataToStandardPortUsesLink.A67B323B-BBB1-45AA-88CB-C45D314A8201
            if(sourceViewData.SemanticElement == null) {
                // A null SemanticElement detaches the link from any relationship.
                targetEntity.StandardPortUsesRelationship = null;
            }
            else if(sourceViewData.SemanticElement.IsTransient) {
              // A transient nested view stands for a relationship not yet stored. It is inserted
              // first, and the returned id loads the entity the link then points at.
              var containedEntityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
              targetEntity.StandardPortUsesRelationship = EntityService.QueryEntity<StandardPortUsesRelationship>(session, containedEntityId);
            }
            else {
              // The link is re-pointed only when it has no relationship or the view names another
              // one. For example, a link on relationship A whose view carries B's id is switched
              // to B, and B's view data is then updated either way.
              if (targetEntity.StandardPortUsesRelationship == null || sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.StandardPortUsesRelationship)) {
                targetEntity.StandardPortUsesRelationship = EntityService.QueryEntity<StandardPortUsesRelationship>(session, sourceViewData.SemanticElement.EntityId);
              }
              ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
            }

			// The link is saved after its relationship reference is settled, whichever of the
			// three cases applied.
			session.SaveOrUpdate(targetEntity);
			// content end
		}
		
		protected override StandardPortUsesLink CreateEntity(RiaSession session, object parentEntity) {
		
			StandardPortUsesLink newEntity = null;
			// content start OnCreateStandardPortUsesLinkDialogDataService.9DEE18C5-D70E-482D-93AA-12F8C678828A
			if(parentEntity is BlockDiagram) {
				// Diagram parents are tried before the general IElement case, and the first match
				// wins. A parent matching nothing leaves newEntity null.
				var parent = (BlockDiagram)parentEntity;
				newEntity = new StandardPortUsesLink(session);
				newEntity.BlockDiagram = parent;
			}
			else if(parentEntity is InternalBlockDiagram) {
				var parent = (InternalBlockDiagram)parentEntity;
				newEntity = new StandardPortUsesLink(session);
				newEntity.InternalBlockDiagram = parent;
			}
			else if(parentEntity is IElement) {
				var parent = (IElement)parentEntity;
				newEntity = new StandardPortUsesLink(session);
				newEntity.Instance.Parent = parent;
			}
            else if(typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
                // A wrapper is unwrapped, and dispatch runs again on its instance.
                newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
			// content end
			return newEntity;
		}
    }
}
