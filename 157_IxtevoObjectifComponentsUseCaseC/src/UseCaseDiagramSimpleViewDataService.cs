/*
 * Fills a UseCaseDiagramSimpleViewData from either a live UseCaseDiagram or a
 * UseCaseDiagramRevision, and offers use case diagrams as extra children of a package preview
 * window. Both copy methods first collect seven child collections through GetItems with the
 * caller's filter, then convert each with ViewDataServiceFactory.QueryViewDataCollection at the
 * same depth. Grand-child counts are looked up and shared across those conversions only when depth
 * is 1. Only the live-entity path sets OwnerEntityId: from the package, the pattern parent, or the
 * parent entity when there is no source. LoadExtendingEntities is a static, lazily run iterator
 * that pairs matching diagrams with this view data type.
 */
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
	/// <summary>
	/// Overrides the entity and revision copy hooks of its generic base, one for UseCaseDiagram and
	/// one for UseCaseDiagramRevision, both producing the same UseCaseDiagramSimpleViewData shape.
	/// </summary>
	public class UseCaseDiagramSimpleViewDataService : EntityAndRevisionViewDataServiceBase<UseCaseDiagramSimpleViewData, UseCaseDiagram, UseCaseDiagramRevision>
	{
		/// <summary>
		/// <para>Copies the data from the source entity to the specified ViewData.</para>
		/// </summary>
		/// <param name="session">The RiaSession for the operation</param>
		/// <param name="resultViewData">The target ViewData</param>
		/// <param name="sourceEntity">The entity to take data from</param>
		/// <param name="depth">Loading depth</param>
		protected override void CopyFromEntity(RiaSession session, UseCaseDiagramSimpleViewData resultViewData, object parentEntity, UseCaseDiagram sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			int grandChildLoadingDepth = Math.Max(0, depth - 1);
#pragma warning disable
			// Each child collection starts as an empty list and is replaced only when a source
			// entity exists. GetItems receives the source collection, the property name as a
			// string and the filter, so each of the seven calls is filtered under its own property
			// name.
			IEnumerable<UseCaseNode> useCaseNodesToCopy = new List<UseCaseNode>();
			if (sourceEntity != null)
				useCaseNodesToCopy = GetItems<UseCaseNode>(session, sourceEntity.UseCaseNodes, "UseCaseNodes", filter);
			IEnumerable<ActorNode> actorNodesToCopy = new List<ActorNode>();
			if (sourceEntity != null)
				actorNodesToCopy = GetItems<ActorNode>(session, sourceEntity.ActorNodes, "ActorNodes", filter);
			IEnumerable<UseCaseCommunicatesLink> useCaseCommunicatesLinksToCopy = new List<UseCaseCommunicatesLink>();
			if (sourceEntity != null)
				useCaseCommunicatesLinksToCopy = GetItems<UseCaseCommunicatesLink>(session, sourceEntity.UseCaseCommunicatesLinks, "UseCaseCommunicatesLinks", filter);
			IEnumerable<UseCaseExtendsLink> useCaseExtendsLinksToCopy = new List<UseCaseExtendsLink>();
			if (sourceEntity != null)
				useCaseExtendsLinksToCopy = GetItems<UseCaseExtendsLink>(session, sourceEntity.UseCaseExtendsLinks, "UseCaseExtendsLinks", filter);
			IEnumerable<UseCaseIncludesLink> useCaseIncludesLinksToCopy = new List<UseCaseIncludesLink>();
			if (sourceEntity != null)
				useCaseIncludesLinksToCopy = GetItems<UseCaseIncludesLink>(session, sourceEntity.UseCaseIncludesLinks, "UseCaseIncludesLinks", filter);
			IEnumerable<UseCaseGeneralizationLink> useCaseGeneralizationLinksToCopy = new List<UseCaseGeneralizationLink>();
			if (sourceEntity != null)
				useCaseGeneralizationLinksToCopy = GetItems<UseCaseGeneralizationLink>(session, sourceEntity.UseCaseGeneralizationLinks, "UseCaseGeneralizationLinks", filter);
			IEnumerable<ActorGeneralizationLink> actorGeneralizationLinksToCopy = new List<ActorGeneralizationLink>();
			if (sourceEntity != null)
				actorGeneralizationLinksToCopy = GetItems<ActorGeneralizationLink>(session, sourceEntity.ActorGeneralizationLinks, "ActorGeneralizationLinks", filter);
#pragma warning restore

			// With no source entity, only OwnerEntityId may be set, and only if a parent entity
			// was given. If both are null, the view data is left exactly as it came in.
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				// Counts are fetched only at depth 1, keyed by the diagram's entity id. At any
				// other depth, for example 2, null is passed to every collection conversion.
				if (depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = this.GetGrandChildCounts(session, entityId);
				}

				// The name is always copied. The stereotype id and name are set only when a
				// stereotype exists; otherwise both keep whatever values the view data already
				// held.
				resultViewData.Name = sourceEntity.Instance.Name;
				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
				// All seven collections are converted with the unchanged depth, filter and the one
				// shared grandChildCounts object. Each collection is mapped to its matching simple
				// view data type.
				resultViewData.UseCaseNodes = ViewDataServiceFactory.QueryViewDataCollection<UseCaseNodeSimpleViewData>(session, useCaseNodesToCopy, depth, filter, grandChildCounts);
				resultViewData.ActorNodes = ViewDataServiceFactory.QueryViewDataCollection<ActorNodeSimpleViewData>(session, actorNodesToCopy, depth, filter, grandChildCounts);
				resultViewData.UseCaseCommunicatesLinks = ViewDataServiceFactory.QueryViewDataCollection<UseCaseCommunicatesLinkSimpleViewData>(session, useCaseCommunicatesLinksToCopy, depth, filter, grandChildCounts);
				resultViewData.UseCaseExtendsLinks = ViewDataServiceFactory.QueryViewDataCollection<UseCaseExtendsLinkSimpleViewData>(session, useCaseExtendsLinksToCopy, depth, filter, grandChildCounts);
				resultViewData.UseCaseIncludesLinks = ViewDataServiceFactory.QueryViewDataCollection<UseCaseIncludesLinkSimpleViewData>(session, useCaseIncludesLinksToCopy, depth, filter, grandChildCounts);
				resultViewData.UseCaseGeneralizationLinks = ViewDataServiceFactory.QueryViewDataCollection<UseCaseGeneralizationLinkSimpleViewData>(session, useCaseGeneralizationLinksToCopy, depth, filter, grandChildCounts);
				resultViewData.ActorGeneralizationLinks = ViewDataServiceFactory.QueryViewDataCollection<ActorGeneralizationLinkSimpleViewData>(session, actorGeneralizationLinksToCopy, depth, filter, grandChildCounts);

				// The package wins over the pattern parent. When neither is set, OwnerEntityId is
				// not assigned here.
				if (sourceEntity.Package != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
				}
				else if (sourceEntity.ParentAsPattern != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
				}
			}
			else if (parentEntity != null)
			{
				// Without a source entity, the owner id is taken from the parent entity passed in
				// by the caller.
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		/// <summary>
		/// Because this uses yield return, nothing runs until the result is enumerated, and the
		/// session and filter must still be usable at that time. A mismatched view data type,
		/// extension point or parent type yields an empty sequence.
		/// </summary>
		public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
		{
			// The match is by the parent view data type's full name as a string and the exact
			// extension point name, then by whether the parent is a live package. The package's
			// diagrams come from the package extension method and pass through GetItems under the
			// property name "UseCaseDiagrams".
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.PackagePreviewWindowData" && extensionPointName == "AdditionalChildren" && parentEntity is global::Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage)
			{
				foreach (object item in GetItems<global::Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram>(session, global::Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseEntityWrappersPackageExt.GetUseCaseDiagrams((global::Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage)parentEntity, session), "UseCaseDiagrams", filter))
				{
					// Every diagram yielded is tagged with UseCaseDiagramSimpleViewData so the
					// caller knows which view data to build for it.
					yield return new KeyValuePair<object, Type>(item, typeof(UseCaseDiagramSimpleViewData));
				}
			}
			// This check is independent of the one above rather than an else branch. A parent
			// matching both the live and revision package interfaces would therefore yield both
			// diagram sets. The revision branch reads diagrams through the revision package
			// extension method instead.
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.PackagePreviewWindowData" && extensionPointName == "AdditionalChildren" && parentEntity is global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPackageRevision)
			{
				foreach (object item in GetItems<global::Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseDiagramRevision>(session, global::Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseEntityWrappersRevisionsPackageExt.GetUseCaseDiagrams((global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPackageRevision)parentEntity, session), "UseCaseDiagrams", filter))
				{
					// Revision diagrams are tagged with the same simple view data type as live
					// ones.
					yield return new KeyValuePair<object, Type>(item, typeof(UseCaseDiagramSimpleViewData));
				}
			}
		}

		/// <summary>
		/// <para>Copies the data from the source entity to the specified ViewData.</para>
		/// </summary>
		/// <param name="session">The RiaSession for the operation</param>
		/// <param name="resultViewData">The target ViewData</param>
		/// <param name="sourceEntity">The entity to take data from</param>
		/// <param name="depth">Loading depth</param>
		protected override void CopyFromEntityRevision(RiaSession session, UseCaseDiagramSimpleViewData resultViewData, object parentEntity, UseCaseDiagramRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			int grandChildLoadingDepth = Math.Max(0, depth - 1);
#pragma warning disable
			// Same empty-default pattern as the live path, but typed to the revision wrappers. The
			// property names passed to GetItems are identical to the live ones.
			IEnumerable<UseCaseNodeRevision> useCaseNodesToCopy = new List<UseCaseNodeRevision>();
			if (sourceEntity != null)
				useCaseNodesToCopy = GetItems<UseCaseNodeRevision>(session, sourceEntity.UseCaseNodes, "UseCaseNodes", filter);
			IEnumerable<ActorNodeRevision> actorNodesToCopy = new List<ActorNodeRevision>();
			if (sourceEntity != null)
				actorNodesToCopy = GetItems<ActorNodeRevision>(session, sourceEntity.ActorNodes, "ActorNodes", filter);
			IEnumerable<UseCaseCommunicatesLinkRevision> useCaseCommunicatesLinksToCopy = new List<UseCaseCommunicatesLinkRevision>();
			if (sourceEntity != null)
				useCaseCommunicatesLinksToCopy = GetItems<UseCaseCommunicatesLinkRevision>(session, sourceEntity.UseCaseCommunicatesLinks, "UseCaseCommunicatesLinks", filter);
			IEnumerable<UseCaseExtendsLinkRevision> useCaseExtendsLinksToCopy = new List<UseCaseExtendsLinkRevision>();
			if (sourceEntity != null)
				useCaseExtendsLinksToCopy = GetItems<UseCaseExtendsLinkRevision>(session, sourceEntity.UseCaseExtendsLinks, "UseCaseExtendsLinks", filter);
			IEnumerable<UseCaseIncludesLinkRevision> useCaseIncludesLinksToCopy = new List<UseCaseIncludesLinkRevision>();
			if (sourceEntity != null)
				useCaseIncludesLinksToCopy = GetItems<UseCaseIncludesLinkRevision>(session, sourceEntity.UseCaseIncludesLinks, "UseCaseIncludesLinks", filter);
			IEnumerable<UseCaseGeneralizationLinkRevision> useCaseGeneralizationLinksToCopy = new List<UseCaseGeneralizationLinkRevision>();
			if (sourceEntity != null)
				useCaseGeneralizationLinksToCopy = GetItems<UseCaseGeneralizationLinkRevision>(session, sourceEntity.UseCaseGeneralizationLinks, "UseCaseGeneralizationLinks", filter);
			IEnumerable<ActorGeneralizationLinkRevision> actorGeneralizationLinksToCopy = new List<ActorGeneralizationLinkRevision>();
			if (sourceEntity != null)
				actorGeneralizationLinksToCopy = GetItems<ActorGeneralizationLinkRevision>(session, sourceEntity.ActorGeneralizationLinks, "ActorGeneralizationLinks", filter);
#pragma warning restore

			// Unlike the entity path, a null source here leaves the view data untouched even when
			// a parent entity is given.
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				// At depth 1 the counts are keyed by the revision's entity id, not by a live
				// diagram's id.
				if (depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = this.GetGrandChildCounts(session, entityId);
				}

				// Name and stereotype are read through the revision's Instance exactly as on the
				// live path. A missing stereotype leaves the id and name fields unchanged.
				resultViewData.Name = sourceEntity.Instance.Name;
				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
				// The revision children are converted into the same simple view data types used
				// for live children, so callers receive one shape either way. This method assigns
				// no owner id.
				resultViewData.UseCaseNodes = ViewDataServiceFactory.QueryViewDataCollection<UseCaseNodeSimpleViewData>(session, useCaseNodesToCopy, depth, filter, grandChildCounts);
				resultViewData.ActorNodes = ViewDataServiceFactory.QueryViewDataCollection<ActorNodeSimpleViewData>(session, actorNodesToCopy, depth, filter, grandChildCounts);
				resultViewData.UseCaseCommunicatesLinks = ViewDataServiceFactory.QueryViewDataCollection<UseCaseCommunicatesLinkSimpleViewData>(session, useCaseCommunicatesLinksToCopy, depth, filter, grandChildCounts);
				resultViewData.UseCaseExtendsLinks = ViewDataServiceFactory.QueryViewDataCollection<UseCaseExtendsLinkSimpleViewData>(session, useCaseExtendsLinksToCopy, depth, filter, grandChildCounts);
				resultViewData.UseCaseIncludesLinks = ViewDataServiceFactory.QueryViewDataCollection<UseCaseIncludesLinkSimpleViewData>(session, useCaseIncludesLinksToCopy, depth, filter, grandChildCounts);
				resultViewData.UseCaseGeneralizationLinks = ViewDataServiceFactory.QueryViewDataCollection<UseCaseGeneralizationLinkSimpleViewData>(session, useCaseGeneralizationLinksToCopy, depth, filter, grandChildCounts);
				resultViewData.ActorGeneralizationLinks = ViewDataServiceFactory.QueryViewDataCollection<ActorGeneralizationLinkSimpleViewData>(session, actorGeneralizationLinksToCopy, depth, filter, grandChildCounts);
			}
		}
	}
}
