/*
 * Maps a UnitProperty, or a UnitPropertyRevision, into a BlockValueTypeNodeUnitPropertyViewData
 * carrying the stereotype and unit details, and maps the view data back onto a UnitProperty.
 * CreateEntity hangs a new entity off a BlockValueType or IElement parent, and it unwraps
 * domain-entity wrappers first. CopyToEntity then resolves the unit and stereotype from their ids,
 * filling in a default stereotype when none was given, and saves. Only the live-entity read path
 * records which entity owns the property.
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
	#region Class BlockValueTypeNodeUnitPropertyViewDataService

	public class BlockValueTypeNodeUnitPropertyViewDataService : EntityAndRevisionViewDataServiceBase<BlockValueTypeNodeUnitPropertyViewData, UnitProperty, UnitPropertyRevision>
	{
		#region Protected Methods

		/// <summary>
		/// When the stereotype is null, none of the three stereotype fields are touched, because
		/// both blocks check the same condition.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session,
			BlockValueTypeNodeUnitPropertyViewData resultViewData,
			object parentEntity,
			UnitProperty sourceEntity,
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

				if (sourceEntity.Unit != null)
				{
					resultViewData.UnitId = EntityService.GetEntityId(session, sourceEntity.Unit);
					// The unit's display name is read through its Instance.
					resultViewData.UnitName = sourceEntity.Unit.Instance.Name;
				}
				// Source ownership
				if (sourceEntity.BlockValueType != null)
				{
					// The owner comes from the entity's BlockValueType when one is set. If it is
					// null, OwnerEntityId keeps its prior value, and the parent is not used as a
					// fallback.
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.BlockValueType);
				}
			}
			else if (parentEntity != null)
			{
				// Parent ownership
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		protected override void CopyToEntity(RiaSession session, UnitProperty targetEntity, BlockValueTypeNodeUnitPropertyViewData sourceViewData)
		{
			// Clears the name on every save, whatever the entity held before.
			targetEntity.Instance.Name = "";

			// The default is the global stereotype named UnitProperty. Its id is stored back into
			// the caller's view data before the lookup below, so that the lookup receives it.
			if (sourceViewData.StereoTypeId == null)
				sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("UnitProperty"));

			// The unit and the stereotype are replaced from ids on each call, then the session
			// persists the entity.
			targetEntity.Unit = EntityService.QueryEntity<Unit>(session, sourceViewData.UnitId);
			targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);

			session.SaveOrUpdate(targetEntity);
		}


		/// <summary>
		/// The parent must be non-null. A BlockValueType, tested first, sets the typed owner link,
		/// and another IElement sets Instance.Parent. A wrapper recurses on GetInstance(). Anything
		/// else returns null.
		/// </summary>
		protected override UnitProperty CreateEntity(RiaSession session, object parentEntity)
		{
			UnitProperty entity = null;

			if (parentEntity is BlockValueType)
			{
				BlockValueType castedParentEntity = (BlockValueType)parentEntity;
				entity = new UnitProperty(session);
				// Create a new relationship
				entity.BlockValueType = castedParentEntity;
			}
			else if (parentEntity is IElement)
			{
				IElement castedParentEntity = (IElement)parentEntity;
				entity = new UnitProperty(session);


				entity.Instance.Parent = castedParentEntity;
			}
			else
			{
				if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
					entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return entity;
		}

		/// <summary>
		/// Copies the same stereotype and unit fields as CopyFromEntity, but from a revision, and
		/// never sets OwnerEntityId.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session,
			BlockValueTypeNodeUnitPropertyViewData resultViewData,
			object parentEntity,
			UnitPropertyRevision sourceEntity,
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

				if (sourceEntity.Unit != null)
				{
					resultViewData.UnitId = EntityService.GetEntityId(session, sourceEntity.Unit);
					resultViewData.UnitName = sourceEntity.Unit.Instance.Name;
				}
			}
		}
		#endregion
	}

	#endregion
}
