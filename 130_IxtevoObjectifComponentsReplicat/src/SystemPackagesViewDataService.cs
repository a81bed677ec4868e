/*
 * Maps a Project to a view holding its RootPackages extension as a lazy collection, plus the owner
 * id. Above depth zero the whole extension is loaded; otherwise the connection's child counts are
 * read and passed into the load. The service turns on grand-child counting for lazy loading and
 * gets those counts from ChildCountService. CopyToEntity copies nothing back and only saves.
 * CreateEntity builds a Project under an organization, an element or a wrapped parent.
 */
#region "Using Directives"
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.ServiceComponent.EntityViewDataServiceExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using SystemPackagesViewData = Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas.SystemPackagesViewData;
using IElement = Ixtevo.Objectif.Components.EntityComponent.Entities.IElement;
using IDomainEntityWrapper = Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper;
using Organization = Ixtevo.Objectif.Components.EntityComponent.Entities.Organization;

#endregion

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDataServices
{
	public class SystemPackagesViewDataService
		: EntityViewDataServiceBase<SystemPackagesViewData, Project>
	{
    protected override void CopyFromEntity(RiaSession session, SystemPackagesViewData resultViewData, object parentEntity, Project sourceEntity, Type entityType,
     int depth, IEnumerable<Filter> filter, ChildCounts childCounts)
    {
      IEnumerable<KeyValuePair<Object, Type>> sourceExtension = new List<KeyValuePair<Object, Type>>();
      // Null except at depth zero or below, where it carries the RootPackages counts to the lazy
      // collection.
      Dictionary<String, long> extensionChildCounts = null;

      // The other branch passes childCounts into the load so that filtered entries, given weak
      // ids, can be matched to their counts.
      if (sourceEntity != null && depth > 0)
      {
        // Load the whole extension as normal
        sourceExtension = ViewDataServiceFactory.LoadExtendingEntities<SystemPackagesViewData>(session, "RootPackages", sourceEntity, filter);
      }
      else if (sourceEntity != null)
      {
        // Since we're at the depth we can't load any more, pull out the overridden
        // childCounts for our extension connection
        extensionChildCounts = childCounts.GetExtensionChildrenCounts("RootPackages");
        
				// Try to load the extension. If any were filtered, they will be given a weak id and
				// we can match their ChildCounts.
        sourceExtension = ViewDataServiceFactory.LoadExtendingEntities<SystemPackagesViewData>(session, "RootPackages", sourceEntity, filter, childCounts);
      }

      if (sourceEntity != null)
      {
        GrandChildCounts additionalGrandChildCounts = null;
        // Grand-child counts are fetched by the project's entity id only at depth 1. They and any
        // extension counts go to the RootPackages collection built next.
        if (depth == 1)
        {
          var entityId = EntityService.GetEntityId(session, sourceEntity);
          additionalGrandChildCounts = GetGrandChildCounts(session, entityId);
        }

        // Generated code for containments, extensions and assoc collections
        resultViewData.RootPackages = ViewDataServiceFactory.QueryLazyViewDataCollection<ViewData>(session, sourceExtension, depth, filter, additionalGrandChildCounts, extensionChildCounts);

        if (sourceEntity.Owner != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
        }
      }
      else
      {
        // Without a project the view records only the parent's id as owner, and RootPackages stays
        // unset.
        if (parentEntity != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
        }

      }
    }


		protected override bool EnableCalculationOfGrandChildCountForLazyLoading
		{
			get { return true; }
		}

		/// <summary>
		/// Counting of grand-child elements under the entity id is handed to ChildCountService,
		/// along with the grand-child information supplied by the caller.
		/// </summary>
		protected override GrandChildCounts CountGrandChildEntities(RiaSession session, EntityId entityId, ViewDataChildEntityInformation viewDataGrandChildEntityInformation)
		{
			return ChildCountService.CountGrandChildElements(session, entityId, viewDataGrandChildEntityInformation);
		}

    /// <summary>
    /// No view-data value reaches the project; it is only saved or updated.
    /// </summary>
    protected override void CopyToEntity(RiaSession session, Project targetEntity, SystemPackagesViewData sourceViewData)
		{
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// An organization parent becomes ParentOrganization, an element parent adds the project to
		/// its owned elements, and a wrapper is unwrapped and retried. Any other parent yields
		/// null.
		/// </summary>
		protected override Project CreateEntity(RiaSession session, Object parentEntity)
		{
			Project targetEntity = null;

			// For overriding
			if (parentEntity is Organization)
			{
				var entityParent = (Organization) parentEntity;
				targetEntity = new Project();
        targetEntity.ParentOrganization = entityParent;
			}
			// For extending / intension
			else if (parentEntity is IElement)
			{
				var iParent = (IElement) parentEntity;
				targetEntity = new Project();
				iParent.AddItemToOwnedElements(targetEntity);
			}
			// For any of those calls from the EntityViewDataServices
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// The recursion stops once the unwrapped instance is not itself a wrapper. A null
				// parent fails at GetType in the test above.
				targetEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return targetEntity;
		}
	}
}
