/*
 * Converts a use case extension-point relationship between its entity or revision wrappers and a
 * dialog view data, in both directions. Reading copies the target extension point id, the client
 * element id and the owner id, each only when that link is set. Writing first checks the version.
 * It then gives the entity a default stereotype and a fixed name, turns both ids back into
 * entities and saves. CreateEntity builds a new relationship under an extends relationship or
 * under a plain element parent, unwrapping domain entity wrappers before it decides.
 */
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
	public class UseCaseExtendsDialogExtensionPointRelationshipViewDataService : EntityAndRevisionViewDataServiceBase<UseCaseExtendsDialogExtensionPointRelationshipViewData, UseCaseExtensionPointRelationship, UseCaseExtensionPointRelationshipRevision>
	{		
		protected override void CopyFromEntity (RiaSession session, UseCaseExtendsDialogExtensionPointRelationshipViewData resultViewData, object parentEntity, UseCaseExtensionPointRelationship sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				if (sourceEntity.TargetExtensionPoint != null)
				{
					resultViewData.ExtensionPointId = EntityService.GetEntityId(session, sourceEntity.TargetExtensionPoint);
				}

				// ClientElement is read through Instance, while the extension point link sits on
				// the wrapper itself. A null link leaves its view data field unchanged.
				if (sourceEntity.Instance.ClientElement != null)
				{
					resultViewData.ClientElementId = EntityService.GetEntityId(session, sourceEntity.Instance.ClientElement);
				}

				// The owner is the extends relationship, which is the link set by the first branch
				// of CreateEntity.
				if (sourceEntity.ExtendsRelationship != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ExtendsRelationship);
				}
			}
			else if (parentEntity != null)
			{
				// default: the parent entity was provided, but no source entity was provided
				// we need the owner entity id so we can check for the correct CRUD privileges

				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		protected override void CopyToEntity(RiaSession session, UseCaseExtensionPointRelationship targetEntity, UseCaseExtendsDialogExtensionPointRelationshipViewData sourceViewData)
		{
			// If the entity's version no longer matches the version the view data was read with,
			// the entity was changed since that read. The exception is thrown before any field is
			// written.
			if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
			{
				throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
			}
			
			// A stereotype is assigned only when none exists, so one that is already set survives
			// every edit.
			if (targetEntity.Instance.StereoType == null)
			{
				targetEntity.Instance.StereoType = SessionExtension.GetGlobalStereoTypeByName(session, "UseCaseExtensionPointRelationship");
			}
			
			// The name is a fixed literal written on every save; the view data carries no name.
			targetEntity.Name = "UseCaseExtensionPointRelationship";

			// Both links are overwritten from the view data ids on every save, not only when they
			// changed.
			targetEntity.TargetExtensionPoint = EntityService.QueryEntity<UseCaseExtensionPoint>(session, sourceViewData.ExtensionPointId);
			targetEntity.Instance.ClientElement = EntityService.QueryEntity<IElement>(session, sourceViewData.ClientElementId);

			// The entity is saved only after every field has been written.
			session.SaveOrUpdate(targetEntity);
		}

		protected override UseCaseExtensionPointRelationship CreateEntity (RiaSession session, object parentEntity)
		{
			var MyTargetEntity = (UseCaseExtensionPointRelationship)null;

			// IExtendsRelationship is tested before IElement, so a parent that implements both
			// gets the ExtendsRelationship link, not Instance.Parent.
			if (parentEntity is IExtendsRelationship)
			{
				var extendsRelationship = (IExtendsRelationship)parentEntity;
				MyTargetEntity = new UseCaseExtensionPointRelationship(session);

				MyTargetEntity.ExtendsRelationship = extendsRelationship;
			}
			else if(parentEntity is IElement)
			{
				var parentElement = (IElement)parentEntity;
				MyTargetEntity =new UseCaseExtensionPointRelationship(session);
				
				MyTargetEntity.Instance.Parent = parentElement;
			}
			// default behavior
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// A wrapper parent is unwrapped to its instance and passed back through this
				// method, so that instance then goes through the interface tests above.
				MyTargetEntity = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
   
			// The result is null when the parent matches none of the three cases.
			return (MyTargetEntity);
		}
		
		/// <summary>
		/// The revision view carries only the two ids and no owner id; parentEntity is not used.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, UseCaseExtendsDialogExtensionPointRelationshipViewData resultViewData, object parentEntity, UseCaseExtensionPointRelationshipRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				if (sourceEntity.TargetExtensionPoint != null)
				{
					resultViewData.ExtensionPointId = EntityService.GetEntityId(session, sourceEntity.TargetExtensionPoint);
				}

				if (sourceEntity.Instance.ClientElement != null)
				{
					resultViewData.ClientElementId = EntityService.GetEntityId(session, sourceEntity.Instance.ClientElement);
				}
			}
		}
	}
}
