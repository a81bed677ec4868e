/*
 * Converts test-case control links, which are diagram edges between a source and a target diagram
 * element, between stored entities or their revisions and TestCaseControlLinkViewData.
 * CopyFromEntity and CopyFromEntityRevision read layout, label, endpoint and stereotype data from
 * the wrapped Instance and build nested semantic and edge-label view data through
 * ViewDataServiceFactory. CopyToEntity writes the same fields back, inserts or updates the nested
 * control flow, and saves the link. CreateEntity picks an owner from the parent's runtime type.
 * LoadExtendingEntities yields the links held by use-case and requirements diagrams, or their
 * revisions, for the "AdditionalEdges" extension point.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.TestCaseComponent
{
	namespace TestCaseViewDataServices
	{
		#region TestCaseControlLinkViewDataService
		
		//
		// Constants (supported attributes and associations)
		// ~~~~~~~~~    ~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~
		//
		//  Attached Entities:
		//    Name: "DiagramChildWrappers"; ParentViewDataType: "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDiagramWindowData"; ExtensionPointName: "AdditionalEdges"; ParentEntityType:"Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram"
		//    Name: "DiagramChildWrapperRevisions"; ParentViewDataType: "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDiagramWindowData"; ExtensionPointName: "AdditionalEdges"; ParentEntityType:"Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseDiagramRevision"
		//    Name: "DiagramChildWrappers"; ParentViewDataType: "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramWindowData"; ExtensionPointName: "AdditionalEdges"; ParentEntityType:"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram"
		//    Name: "DiagramChildWrapperRevisions"; ParentViewDataType: "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramWindowData"; ExtensionPointName: "AdditionalEdges"; ParentEntityType:"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision"
		//
		#region TestCaseControlLinkViewDataService
		public class TestCaseControlLinkViewDataService : EntityAndRevisionViewDataServiceBase<TestCaseControlLinkViewData, TestCaseControlLink, TestCaseControlLinkRevision>
		{
			/// <summary>
			/// Fills the view data from a live link. With a null sourceEntity it instead builds an
			/// empty template tied to the parent, with initialised child view data.
			/// </summary>
			protected override void CopyFromEntity(RiaSession session, TestCaseControlLinkViewData resultViewData, object parentEntity, TestCaseControlLink sourceEntity, System.Type entityType, int depth, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
			{
				// Nested semantic view data is built one level shallower than the link itself,
				// clamped at zero: depth 2 gives 1, depth 1 gives 0, and depth 0 gives Max(0, -1)
				// = 0 rather than -1.
				int semanticDepth = System.Math.Max(0, depth - 1);
				object semanticParent = parentEntity;
				if (sourceEntity != null)
				{
					GrandChildCounts grandChildCounts = null;
					if (depth == 1)
					{
						EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
						grandChildCounts = GetGrandChildCounts(session, entityId);
					}
					// These plain layout and label fields come from the wrapped Instance, not from
					// the wrapper, and are copied one to one.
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
					// Endpoint ids are set only when the endpoint exists. A missing source or
					// target leaves whatever value the view data already held.
					if (sourceEntity.Instance.Target != null)
					{
						resultViewData.TargetNodeId = EntityService.GetEntityId(session, sourceEntity.Instance.Target);
					}
					if (sourceEntity.Instance.Source != null)
					{
						resultViewData.SourceNodeId = EntityService.GetEntityId(session, sourceEntity.Instance.Source);
					}
					// Id and name are copied together, so the client gets a readable stereotype
					// name without a second lookup.
					if (sourceEntity.Instance.StereoType != null)
					{
						resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
						resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
					}
					// A link without a control flow leaves TestCaseControlFlow unset here, unlike
					// the null-entity branch, which always initialises one.
					if (sourceEntity.TestCaseControlFlow != null)
					{
						resultViewData.TestCaseControlFlow = ViewDataServiceFactory.QueryViewData<TestCaseControlLinkSemanticViewData>(session, sourceEntity.TestCaseControlFlow, semanticDepth, filter, grandChildCounts);
					}
					// The edge-label view data is queried at the full depth, not semanticDepth,
					// and also receives entityType.
					resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.QueryViewData<LinkEdgeLabelViewData>(session, sourceEntity.Instance, entityType, depth, filter);
					//
					// Fetch entities holding extension points
					//
					if (sourceEntity.RequirementsDiagram != null)
					{
						resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.RequirementsDiagram);
					}
					else
					{
						if (sourceEntity.UseCaseDiagram != null)
						{
							resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.UseCaseDiagram);
						}
					}
				}
				else
				{
					// Template branch: the new link's owner is the parent itself, so a later
					// insert can find where the link belongs.
					if (parentEntity != null)
					{
						resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
					}
					// InitViewData is used instead of QueryViewData because there is no stored
					// control flow to read. semanticParent is simply parentEntity.
					resultViewData.TestCaseControlFlow = ViewDataServiceFactory.InitViewData<TestCaseControlLinkSemanticViewData>(session, semanticParent, semanticDepth, filter);
					resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.InitViewData<LinkEdgeLabelViewData>(session, parentEntity, entityType, depth, filter);
				}
			}
			
			/// <summary>
			/// Fills the view data from a historical revision using the same field mapping as
			/// CopyFromEntity. It sets no owner id and passes no entityType to the edge-label
			/// query.
			/// </summary>
			protected override void CopyFromEntityRevision(RiaSession session, TestCaseControlLinkViewData resultViewData, object parentEntity, TestCaseControlLinkRevision sourceEntity, int depth, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
			{
				// Same depth rule as the live-entity path: depth 1 yields 0 for nested data, and
				// the result never drops below 0.
				int semanticDepth = System.Math.Max(0, depth - 1);
				if (sourceEntity != null)
				{
					GrandChildCounts grandChildCounts = null;
					if (depth == 1)
					{
						EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
						grandChildCounts = GetGrandChildCounts(session, entityId);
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
					if (sourceEntity.Instance.Source != null)
					{
						resultViewData.SourceNodeId = EntityService.GetEntityId(session, sourceEntity.Instance.Source);
					}
					if (sourceEntity.Instance.StereoType != null)
					{
						resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
						resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
					}
					if (sourceEntity.TestCaseControlFlow != null)
					{
						resultViewData.TestCaseControlFlow = ViewDataServiceFactory.QueryViewData<TestCaseControlLinkSemanticViewData>(session, sourceEntity.TestCaseControlFlow, semanticDepth, filter, grandChildCounts);
					}
					resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.QueryViewData<LinkEdgeLabelViewData>(session, sourceEntity.Instance, depth, filter);
				}
			}
			
			/// <summary>
			/// Writes client edits into a link and persists it. The nested control flow is stored
			/// first, so the saved link refers to a stored child.
			/// </summary>
			protected override void CopyToEntity(RiaSession session, TestCaseControlLink targetEntity, TestCaseControlLinkViewData sourceViewData)
			{
				if (sourceViewData.StereoTypeId == null)
				{
					IStereoType stereoType = session.GetProject().GetStereoTypeByName(session, "TestCaseControlLink");
					sourceViewData.StereoTypeId = EntityService.GetEntityId(session, stereoType);
					sourceViewData.StereoTypeName = stereoType.Name;
				}
				// The link's name is cleared on every save, whatever the view data holds.
				targetEntity.Name  = "";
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
				// Endpoints and stereotype are reloaded from their ids rather than taken from the
				// client, so the link references session-bound entities.
				targetEntity.Instance.Source = EntityService.QueryEntity<IDiagramElement>(session, sourceViewData.SourceNodeId);
				targetEntity.Instance.Target = EntityService.QueryEntity<IDiagramElement>(session, sourceViewData.TargetNodeId);
				targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
				// Three cases for the nested control flow: none in the view data detaches it, a
				// transient one is inserted, and an existing one is rebound if needed and then
				// updated.
				if (sourceViewData.TestCaseControlFlow == null)
				{
					targetEntity.TestCaseControlFlow = null;
				}
				else
				{
					if (sourceViewData.TestCaseControlFlow.IsTransient)
					{
						// A transient control flow has no entity yet. It is inserted first, and
						// the new id is used to load the entity that the link then references.
						EntityId entityId =
							 ViewDataServiceFactory.InsertViewData(session, sourceViewData.TestCaseControlFlow);
						targetEntity.TestCaseControlFlow = EntityService.QueryEntity<TestCaseControlFlow>(session, entityId);
					}
					else
					{
						// The link is repointed only when it has no control flow yet or the ids
						// differ. This avoids needlessly replacing a reference that already
						// matches.
						if (targetEntity.TestCaseControlFlow == null || sourceViewData.TestCaseControlFlow.EntityId != EntityService.GetEntityId(session, targetEntity.TestCaseControlFlow))
						{
							targetEntity.TestCaseControlFlow = EntityService.QueryEntity<TestCaseControlFlow>(session, sourceViewData.TestCaseControlFlow.EntityId);
						}
						// The child's own fields are pushed even when the reference was unchanged,
						// so edits made inside the control flow are saved too.
						ViewDataServiceFactory.UpdateViewData(session, sourceViewData.TestCaseControlFlow);
					}
				}
				// Runs after any child insert or update, so the link is saved with its final
				// references.
				session.SaveOrUpdate(targetEntity);
			}
			
			/// <summary>
			/// Creates the link through the parent-based overload, then assigns the global
			/// "TestCaseControlLink" stereotype to the new entity.
			/// </summary>
			protected override TestCaseControlLink CreateEntity(RiaSession session, object parentEntity, TestCaseControlLinkViewData sourceViewData)
			{
				var entity = CreateEntity(session, parentEntity);
			entity.StereoType = session.GetGlobalStereoTypeByName("TestCaseControlLink");
				return entity;
			}
			
			/// <summary>
			/// Chooses how the new link is attached, testing the parent in a fixed order. A
			/// requirements or use-case diagram wrapper becomes the owner wrapper. An IElement
			/// becomes the Instance's parent. Any other IDomainEntityWrapper is unwrapped and tried
			/// again. If nothing matches, null is returned.
			/// </summary>
			protected override TestCaseControlLink CreateEntity(RiaSession session, object parentEntity)
			{
				TestCaseControlLink result = null;
				//
				// Create using AbstractDomainEntityWrapper
				//
				if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
				{
					// The parent is matched by its exact full type name, so subclasses of the
					// diagram wrapper do not take this branch.
					var parentEntUseCaseDiagram = (AbstractDomainEntityWrapper)parentEntity;
					result = new TestCaseControlLink(session);
					result.SetOwnerWrapper(parentEntUseCaseDiagram);
						return result;
				}
				// Same handling as the requirements diagram branch, for a use-case diagram parent.
				if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")
				{
					var parentEntUseCaseDiagram = (AbstractDomainEntityWrapper)parentEntity;
					result = new TestCaseControlLink(session);
					result.SetOwnerWrapper(parentEntUseCaseDiagram);
						return result;
				}
				//
				// Create using IElement
				//
				var iElement = parentEntity as IElement;
				// An IElement parent is linked through the underlying instance rather than an
				// owner wrapper.
				if (iElement != null)
				{
					result = new TestCaseControlLink(session);
					result.Instance.Parent = iElement;
					return result;
				}
				//
				// Create using an ideal ancestor instead
				//
				if (typeof (IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
				{
					result = CreateEntity(session, (parentEntity as IDomainEntityWrapper).GetInstance());
				}
				// Stays null when the parent matched no rule, including when the unwrapped
				// instance matches nothing either.
				return result;
			}
			
			/// <summary>
			/// Lazy iterator: no check or query runs until the caller enumerates the result. The
			/// four blocks are tested one after another on the view-data type, the extension point
			/// and the parent's exact runtime type name. Each match yields the parent's links
			/// paired with TestCaseControlLinkViewData, which is also the type used for revisions,
			/// and an unmatched combination yields nothing.
			/// </summary>
			public static IEnumerable<KeyValuePair<object, System.Type>> LoadExtendingEntities(RiaSession session, System.Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
			{
				//
				// For object "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram" and data type "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDiagramWindowData" and extension point "AdditionalEdges"
				//
				if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDiagramWindowData" && extensionPointName == "AdditionalEdges" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")
				{
					// A live use-case diagram yields live TestCaseControlLink children, passed
					// through the filter under the "DiagramChildWrappers" name.
					var entity = (AbstractDomainEntityWrapper)parentEntity;
					foreach (var item in GetItems(session, entity.GetDiagramChildWrappers<TestCaseControlLink>(session), "DiagramChildWrappers", filter))
					{
						yield return new KeyValuePair<object, System.Type>(item, typeof (TestCaseControlLinkViewData));
					}
				}
				//
				// For object "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseDiagramRevision" and data type "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDiagramWindowData" and extension point "AdditionalEdges"
				//
				if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDiagramWindowData" && extensionPointName == "AdditionalEdges" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseDiagramRevision")
				{
					// A use-case diagram revision is read through the revision wrapper and yields
					// TestCaseControlLinkRevision children instead of live links.
					var entity = (AbstractDomainEntityWrapperRevision)parentEntity;
					foreach (var item in GetItems(session, entity.GetDiagramChildWrappers<TestCaseControlLinkRevision>(session), "DiagramChildWrappers", filter))
					{
						yield return new KeyValuePair<object, System.Type>(item, typeof (TestCaseControlLinkViewData));
					}
				}
				//
				// For object "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram" and data type "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramWindowData" and extension point "AdditionalEdges"
				//
				if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramWindowData" && extensionPointName == "AdditionalEdges" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
				{
					// Requirements diagram case: live links come from the diagram's child
					// wrappers, as in the use-case diagram case.
					var entity = (AbstractDomainEntityWrapper)parentEntity;
					foreach (var item in GetItems(session, entity.GetDiagramChildWrappers<TestCaseControlLink>(session), "DiagramChildWrappers", filter))
					{
						yield return new KeyValuePair<object, System.Type>(item, typeof (TestCaseControlLinkViewData));
					}
				}
				//
				// For object "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision" and data type "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramWindowData" and extension point "AdditionalEdges"
				//
				if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramWindowData" && extensionPointName == "AdditionalEdges" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision")
				{
					// A requirements diagram revision yields revision children, and they are still
					// paired with the same view-data type as live links.
					var entity = (AbstractDomainEntityWrapperRevision)parentEntity;
					foreach (var item in GetItems(session, entity.GetDiagramChildWrappers<TestCaseControlLinkRevision>(session), "DiagramChildWrappers", filter))
					{
						yield return new KeyValuePair<object, System.Type>(item, typeof (TestCaseControlLinkViewData));
					}
				}
			}
		}
		#endregion
		#endregion
	}
}
