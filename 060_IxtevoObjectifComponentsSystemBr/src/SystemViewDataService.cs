/*
 * Converts projects to system browser view data and back. Reading loads the project's Packages
 * collection and builds its view data at the same depth. It also adds the current database user's
 * browser settings at one level less depth. At depth 1 it first counts grandchildren so the client
 * can load lazily. Writing rejects a stale version before saving. An added filter removes template
 * and form packages from the Packages collection.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.EntityViewDataServiceExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.SystemBrowserComponent.SystemBrowserEntityWrappers;
using Ixtevo.Objectif.Components.SystemBrowserComponent.SystemBrowserViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using System.Linq;

namespace Ixtevo.Objectif.Components.SystemBrowserComponent.SystemBrowserViewDataServices
{
	public class SystemViewDataService : EntityViewDataServiceBase<SystemViewData, Project>
	{
		protected override void CopyFromEntity(RiaSession session, SystemViewData resultViewData, object parentEntity, Project sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// The depth is clamped at zero. For example, depth 2 gives 1, and both depth 1 and
			// depth 0 give 0.
			int depthForSystemBrowserSettingsEntity = Math.Max(0, depth - 1);
			SystemBrowserSettings temporarySystemBrowserSettings = null;
			IEnumerable<KeyValuePair<object, Type>> extendingEntities = new List<KeyValuePair<object, Type>>();
			if (sourceEntity != null)
			{
				extendingEntities = ViewDataServiceFactory.LoadExtendingEntities<SystemViewData>(session, "Packages", sourceEntity, filter);
			}

			if (sourceEntity != null)
			{
				// Settings are looked up per user, so each user sees their own. If the user has no
				// ProjectUser for this project, SystemBrowserSettings stays unset.
				ProjectUser currentProjectUser = session.GetDatabaseUser().GetProjectUser(sourceEntity);
				if (currentProjectUser != null)
				{
					// Only the first settings entity is used, even if several exist.
					temporarySystemBrowserSettings = currentProjectUser.GetSystemBrowserSettings(session).FirstOrDefault();
				}
			}
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				// Grandchild counts are computed only at depth 1. At every other depth, null is
				// passed to the collection query.
				if (depth == 1)
				{
					var entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, entityId);
				}

				resultViewData.Packages = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, extendingEntities, depth, filter, grandChildCounts);
				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else if (parentEntity != null)
			{
				// Without a project, only the owner ID is filled in, taken from the parent.
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}

			if (temporarySystemBrowserSettings != null)
			{
				resultViewData.SystemBrowserSettings =
					ViewDataServiceFactory.QueryViewData<SystemBrowserSettingsViewData>(session, temporarySystemBrowserSettings, depthForSystemBrowserSettingsEntity, filter);
			}
		}

		/// <summary>
		/// Turns on grandchild counting in the base class, which relies on CountGrandChildEntities
		/// below.
		/// </summary>
		protected override bool EnableCalculationOfGrandChildCountForLazyLoading => true;

		protected override GrandChildCounts CountGrandChildEntities(RiaSession session, EntityId entityId, ViewDataChildEntityInformation viewDataGrandChildEntityInformation)
		{
			return ChildCountService.CountGrandChildElements(session, entityId, viewDataGrandChildEntityInformation);
		}

		protected override void CopyToEntity(RiaSession session, Project targetEntity, SystemViewData sourceViewData)
		{
			// Optimistic concurrency check. If the client loaded version 3 and the stored entity
			// is now at 4, the method throws and nothing is saved.
			if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
			{
				throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
			}

			session.SaveOrUpdate(targetEntity);
		}

		protected override Project CreateEntity(RiaSession session, object parentEntity)
		{
			Project project = null;
			// An organization parent is set as ParentOrganization. An element parent instead
			// receives the project among its owned elements.
			if (parentEntity is Organization organization)
			{
				project = new Project
				{
					ParentOrganization = organization
				};
			}
			else if (parentEntity is IElement parentElement)
			{
				project = new Project();
				parentElement.AddItemToOwnedElements(project);
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// Unwraps a wrapped parent and retries with its inner instance.
				project = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
			}
			return project;
		}
		protected override IEnumerable<Filter> AppendAdditionalFilter(RiaSession session, object parentEntity, Project sourceEntity, Type entityType, IEnumerable<Filter> alreadyExistingFilter)
		{
			// The filter targets only the Packages collection, and only entries of type IPackage.
			var settingsPackageFilter = new Filter("SettingsPackageFilter");
			settingsPackageFilter.CollectionName = "Packages";
			settingsPackageFilter.ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage";

			// Both sub-conditions are negated. One rejects packages whose stereotype is Templates
			// or one of its substereotypes. The other rejects packages whose stereotype is Forms,
			// with no substereotype matching.
			var combinedCondition = new CombinedCondition();

			combinedCondition.AddSubCondition(new PredicateCondition
			{
				PredicateType = "HasStereoTypeOrSubStereoTypeByName",
				Param = "Templates",
				Negate = true
			});

			combinedCondition.AddSubCondition(new PredicateCondition
			{
				PredicateType = "HasStereoType",
				Param = "Forms",
				Negate = true
			});

			settingsPackageFilter.Condition = combinedCondition;


			// The returned sequence holds only this one filter. The filters passed in as
			// alreadyExistingFilter are not added to it.
			yield return settingsPackageFilter;
		}
	}
}
