/*
 * Builds the project user dialog's view of a User from its rights, default root path, region,
 * nested database user and the full list of regions to choose from. Reading loads the nested
 * DatabaseUser as a ProjectUserDialogDatabaseUserViewData one level shallower. When there is no
 * user, it initialises an empty one instead. The region list is always filled. Writing copies the
 * scalars, resolves the region by id, then inserts, relinks or updates the nested database user
 * depending on whether it is null, transient or existing, and saves the user last.
 */
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageServices;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using NHibernate.Criterion;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
	public class ProjectUserDialogUserViewDataService
		: EntityViewDataServiceBase<ProjectUserDialogUserViewData, User>
	{
		protected override void CopyFromEntity(
			RiaSession session,
			ProjectUserDialogUserViewData resultViewData,
			object parentEntity,
			User sourceEntity,
			Type entityType,
			int depth,
			IEnumerable<Filter> filter)
		{
			// nextDepth never goes below zero; for example, depth 0 gives 0 and depth 3 gives 2.
			int nextDepth = System.Math.Max(0, depth - 1);
			// Loads every GeographicalRegion with no filter, for a new user as for an existing
			// one, so each user read costs one full table query.
			IEnumerable<GeographicalRegion> geographicalRegions = session.GetNHibernateSession().CreateCriteria(typeof(GeographicalRegion)).List<GeographicalRegion>();
			// The parent is kept so that an empty nested database user can be initialised against
			// it when there is no source user.
			var inherit = parentEntity;
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;

                // Counts are fetched only at depth 1 and are forwarded to the nested database user
                // query.
                if (depth == 1) 
				{
					EntityId sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, sourceEntityId);
				}

				resultViewData.Rights = sourceEntity.Rights;
				resultViewData.DefaultRootPath = sourceEntity.DefaultRootPath;
				// A user without a region leaves GeographicalRegionId unset.
				if (sourceEntity.GeographicalRegion != null)
				{
					resultViewData.GeographicalRegionId = EntityService.GetEntityId(session, sourceEntity.GeographicalRegion);
				}
				if (sourceEntity.DatabaseUser != null)
				{
					resultViewData.DatabaseUser = ViewDataServiceFactory.QueryViewData<ProjectUserDialogDatabaseUserViewData>(session, sourceEntity.DatabaseUser, nextDepth, filter, grandChildCounts);
				}
				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else
			{
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
				// With no source user, a fresh nested database user view data is initialised
				// against the same parent at nextDepth.
				resultViewData.DatabaseUser = ViewDataServiceFactory.InitViewData<ProjectUserDialogDatabaseUserViewData>(session, inherit, nextDepth, filter);
			}
			// The region list uses the full depth, not nextDepth, and is filled for new and
			// existing users alike.
			resultViewData.AllAvailableGeographicalRegions = ViewDataServiceFactory.QueryViewDataCollection<GeographicalRegionViewData>(session, geographicalRegions, depth, filter);
		}

		protected override void CopyToEntity(
			RiaSession session,
			User targetEntity,
			ProjectUserDialogUserViewData sourceViewData)
		{
			targetEntity.Rights = sourceViewData.Rights;
			targetEntity.DefaultRootPath = sourceViewData.DefaultRootPath;
			// The region is queried by id on every write.
			targetEntity.GeographicalRegion = EntityService.QueryEntity<GeographicalRegion>(session, sourceViewData.GeographicalRegionId);
			if (sourceViewData.DatabaseUser == null)
			{
				targetEntity.DatabaseUser = null;
			}
			else if (sourceViewData.DatabaseUser.IsTransient)
			{
				EntityId newDatabaseUserId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.DatabaseUser);
				targetEntity.DatabaseUser = EntityService.QueryEntity<DatabaseUser>(session, newDatabaseUserId);
			}
			else
			{
				// An existing nested user is relinked only when the target has none or holds a
				// different id; in both cases its own fields are then updated through the factory.
				if (targetEntity.DatabaseUser == null || sourceViewData.DatabaseUser.EntityId != EntityService.GetEntityId(session, targetEntity.DatabaseUser))
				{
					targetEntity.DatabaseUser = EntityService.QueryEntity<DatabaseUser>(session, sourceViewData.DatabaseUser.EntityId);
				}
				ViewDataServiceFactory.UpdateViewData(session, sourceViewData.DatabaseUser);
			}
			// The user is saved after the nested database user has been inserted or updated.
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// An Organization parent is checked first and is only set as ParentOrganization, while an
		/// IElement parent receives the user among its owned elements. Wrappers are unwrapped
		/// recursively, and other parents yield null.
		/// </summary>
		protected override User CreateEntity(RiaSession session, object parentEntity)
		{
			User returnValue = null;
			if (parentEntity is Organization)
			{
				Organization parent = (Organization)parentEntity;
				returnValue = new User();
				returnValue.ParentOrganization = parent;
			}
			else if (parentEntity is IElement)
			{
				IElement parent = (IElement)parentEntity;
				returnValue = new User();
				parent.AddItemToOwnedElements(returnValue);
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				returnValue = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return returnValue;
		}
	}
}
