/*
 * Maps a BlockAssociation and its stored revisions onto the semantic view data that a diagram link
 * shows. Reading copies the two association ends, the name, the block ids and the stereotype id
 * and name, and also the owning block for live entities. Writing does the reverse, but it resolves
 * the blocks and the stereotype from the ids held in the view data, so the client changes
 * references by sending ids. Query-only view data is never written. When no stereotype is given,
 * the global one named "BlockAssociation" is used. New associations are created under a Block or
 * IElement parent, and wrapper parents are first unwrapped recursively.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
	/// <summary>
	/// Implements the interaction of the ViewData class and the Association entity class with its revisions to get synchronized in case of transport mechanism implementation
	/// </summary>
	public class BlockAssociationLinkSemanticViewDataService : EntityAndRevisionViewDataServiceBase<BlockAssociationLinkSemanticViewData,
																									BlockAssociation,
																									BlockAssociationRevision>
	{
		#region implementierte ViewDataServiceBase Memeber


		/// <summary>
		/// Kopiert die übergebenen Informationen von einer BlockEntityWrappers.BlockAssociation Entität in ein BlockAssociationLinkSemanticViewData.ViewData.
		/// </summary>
		/// <param name="session"></param>
		/// <param name="resultViewData"></param>
		/// <param name="parentEntity"></param>
		/// <param name="sourceEntity"></param>
		/// <param name="depth"></param>
		/// <param name="filter"></param>
		protected override void CopyFromEntity(RiaSession session, BlockAssociationLinkSemanticViewData resultViewData, object parentEntity, BlockAssociation sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{

			if (sourceEntity != null)
			{
				// Each end is copied as three fields: cardinality, role name and navigability.
				resultViewData.FirstCardinality = sourceEntity.FirstCardinality;
				resultViewData.FirstRoleName = sourceEntity.FirstRoleName;
				resultViewData.FirstEndIsNavigable = sourceEntity.FirstEndIsNavigable;
				resultViewData.SecondCardinality = sourceEntity.SecondCardinality;
				resultViewData.SecondRoleName = sourceEntity.SecondRoleName;
				resultViewData.SecondEndIsNavigable = sourceEntity.SecondEndIsNavigable;

				resultViewData.Name = sourceEntity.Instance.Name;

				if (sourceEntity.FirstBlock != null)
				{
					// Only ids are sent for the blocks. Unlike the dialog data, no block names are
					// included.
					resultViewData.FirstBlockId = EntityService.GetEntityId(session, sourceEntity.FirstBlock);
				}

				if (sourceEntity.SecondBlock != null)
				{
					resultViewData.SecondBlockId = EntityService.GetEntityId(session, sourceEntity.SecondBlock);
				}

				if (sourceEntity.Instance.StereoType != null)
				{
					// Both the id and the display name are taken from the same StereoType object.
					// A missing stereotype leaves both at their defaults.
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}

				if (sourceEntity.ParentBlock != null)
				{
					// The parent block becomes the owner, so the client knows which block the
					// association belongs to.
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentBlock);
				}


			}
			else
			{
				if (parentEntity != null)
				{
					// For a not-yet-existing association, only the owner id is filled, taken from
					// the parent. All association fields keep their defaults.
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
			}

		}


		/// <summary>
		/// Kopiert die übergebenen Informationen vom BlockAssociationLinkSemanticViewData.ViewData in die BlockEntityWrappers.BlockAssociation-Entität.
		/// </summary>
		/// <param name="session"></param>
		/// <param name="targetEntity"></param>
		/// <param name="sourceViewData"></param>
		protected override void CopyToEntity(RiaSession session, BlockAssociation targetEntity, BlockAssociationLinkSemanticViewData sourceViewData)
		{

			if (sourceViewData.IsQueryOnly)
			{
				// Query-only data returns before any field is touched and before SaveOrUpdate, so
				// nothing is written.
				return;
			}

			if (sourceViewData.StereoTypeId == null)
			{
				// The default is written into the view data itself, so the lookup below always
				// receives an id. The stored stereotype is the global one named
				// "BlockAssociation".
				sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("BlockAssociation"));
			}

			targetEntity.FirstCardinality = sourceViewData.FirstCardinality;
			targetEntity.FirstRoleName = sourceViewData.FirstRoleName;
			targetEntity.FirstEndIsNavigable = sourceViewData.FirstEndIsNavigable;
			targetEntity.SecondCardinality = sourceViewData.SecondCardinality;
			targetEntity.SecondRoleName = sourceViewData.SecondRoleName;
			targetEntity.SecondEndIsNavigable = sourceViewData.SecondEndIsNavigable;
			targetEntity.Instance.Name = sourceViewData.Name;

			// Both blocks are looked up again from their ids on every write, replacing the current
			// references even when the ids are unchanged.
			targetEntity.FirstBlock = EntityService.QueryEntity<Block>(session, sourceViewData.FirstBlockId);
			targetEntity.SecondBlock = EntityService.QueryEntity<Block>(session, sourceViewData.SecondBlockId);

			// The stereotype reference is replaced by the entity found for StereoTypeId. That id
			// is either the client's or the default set above.
			targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);

			// The association is saved once, after all fields and references are set.
			session.SaveOrUpdate(targetEntity);
		}



		/// <summary>
		/// Erstellt ein neues BlockAssociation-Entity als Kind des übergebenen Entity.
		/// </summary>
		/// <param name="session"></param>
		/// <param name="parentEntity"></param>
		/// <returns></returns>
		protected override BlockAssociation CreateEntity(RiaSession session, object parentEntity)
		{
			BlockAssociation entity = null;

			// The checks run in this order: Block, then IElement, then wrapper. An unmatched
			// parent yields null, and a null parent throws NullReferenceException at the GetType()
			// call.
			if (parentEntity is Block)
			{
				Block cParentEntity = (Block)parentEntity;
				entity = new BlockAssociation(session);
				entity.ParentBlock = cParentEntity;
			}
			else if (parentEntity is IElement)
			{
				IElement element = (IElement)parentEntity;
				entity = new BlockAssociation(session);
				entity.Instance.Parent = element;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// Recursion on the unwrapped instance lets a wrapper around a Block or IElement be
				// handled like the plain parent.
				entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return entity;
		}

		#endregion

		#region implementierte EntityAndRevisionViewDataServiceBase Memeber

		/// <summary>
		/// Kopiert die übergebenen Informationen von einer BlockEntityWrappersRevisions.BlockAssociationRevision Entität in ein BlockAssociationLinkSemanticViewData.ViewData.
		/// </summary>
		/// <param name="session"></param>
		/// <param name="resultViewData"></param>
		/// <param name="sourceEntity"></param>
		/// <param name="depth"></param>
		/// <param name="filter"></param>
		protected override void CopyFromEntityRevision(RiaSession session, BlockAssociationLinkSemanticViewData resultViewData, object parentEntity, BlockAssociationRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			// A null revision leaves the view data untouched. Unlike CopyFromEntity, this method
			// sets no OwnerEntityId and ignores parentEntity, so revision views carry only the
			// association's own fields, its block ids and its stereotype.
			if (sourceEntity != null)
			{
				resultViewData.FirstCardinality = sourceEntity.FirstCardinality;
				resultViewData.FirstRoleName = sourceEntity.FirstRoleName;
				resultViewData.FirstEndIsNavigable = sourceEntity.FirstEndIsNavigable;
				resultViewData.SecondCardinality = sourceEntity.SecondCardinality;
				resultViewData.SecondRoleName = sourceEntity.SecondRoleName;
				resultViewData.SecondEndIsNavigable = sourceEntity.SecondEndIsNavigable;
				resultViewData.Name = sourceEntity.Instance.Name;
				if (sourceEntity.FirstBlock != null)
				{
					// The block references of the revision are turned into ids in the same way as
					// for the live entity.
					resultViewData.FirstBlockId = EntityService.GetEntityId(session, sourceEntity.FirstBlock);
				}
				if (sourceEntity.SecondBlock != null)
				{
					resultViewData.SecondBlockId = EntityService.GetEntityId(session, sourceEntity.SecondBlock);
				}

				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
			}
		}




		#endregion

	}
}
