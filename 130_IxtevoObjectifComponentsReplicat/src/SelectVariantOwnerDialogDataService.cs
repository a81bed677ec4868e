/*
 * Maps a Project to the variant-owner selection dialog data and back. CopyFromEntity loads the
 * project's RootActivities extension and turns it into a lazy collection. It also builds a nested
 * SystemPackagesViewData from the same project, or initialises one from the parent when no project
 * is given. CopyToEntity writes back only that nested view before saving the project. CreateEntity
 * makes a new Project tied to an organization or owning element, unwrapping wrapped parents first.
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
	public class SelectVariantOwnerDialogDataService
		: EntityViewDataServiceBase<SelectVariantOwnerDialogData, Project>
	{
    protected override void CopyFromEntity(RiaSession session, SelectVariantOwnerDialogData resultViewData, object parentEntity, Project sourceEntity, Type entityType,
     int depth, IEnumerable<Filter> filter, ChildCounts childCounts)
    {
      IEnumerable<KeyValuePair<Object, Type>> sourceExtension = new List<KeyValuePair<Object, Type>>();
      // Stays null unless a project is given at depth zero or below. In that case it holds the
      // RootActivities counts that go to the lazy collection.
      Dictionary<String, long> extensionChildCounts = null;

      // A depth above zero loads the whole extension. Any other depth reads the connection's
      // counts first and passes childCounts into the load so filtered entries can be matched to
      // them.
      if (sourceEntity != null && depth > 0)
      {
        // Load the whole extension as normal
        sourceExtension = ViewDataServiceFactory.LoadExtendingEntities<SelectVariantOwnerDialogData>(session, "RootActivities", sourceEntity, filter);
      }
      else if (sourceEntity != null)
      {
        // Since we're at the depth we can't load any more, pull out the overridden
        // childCounts for our extension connection
        extensionChildCounts = childCounts.GetExtensionChildrenCounts("RootActivities");

        // Try to load the extension. If any were filtered, they will be given a weak id and
        // we can match their ChildCounts.
        sourceExtension = ViewDataServiceFactory.LoadExtendingEntities<SelectVariantOwnerDialogData>(session, "RootActivities", sourceEntity, filter, childCounts);
      }

      if (sourceEntity != null)
      {
        GrandChildCounts additionalGrandChildCounts = null;
        // Only at depth 1 are grand-child counts fetched, by the project's entity id. At other
        // depths the lazy collection gets null for them.
        if (depth == 1)
        {
          var entityId = EntityService.GetEntityId(session, sourceEntity);
          additionalGrandChildCounts = GetGrandChildCounts(session, entityId);
        }

        // Generated code for containments, extensions and assoc collections
        resultViewData.SystemPackagesView = ViewDataServiceFactory.QueryViewData<SystemPackagesViewData>(session, sourceEntity, entityType, depth, filter);
        // Each extension entry pairs an entity with its Type. The collection is typed as plain
        // ViewData and receives both the grand-child and the extension counts.
        resultViewData.RootActivities = ViewDataServiceFactory.QueryLazyViewDataCollection<ViewData>(session, sourceExtension, depth, filter, additionalGrandChildCounts, extensionChildCounts);

        if (sourceEntity.Owner != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
        }
      }
      else
      {
        // Without a project the owner id comes from the parent when present, and the nested view
        // is initialised from the parent rather than queried.
        if (parentEntity != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
        }

        // Generated code for containments, extensions and assoc collections
        resultViewData.SystemPackagesView = ViewDataServiceFactory.InitViewData<SystemPackagesViewData>(session, parentEntity, entityType, depth, filter);
      }
    }

    /// <summary>
    /// RootActivities and the other dialog fields are not written back here; only a non-null nested
    /// system-packages view is applied.
    /// </summary>
    protected override void CopyToEntity(RiaSession session, Project targetEntity, SelectVariantOwnerDialogData sourceViewData)
		{
      if (sourceViewData.SystemPackagesView != null)
      {
        ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.SystemPackagesView);
      }

			// The project is saved or updated even when no nested view was sent.
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Tests run in order: Organization, then IElement, then wrapper. An unmatched parent
		/// returns null, and a null parent fails at the GetType call in the last test.
		/// </summary>
		protected override Project CreateEntity(RiaSession session, Object parentEntity)
		{
			Project targetEntity = null;

			// For overriding
			if (parentEntity is Organization)
			{
				var entityParent = (Organization) parentEntity;
				targetEntity = new Project();
        // An organization parent is only set as ParentOrganization; the project is not added to
        // any owned-elements list here.
        targetEntity.ParentOrganization = entityParent;
			}
			// For extending / intension
			else if (parentEntity is IElement)
			{
				var iParent = (IElement) parentEntity;
				targetEntity = new Project();
				// An element parent takes the new project into its owned elements.
				iParent.AddItemToOwnedElements(targetEntity);
			}
			// For any of those calls from the EntityViewDataServices
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// Recurses on the wrapped instance so it passes through the same tests; nested
				// wrappers are unwrapped one level per call.
				targetEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return targetEntity;
		}
	}
}
