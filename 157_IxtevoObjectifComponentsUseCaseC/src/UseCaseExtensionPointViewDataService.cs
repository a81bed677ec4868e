/*
 * Converts a use case extension point between its entity or revision wrappers and an editing view
 * data that holds its name and condition. Reading a live entity also fills the owner id from its
 * use case. With no entity but with a parent, reading fills only the owner id. Writing checks the
 * version, fills in a default stereotype, copies the name and condition and saves. CreateEntity
 * attaches a new extension point to a use case or an element parent, unwrapping domain entity
 * wrappers first.
 */
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;


namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
	public class UseCaseExtensionPointViewDataService : EntityAndRevisionViewDataServiceBase<UseCaseExtensionPointViewData, UseCaseExtensionPoint, UseCaseExtensionPointRevision>
	{		
		protected override void CopyFromEntity (RiaSession session, UseCaseExtensionPointViewData resultViewData, object parentEntity, UseCaseExtensionPoint sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				// the rest of the operations only apply to existing sourceEntities

				resultViewData.Name = sourceEntity.Instance.Name;
				// The condition is copied as it is, so a null condition stays null in the view
				// data.
				resultViewData.Condition = sourceEntity.Condition;

				if (sourceEntity.UseCase != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.UseCase);
				}
			}
			else if (parentEntity != null)
			{
				// default: the parent entity was provided, but no source entity was provided
				// we need the owner entity id so we can check for the correct CRUD privileges

				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		protected override void CopyToEntity(RiaSession session, UseCaseExtensionPoint targetEntity, UseCaseExtensionPointViewData sourceViewData)
		{
			// A version mismatch means the entity changed after the view data was read. The check
			// stops the save before any field changes.
			if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
			{
				throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
			}

			// The default stereotype is assigned only when none is set, so an existing one is
			// kept.
			if (targetEntity.StereoType == null)
			{
				targetEntity.StereoType = SessionExtension.GetGlobalStereoTypeByName(session, "UseCaseExtensionPoint");
			}

			// The wrapper's Name is cleared. The entered name goes to Instance.Name, which is the
			// field that CopyFromEntity reads back.
			targetEntity.Name = "";
			targetEntity.Instance.Name = sourceViewData.Name;
			targetEntity.Condition = sourceViewData.Condition;

			session.SaveOrUpdate(targetEntity);
		}

		protected override UseCaseExtensionPoint CreateEntity(RiaSession session, object parentEntity)
		{
			var MyTargetEntity = (UseCaseExtensionPoint)null;

			// check if we're under a usecase
			if (parentEntity is IUseCase)
			{
				// IUseCase is tested before IElement. A use case parent therefore sets the UseCase
				// link, which CopyFromEntity later reports as the owner.
				var useCase = (IUseCase)parentEntity;
				MyTargetEntity = new UseCaseExtensionPoint(session);

				MyTargetEntity.UseCase = useCase;
			}
			else if (parentEntity is IElement)
			{
				// is the parent an element?

				var parentElement = (IElement)parentEntity;
				MyTargetEntity = new UseCaseExtensionPoint(session);

				MyTargetEntity.Instance.Parent = parentElement;	
			}
			// default behavior
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// A wrapper is unwrapped and passed back through this method. If nothing matches,
				// MyTargetEntity stays null.
				MyTargetEntity = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return (MyTargetEntity);
		}
		
		/// <summary>
		/// The revision view gets the name and condition only. No owner id is set, and parentEntity
		/// is not used.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, UseCaseExtensionPointViewData resultViewData, object parentEntity, UseCaseExtensionPointRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				resultViewData.Name = sourceEntity.Instance.Name;
				resultViewData.Condition = sourceEntity.Condition;
			}
		}
	}
}
