/*
 * Maps a block diagram between its live entity, its revision entity and the BlockDiagramWindowData
 * that the client works with. CopyFromEntity and CopyFromEntityRevision follow the same path: load
 * the additional nodes and edges, fill the scalar and reference fields, collect sixteen child
 * collections with GetItems, and turn each collection into view data with QueryViewDataCollection.
 * Both pass every collection the same depth, filter and grand-child counts, and the counts are
 * fetched only at depth 1. CopyToEntity runs the other way: it writes the scalar fields, resolves
 * the context and package with a version check, saves the diagram and then syncs each owned list.
 * CreateEntity builds a new live diagram and attaches it according to the runtime type of the
 * parent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
	/// <summary>
	///     Describes a service for mapping block diagram window data between entities (live and revision) and view data.
	/// </summary>
	public class
		BlockDiagramWindowDataService : EntityAndRevisionViewDataServiceBase<BlockDiagramWindowData,
			BlockEntityWrappers.BlockDiagram, BlockEntityWrappersRevisions.BlockDiagramRevision>
	{
		/// <summary>
		///     Copy (transform if needed) BlockDiagram (live version) to BlockDiagramWindowData (view data)
		/// </summary>
		/// <param name="session"></param>
		/// <param name="resultViewData"></param>
		/// <param name="parentEntity"></param>
		/// <param name="sourceEntity"></param>
		/// <param name="entityType"></param>
		/// <param name="depth"></param>
		/// <param name="filter"></param>
		protected override void CopyFromEntity(RiaSession session, BlockDiagramWindowData resultViewData,
			object parentEntity, BlockEntityWrappers.BlockDiagram sourceEntity, Type entityType, int depth,
			IEnumerable<Filter> filter)
		{
			// Both sequences start empty and are filled only when a source entity exists. They are
			// read only inside the non-null branch below, so the empty defaults are never queried.
			IEnumerable<KeyValuePair<object, Type>> additionalNodes = new List<KeyValuePair<object, Type>>();
			IEnumerable<KeyValuePair<object, Type>> additionalEdges = new List<KeyValuePair<object, Type>>();

			if (sourceEntity != null)
			{
				// Extending entities are found by the view data property name they extend, here
				// "AdditionalNodes". Each result pair holds an object and a Type, which
				// QueryViewDataCollection later turns into view data.
				additionalNodes =
					ViewDataServiceFactory.LoadExtendingEntities<BlockDiagramWindowData>(
						session,
						"AdditionalNodes",
						sourceEntity,
						filter);
			}

			if (sourceEntity != null)
			{
				// This is the same lookup keyed by "AdditionalEdges". It runs under its own null
				// check, with the same condition as the node lookup above.
				additionalEdges =
					ViewDataServiceFactory.LoadExtendingEntities<BlockDiagramWindowData>(
						session,
						"AdditionalEdges",
						sourceEntity,
						filter);
			}

			// Additional parent info which client may need in advance
			if (sourceEntity?.Instance?.StereoType != null)
			{
				// The hierarchy is filled before the main transformation. The null-conditional
				// chain skips it when the source, its instance or its stereotype is null.
				resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
			}
			
			if (sourceEntity != null)
			{
				// Grand-child counts are only gathered for a top-level request (depth 1). At any
				// other depth null is passed to every collection query below.
				GrandChildCounts grandChildCounts = null;
				if (depth == 1)
				{
					// The id comes from the wrapper, not from its Instance, and it keys the
					// grand-child count lookup.
					var entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, entityId);
				}

				// Transform the domain entity to view data

				resultViewData.Name = sourceEntity.Instance.Name;
				// Name and description come from the wrapped Instance, while context and package
				// are read from the wrapper itself.
				resultViewData.DiagramDescription = sourceEntity.Instance.DiagramDescription;
				// StereoTypeId and StereoTypeName are only assigned when a stereotype exists.
				// Otherwise they keep whatever value resultViewData already held.
				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}

				// The context id and name are set together, so the client gets the name without
				// loading the context.
				if (sourceEntity.DiagramContext != null)
				{
					resultViewData.DiagramContextId = EntityService.GetEntityId(session, sourceEntity.DiagramContext);
					resultViewData.DiagramContextName = sourceEntity.DiagramContext.Name;
				}

				// The package id and name are set together here. The package is read again below
				// to decide the owner.
				if (sourceEntity.Package != null)
				{
					resultViewData.PackageId = EntityService.GetEntityId(session, sourceEntity.Package);
					resultViewData.PackageName = sourceEntity.Package.Name;
				}

				// Each GetItems call pairs one child collection with its property name and the
				// filter. The sixteen results are converted below in the same order, items
				// matching BlockNodes, through items15 matching ChildReqInternalBlockDiagramNodes.
				var items = GetItems(session, sourceEntity.BlockNodes, "BlockNodes", filter);
				var items1 = GetItems(session, sourceEntity.BlockAggregationLinks,
					"BlockAggregationLinks", filter);
				var items2 = GetItems(session, sourceEntity.BlockInterfaceNodes,
					"BlockInterfaceNodes", filter);
				var items3 = GetItems(session, sourceEntity.StandardPortRealizesLinks,
					"StandardPortRealizesLinks", filter);
				var items4 = GetItems(session, sourceEntity.StandardPortUsesLinks,
					"StandardPortUsesLinks", filter);
				var items5 =
					GetItems(session, sourceEntity.UnitNodes, "UnitNodes", filter);
				var items6 = GetItems(session, sourceEntity.QuantityKindNodes,
					"QuantityKindNodes", filter);
				var items7 = GetItems(session, sourceEntity.ValueTypeNodes,
					"ValueTypeNodes", filter);
				var items8 = GetItems(session, sourceEntity.FlowSpecificationNodes,
					"FlowSpecificationNodes", filter);
				var items9 = GetItems(session, sourceEntity.SignalNodes,
					"SignalNodes", filter);
				var items10 = GetItems(session, sourceEntity.GeneralisationRelationshipLinks,
					"GeneralisationRelationshipLinks", filter);
				var items11 = GetItems(session, sourceEntity.BlockAssociationLinks,
					"BlockAssociationLinks", filter);
				var items12 = GetItems(session, sourceEntity.ItemFlowRelationshipLinks,
					"ItemFlowRelationshipLinks", filter);
				var items13 = GetItems(session, sourceEntity.BlockDiagramRegions,
					"BlockDiagramRegions", filter);
				var items14 = GetItems(session, sourceEntity.ChildReqBlockDiagramNodes,
					"ChildReqBlockDiagramNodes", filter);
				var items15 = GetItems(session, sourceEntity.ChildReqInternalBlockDiagramNodes,
					"ChildReqInternalBlockDiagramNodes", filter);
				// Every collection query receives the same depth, filter and grandChildCounts. The
				// generic argument picks the view data type each element is mapped to.
				resultViewData.BlockNodes =
					ViewDataServiceFactory.QueryViewDataCollection<BlockNodeViewData>(session, items,
						depth,
						filter, grandChildCounts);
				resultViewData.BlockAggregationLinks =
					ViewDataServiceFactory.QueryViewDataCollection<BlockAggregationLinkViewData>(session,
						items1, depth, filter, grandChildCounts);
				resultViewData.BlockInterfaceNodes =
					ViewDataServiceFactory.QueryViewDataCollection<BlockInterfaceNodeViewData>(session,
						items2, depth, filter, grandChildCounts);
				resultViewData.StandardPortRealizesLinks =
					ViewDataServiceFactory.QueryViewDataCollection<StandardPortRealizesLinkViewData>(session,
						items3, depth, filter, grandChildCounts);
				resultViewData.StandardPortUsesLinks =
					ViewDataServiceFactory.QueryViewDataCollection<StandardPortUsesLinkViewData>(session,
						items4, depth, filter, grandChildCounts);
				resultViewData.UnitNodes =
					ViewDataServiceFactory.QueryViewDataCollection<UnitNodeViewData>(session, items5,
						depth,
						filter, grandChildCounts);
				resultViewData.QuantityKindNodes =
					ViewDataServiceFactory.QueryViewDataCollection<QuantityKindNodeViewData>(session,
						items6, depth, filter, grandChildCounts);
				resultViewData.ValueTypeNodes =
					ViewDataServiceFactory.QueryViewDataCollection<BlockValueTypeNodeViewData>(session,
						items7, depth, filter, grandChildCounts);
				resultViewData.FlowSpecificationNodes =
					ViewDataServiceFactory.QueryViewDataCollection<FlowSpecificationNodeViewData>(session,
						items8, depth, filter, grandChildCounts);
				resultViewData.SignalNodes =
					ViewDataServiceFactory.QueryViewDataCollection<SignalNodeViewData>(session, items9,
						depth,
						filter, grandChildCounts);
				resultViewData.GeneralisationRelationshipLinks =
					ViewDataServiceFactory.QueryViewDataCollection<GeneralisationRelationshipLinkViewData>(
						session, items10, depth, filter, grandChildCounts);
				resultViewData.BlockAssociationLinks =
					ViewDataServiceFactory.QueryViewDataCollection<BlockAssociationLinkViewData>(session,
						items11, depth, filter, grandChildCounts);
				resultViewData.ItemFlowRelationshipLinks =
					ViewDataServiceFactory.QueryViewDataCollection<ItemFlowLinkViewData>(session, items12,
						depth,
						filter, grandChildCounts);
				resultViewData.BlockDiagramRegions =
					ViewDataServiceFactory.QueryViewDataCollection<BlockDiagramRegionViewData>(session,
						items13, depth, filter, grandChildCounts);
				resultViewData.ChildReqBlockDiagramNodes =
					ViewDataServiceFactory.QueryViewDataCollection<RequirementBlockDiagramNodeViewData>(session
						, items14, depth, filter, grandChildCounts);
				resultViewData.ChildReqInternalBlockDiagramNodes =
					ViewDataServiceFactory.QueryViewDataCollection<RequirementInternalBlockDiagramNodeViewData>(
						session, items15, depth, filter, grandChildCounts);
				// Additional nodes and edges are queried as the base ViewData type, because their
				// element types come from each pair's Type rather than from a fixed collection.
				resultViewData.AdditionalNodes =
					ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, additionalNodes,
						depth,
						filter, grandChildCounts);
				resultViewData.AdditionalEdges =
					ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, additionalEdges,
						depth, filter, grandChildCounts);

				// The owner is the package when one is set; otherwise it is the pattern parent.
				// For example, a diagram with Package null and ParentAsPattern set gets the
				// pattern's id. If neither is set, OwnerEntityId is left untouched.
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
				// With no source entity, only the owner id is filled, taken from the parent. The
				// rest of resultViewData is left as it was.
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		/// <summary>
		///     Copy (transform if needed) BlockDiagramWindowData (view data) to BlockDiagram (live version)
		/// </summary>
		/// <param name="session"></param>
		/// <param name="targetEntity"></param>
		/// <param name="sourceViewData"></param>
		protected override void CopyToEntity(RiaSession session, BlockEntityWrappers.BlockDiagram targetEntity,
			BlockDiagramWindowData sourceViewData)
		{
			// A missing stereotype is replaced by the global stereotype named
			// "BlockDiagramWindow". The id is written back into sourceViewData, so the caller's
			// view data changes too.
			if (sourceViewData.StereoTypeId == null)
			{
				sourceViewData.StereoTypeId = EntityService.GetEntityId(session,
					session.GetGlobalStereoTypeByName("BlockDiagramWindow"));
			}

			// Transform the view data to the domain entity

			targetEntity.Instance.Name = sourceViewData.Name;
			// The stereotype is resolved from its id, which the step above guarantees is non-null.
			targetEntity.Instance.StereoType =
				EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
			targetEntity.Instance.DiagramDescription = sourceViewData.DiagramDescription;

			// The current context id is captured before any assignment, so the comparisons below
			// test the client's id against the stored one.
			var oldContextId = targetEntity.DiagramContext == null
				? null
				: EntityService.GetEntityId(session, targetEntity.DiagramContext);

			// There are four outcomes. A null id clears the context. An id for a different entity
			// (ignoring version) loads that entity. An id equal to the stored one by == renames
			// and saves the existing context. The same entity at a different version throws a
			// conflict.
			if (sourceViewData.DiagramContextId == null)
			{
				targetEntity.DiagramContext = null;
			}
			else if (! sourceViewData.DiagramContextId.EqualsIgnoreVersion(oldContextId))
			{
				// The context is switched to another element. Its name from the view data is not
				// applied in this branch.
				targetEntity.DiagramContext = EntityService.QueryEntity<IElement>(session, sourceViewData.DiagramContextId);
			}
			else if (oldContextId == sourceViewData.DiagramContextId)
			{
				// Only the name is copied onto the existing context, and the context is saved
				// separately from the diagram.
				targetEntity.DiagramContext.Name = sourceViewData.DiagramContextName;

				session.SaveOrUpdate(targetEntity.DiagramContext);
			}
			else
			{
				// This is reached when the ids match ignoring version but are not equal by ==,
				// meaning the client edited an older version of the context.
				throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
			}


			// The package follows the same four-way rule as the context: clear, switch, rename in
			// place, or throw on a version mismatch.
			var oldPackageId = targetEntity.Package == null
				? null
				: EntityService.GetEntityId(session, targetEntity.Package);

			if (sourceViewData.PackageId == null)
			{
				targetEntity.Package = null;
			}
			else if (!sourceViewData.PackageId.EqualsIgnoreVersion(oldPackageId))
			{
				// Switching packages also changes what CopyFromEntity later reports as the owner,
				// since the package takes precedence there.
				targetEntity.Package = EntityService.QueryEntity<IPackage>(session, sourceViewData.PackageId);
			}
			else if (oldPackageId == sourceViewData.PackageId)
			{
				// The rename goes to the existing package entity and is saved on its own.
				targetEntity.Package.Name = sourceViewData.PackageName;

				session.SaveOrUpdate(targetEntity.Package);
			}
			else
			{
				// The version-conflict exception is thrown before the diagram itself is saved, so
				// none of the child lists are written in this case.
				throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
			}
			// The diagram is saved before its owned lists, and each list call receives
			// targetEntity as the owner.
			session.SaveOrUpdate(targetEntity);
			// Each call pairs an entity collection with the matching view data collection.
			// AdditionalNodes and AdditionalEdges are not part of this write-back.
			ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.BlockNodes,
				sourceViewData.BlockNodes);
			ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.BlockAggregationLinks,
				sourceViewData.BlockAggregationLinks);
			ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.BlockInterfaceNodes,
				sourceViewData.BlockInterfaceNodes);
			ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.StandardPortRealizesLinks,
				sourceViewData.StandardPortRealizesLinks);
			ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.StandardPortUsesLinks,
				sourceViewData.StandardPortUsesLinks);
			ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.UnitNodes,
				sourceViewData.UnitNodes);
			ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.QuantityKindNodes,
				sourceViewData.QuantityKindNodes);
			ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ValueTypeNodes,
				sourceViewData.ValueTypeNodes);
			ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.FlowSpecificationNodes,
				sourceViewData.FlowSpecificationNodes);
			ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.SignalNodes,
				sourceViewData.SignalNodes);
			// Only the argument layout differs here; the pairing rule is the same as for the lists
			// above.
			ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity,
				targetEntity.GeneralisationRelationshipLinks,
				sourceViewData.GeneralisationRelationshipLinks);
			ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.BlockAssociationLinks,
				sourceViewData.BlockAssociationLinks);
			ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ItemFlowRelationshipLinks,
				sourceViewData.ItemFlowRelationshipLinks);
			ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.BlockDiagramRegions,
				sourceViewData.BlockDiagramRegions);
			ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ChildReqBlockDiagramNodes,
				sourceViewData.ChildReqBlockDiagramNodes);
			ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity,
				targetEntity.ChildReqInternalBlockDiagramNodes,
				sourceViewData.ChildReqInternalBlockDiagramNodes);
		}

		/// <summary>
		///     Create a BlockDiagram (live version) based on a BlockDiagramWindowData (for the viewdata service)
		/// </summary>
		/// <param name="session"></param>
		/// <param name="parentEntity"></param>
		/// <returns></returns>
		protected override BlockEntityWrappers.BlockDiagram CreateEntity(RiaSession session, object parentEntity)
		{
			// The method returns null when the parent matches none of the type tests below.
			BlockEntityWrappers.BlockDiagram result = null;
			// The tests run in this order, so a parent that matches more than one takes the first
			// branch: package, then pattern, then element, then wrapper.
			if (parentEntity is IPackage package)
			{
				// A package parent is stored on the wrapper's Package, which CopyFromEntity later
				// uses as the owner.
				result = new BlockEntityWrappers.BlockDiagram(session) {Package = package};
			}
			else if (parentEntity is Pattern pattern)
			{
				// A pattern parent is stored as ParentAsPattern, the second choice for the owner
				// id.
				result = new BlockEntityWrappers.BlockDiagram(session) {ParentAsPattern = pattern};
			}
			else if (parentEntity is IElement parentAsElement)
			{
				// A plain element parent is set on the wrapped Instance, not on a wrapper
				// property, so CopyFromEntity reports no owner id from it.
				result = new BlockEntityWrappers.BlockDiagram(session) {Instance = {Parent = parentAsElement}};
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// A wrapper is unwrapped and the method recurses on its instance. The result then
				// comes from one of the three branches above, or is null.
				result = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
			}
			
			return result;
		}

		/// <summary>
		///     Copy (transform if needed) BlockDiagramRevision (revision version) to BlockDiagramWindowData (view data)
		/// </summary>
		/// <param name="session"></param>
		/// <param name="resultViewData"></param>
		/// <param name="parentEntity"></param>
		/// <param name="sourceEntity"></param>
		/// <param name="depth"></param>
		/// <param name="filter"></param>
		protected override void CopyFromEntityRevision(RiaSession session, BlockDiagramWindowData resultViewData,
			object parentEntity, BlockEntityWrappersRevisions.BlockDiagramRevision sourceEntity, int depth,
			IEnumerable<Filter> filter)
		{
			// Typed as List, so the loaded sequences are copied with ToList.
			var additionalNodes = new List<KeyValuePair<object, Type>>();
			// Both lists stay empty when the revision source is null.
			var additionalEdges = new List<KeyValuePair<object, Type>>();

			// The lookup works against the revision wrapper with the same "AdditionalNodes" key as
			// the live path.
			if (sourceEntity != null)
			{
				additionalNodes =
					ViewDataServiceFactory.LoadExtendingEntities<BlockDiagramWindowData>(
						session,
						"AdditionalNodes",
						sourceEntity,
						filter).ToList();
			}

			if (sourceEntity != null)
			{
				// The edges are copied into a list with ToList under the same null condition as
				// the nodes.
				additionalEdges =
					ViewDataServiceFactory.LoadExtendingEntities<BlockDiagramWindowData>(
						session,
						"AdditionalEdges",
						sourceEntity,
						filter).ToList();
			}

			// Additional parent info which client may need in advance

			resultViewData.RevisionDateTime = sourceEntity.Instance.GetRevisionTimeOrDefault(session);

			// The stereotype hierarchy is filled from the revision's stereotype, guarded the same
			// way as in the live path.
			if (sourceEntity?.Instance?.StereoType != null)
			{
				resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
			}

			if (sourceEntity != null)
			{
				// As in the live path, grand-child counts are only fetched at depth 1 and are
				// otherwise passed as null.
				GrandChildCounts grandChildCounts = null;
				if ( depth == 1)
				{
					// The id here is taken from the revision wrapper, so the counts come from the
					// revision and not from the live diagram.
					var entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, entityId);
				}

				// Transform the revision domain entity to view data

				resultViewData.Name = sourceEntity.Instance.Name;
				// The scalar fields are copied exactly as in CopyFromEntity, so both paths yield
				// the same view data shape.
				resultViewData.DiagramDescription = sourceEntity.Instance.DiagramDescription;
				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}

				if (sourceEntity.DiagramContext != null)
				{
					resultViewData.DiagramContextId = EntityService.GetEntityId(session, sourceEntity.DiagramContext);
					resultViewData.DiagramContextName = sourceEntity.DiagramContext.Name;
				}

				// The package id and name are filled here, but this method never sets
				// OwnerEntityId, so it keeps its prior value.
				if (sourceEntity.Package != null)
				{
					resultViewData.PackageId = EntityService.GetEntityId(session, sourceEntity.Package);
					resultViewData.PackageName = sourceEntity.Package.Name;
				}

				// Iterate through all collection members to recursively fetch inner children

				var items = GetItems(session, sourceEntity.BlockNodes, "BlockNodes",
					filter);
				// The collection names and order match the live path, so items through items15
				// line up with the same view data properties.
				var items1 = GetItems(session, sourceEntity.BlockAggregationLinks,
					"BlockAggregationLinks", filter);
				var items2 = GetItems(session, sourceEntity.BlockInterfaceNodes,
					"BlockInterfaceNodes", filter);
				var items3 = GetItems(session, sourceEntity.StandardPortRealizesLinks,
					"StandardPortRealizesLinks", filter);
				var items4 = GetItems(session, sourceEntity.StandardPortUsesLinks,
					"StandardPortUsesLinks", filter);
				var items5 =
					GetItems(session, sourceEntity.UnitNodes, "UnitNodes", filter);
				var items6 = GetItems(session, sourceEntity.QuantityKindNodes,
					"QuantityKindNodes", filter);
				var items7 = GetItems(session, sourceEntity.ValueTypeNodes,
					"ValueTypeNodes", filter);
				var items8 = GetItems(session, sourceEntity.FlowSpecificationNodes,
					"FlowSpecificationNodes", filter);
				var items9 = GetItems(session, sourceEntity.SignalNodes,
					"SignalNodes", filter);
				var items10 = GetItems(session, sourceEntity.GeneralisationRelationshipLinks,
					"GeneralisationRelationshipLinks", filter);
				var items11 = GetItems(session, sourceEntity.BlockAssociationLinks,
					"BlockAssociationLinks", filter);
				var items12 = GetItems(session, sourceEntity.ItemFlowRelationshipLinks,
					"ItemFlowRelationshipLinks", filter);
				var items13 = GetItems(session, sourceEntity.BlockDiagramRegions,
					"BlockDiagramRegions", filter);
				var items14 = GetItems(session, sourceEntity.ChildReqBlockDiagramNodes,
					"ChildReqBlockDiagramNodes", filter);
				var items15 = GetItems(session, sourceEntity.ChildReqInternalBlockDiagramNodes,
					"ChildReqInternalBlockDiagramNodes", filter);
				// The element view data types match those used by CopyFromEntity for each
				// collection.
				resultViewData.BlockNodes =
					ViewDataServiceFactory.QueryViewDataCollection<BlockNodeViewData>(session, items,
						depth,
						filter, grandChildCounts);
				resultViewData.BlockAggregationLinks =
					ViewDataServiceFactory.QueryViewDataCollection<BlockAggregationLinkViewData>(session,
						items1, depth, filter, grandChildCounts);
				resultViewData.BlockInterfaceNodes =
					ViewDataServiceFactory.QueryViewDataCollection<BlockInterfaceNodeViewData>(session,
						items2, depth, filter, grandChildCounts);
				resultViewData.StandardPortRealizesLinks =
					ViewDataServiceFactory.QueryViewDataCollection<StandardPortRealizesLinkViewData>(session,
						items3, depth, filter, grandChildCounts);
				resultViewData.StandardPortUsesLinks =
					ViewDataServiceFactory.QueryViewDataCollection<StandardPortUsesLinkViewData>(session,
						items4, depth, filter, grandChildCounts);
				resultViewData.UnitNodes =
					ViewDataServiceFactory.QueryViewDataCollection<UnitNodeViewData>(session, items5,
						depth,
						filter, grandChildCounts);
				resultViewData.QuantityKindNodes =
					ViewDataServiceFactory.QueryViewDataCollection<QuantityKindNodeViewData>(session,
						items6, depth, filter, grandChildCounts);
				resultViewData.ValueTypeNodes =
					ViewDataServiceFactory.QueryViewDataCollection<BlockValueTypeNodeViewData>(session,
						items7, depth, filter, grandChildCounts);
				resultViewData.FlowSpecificationNodes =
					ViewDataServiceFactory.QueryViewDataCollection<FlowSpecificationNodeViewData>(session,
						items8, depth, filter, grandChildCounts);
				resultViewData.SignalNodes =
					ViewDataServiceFactory.QueryViewDataCollection<SignalNodeViewData>(session, items9,
						depth,
						filter, grandChildCounts);
				resultViewData.GeneralisationRelationshipLinks =
					ViewDataServiceFactory.QueryViewDataCollection<GeneralisationRelationshipLinkViewData>(
						session, items10, depth, filter, grandChildCounts);
				resultViewData.BlockAssociationLinks =
					ViewDataServiceFactory.QueryViewDataCollection<BlockAssociationLinkViewData>(session,
						items11, depth, filter, grandChildCounts);
				resultViewData.ItemFlowRelationshipLinks =
					ViewDataServiceFactory.QueryViewDataCollection<ItemFlowLinkViewData>(session, items12,
						depth,
						filter, grandChildCounts);
				resultViewData.BlockDiagramRegions =
					ViewDataServiceFactory.QueryViewDataCollection<BlockDiagramRegionViewData>(session,
						items13, depth, filter, grandChildCounts);
				resultViewData.ChildReqBlockDiagramNodes =
					ViewDataServiceFactory.QueryViewDataCollection<RequirementBlockDiagramNodeViewData>(session
						, items14, depth, filter, grandChildCounts);
				resultViewData.ChildReqInternalBlockDiagramNodes =
					ViewDataServiceFactory.QueryViewDataCollection<RequirementInternalBlockDiagramNodeViewData>(
						session, items15, depth, filter, grandChildCounts);
				// The additional nodes are passed as the List built above and mapped through the
				// base ViewData type.
				resultViewData.AdditionalNodes =
					ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, additionalNodes,
						depth,
						filter, grandChildCounts);
				// This is the last assignment. A null revision source leaves every collection
				// property of resultViewData unchanged.
				resultViewData.AdditionalEdges =
					ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, additionalEdges,
						depth, filter, grandChildCounts);
			}
		}
	}
}
