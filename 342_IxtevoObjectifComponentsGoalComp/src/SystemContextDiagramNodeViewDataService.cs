/*
 * Converts system context diagram nodes between stored entities or revisions and the view data
 * that diagram windows display. LoadExtendingEntities feeds these nodes into the "AdditionalNodes"
 * extension point of other diagram windows, recognising each parent by the full-name strings of
 * its view data and entity types. The CopyFrom overrides fill layout, stereotype, linked diagram
 * and owner fields, and the depth argument limits how far nested view data is queried.
 * CopyToEntity writes layout back and saves the entity. CreateEntity attaches a new node to
 * whichever parent it is given, unwrapping wrappers by recursion when no direct match is found.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
	/// <summary>
	/// Service for the node view data; its generic arguments give the view data type, the live
	/// entity wrapper and the revision wrapper that the overrides below work on.
	/// </summary>
	public class SystemContextDiagramNodeViewDataService : EntityAndRevisionViewDataServiceBase<SystemContextDiagramNodeViewData, SystemContextDiagramNode, SystemContextDiagramNodeRevision>
	{
		/// <summary>
		/// Iterator method, so nothing runs until the caller enumerates the result. Each block
		/// checks three conditions: the parent view data type's full name, the extension point name
		/// and the parent entity's runtime type full name. An entity type and its revision type are
		/// different types, so at most one block matches per call. If none match, the sequence is
		/// empty. Every yielded pair carries the node view data type, including for revision
		/// parents. Type names are compared as exact, case-sensitive strings, so renaming or moving
		/// one of those types stops it from matching.
		/// </summary>
		public static IEnumerable<KeyValuePair<Object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, String extensionPointName, Object parentEntity, IEnumerable<Filter> filter)
		{
			// Because && short-circuits, parentEntity.GetType() runs only after the view data type
			// and extension point name have matched. A null parentEntity therefore throws only
			// when those two conditions hold.
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas.ActivityDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")
			{
				// The type name check has already established the concrete type, so the cast to
				// the shared wrapper base cannot fail here; the child lookup needs that base.
				var parentWrapper = (AbstractDomainEntityWrapper)parentEntity;
				// The diagram's child wrappers of the node type are collected and turned into view
				// data by the base GetItems, with the caller's filter passed through unchanged.
				foreach (var system in EntityViewDataServiceBase<SystemContextDiagramNodeViewData, SystemContextDiagramNode>.GetItems(session, parentWrapper.GetDiagramChildWrappers<SystemContextDiagramNode>(session), "DiagramChildWrappers", filter))
				{
					yield return new KeyValuePair<Object, Type>(system, typeof(SystemContextDiagramNodeViewData));
				}
			}
			// Revision counterpart of the block above: the parent is a stored diagram revision
			// rather than the live diagram.
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas.ActivityDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramRevision")
			{
				// Revision parents derive from the revision wrapper base, not from
				// AbstractDomainEntityWrapper, so the cast target differs from the live case.
				var parentWrapper = (AbstractDomainEntityWrapperRevision)parentEntity;
				// The children are requested as node revisions, but they are still passed through
				// the same GetItems and yield the same view data type as live nodes.
				foreach (var system in EntityViewDataServiceBase<SystemContextDiagramNodeViewData, SystemContextDiagramNode>.GetItems(session, parentWrapper.GetDiagramChildWrappers<SystemContextDiagramNodeRevision>(session), "DiagramChildWrappers", filter))
				{
					yield return new KeyValuePair<Object, Type>(system, typeof(SystemContextDiagramNodeViewData));
				}
			}
			// Block diagram window, live diagram; the body repeats the activity diagram pattern.
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")
			{
				var parentWrapper = (AbstractDomainEntityWrapper)parentEntity;
				foreach (var system in EntityViewDataServiceBase<SystemContextDiagramNodeViewData, SystemContextDiagramNode>.GetItems(session, parentWrapper.GetDiagramChildWrappers<SystemContextDiagramNode>(session), "DiagramChildWrappers", filter))
				{
					yield return new KeyValuePair<Object, Type>(system, typeof(SystemContextDiagramNodeViewData));
				}
			}
			// Block diagram window, revision parent.
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRevision")
			{
				var parentWrapper = (AbstractDomainEntityWrapperRevision)parentEntity;
				foreach (var system in EntityViewDataServiceBase<SystemContextDiagramNodeViewData, SystemContextDiagramNode>.GetItems(session, parentWrapper.GetDiagramChildWrappers<SystemContextDiagramNodeRevision>(session), "DiagramChildWrappers", filter))
				{
					yield return new KeyValuePair<Object, Type>(system, typeof(SystemContextDiagramNodeViewData));
				}
			}
			// Class diagram window, live diagram.
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.ClassDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")
			{
				var parentWrapper = (AbstractDomainEntityWrapper)parentEntity;
				foreach (var system in EntityViewDataServiceBase<SystemContextDiagramNodeViewData, SystemContextDiagramNode>.GetItems(session, parentWrapper.GetDiagramChildWrappers<SystemContextDiagramNode>(session), "DiagramChildWrappers", filter))
				{
					yield return new KeyValuePair<Object, Type>(system, typeof(SystemContextDiagramNodeViewData));
				}
			}
			// Class diagram window, revision parent.
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.ClassDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassDiagramRevision")
			{
				var parentWrapper = (AbstractDomainEntityWrapperRevision)parentEntity;
				foreach (var system in EntityViewDataServiceBase<SystemContextDiagramNodeViewData, SystemContextDiagramNode>.GetItems(session, parentWrapper.GetDiagramChildWrappers<SystemContextDiagramNodeRevision>(session), "DiagramChildWrappers", filter))
				{
					yield return new KeyValuePair<Object, Type>(system, typeof(SystemContextDiagramNodeViewData));
				}
			}
			// Internal block diagram window; this view data type name is distinct from the block
			// diagram one above, so the two never both match.
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.InternalBlockDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")
			{
				var parentWrapper = (AbstractDomainEntityWrapper)parentEntity;
				foreach (var system in EntityViewDataServiceBase<SystemContextDiagramNodeViewData, SystemContextDiagramNode>.GetItems(session, parentWrapper.GetDiagramChildWrappers<SystemContextDiagramNode>(session), "DiagramChildWrappers", filter))
				{
					yield return new KeyValuePair<Object, Type>(system, typeof(SystemContextDiagramNodeViewData));
				}
			}
			// Internal block diagram window, revision parent.
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.InternalBlockDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.InternalBlockDiagramRevision")
			{
				var parentWrapper = (AbstractDomainEntityWrapperRevision)parentEntity;
				foreach (var system in EntityViewDataServiceBase<SystemContextDiagramNodeViewData, SystemContextDiagramNode>.GetItems(session, parentWrapper.GetDiagramChildWrappers<SystemContextDiagramNodeRevision>(session), "DiagramChildWrappers", filter))
				{
					yield return new KeyValuePair<Object, Type>(system, typeof(SystemContextDiagramNodeViewData));
				}
			}
			// Package diagram window, live diagram.
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.PackageDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram")
			{
				var parentWrapper = (AbstractDomainEntityWrapper)parentEntity;
				foreach (var system in EntityViewDataServiceBase<SystemContextDiagramNodeViewData, SystemContextDiagramNode>.GetItems(session, parentWrapper.GetDiagramChildWrappers<SystemContextDiagramNode>(session), "DiagramChildWrappers", filter))
				{
					yield return new KeyValuePair<Object, Type>(system, typeof(SystemContextDiagramNodeViewData));
				}
			}
			// Package diagram window, revision parent.
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.PackageDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageDiagramRevision")
			{
				var parentWrapper = (AbstractDomainEntityWrapperRevision)parentEntity;
				foreach (var system in EntityViewDataServiceBase<SystemContextDiagramNodeViewData, SystemContextDiagramNode>.GetItems(session, parentWrapper.GetDiagramChildWrappers<SystemContextDiagramNodeRevision>(session), "DiagramChildWrappers", filter))
				{
					yield return new KeyValuePair<Object, Type>(system, typeof(SystemContextDiagramNodeViewData));
				}
			}
			// Requirements diagram window, live diagram.
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
			{
				var parentWrapper = (AbstractDomainEntityWrapper)parentEntity;
				foreach (var system in EntityViewDataServiceBase<SystemContextDiagramNodeViewData, SystemContextDiagramNode>.GetItems(session, parentWrapper.GetDiagramChildWrappers<SystemContextDiagramNode>(session), "DiagramChildWrappers", filter))
				{
					yield return new KeyValuePair<Object, Type>(system, typeof(SystemContextDiagramNodeViewData));
				}
			}
			// Requirements diagram window, revision parent; the string must equal the revision
			// type's full name character for character, including its namespace segment.
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision")
			{
				var parentWrapper = (AbstractDomainEntityWrapperRevision)parentEntity;
				foreach (var system in EntityViewDataServiceBase<SystemContextDiagramNodeViewData, SystemContextDiagramNode>.GetItems(session, parentWrapper.GetDiagramChildWrappers<SystemContextDiagramNodeRevision>(session), "DiagramChildWrappers", filter))
				{
					yield return new KeyValuePair<Object, Type>(system, typeof(SystemContextDiagramNodeViewData));
				}
			}
			// Use case diagram window, live diagram.
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")
			{
				var parentWrapper = (AbstractDomainEntityWrapper)parentEntity;
				foreach (var system in EntityViewDataServiceBase<SystemContextDiagramNodeViewData, SystemContextDiagramNode>.GetItems(session, parentWrapper.GetDiagramChildWrappers<SystemContextDiagramNode>(session), "DiagramChildWrappers", filter))
				{
					yield return new KeyValuePair<Object, Type>(system, typeof(SystemContextDiagramNodeViewData));
				}
			}
			// Use case diagram window, revision parent; this is the last check, and a parent that
			// matches nothing yields no items.
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseDiagramRevision")
			{
				var parentWrapper = (AbstractDomainEntityWrapperRevision)parentEntity;
				foreach (var system in EntityViewDataServiceBase<SystemContextDiagramNodeViewData, SystemContextDiagramNode>.GetItems(session, parentWrapper.GetDiagramChildWrappers<SystemContextDiagramNodeRevision>(session), "DiagramChildWrappers", filter))
				{
					yield return new KeyValuePair<Object, Type>(system, typeof(SystemContextDiagramNodeViewData));
				}
			}
		}
		/// <summary>
		/// HINT: populates the result viewdata with data from the datasource, in this case: entity instances
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, SystemContextDiagramNodeViewData resultViewData, Object parentEntity, SystemContextDiagramNode sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
		{
				// Nested queries get one level less depth, floored at zero. For example, depth 2
				// gives 1 and depth 0 stays 0, so it never goes negative.
				Int32 nextDepth = Math.Max(0, depth - 1);
				// The custom stereotype color comes from the linked diagram's instance. It has its
				// own null guard because it runs before the main sourceEntity branch.
				if (sourceEntity != null && sourceEntity.SystemContextDiagram != null)
				{
					resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.SystemContextDiagram.Instance, session);
				}
				// Stays null unless depth is exactly 1. Only then are grandchild counts looked up
				// by the node's entity id and handed to the two nested QueryViewData calls.
				GrandChildCounts grandChildCount = null;
				if (sourceEntity != null)
				{
					if (depth == 1)
					{
						var EntityId = EntityService.GetEntityId(session, sourceEntity);
						grandChildCount = GetGrandChildCounts(session, EntityId);
					}
					// Layout state is copied field for field from the underlying instance, and
					// CopyToEntity writes the same seven fields back.
					resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
					resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
					resultViewData.RelativeCompartmentHeightsAsString = sourceEntity.Instance.RelativeCompartmentHeightsAsString;
					resultViewData.Width = sourceEntity.Instance.Width;
					resultViewData.X = sourceEntity.Instance.X;
					resultViewData.Y = sourceEntity.Instance.Y;
					resultViewData.Height = sourceEntity.Instance.Height;
					// With no stereotype, StereoTypeId and StereoTypeName keep whatever values the
					// view data already had.
					if (sourceEntity.Instance.StereoType != null)
					{
						resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
						resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
					}
					// Two views of the same linked diagram are queried, a full one and a simple
					// one. Both use nextDepth and the same grandchild counts.
					if (sourceEntity.SystemContextDiagram != null)
					{
						resultViewData.SystemContextDiagram = ViewDataServiceFactory.QueryViewData<SystemContextDiagramNodeSystemContextDiagramViewData>(session, sourceEntity.SystemContextDiagram, nextDepth, filter, grandChildCount);
						resultViewData.SystemContextDiagramSimpleView = ViewDataServiceFactory.QueryViewData<SystemContextDiagramSimpleViewData>(session, sourceEntity.SystemContextDiagram, nextDepth, filter, grandChildCount);
					}
					// The owner id comes from the first non-null parent in this fixed order:
					// system context, activity, block, class, goal, internal block, package,
					// requirements, use case. If a node had several parents set, only the first in
					// this order is reported. If none is set, OwnerEntityId is left untouched.
					if (sourceEntity.ParentSystemContextDiagram != null)
					{
						resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentSystemContextDiagram);
					}
					else if (sourceEntity.ParentActivityDiagram != null)
					{
						resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentActivityDiagram);
					}
					else if (sourceEntity.ParentBlockDiagram != null)
					{
						resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentBlockDiagram);
					}
					else if (sourceEntity.ParentClassDiagram != null)
					{
						resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentClassDiagram);
					}
					else if (sourceEntity.ParentGoalDiagram != null)
					{
						resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentGoalDiagram);
					}
					else if (sourceEntity.ParentInternalBlockDiagram != null)
					{
						resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentInternalBlockDiagram);
					}
					else if (sourceEntity.ParentPackageDiagram != null)
					{
						resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentPackageDiagram);
					}
					else if (sourceEntity.ParentRequirementsDiagram != null)
					{
						resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentRequirementsDiagram);
					}
					else if (sourceEntity.ParentUseCaseDiagram != null)
					{
						resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentUseCaseDiagram);
					}
				}
				else
				{
					// The null sourceEntity branch fills view data for a node that does not exist
					// yet. The owner is taken from the supplied parent, if there is one.
					if (parentEntity != null)
					{
						resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
					}
					// With no entity to query, the nested views are initialised from the parent
					// through InitViewData, again at nextDepth.
					resultViewData.SystemContextDiagram = ViewDataServiceFactory.InitViewData<SystemContextDiagramNodeSystemContextDiagramViewData>(session, parentEntity, nextDepth, filter);
					resultViewData.SystemContextDiagramSimpleView = ViewDataServiceFactory.InitViewData<SystemContextDiagramSimpleViewData>(session, parentEntity, nextDepth, filter);
				}
		}
		/// <summary>
		/// HINT: populates the result entity with data from the datasource, in this case: viewdata
		/// </summary>
		protected override void CopyToEntity(RiaSession session, SystemContextDiagramNode targetEntity, SystemContextDiagramNodeViewData sourceViewData)
		{
			// The incoming StereoTypeId is always discarded and replaced by the global stereotype
			// named "SystemContextDiagramNode". This step changes the source view data as well as
			// the entity.
			sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("SystemContextDiagramNode"));
			// The node's name is always reset to empty, whatever the view data held.
			targetEntity.Name = String.Empty;
			// The stereotype is assigned to the wrapper here and again to the instance below, both
			// resolved from the same id set above.
			targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
			// The linked diagram is replaced only when a creation element id is supplied;
			// otherwise the entity keeps its existing link.
			if (sourceViewData.CreationSemanticElementId != null)
			{
				targetEntity.SystemContextDiagram = EntityService.QueryEntity<SystemContextDiagram>(session, sourceViewData.CreationSemanticElementId);
			}
			// These are the same layout fields that CopyFromEntity reads, so a round trip
			// preserves position, size, z-order, expansion and compartment heights.
			targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
			targetEntity.Instance.IsExpanded = sourceViewData.IsExpanded;
			targetEntity.Instance.RelativeCompartmentHeightsAsString = sourceViewData.RelativeCompartmentHeightsAsString;
			targetEntity.Instance.Width = sourceViewData.Width;
			targetEntity.Instance.X = sourceViewData.X;
			targetEntity.Instance.Y = sourceViewData.Y;
			targetEntity.Instance.Height = sourceViewData.Height;
			targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
			// Persisted only after every field is assigned, so the saved state includes the
			// stereotype and linked diagram set above.
			session.SaveOrUpdate(targetEntity);
		}
		/// <summary>
		/// Revision version of CopyFromEntity. It sets no stereotype color and no owner id, and for
		/// a null revision it leaves the view data unchanged rather than initialising nested views.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, SystemContextDiagramNodeViewData resultViewData, Object parentEntity, SystemContextDiagramNodeRevision sourceEntity, Int32 depth, IEnumerable<Filter> filter)
		{
				// Same depth floor as the live version; for example, depth 1 gives nested queries
				// depth 0.
				Int32 nextDepth = Math.Max(0, depth - 1);
				if (sourceEntity != null)
				{
					GrandChildCounts grandChildCount = null;
					// Grandchild counts are fetched only at depth 1, using the revision's own
					// entity id.
					if (depth == 1)
					{
						var EntityId = EntityService.GetEntityId(session, sourceEntity);
						grandChildCount = GetGrandChildCounts(session, EntityId);
					}
					resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
					resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
					resultViewData.RelativeCompartmentHeightsAsString = sourceEntity.Instance.RelativeCompartmentHeightsAsString;
					resultViewData.Width = sourceEntity.Instance.Width;
					resultViewData.X = sourceEntity.Instance.X;
					resultViewData.Y = sourceEntity.Instance.Y;
					resultViewData.Height = sourceEntity.Instance.Height;
					if (sourceEntity.Instance.StereoType != null)
					{
						resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
						resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
					}
					// Both nested views are queried from the revision's linked diagram at
					// nextDepth.
					if (sourceEntity.SystemContextDiagram != null)
					{
						resultViewData.SystemContextDiagram = ViewDataServiceFactory.QueryViewData<SystemContextDiagramNodeSystemContextDiagramViewData>(session, sourceEntity.SystemContextDiagram, nextDepth, filter, grandChildCount);
						resultViewData.SystemContextDiagramSimpleView = ViewDataServiceFactory.QueryViewData<SystemContextDiagramSimpleViewData>(session, sourceEntity.SystemContextDiagram, nextDepth, filter, grandChildCount);
					}
				}
		}
		/// <summary>
		/// The checks run in a fixed order and the first match returns at once. System context and
		/// goal diagrams are matched by type and set their typed parent property. The other diagram
		/// kinds are matched by full type name and attached through SetOwnerWrapper. Other elements
		/// become the instance's parent, and other wrappers are unwrapped and tried again. If
		/// nothing matches, including a null parent, the result is null.
		/// </summary>
		protected override SystemContextDiagramNode CreateEntity(RiaSession session, Object parentEntity)
		{
			var result = (SystemContextDiagramNode)null;
			// The `is` check is false for null, so no separate null guard is needed here, unlike
			// the name-based checks below.
			if (parentEntity is SystemContextDiagram)
			{
				var parentWrapper = (SystemContextDiagram)parentEntity;
				result = new SystemContextDiagramNode(session);
				result.ParentSystemContextDiagram = parentWrapper;
				return result;
			}
			// Name-based checks need an explicit null test because GetType() would throw on a null
			// parent.
			if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")
			{
				var parentWrapper = (AbstractDomainEntityWrapper)parentEntity;
				result = new SystemContextDiagramNode(session);
				result.SetOwnerWrapper(parentWrapper);
				return result;
			}
			if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")
			{
				var parentWrapper = (AbstractDomainEntityWrapper)parentEntity;
				result = new SystemContextDiagramNode(session);
				result.SetOwnerWrapper(parentWrapper);
				return result;
			}
			if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")
			{
				var parentWrapper = (AbstractDomainEntityWrapper)parentEntity;
				result = new SystemContextDiagramNode(session);
				result.SetOwnerWrapper(parentWrapper);
				return result;
			}
			// Goal diagrams, like system context diagrams, get a typed parent property instead of
			// SetOwnerWrapper; CopyFromEntity later reads it back as ParentGoalDiagram.
			if (parentEntity is GoalDiagram)
			{
				var parentWrapper = (GoalDiagram)parentEntity;
				result = new SystemContextDiagramNode(session);
				result.ParentGoalDiagram = parentWrapper;
				return result;
			}
			if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")
			{
				var parentWrapper = (AbstractDomainEntityWrapper)parentEntity;
				result = new SystemContextDiagramNode(session);
				result.SetOwnerWrapper(parentWrapper);
				return result;
			}
			if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram")
			{
				var parentWrapper = (AbstractDomainEntityWrapper)parentEntity;
				result = new SystemContextDiagramNode(session);
				result.SetOwnerWrapper(parentWrapper);
				return result;
			}
			if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
			{
				var parentWrapper = (AbstractDomainEntityWrapper)parentEntity;
				result = new SystemContextDiagramNode(session);
				result.SetOwnerWrapper(parentWrapper);
				return result;
			}
			if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")
			{
				var parentWrapper = (AbstractDomainEntityWrapper)parentEntity;
				result = new SystemContextDiagramNode(session);
				result.SetOwnerWrapper(parentWrapper);
				return result;
			}
			// Checked after all diagram cases, so a parent matched earlier never reaches this
			// branch. The element is set as the parent on the underlying instance, not on the
			// wrapper.
			if (parentEntity is IElement)
			{
				var parentWrapper = (IElement)parentEntity;
				result = new SystemContextDiagramNode(session);
				result.Instance.Parent = parentWrapper;
				return result;
			}
			// Fallback for any other wrapper: the check sequence is rerun against its wrapped
			// instance. For example, a wrapper around an IElement ends in the branch above on the
			// second call. The call returns null if the inner object matches nothing.
			if (parentEntity != null && typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// The recursive result is not returned immediately but reaches the final return
				// unchanged, since no later step modifies it.
				result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return result;
		}
	}
}
