using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
	/// <summary>
	/// Implements the interaction of the ViewData class and the BlockAssociationLink entity class to get synchronized in case of transport mechanism implementation
	/// </summary>
	public class BlockAssociationLinkDialogDataService : EntityViewDataServiceBase<BlockAssociationLinkDialogData,
																					BlockAssociationLink>
	{


		#region implementierte ViewDataServiceBase Memeber

		/// <summary>
		/// Kopiert die übergebenen Informationen von einer BlockAssociationLink Entität in ein BlockAssociationLinkDialogData-ViewData.
		/// </summary>
		/// <param name="session"></param>
		/// <param name="resultViewData"></param>
		/// <param name="parentEntity"></param>
		/// <param name="sourceEntity"></param>
		/// <param name="depth"></param>
		/// <param name="filter"></param>
		protected override void CopyFromEntity(RiaSession session, BlockAssociationLinkDialogData resultViewData, object parentEntity, BlockAssociationLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Children are queried one level shallower, never below zero, so depth 0 stays at 0.
			int newDepth = Math.Max(0, depth - 1);

			if (sourceEntity != null)
			{
				GrandChildCounts counts = null;

				// Grand-child counts are gathered only when exactly one more level will be loaded,
				// and are passed to the nested query.
				if (depth == 1)
				{
					// if the next level of the ViewData contains a list of associations, the number of their children is also requestet (e.g. number of LinkLabelBox)
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					counts = GetGrandChildCounts(session, entityId);
				}

				if (sourceEntity.BlockAssociation != null)
				{
					// The diagram link carries no association fields of its own; they come from
					// the nested semantic view data.
					resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<BlockAssociationDialogData>(session, sourceEntity.BlockAssociation, newDepth, filter, counts);
				}

				if (sourceEntity.BlockDiagram != null)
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
				// For a new link an empty semantic element is initialised against the same parent,
				// so the dialog can show and later insert it.
				resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<BlockAssociationDialogData>(session, parentEntity, newDepth, filter);
			}
		}



		/// <summary>
		/// Kopiert die übergebenen Informationen von einem BlockAssociationLinkDialogData.ViewData in eine BlockEntityWrappers.BlockAssociationLink-Entität.
		/// </summary>
		/// <param name="session"></param>
		/// <param name="targetEntity"></param>
		/// <param name="sourceViewData"></param>
		protected override void CopyToEntity(RiaSession session, BlockAssociationLink targetEntity, BlockAssociationLinkDialogData sourceViewData)
		{
			// A null semantic element detaches the association from the link without deleting it.
			if (sourceViewData.SemanticElement == null)
			{
				targetEntity.BlockAssociation = null;
			}
			else
			{
				// A transient semantic element is inserted first, and the link then points at the
				// entity created from its returned id.
				if (sourceViewData.SemanticElement.IsTransient)
				{
					EntityId blockAssociationId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);

					targetEntity.BlockAssociation = EntityService.QueryEntity<BlockAssociation>(session, blockAssociationId);
				}
				else
				{
					// The reference is reloaded only when it is missing or points to a different
					// entity; the nested data is updated either way.
					if (targetEntity.BlockAssociation == null || sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.BlockAssociation))
					{
						targetEntity.BlockAssociation = EntityService.QueryEntity<BlockAssociation>(session, sourceViewData.SemanticElement.EntityId);
					}
					ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
				}
			}
			// The link is saved after its association has been inserted or updated.
			session.SaveOrUpdate(targetEntity);

		}



		/// <summary>
		/// Erstellt ein neues BlockAssociationLink-Entity als Kind des übergebenen Entity.
		/// </summary>
		/// <param name="session"></param>
		/// <param name="parentEntity"></param>
		/// <returns></returns>
		protected override BlockAssociationLink CreateEntity(RiaSession session, object parentEntity)
		{
			BlockAssociationLink entity = null;

			// A BlockDiagram is checked before IElement so that it becomes the link's diagram
			// rather than a generic parent.
			if (parentEntity is BlockDiagram)
			{
				BlockDiagram cParentEntity = (BlockDiagram)parentEntity;
				entity = new BlockAssociationLink(session);
				entity.BlockDiagram = cParentEntity;
			}
			else if (parentEntity is IElement)
			{
				IElement element = (IElement)parentEntity;
				entity = new BlockAssociationLink(session);
				entity.Instance.Parent = element;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return entity;
		}


		#endregion

	}
}
