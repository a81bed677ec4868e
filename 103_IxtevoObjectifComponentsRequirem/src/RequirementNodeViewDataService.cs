/*
 * Maps requirement nodes on diagrams, both current entities and their revisions, to
 * RequirementNodeViewData and back, and supplies those nodes to other diagram windows. Reading
 * copies layout, stereotype and the linked requirement into the view data, fetching the
 * requirement through ViewDataServiceFactory one depth level lower and setting the owner from
 * whichever diagram holds the node. Writing copies layout back, resolves the requirement link by
 * inserting, relinking or updating it, then saves the node. New nodes are built by a parent-based
 * overload that picks an owner link by the parent's type; the view-data overload then sets an
 * empty name and a global stereotype. LoadExtendingEntities lazily yields the requirement nodes of
 * a class, block, internal block, use case or goal diagram, or of its revision, for the
 * "AdditionalNodes" extension point.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using System.Linq;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices {
	/// <summary>
	/// Overrides the base entity-and-revision service hooks for RequirementNode and
	/// RequirementNodeRevision; ViewDataServiceFactory and EntityService carry the nested
	/// requirement and the id lookups.
	/// </summary>
	public class RequirementNodeViewDataService : EntityAndRevisionViewDataServiceBase<RequirementNodeViewData, RequirementNode, RequirementNodeRevision> {
		///<summary>
		///Copy from an entity to the ViewData.Make sure you change OwnerEntityId on the ViewData, according to the parent entity, if any.
		///</summary>
		protected override void CopyFromEntity(RiaSession session, RequirementNodeViewData resultViewData, object parentEntity, RequirementNode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter) {
			// Depth drops by one for the nested requirement and is clamped at zero: depth 3 gives
			// 2, while depth 0 gives 0 rather than -1.
			int nextDepth = Math.Max(0, depth - 1);
			// Used only in the null-source branch, where the new requirement view data is
			// initialised under the same parent as the node.
			object childParentEntity = parentEntity;

			if (sourceEntity != null && sourceEntity.Requirement != null) {
				// The custom color is read from the requirement, and only when one is set, as in
				// the copy below.
				resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.Requirement.Instance, session);
			}

			if (sourceEntity != null) {
				GrandChildCounts grandChildCounts = null;

				// Only at depth 1, when the requirement will be queried at nextDepth 0, are
				// grandchild counts fetched for this node's id and handed to that query; at any
				// other depth null is passed.
				if (depth == 1) {
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, entityId);
				}

				// These seven layout fields are the same ones CopyToEntity writes back, so a field
				// added here needs a matching write there.
				resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
				resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
				resultViewData.RelativeCompartmentHeightsAsString = sourceEntity.Instance.RelativeCompartmentHeightsAsString;
				resultViewData.Width = sourceEntity.Instance.Width;
				resultViewData.X = sourceEntity.Instance.X;
				resultViewData.Y = sourceEntity.Instance.Y;
				resultViewData.Height = sourceEntity.Instance.Height;

				// With no stereotype, StereoTypeId and StereoTypeName keep whatever the view data
				// already held.
				if (sourceEntity.Instance.StereoType != null) {
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}

				if (sourceEntity.Requirement != null) {
					// If the node has no requirement, Requirement is not touched here.
					resultViewData.Requirement = ViewDataServiceFactory.QueryViewData<RequirementNodeRequirementViewData>(session, sourceEntity.Requirement, nextDepth, filter, grandChildCounts);
				}

				// The owner is the first diagram found in this order: requirements, class, block,
				// internal block, use case, goal; each hit returns at once. A node linked to both
				// a class diagram and a goal diagram gets the class diagram's id, and a node with
				// none of them keeps its OwnerEntityId unchanged.
				if (sourceEntity.RequirementsDiagram != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.RequirementsDiagram);

					return;
				}

				if (sourceEntity.ClassDiagram != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ClassDiagram);

					return;
				}

				if (sourceEntity.BlockDiagram != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.BlockDiagram);

					return;
				}

				if (sourceEntity.InternalBlockDiagram != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.InternalBlockDiagram);

					return;
				}

				if (sourceEntity.UseCaseDiagram != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.UseCaseDiagram);

					return;
				}

				if (sourceEntity.GoalDiagram != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.GoalDiagram);

					return;
				}
			} else {
				// The owner then comes from the given parent, if one is supplied.
				if (parentEntity != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}

				resultViewData.Requirement = ViewDataServiceFactory.InitViewData<RequirementNodeRequirementViewData>(session, childParentEntity, nextDepth, filter);
			}
		}

		///<summary>
		///Copy ViewData data to an existing entity.
		///</summary>
		protected override void CopyToEntity(RiaSession session, RequirementNode targetEntity, RequirementNodeViewData sourceViewData) {
			// Only layout is written back; the stereotype shown in the view data is not copied to
			// the entity here.
			targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
			targetEntity.Instance.IsExpanded = sourceViewData.IsExpanded;
			targetEntity.Instance.RelativeCompartmentHeightsAsString = sourceViewData.RelativeCompartmentHeightsAsString;
			targetEntity.Instance.Width = sourceViewData.Width;
			targetEntity.Instance.X = sourceViewData.X;
			targetEntity.Instance.Y = sourceViewData.Y;
			targetEntity.Instance.Height = sourceViewData.Height;

			// Three cases for the requirement link: a null view data clears it; a transient one is
			// inserted first so it has an id, then loaded and linked; a persisted one is relinked
			// only when its id differs from the current link and is then updated with the view
			// data's edits.
			if (sourceViewData.Requirement == null) {
				targetEntity.Requirement = null;
			} else if (sourceViewData.Requirement.IsTransient) {
				EntityId entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.Requirement);
				targetEntity.Requirement = EntityService.QueryEntity<Requirement>(session, entityId);
			} else {
				// For example, if the node links requirement A and the view data carries B, the
				// node is relinked to B before B's view data is applied; if both are A, the link
				// is left alone.
				if (targetEntity.Requirement == null || sourceViewData.Requirement.EntityId != EntityService.GetEntityId(session, targetEntity.Requirement)) {
					targetEntity.Requirement = EntityService.QueryEntity<Requirement>(session, sourceViewData.Requirement.EntityId);
				}

				ViewDataServiceFactory.UpdateViewData(session, sourceViewData.Requirement);
			}

			// Saved last, so the stored node carries both the new layout and the resolved
			// requirement link.
			session.SaveOrUpdate(targetEntity);
		}

		///<summary>
		///Create new entity of specified type and set parent entity.
		///</summary>
		protected override RequirementNode CreateEntity(RiaSession session, object parentEntity, RequirementNodeViewData sourceViewData) {
			// The parent-based overload chooses how the node is attached to its owner; this
			// overload then fills in the fields every new node gets.
			RequirementNode resultObj = CreateEntity(session, parentEntity);
			resultObj.Name = string.Empty;
			// The stereotype is looked up among the global stereotypes by the name
			// "RequirementNode".
			resultObj.StereoType = session.GetGlobalStereoTypeByName("RequirementNode");

			return resultObj;
		}

		///<summary>
		///Create new entity of specified type and set parent entity.
		///</summary>
		protected override RequirementNode CreateEntity(RiaSession session, object parentEntity) {
			// Stays null when no branch below matches the parent.
			RequirementNode resultObj = null;

			// A requirements diagram is assigned to the node's own RequirementsDiagram property.
			if (parentEntity is RequirementsDiagram) {
				RequirementsDiagram requirementsDiagram = (RequirementsDiagram)parentEntity;

				resultObj = new RequirementNode(session);
				resultObj.RequirementsDiagram = requirementsDiagram;
			} else if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram") {
				AbstractDomainEntityWrapper parentWrapper = (AbstractDomainEntityWrapper)parentEntity;

				resultObj = new RequirementNode(session);
				resultObj.SetOwnerWrapper(parentWrapper);
			} else if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram") {
				AbstractDomainEntityWrapper parentWrapper = (AbstractDomainEntityWrapper)parentEntity;

				resultObj = new RequirementNode(session);
				resultObj.SetOwnerWrapper(parentWrapper);
			} else if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram") {
				AbstractDomainEntityWrapper parentWrapper = (AbstractDomainEntityWrapper)parentEntity;

				resultObj = new RequirementNode(session);
				resultObj.SetOwnerWrapper(parentWrapper);
			} else if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram") {
				AbstractDomainEntityWrapper parentWrapper = (AbstractDomainEntityWrapper)parentEntity;

				resultObj = new RequirementNode(session);
				resultObj.SetOwnerWrapper(parentWrapper);
			} else if (parentEntity is IElement) {
				IElement parentElement = (IElement)parentEntity;

				resultObj = new RequirementNode(session);
				resultObj.Instance.Parent = parentElement;
			} else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
				resultObj = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return resultObj;
		}

		/// <summary>
		/// An iterator: nothing runs until the result is enumerated. Each block requires the window
		/// view data type, the extension point name "AdditionalNodes" and the parent type to match,
		/// and every yielded node is paired with RequirementNodeViewData as its view data type. The
		/// blocks are separate ifs, each tested in turn.
		/// </summary>
		public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter) {
			// Class diagram window with a current class diagram: its diagram children of type
			// RequirementNode are passed with the filter to GetItems under the property name
			// "DiagramChildWrappers".
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.ClassDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram") {
				AbstractDomainEntityWrapper wrapper = (AbstractDomainEntityWrapper)parentEntity;
				foreach (RequirementNode instance in GetItems(session, wrapper.GetDiagramChildWrappers<RequirementNode>(session), "DiagramChildWrappers", filter)) {
					yield return new KeyValuePair<object, Type>(instance, typeof(RequirementNodeViewData));
				}
			}

			// Same window for a class diagram revision, reading RequirementNodeRevision children
			// from the revision wrapper.
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.ClassDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassDiagramRevision") {
				AbstractDomainEntityWrapperRevision wrapperRevision = (AbstractDomainEntityWrapperRevision)parentEntity;
				foreach (RequirementNodeRevision instance in GetItems(session, wrapperRevision.GetDiagramChildWrappers<RequirementNodeRevision>(session), "DiagramChildWrappers", filter)) {
					yield return new KeyValuePair<object, Type>(instance, typeof(RequirementNodeViewData));
				}
			}

			// Block diagram window, current block diagram.
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram") {
				AbstractDomainEntityWrapper wrapper = (AbstractDomainEntityWrapper)parentEntity;
				foreach (RequirementNode instance in GetItems(session, wrapper.GetDiagramChildWrappers<RequirementNode>(session), "DiagramChildWrappers", filter)) {
					yield return new KeyValuePair<object, Type>(instance, typeof(RequirementNodeViewData));
				}
			}

			// Block diagram window, block diagram revision.
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRevision") {
				AbstractDomainEntityWrapperRevision wrapperRevision = (AbstractDomainEntityWrapperRevision)parentEntity;
				foreach (RequirementNodeRevision instance in GetItems(session, wrapperRevision.GetDiagramChildWrappers<RequirementNodeRevision>(session), "DiagramChildWrappers", filter)) {
					yield return new KeyValuePair<object, Type>(instance, typeof(RequirementNodeViewData));
				}
			}

			// Internal block diagram window, current internal block diagram.
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.InternalBlockDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram") {
				AbstractDomainEntityWrapper wrapper = (AbstractDomainEntityWrapper)parentEntity;
				foreach (RequirementNode instance in GetItems(session, wrapper.GetDiagramChildWrappers<RequirementNode>(session), "DiagramChildWrappers", filter)) {
					yield return new KeyValuePair<object, Type>(instance, typeof(RequirementNodeViewData));
				}
			}

			// Internal block diagram window, internal block diagram revision.
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.InternalBlockDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.InternalBlockDiagramRevision") {
				AbstractDomainEntityWrapperRevision wrapperRevision = (AbstractDomainEntityWrapperRevision)parentEntity;
				foreach (RequirementNodeRevision instance in GetItems(session, wrapperRevision.GetDiagramChildWrappers<RequirementNodeRevision>(session), "DiagramChildWrappers", filter)) {
					yield return new KeyValuePair<object, Type>(instance, typeof(RequirementNodeViewData));
				}
			}

			// The use case blocks test the parent with a type check and read its RequirementNodes
			// property, passed to GetItems under that property name, instead of diagram children.
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity is Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram) {
				foreach (object instance in GetItems<IDomainEntityWrapper>(session, ((Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram)parentEntity).RequirementNodes, "RequirementNodes", filter)) {
					yield return new KeyValuePair<object, Type>(instance, typeof(RequirementNodeViewData));
				}
			}

			// Revision counterpart of the use case block, reading RequirementNodes from the use
			// case diagram revision.
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity is Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseDiagramRevision) {
				foreach (object instance in GetItems<IDomainEntityWrapper>(session, ((Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseDiagramRevision)parentEntity).RequirementNodes, "RequirementNodes", filter)) {
					yield return new KeyValuePair<object, Type>(instance, typeof(RequirementNodeViewData));
				}
			}

			// Goal diagram window, current goal diagram.
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram") {
				AbstractDomainEntityWrapper wrapper = (AbstractDomainEntityWrapper)parentEntity;
				foreach (RequirementNode instance in GetItems(session, wrapper.GetDiagramChildWrappers<RequirementNode>(session), "DiagramChildWrappers", filter)) {
					yield return new KeyValuePair<object, Type>(instance, typeof(RequirementNodeViewData));
				}
			}

			// Goal diagram window, goal diagram revision.
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalDiagramRevision") {
				AbstractDomainEntityWrapperRevision wrapperRevision = (AbstractDomainEntityWrapperRevision)parentEntity;
				foreach (RequirementNodeRevision instance in GetItems(session, wrapperRevision.GetDiagramChildWrappers<RequirementNodeRevision>(session), "DiagramChildWrappers", filter)) {
					yield return new KeyValuePair<object, Type>(instance, typeof(RequirementNodeViewData));
				}
			}
		}

		///<summary>
		///Copy from an entity to the ViewData.Make sure you change OwnerEntityId on the ViewData, according to the parent entity, if any.
		///</summary>
		protected override void CopyFromEntityRevision(RiaSession session, RequirementNodeViewData resultViewData, object parentEntity, RequirementNodeRevision sourceEntity, int depth, IEnumerable<Filter> filter) {
			// Mirrors CopyFromEntity for a revision, except that OwnerEntityId is never set and a
			// null revision leaves the view data unchanged.
			int nextDepth = Math.Max(0, depth - 1);

			if (sourceEntity != null && sourceEntity.Requirement != null) {
				// Like the current version, the color is read only when the revision has a requirement.
				resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.Requirement.Instance, session);
			}

			if (sourceEntity != null) {
				GrandChildCounts grandChildCounts = null;

				// As in CopyFromEntity, grandchild counts are fetched only at depth 1, keyed by
				// the revision's own id.
				if (depth == 1) {
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, entityId);
				}

				resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
				resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
				resultViewData.RelativeCompartmentHeightsAsString = sourceEntity.Instance.RelativeCompartmentHeightsAsString;
				resultViewData.Width = sourceEntity.Instance.Width;
				resultViewData.X = sourceEntity.Instance.X;
				resultViewData.Y = sourceEntity.Instance.Y;
				resultViewData.Height = sourceEntity.Instance.Height;

				if (sourceEntity.Instance.StereoType != null) {
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}

				// The nested requirement view data is built from the revision's requirement at
				// nextDepth.
				if (sourceEntity.Requirement != null) {
					resultViewData.Requirement = ViewDataServiceFactory.QueryViewData<RequirementNodeRequirementViewData>(session, sourceEntity.Requirement, nextDepth, filter, grandChildCounts);
				}
			}
		}

	}
}
