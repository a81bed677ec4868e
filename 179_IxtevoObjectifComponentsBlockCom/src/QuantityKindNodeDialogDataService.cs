/*
 * Maps a QuantityKind node, an item placed on a block diagram with a position and size, to and
 * from its dialog view data. The node's own data is its geometry. Its semantic element is a nested
 * QuantityKindDialogData handled through the view data factory, so reading or writing a node also
 * reads or writes the linked quantity kind. CreateEntity attaches new nodes to a block diagram or
 * to another element.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{

    public class QuantityKindNodeDialogDataService : EntityViewDataServiceBase<QuantityKindNodeDialogData, QuantityKindNode>
	{
		protected override void CopyFromEntity(RiaSession session, QuantityKindNodeDialogData resultViewData, object parentEntity, QuantityKindNode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// The nested quantity kind is read one level shallower: depth 3 gives 2, while depth 1
			// and depth 0 both give 0.
			int childrenFetchDepth = Math.Max(0, depth - 1);
			object packageOrPattern = parentEntity;
			if (parentEntity != null)
			{
				// The parent must be a domain wrapper whose instance's owner is a package or a
				// pattern. That owner becomes the container for a new quantity kind, and any other
				// owner throws.
				IElement elt = ((IElement)((AbstractDomainEntityWrapper)parentEntity).GetInstance()).Owner;
				IPackage pkg = elt as IPackage;
				if (pkg != null)
				{
					packageOrPattern = pkg;
				}
				else
				{
					Pattern ptn = elt as Pattern;
					if (ptn != null)
					{
						packageOrPattern = ptn;
					}
					else
					{
						throw new Exception("ParentDiagramNode_Exception_InvalidParentType");
					}
				}
			}

			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				// Grand-child counts are computed only at depth 1 and passed to the nested query;
				// at every other depth null is passed.
				if (depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);

					grandChildCounts = GetGrandChildCounts(session, entityId);
				}


				resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
				resultViewData.Width = sourceEntity.Instance.Width;
				resultViewData.X = sourceEntity.Instance.X;
				resultViewData.Y = sourceEntity.Instance.Y;
				resultViewData.Height = sourceEntity.Instance.Height;
				if (sourceEntity.QuantityKind != null)
				{
					resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<QuantityKindDialogData>(session, sourceEntity.QuantityKind, childrenFetchDepth, filter, grandChildCounts);
				}
				if(sourceEntity.BlockDiagram != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.BlockDiagram);

				}
			}
			else
			{
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
				// For a new node, the semantic element is initialised under the resolved package
				// or pattern, not under the diagram, while the node's own owner id stays the
				// diagram parent.
				resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<QuantityKindDialogData>(session, packageOrPattern, childrenFetchDepth, filter);
			}
		}

		protected override void CopyToEntity(RiaSession session, QuantityKindNode targetEntity, QuantityKindNodeDialogData sourceViewData)
		{
			targetEntity.Instance.Name = "";
			targetEntity.Instance.StereoType = session.GetGlobalStereoTypeByName("QuantityKindNode");

			targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
			targetEntity.Instance.Width = sourceViewData.Width;
			targetEntity.Instance.X = sourceViewData.X;
			targetEntity.Instance.Y = sourceViewData.Y;
			targetEntity.Instance.Height = sourceViewData.Height;

			
			// There are three cases for the linked quantity kind. If none was sent, the link is
			// cleared. A transient one is inserted first, and the node is linked to the entity
			// found by the returned id. An existing one is relinked only when its id differs from
			// the current link, and then its data is updated.
			if(sourceViewData.SemanticElement == null)
            {
				targetEntity.QuantityKind = null;
				
			}else if (sourceViewData.SemanticElement.IsTransient)
			{
				
				EntityId entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
				
				targetEntity.QuantityKind = EntityService.QueryEntity<QuantityKind>(session, entityId);
			}
			else
			{
				if (targetEntity.QuantityKind == null || sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.QuantityKind))
				{
					targetEntity.QuantityKind = EntityService.QueryEntity<QuantityKind>(session, sourceViewData.SemanticElement.EntityId);
					
				}
				ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);

			}
			session.SaveOrUpdate(targetEntity);
		}

		protected override QuantityKindNode CreateEntity(RiaSession session, object parentEntity)
		{
			QuantityKindNode result = null;

			
			// A block diagram parent sets the node's diagram, and any other element becomes the
			// instance parent. A wrapper is unwrapped and the call retried, and anything else
			// returns null.
			if (parentEntity is BlockDiagram)
			{
				var pkg = (BlockDiagram)parentEntity;
				result = new QuantityKindNode(session);
				result.BlockDiagram = pkg;
				
			}
			else if (parentEntity is IElement)
			{
				var elt = (IElement)parentEntity;
				result = new QuantityKindNode(session);
				result.Instance.Parent = elt;
			}
			
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return result;
		}

	}
}
