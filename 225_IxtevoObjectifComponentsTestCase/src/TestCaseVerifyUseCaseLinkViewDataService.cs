/*
 * Maps the diagram edges that run from a test case node to a target element onto view data, for
 * current entities and for revisions, and writes edits back. Reading copies the edge layout and
 * label layout. It turns the source, target and stereotype into ids, and it loads the nested
 * semantic relationship view data one level shallower than the edge itself. Writing stores the
 * layout, resolves both end nodes by id, and inserts, updates or clears the nested relationship
 * before saving the edge. LoadExtendingEntities adds these edges, or their revisions, to a use
 * case diagram window under its "AdditionalEdges" extension point.
 */
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;
using TestCaseEntityWrapperRevisions = Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions;
using EntityRevisions = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDataServices 
{
	/// <summary>
	/// Contains the business logic for the <see cref="TestCaseVerifyUseCaseLinkViewData"/> entity view data.
	/// </summary>
	public class TestCaseVerifyUseCaseLinkViewDataService : EntityAndRevisionViewDataServiceBase<TestCaseVerifyUseCaseLinkViewData, TestCaseVerifyUseCaseLink, TestCaseEntityWrapperRevisions.TestCaseVerifyUseCaseLinkRevision>
	{
		/// <inheritdoc/>
		protected override void CopyFromEntity(RiaSession session, TestCaseVerifyUseCaseLinkViewData resultViewData, object parentEntity, TestCaseVerifyUseCaseLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Nested view data is loaded one level shallower, and the value is clamped at zero.
			// For example, depth 2 gives 1, while depth 0 gives 0 rather than -1.
			int childrenDepth = Math.Max(0, depth - 1);
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				// Only at depth 1, where the nested relationship is queried at depth 0, are
				// grand-child counts looked up for this edge and passed along. At every other
				// depth, null is passed.
				if (depth == 1)
				{
					grandChildCounts = GetGrandChildCounts(session, EntityService.GetEntityId(session, sourceEntity));
				}
				// These layout fields live on the wrapped Instance and are the same set that
				// CopyToEntity writes back.
				resultViewData.IsEdgeLabelVisible = sourceEntity.Instance.IsEdgeLabelVisible;
				resultViewData.IsSourceLabelVisible = sourceEntity.Instance.IsSourceLabelVisible;
				resultViewData.IsTargetLabelVisible = sourceEntity.Instance.IsTargetLabelVisible;
				resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
				resultViewData.EdgeLabelX = sourceEntity.Instance.EdgeLabelX;
				resultViewData.EdgeLabelY = sourceEntity.Instance.EdgeLabelY;
				resultViewData.SourceLabelX = sourceEntity.Instance.SourceLabelX;
				resultViewData.SourceLabelY = sourceEntity.Instance.SourceLabelY;
				resultViewData.TargetLabelX = sourceEntity.Instance.TargetLabelX;
				resultViewData.TargetLabelY = sourceEntity.Instance.TargetLabelY;
				resultViewData.SourceLabelAnchor = sourceEntity.Instance.SourceLabelAnchor;
				resultViewData.TargetLabelAnchor = sourceEntity.Instance.TargetLabelAnchor;
				resultViewData.EdgeLabelAnchor = sourceEntity.Instance.EdgeLabelAnchor;
				resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;
				// The target end is read from Instance, while the source end comes from the
				// wrapper's TestCaseNode.
				if (sourceEntity.Instance.Target != null)
				{
					resultViewData.TargetNodeId = EntityService.GetEntityId(session, sourceEntity.Instance.Target);
				}
				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
				if (sourceEntity.TestCaseNode != null)
				{
					resultViewData.SourceNodeId = EntityService.GetEntityId(session, sourceEntity.TestCaseNode);
				}
				if (sourceEntity.TestCaseVerifyUseCaseRshp != null)
				{
					// The nested relationship is loaded at childrenDepth, together with the counts
					// gathered above.
					resultViewData.TestCaseVerifyUseCaseRshp = ViewDataServiceFactory.QueryViewData<TestCaseVerifyUseCaseLinkSemanticViewData>(session, sourceEntity.TestCaseVerifyUseCaseRshp, childrenDepth, filter, grandChildCounts);
				}
				// Unlike the relationship, the label view data is built from Instance at the full
				// depth, and entityType is passed to it.
				resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.QueryViewData<LinkEdgeLabelViewData>(session, sourceEntity.Instance, entityType, depth, filter);
				if (sourceEntity.UseCaseDiagram != null)
				{
					// For an existing edge, the owner is its use case diagram rather than the
					// parent entity.
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.UseCaseDiagram);
				}
			}
			else
			{
				// With no entity, a blank view data is prepared. Its owner comes from the parent,
				// and its nested relationship and label view data are initialised from the parent
				// so that they can be filled in before insertion.
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
				resultViewData.TestCaseVerifyUseCaseRshp = ViewDataServiceFactory.InitViewData<TestCaseVerifyUseCaseLinkSemanticViewData>(session, parentEntity, childrenDepth, filter);
				resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.InitViewData<LinkEdgeLabelViewData>(session, parentEntity, entityType, depth, filter);
			}
		}

		/// <inheritdoc/>
		protected override void CopyFromEntityRevision(RiaSession session, TestCaseVerifyUseCaseLinkViewData resultViewData, object parentEntity, TestCaseEntityWrapperRevisions.TestCaseVerifyUseCaseLinkRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			// This is the revision counterpart of CopyFromEntity. It sets no OwnerEntityId, and
			// when the source is null it leaves the view data untouched.
			int childrenDepth = Math.Max(0, depth - 1);
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				if (depth == 1)
				{
					grandChildCounts = GetGrandChildCounts(session, EntityService.GetEntityId(session, sourceEntity));
				}
				resultViewData.IsEdgeLabelVisible = sourceEntity.Instance.IsEdgeLabelVisible;
				resultViewData.IsSourceLabelVisible = sourceEntity.Instance.IsSourceLabelVisible;
				resultViewData.IsTargetLabelVisible = sourceEntity.Instance.IsTargetLabelVisible;
				resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
				resultViewData.EdgeLabelX = sourceEntity.Instance.EdgeLabelX;
				resultViewData.EdgeLabelY = sourceEntity.Instance.EdgeLabelY;
				resultViewData.SourceLabelX = sourceEntity.Instance.SourceLabelX;
				resultViewData.SourceLabelY = sourceEntity.Instance.SourceLabelY;
				resultViewData.TargetLabelX = sourceEntity.Instance.TargetLabelX;
				resultViewData.TargetLabelY = sourceEntity.Instance.TargetLabelY;
				resultViewData.SourceLabelAnchor = sourceEntity.Instance.SourceLabelAnchor;
				resultViewData.TargetLabelAnchor = sourceEntity.Instance.TargetLabelAnchor;
				resultViewData.EdgeLabelAnchor = sourceEntity.Instance.EdgeLabelAnchor;
				resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;
				if (sourceEntity.Instance.Target != null)
				{
					resultViewData.TargetNodeId = EntityService.GetEntityId(session, sourceEntity.Instance.Target);
				}
				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
				if (sourceEntity.TestCaseNode != null)
				{
					resultViewData.SourceNodeId = EntityService.GetEntityId(session, sourceEntity.TestCaseNode);
				}
				if (sourceEntity.TestCaseVerifyUseCaseRshp != null)
				{
					resultViewData.TestCaseVerifyUseCaseRshp = ViewDataServiceFactory.QueryViewData<TestCaseVerifyUseCaseLinkSemanticViewData>(session, sourceEntity.TestCaseVerifyUseCaseRshp, childrenDepth, filter, grandChildCounts);
				}
				// Unlike the entity path, the label view data query here gets no entityType
				// argument.
				resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.QueryViewData<LinkEdgeLabelViewData>(session, sourceEntity.Instance, depth, filter);
			}
		}

		/// <inheritdoc/>
		protected override void CopyToEntity(RiaSession session, TestCaseVerifyUseCaseLink targetEntity, TestCaseVerifyUseCaseLinkViewData sourceViewData)
		{
			// The layout is written onto Instance, the same place CopyFromEntity reads it from.
			targetEntity.Instance.IsEdgeLabelVisible = sourceViewData.IsEdgeLabelVisible;
			targetEntity.Instance.IsSourceLabelVisible = sourceViewData.IsSourceLabelVisible;
			targetEntity.Instance.IsTargetLabelVisible = sourceViewData.IsTargetLabelVisible;
			targetEntity.Instance.WaypointsAsString = sourceViewData.WaypointsAsString;
			targetEntity.Instance.EdgeLabelX = sourceViewData.EdgeLabelX;
			targetEntity.Instance.EdgeLabelY = sourceViewData.EdgeLabelY;
			targetEntity.Instance.SourceLabelX = sourceViewData.SourceLabelX;
			targetEntity.Instance.SourceLabelY = sourceViewData.SourceLabelY;
			targetEntity.Instance.TargetLabelX = sourceViewData.TargetLabelX;
			targetEntity.Instance.TargetLabelY = sourceViewData.TargetLabelY;
			targetEntity.Instance.SourceLabelAnchor = sourceViewData.SourceLabelAnchor;
			targetEntity.Instance.TargetLabelAnchor = sourceViewData.TargetLabelAnchor;
			targetEntity.Instance.EdgeLabelAnchor = sourceViewData.EdgeLabelAnchor;
			targetEntity.Instance.CurrentEdgeJoinKind = sourceViewData.CurrentEdgeJoinKind;
			// Both end nodes are resolved by id on every update, and whatever QueryEntity returns
			// for each id is assigned.
			targetEntity.TestCaseNode = EntityService.QueryEntity<TestCaseNode>(session, sourceViewData.SourceNodeId);
			targetEntity.Instance.Target = EntityService.QueryEntity<IDiagramElement>(session, sourceViewData.TargetNodeId);
			// The nested relationship is handled in one of three ways. A null view data clears the
			// reference. A transient one is inserted first and then loaded by its new id. An
			// existing one is re-pointed only when its id differs, and then its own fields are
			// updated.
			if (sourceViewData.TestCaseVerifyUseCaseRshp == null)
			{
				targetEntity.TestCaseVerifyUseCaseRshp = null;
			}
			else if (sourceViewData.TestCaseVerifyUseCaseRshp.IsTransient)
			{
				// Insert nested view data.
				EntityId entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.TestCaseVerifyUseCaseRshp);

				// Update main entity with referenced nested entity.
				targetEntity.TestCaseVerifyUseCaseRshp = EntityService.QueryEntity<TestCaseVerifyUseCaseRshp>(session, entityId);
			}
			else
			{
				// Update main entity with referenced nested entity.
				if (targetEntity.TestCaseVerifyUseCaseRshp == null || sourceViewData.TestCaseVerifyUseCaseRshp.EntityId != EntityService.GetEntityId(session, targetEntity.TestCaseVerifyUseCaseRshp))
				{
					// Reloading is skipped when the edge already references the entity with this
					// id.
					targetEntity.TestCaseVerifyUseCaseRshp = EntityService.QueryEntity<TestCaseVerifyUseCaseRshp>(session, sourceViewData.TestCaseVerifyUseCaseRshp.EntityId);
				}

				// Update nested entity.
				ViewDataServiceFactory.UpdateViewData(session, sourceViewData.TestCaseVerifyUseCaseRshp);
			}
			// The edge is saved after the nested insert or update, so its reference points at the
			// relationship handled above.
			session.SaveOrUpdate(targetEntity);
		}

		/// <inheritdoc/>
		protected override TestCaseVerifyUseCaseLink CreateEntity(RiaSession session, object parentEntity, TestCaseVerifyUseCaseLinkViewData sourceViewData)
		{
			TestCaseVerifyUseCaseLink newEntity = CreateEntity(session, parentEntity);
			// Unlike the associated project user service, the stereotype here is looked up by a
			// name string, not by type.
			newEntity.Name = string.Empty;
			newEntity.StereoType = session.GetGlobalStereoTypeByName("TestCaseVerifyUseCaseLink");
			return newEntity;
		}

		/// <inheritdoc/>
		protected override TestCaseVerifyUseCaseLink CreateEntity(RiaSession session, object parentEntity)
		{
			TestCaseVerifyUseCaseLink result = null;
			// A use case diagram is recognised by exact comparison of the full type name, so a
			// derived type with a different name does not match here. It is cast to
			// AbstractDomainEntityWrapper and becomes the owner through SetOwnerWrapper.
			if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")
			{
				AbstractDomainEntityWrapper specificEntity = (AbstractDomainEntityWrapper)parentEntity;
				result = new TestCaseVerifyUseCaseLink(session);
				result.SetOwnerWrapper(specificEntity);
			}
			else if (parentEntity is IElement)
			{
				// An IElement is set as the Parent of Instance. Another domain entity wrapper is
				// unwrapped and tried again. Any other non-null parent gives null.
				IElement specificEntity = (IElement)parentEntity;
				result = new TestCaseVerifyUseCaseLink(session);
				result.Instance.Parent = specificEntity;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return result;
		}

		/// <summary>
		/// Loads entities that should be part of this view data as defined by the entity extension mechanism.
		/// </summary>
		/// <param name="session">The current session.</param>
		/// <param name="parentViewDataType">Type of the parent of entities that should be part of this one.</param>
		/// <param name="extensionPointName">The name of the extension point.</param>
		/// <param name="parentEntity">The instance of the parent of entities that should be part of this one.</param>
		/// <param name="filter">list of filters to be applied while fetching from the database.</param>
		public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
		{
			// Both blocks require the UseCaseDiagramWindowData parent type and the
			// "AdditionalEdges" extension point, and they differ only in whether the parent is the
			// diagram or its revision. Because this is an iterator, no check runs until the result
			// is enumerated. Any other combination gives an empty sequence.
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDiagramWindowData" && extensionPointName == "AdditionalEdges" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")
			{
				AbstractDomainEntityWrapper extendedEntity = (AbstractDomainEntityWrapper)parentEntity;
				// GetItems receives the diagram children of the edge type under the
				// "DiagramChildWrappers" name, together with the filter. Each edge is paired with
				// the view data type used to render it.
				foreach (TestCaseVerifyUseCaseLink nr in GetItems<TestCaseVerifyUseCaseLink>(session, extendedEntity.GetDiagramChildWrappers<TestCaseVerifyUseCaseLink>(session), "DiagramChildWrappers", filter))
				{
					yield return new KeyValuePair<object, Type>(nr, typeof(TestCaseVerifyUseCaseLinkViewData));
				}
			}
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDiagramWindowData" && extensionPointName == "AdditionalEdges" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseDiagramRevision")
			{
				AbstractDomainEntityWrapperRevision extendedEntity = (AbstractDomainEntityWrapperRevision)parentEntity;
				// For a revision, the same child lookup is made through the revision extension
				// class, called in static form.
				foreach (TestCaseEntityWrapperRevisions.TestCaseVerifyUseCaseLinkRevision nr in GetItems<TestCaseEntityWrapperRevisions.TestCaseVerifyUseCaseLinkRevision>(session, EntityRevisions.AbstractDomainEntityWrapperRevisionExtension.GetDiagramChildWrappers<TestCaseEntityWrapperRevisions.TestCaseVerifyUseCaseLinkRevision>(extendedEntity, session), "DiagramChildWrappers", filter))
				{
					yield return new KeyValuePair<object, Type>(nr, typeof(TestCaseVerifyUseCaseLinkViewData));
				}
			}
		}

	}
}
