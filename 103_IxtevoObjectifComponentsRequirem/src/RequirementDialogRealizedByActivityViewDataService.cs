/*
 * Maps the link by which an activity realizes a requirement (ActivityRealizeReqRship) and its
 * revision to and from dialog view data. Reading copies the ids of the link's client element,
 * server element and stereotype, plus the activity's id, name, stereotype and stereotype
 * hierarchy, each only when its source object is present. Writing sends back only the client and
 * server element ids, resolved into entities before the link is saved. Creation runs in two steps:
 * the context-aware overload fills the server element from a requirement context, then the base
 * creation runs. New links get an empty name, a global stereotype and a workload of at least 1.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Entities = Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
	public class RequirementDialogRealizedByActivityViewDataService : EntityAndRevisionViewDataServiceBase<RequirementDialogRealizedByActivityViewData, ActivityRealizeReqRship, ActivityRealizeReqRshipRevision>
	{
		protected override void CopyFromEntity(RiaSession session, RequirementDialogRealizedByActivityViewData resultViewData, Object parentEntity, ActivityRealizeReqRship sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Only the activity's stereotype is used for the hierarchy, yet the guard checks the
			// link's own stereotype as well as the activity's.
			if(sourceEntity != null && sourceEntity.Instance.StereoType != null && sourceEntity.Activity != null && sourceEntity.Activity.StereoType != null)
			{
				resultViewData.ActivityStereoTypeHierarchy = sourceEntity.Activity.StereoType.GetStereoTypeHierarchy(session);
			}

			// Each id is copied only when its source object is set, so missing parts leave those
			// view data fields untouched; with no link at all, only the owner id is filled, from
			// the parent entity.
			if(sourceEntity != null)
			{
				if(sourceEntity.Instance.ClientElement != null)
					resultViewData.ClientElementId = EntityService.GetEntityId(session, sourceEntity.Instance.ClientElement);
				if(sourceEntity.Instance.StereoType != null)
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
				if(sourceEntity.Instance.ServerElement != null)
					resultViewData.ServerElementId = EntityService.GetEntityId(session, sourceEntity.Instance.ServerElement);

				if(sourceEntity.Activity != null)
				{
					// The activity's name and stereotype name are copied as text alongside their
					// ids.
					resultViewData.ActivityId = EntityService.GetEntityId(session, sourceEntity.Activity);
					resultViewData.ActivityName = sourceEntity.Activity.Name;
					if(sourceEntity.Activity.StereoType != null)
					{
						resultViewData.ActivityStereoTypeId = EntityService.GetEntityId(session, sourceEntity.Activity.StereoType);
						resultViewData.ActivityStereoTypeName = sourceEntity.Activity.StereoType.Name;
					}
				}

				if(sourceEntity.Parent != null)
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Parent);
			}
			else if(parentEntity != null)
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
		}

		/// <summary>
		/// Reads a stored revision the same way as CopyFromEntity but never sets an owner id, and a
		/// null revision leaves the view data unchanged.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, RequirementDialogRealizedByActivityViewData resultViewData, Object parentEntity, ActivityRealizeReqRshipRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			if(sourceEntity != null && sourceEntity.Instance.StereoType != null && sourceEntity.Activity != null && sourceEntity.Activity.StereoType != null)
			{
				resultViewData.ActivityStereoTypeHierarchy = sourceEntity.Activity.StereoType.GetStereoTypeHierarchy(session);
			}

			if(sourceEntity != null)
			{
				if(sourceEntity.Instance.ClientElement != null)
					resultViewData.ClientElementId = EntityService.GetEntityId(session, sourceEntity.Instance.ClientElement);
				if(sourceEntity.Instance.StereoType != null)
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
				if(sourceEntity.Instance.ServerElement != null)
					resultViewData.ServerElementId = EntityService.GetEntityId(session, sourceEntity.Instance.ServerElement);

				if(sourceEntity.Activity != null)
				{
					resultViewData.ActivityId = EntityService.GetEntityId(session, sourceEntity.Activity);
					resultViewData.ActivityName = sourceEntity.Activity.Name;
					if(sourceEntity.Activity.StereoType != null)
					{
						resultViewData.ActivityStereoTypeId = EntityService.GetEntityId(session, sourceEntity.Activity.StereoType);
						resultViewData.ActivityStereoTypeName = sourceEntity.Activity.StereoType.Name;
					}
				}
			}
		}

		/// <summary>
		/// Only the client and server elements are written back; the activity, stereotype and name
		/// held in the view data are not applied here. Each id is looked up as an element and
		/// assigned as returned.
		/// </summary>
		protected override void CopyToEntity(RiaSession session, ActivityRealizeReqRship targetEntity, RequirementDialogRealizedByActivityViewData sourceViewData)
		{
			targetEntity.Instance.ClientElement = EntityService.QueryEntity<Entities.IElement>(session, sourceViewData.ClientElementId);
			targetEntity.Instance.ServerElement = EntityService.QueryEntity<Entities.IElement>(session, sourceViewData.ServerElementId);

			session.SaveOrUpdate(targetEntity);
		}

		protected override ActivityRealizeReqRship CreateEntity(RiaSession session, Object parentEntity, RequirementDialogRealizedByActivityViewData sourceViewData)
		{
			ActivityRealizeReqRship entity = CreateEntity(session, parentEntity);

			//When we add a new entity, we have to initialize the mandatory fields, because the data are not filled later.
			entity.Name = String.Empty;
			// The stereotype is the global one for the base type of the entity's runtime type.
			entity.StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, entity.GetType().BaseType);

            // Workload is forced to at least 1: a value of 0, or a negative value such as -3,
            // becomes 1, while 2 stays 2.
            if (entity.RelativeWorkload <= 0)
            {
                entity.RelativeWorkload = 1;
            }

			return entity;
		}

		protected override ActivityRealizeReqRship CreateEntity(RiaSession session, Object parentEntity, RequirementDialogRealizedByActivityViewData sourceViewData, Object parentViewDataContextEntity)
		{
			// When the dialog's context entity is a requirement and no server element was chosen,
			// that requirement's id is written into the view data as the server element before the
			// base CreateEntity runs.
			if(sourceViewData.ServerElementId == null && parentViewDataContextEntity != null && parentViewDataContextEntity is Requirement)
			{
				sourceViewData.ServerElementId = EntityService.GetEntityId(session, parentViewDataContextEntity);
			}
			return base.CreateEntity(session, parentEntity, sourceViewData, parentViewDataContextEntity);
		}

		protected override ActivityRealizeReqRship CreateEntity(RiaSession session, Object parentEntity)
		{
			ActivityRealizeReqRship reqRship = null;
			// Parent types are tested in order and the first match wins: an activity becomes the
			// link's Parent, another element becomes the instance's Parent, a wrapper is unwrapped
			// and retried recursively, and any other type yields null.
			if(parentEntity is Entities.Activity)
			{
				Entities.Activity activity = (Entities.Activity)parentEntity;
				reqRship = new ActivityRealizeReqRship(session);
				reqRship.Parent = activity;
			}
			else if(parentEntity is Entities.IElement)
			{
				Entities.IElement element = (Entities.IElement)parentEntity;
				reqRship = new ActivityRealizeReqRship(session);
				reqRship.Instance.Parent = element;
			}
			else if(typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				reqRship = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return reqRship;
		}
	}
}
