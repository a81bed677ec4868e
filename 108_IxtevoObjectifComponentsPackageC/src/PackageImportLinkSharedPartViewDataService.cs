/*
 * Maps a shared part of a package import link from its entity or its revision into view data, and
 * back to the entity. A read copies the waypoint string, turns the following shared parts and the
 * unique parts into child view data collections, and sets the owner id. The owner id comes from
 * the import link or the previous shared part, or from the parent when there is no source entity.
 * A write copies the waypoint string back, saves the entity and then saves both owned child lists
 * against it. Creation chooses which link to set from the runtime type of the parent and unwraps
 * entity wrappers before trying again.
 */
#region Header and using section
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
#endregion

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDataServices
{
	/// <summary>
	/// The generic arguments bind one view data type to both the live entity and its revision, so
	/// both read paths below fill the same view data.
	/// </summary>
	public class PackageImportLinkSharedPartViewDataService :
		EntityAndRevisionViewDataServiceBase<PackageImportLinkSharedPartViewData, PackageImportSharedPart, PackageImportSharedPartRevision>
	{
		/// <summary>
		/// Copy custom properties that can not be copied generic
		/// </summary>
		/// <param name="resultViewData">new created viewdata object</param>
		/// <param name="parentEntity">In case that the entity can be accessed as property the object is provided else null</param>
		/// <param name="sourceEntity">source entity</param>
		protected override void CopyFromEntity(RiaSession session, PackageImportLinkSharedPartViewData resultViewData, object parentEntity,
			PackageImportSharedPart sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				GrandChildCounts childsOfChildsCount = null;
				// Grandchild counts are fetched only when depth is 1. At any other depth null is
				// passed to both child collection queries.
				if (depth == 1)
				{
					// The source entity's id is the key used to count its grandchildren.
					EntityId childEntityId = EntityService.GetEntityId(session, sourceEntity);
					childsOfChildsCount = GetGrandChildCounts(session, childEntityId);
				}
				// The waypoints are read from the wrapped Instance, not from the wrapper itself.
				resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
				// one to many
				// one to many
				// one to many
				IEnumerable<PackageImportSharedPart> source_FollowingImportSharedParts =
					GetItems<PackageImportSharedPart>(session, sourceEntity.FollowingImportSharedParts, "FollowingImportSharedParts", filter);
					
				// Both child lists come from GetItems with their property name and the same
				// filter, and both are fetched before either is converted.
				IEnumerable<PackageImportUniquePart> source_UniqueImportParts =
					GetItems<PackageImportUniquePart>(session, sourceEntity.UniqueImportParts, "UniqueImportParts", filter);
					
				// Following shared parts are turned into this same view data type, so the chain of
				// shared parts nests with the same depth, filter and counts as the unique parts.
				resultViewData.FollowingImportSharedParts = ViewDataServiceFactory.QueryViewDataCollection<PackageImportLinkSharedPartViewData>(session, 
					source_FollowingImportSharedParts, depth, filter, childsOfChildsCount);

				resultViewData.UniqueImportParts = ViewDataServiceFactory.QueryViewDataCollection<PackageImportLinkUniquePartViewData>(session, 
					source_UniqueImportParts, depth, filter, childsOfChildsCount);

				// The import link takes precedence for the owner. The previous shared part is used
				// only when there is no link, and if neither is set OwnerEntityId is left
				// unchanged.
				if (sourceEntity.PackageImportLink != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.PackageImportLink);
				}
				else if (sourceEntity.PreviousImportSharedPart != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.PreviousImportSharedPart);
				}
			}
			else
			{
				// With no source entity the owner id comes from the parent, so even an empty view
				// data can record its owner.
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
			}
		}

		/// <summary>
		/// Copy custom properties from the viewdata to the entity
		/// </summary>
		/// <param name="targetEntity">entity to update</param>
		/// <param name="sourceViewData">source viewdata object</param>
		protected override void CopyToEntity(RiaSession session, PackageImportSharedPart targetEntity, PackageImportLinkSharedPartViewData sourceViewData)
		{
			targetEntity.Instance.WaypointsAsString = sourceViewData.WaypointsAsString;
			// The target entity is saved before its two owned lists are saved against it.
			session.SaveOrUpdate(targetEntity);
			// The child entities are brought in line with the view data lists, first the following
			// shared parts and then the unique parts.
			ViewDataServiceFactory.SaveOwnedEntityList<PackageImportSharedPart, PackageImportLinkSharedPartViewData>(session, targetEntity, targetEntity.FollowingImportSharedParts, sourceViewData.FollowingImportSharedParts);
			ViewDataServiceFactory.SaveOwnedEntityList<PackageImportUniquePart, PackageImportLinkUniquePartViewData>(session, targetEntity, targetEntity.UniqueImportParts, sourceViewData.UniqueImportParts);
		}

		protected override PackageImportSharedPart CreateEntity(RiaSession session, object parentEntity, PackageImportLinkSharedPartViewData sourceViewData)
		{
			// Links the new entity through the parent-based overload, then gives it an empty name
			// and the global stereotype looked up by the name "PackageImportLink".
			PackageImportSharedPart entity = CreateEntity(session, parentEntity);
			entity.Name = string.Empty;
			entity.StereoType = session.GetGlobalStereoTypeByName("PackageImportLink");
			return entity;
		}

		protected override PackageImportSharedPart CreateEntity(RiaSession session, object parentEntity)
		{
			PackageImportSharedPart entity = null;
			// Cases are tried in order and the first match wins. For example, a
			// PackageImportSharedPart parent sets PreviousImportSharedPart even if it also matches
			// a later interface case.
			switch (parentEntity)
			{
				case PackageImportLink packageImportLink:
					entity = new PackageImportSharedPart(session);
					entity.PackageImportLink = packageImportLink;
					break;

				case PackageImportSharedPart packageImportSharedPart:
					entity = new PackageImportSharedPart(session);
					entity.PreviousImportSharedPart = packageImportSharedPart;
					break;

				// The interface cases set their link on the wrapped Instance rather than on the
				// wrapper.
				case IAbstractDiagramEdge abstractDiagramEdge:
					entity = new PackageImportSharedPart(session);
					entity.Instance.MultiEdge = abstractDiagramEdge;
					break;

				case IAbstractSharedEdgePart abstractSharedEdgePart:
					entity = new PackageImportSharedPart(session);
					entity.Instance.PreviousSharedPart = abstractSharedEdgePart;
					break;

				case IElement element:
					entity = new PackageImportSharedPart(session);
					entity.Instance.Parent = element;
					break;

				default:
					// A wrapper that matched no case above is unwrapped with GetInstance, and the
					// switch runs again on the inner object. Any other parent leaves entity null.
					if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
					{
						entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
					}
					break;
			}

			return entity;
		}

		/// <summary>
		/// Copy custom properties that can not be copied generic
		/// </summary>
		/// <param name="resultViewData">new created viewdata object</param>
		/// <param name="parentEntity">In case that the entity can be accessed as property the object is provided else null</param>
		/// <param name="sourceEntity">source entity</param>
		protected override void CopyFromEntityRevision(RiaSession session, PackageImportLinkSharedPartViewData resultViewData, object parentEntity,
			PackageImportSharedPartRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				// The revision read applies the same depth rule as the entity read: grandchild
				// counts are fetched only at depth 1.
				GrandChildCounts childsOfChildsCount = null;
				if (depth == 1)
				{
					EntityId childEntityId = EntityService.GetEntityId(session, sourceEntity);
					childsOfChildsCount = GetGrandChildCounts(session, childEntityId);
				}
				// Waypoints and both child lists are read from the revision's own collections.
				// Unlike the entity read, this path never sets an owner id.
				resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
				// one to many
				// one to many
				// one to many
				IEnumerable<PackageImportSharedPartRevision> source_FollowingImportSharedParts =
					GetItems<PackageImportSharedPartRevision>(session, sourceEntity.FollowingImportSharedParts, "FollowingImportSharedParts", filter);
					
				IEnumerable<PackageImportUniquePartRevision> source_UniqueImportParts =
					GetItems<PackageImportUniquePartRevision>(session, sourceEntity.UniqueImportParts, "UniqueImportParts", filter);
					
				resultViewData.FollowingImportSharedParts = ViewDataServiceFactory.QueryViewDataCollection<PackageImportLinkSharedPartViewData>(session, 
					source_FollowingImportSharedParts, depth, filter, childsOfChildsCount);

				resultViewData.UniqueImportParts = ViewDataServiceFactory.QueryViewDataCollection<PackageImportLinkUniquePartViewData>(session, 
					source_UniqueImportParts, depth, filter, childsOfChildsCount);

			}
		}

	}
}
