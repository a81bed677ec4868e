/*
 * Maps links that record a standard port realizing an element to and from view data holding the
 * name, stereotype and client and server element ids. Reading skips any reference that is null.
 * Writing reassigns all of them from the ids and saves. When no stereotype is given, the global
 * "StandardPortRealizesRelationship" stereotype is used, both for a blank template and before
 * writing. New links are attached to a StandardPort or, failing that, any IElement parent.
 */
using System;
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
	public class StandardPortRealizesLinkSemanticViewDataService : EntityAndRevisionViewDataServiceBase<StandardPortRealizesLinkSemanticViewData, StandardPortRealizesRelationship, StandardPortRealizesRelationshipRevision>
	{
		protected override void CopyFromEntity(RiaSession session, StandardPortRealizesLinkSemanticViewData resultViewData, object parentEntity, StandardPortRealizesRelationship sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// A null source yields a template that already carries the default stereotype id and,
			// when a parent is given, the parent as owner.
			if (sourceEntity == null) {
				resultViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("StandardPortRealizesRelationship"));
			}
			if (sourceEntity != null)
			{
				resultViewData.Name = sourceEntity.Instance.Name;
				if (sourceEntity.Instance.ClientElement != null)
				{
					resultViewData.ClientElementId = EntityService.GetEntityId(session, sourceEntity.Instance.ClientElement);
				}
				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
				if (sourceEntity.Instance.ServerElement != null)
				{
					resultViewData.ServerElementId = EntityService.GetEntityId(session, sourceEntity.Instance.ServerElement);
				}
				// The owner comes only from ParentStandardPort. A link created under a generic
				// IElement parent gets no OwnerEntityId here.
				if (sourceEntity.ParentStandardPort != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentStandardPort);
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

		protected override void CopyToEntity(RiaSession session, StandardPortRealizesRelationship targetEntity, StandardPortRealizesLinkSemanticViewData sourceViewData)
		{
			// Query-only view data never changes the entity and is never saved.
			if (sourceViewData.IsQueryOnly) return;
			// The default stereotype id is written into the caller's view data object itself, so
			// the caller sees it afterwards.
			if (sourceViewData.StereoTypeId == null) {
				sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("StandardPortRealizesRelationship"));
			}
			targetEntity.Instance.Name = sourceViewData.Name;
			targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
			// Client and server references are reassigned from the ids on every write, whereas the
			// reader skips a null element.
			targetEntity.Instance.ClientElement = EntityService.QueryEntity<IElement>(session, sourceViewData.ClientElementId);
			targetEntity.Instance.ServerElement = EntityService.QueryEntity<IElement>(session, sourceViewData.ServerElementId);
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// StandardPort is checked before the more general IElement. A wrapper is unwrapped and the
		/// method recurses on its instance. Any other parent gives null.
		/// </summary>
		protected override StandardPortRealizesRelationship CreateEntity(RiaSession session, object parentEntity)
		{
			StandardPortRealizesRelationship entity = null;
			if (parentEntity is StandardPort) {
				var ownerEntity = (StandardPort)parentEntity;
				entity = new StandardPortRealizesRelationship(session);
				entity.ParentStandardPort = ownerEntity;
			} else
			if (parentEntity is IElement) {
				var entityParentField = (IElement)parentEntity;
				entity = new StandardPortRealizesRelationship(session);
				entity.Instance.Parent = entityParentField;
			} else
			if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
				entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return entity;
		}

		/// <summary>
		/// For revisions, the same fields are read except the owner. No default stereotype is
		/// applied, and a null revision leaves the view data unchanged.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, StandardPortRealizesLinkSemanticViewData resultViewData, object parentEntity, StandardPortRealizesRelationshipRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				resultViewData.Name = sourceEntity.Instance.Name;
				if (sourceEntity.Instance.ClientElement != null)
				{
					resultViewData.ClientElementId = EntityService.GetEntityId(session, sourceEntity.Instance.ClientElement);
				}
				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
				if (sourceEntity.Instance.ServerElement != null)
				{
					resultViewData.ServerElementId = EntityService.GetEntityId(session, sourceEntity.Instance.ServerElement);
				}
			}
		}
	}
}
