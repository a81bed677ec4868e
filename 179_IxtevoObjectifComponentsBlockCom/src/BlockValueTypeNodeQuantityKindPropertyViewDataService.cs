/*
 * Fills a BlockValueTypeNodeQuantityKindPropertyViewData from a QuantityKindProperty or from a
 * QuantityKindPropertyRevision, and writes such view data back into a QuantityKindProperty. Both
 * read paths copy the stereotype hierarchy, stereotype id and name, and the linked quantity kind's
 * id and name. Only the live-entity path also sets an owner id. On the write side, CreateEntity
 * attaches a new entity to its parent, and CopyToEntity turns the view data's ids back into
 * entities through EntityService and saves through the session.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;



namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
	#region Class BlockValueTypeNodeQuantityKindPropertyViewDataService

	public class BlockValueTypeNodeQuantityKindPropertyViewDataService : EntityAndRevisionViewDataServiceBase<BlockValueTypeNodeQuantityKindPropertyViewData, QuantityKindProperty, QuantityKindPropertyRevision>
	{
		#region Protected Methods

		/// <summary>
		/// The hierarchy block and the field block test the same conditions. A missing stereotype
		/// therefore leaves StereoTypeHierarchy, StereoTypeId and StereoTypeName all at the values
		/// the view data already had.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session,
			BlockValueTypeNodeQuantityKindPropertyViewData resultViewData,
			object parentEntity,
			QuantityKindProperty sourceEntity,
			Type entityType,
			int depth,
			IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				if (sourceEntity.Instance.StereoType != null)
					resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
			}

			if (sourceEntity != null)
			{
				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}

				// QuantityKindName comes from the quantity kind's Instance, while StereoTypeName
				// is read straight off the stereotype.
				if (sourceEntity.QuantityKind != null)
				{
					resultViewData.QuantityKindId = EntityService.GetEntityId(session, sourceEntity.QuantityKind);
					resultViewData.QuantityKindName = sourceEntity.QuantityKind.Instance.Name;
				}
				// Source ownership
				if (sourceEntity.BlockValueType != null)
				{
					// When the entity exists but has no BlockValueType, OwnerEntityId is left
					// unchanged. The parent is used only when there is no source entity at all.
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.BlockValueType);
				}
			}
			else if (parentEntity != null)
			{
				// Parent ownership
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		protected override void CopyToEntity(RiaSession session, QuantityKindProperty targetEntity, BlockValueTypeNodeQuantityKindPropertyViewData sourceViewData)
		{
			// The name is blanked on every save, whatever the entity held before.
			targetEntity.Instance.Name = "";

			// A view data without a stereotype gets the global QuantityKindProperty stereotype.
			// Its id is written back into sourceViewData, so the caller's object changes too. This
			// must come before the stereotype query below, so that the query gets that id.
			if (sourceViewData.StereoTypeId == null)
				sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("QuantityKindProperty"));

			// Both links are reassigned from the view-data ids on every call, and SaveOrUpdate
			// then persists the entity.
			targetEntity.QuantityKind = EntityService.QueryEntity<QuantityKind>(session, sourceViewData.QuantityKindId);
			targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);

			session.SaveOrUpdate(targetEntity);
		}


		/// <summary>
		/// The parent must be non-null, because the fallback branch calls GetType on it. A
		/// BlockValueType becomes the typed owner, and any other IElement becomes the instance
		/// parent. The BlockValueType test runs first, so it wins if a parent matches both types.
		/// Any other parent yields null.
		/// </summary>
		protected override QuantityKindProperty CreateEntity(RiaSession session, object parentEntity)
		{
			QuantityKindProperty entity = null;

			if (parentEntity is BlockValueType)
			{
				BlockValueType castedParentEntity = (BlockValueType)parentEntity;
				entity = new QuantityKindProperty(session);
				// Create a new relationship
				entity.BlockValueType = castedParentEntity;
			}
			else if (parentEntity is IElement)
			{
				IElement castedParentEntity = (IElement)parentEntity;
				entity = new QuantityKindProperty(session);


				entity.Instance.Parent = castedParentEntity;
			}
			else
			{
				// A wrapper is unwrapped and tried again. For example, a wrapper around a
				// BlockValueType returns through the first branch. A wrapper whose instance fits
				// no branch and is not itself a wrapper returns null.
				if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
					entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return entity;
		}

		/// <summary>
		/// Reads a revision the same way CopyFromEntity reads a live entity, but it sets no
		/// OwnerEntityId, either from the revision or from parentEntity.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session,
			BlockValueTypeNodeQuantityKindPropertyViewData resultViewData,
			object parentEntity,
			QuantityKindPropertyRevision sourceEntity,
			int depth,
			IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				if (sourceEntity.Instance.StereoType != null)
					resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
			}

			if (sourceEntity != null)
			{
				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}

				if (sourceEntity.QuantityKind != null)
				{
					resultViewData.QuantityKindId = EntityService.GetEntityId(session, sourceEntity.QuantityKind);
					resultViewData.QuantityKindName = sourceEntity.QuantityKind.Instance.Name;
				}
			}
		}
		#endregion
	}

	#endregion
}
