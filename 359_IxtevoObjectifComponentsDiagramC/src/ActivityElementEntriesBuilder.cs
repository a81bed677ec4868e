/*
 * Builds context entries for one activity element, one entry for each flow attached to it,
 * describing the element at the other end and the link. The public entry point runs four passes in
 * a fixed order: outgoing control flows, incoming control flows, outgoing object flows, then
 * incoming object flows. Every pass appends to the same list owned by the caller. A flow yields an
 * entry only when the type information lists both the flow's runtime type and the view-data type
 * picked for the other end. An element kind that a pass cannot map throws, and no later pass runs.
 */
#region Generated Code
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramServices
{
	/// <summary>
	/// Holds no instance state, so every input and the output list come in through the parameters
	/// of each call.
	/// </summary>
	public class ActivityElementEntriesBuilder
	{
		/// <summary>
		/// Full view-data type names for the node kinds. Each one is tested with
		/// ContainsViewDataType and then stored in OtherElementViewDataFullName.
		/// </summary>
		private const string ACTION_NODE_SEMANTIC_VIEW_DATA_TYPE = "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas.ActivityActionNodeSemanticViewData";
		private const string DECISION_NODE_SEMANTIC_VIEW_DATA_TYPE = "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas.ActivityDecisionNodeSemanticViewData";
		private const string INITIAL_NODE_SEMANTIC_VIEW_DATA_TYPE = "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas.ActivityInitialNodeSemanticViewData";
		private const string FINAL_NODE_SEMANTIC_VIEW_DATA_TYPE = "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas.ActivityFinalNodeSemanticViewData";
		private const string FLOW_FINAL_NODE_SEMANTIC_VIEW_DATA_TYPE = "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas.ActivityFlowFinalNodeSemanticViewData";
		private const string FORK_JOIN_NODE_SEMANTIC_VIEW_DATA_TYPE = "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas.ActivityForkJoinNodeSemanticViewData";
		private const string OBJECT_NODE_SEMANTIC_VIEW_DATA_TYPE = "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas.ActivityObjectNodeSemanticViewData";

		/// <summary>
		/// Full view-data type names for the two link kinds. They are written to
		/// RelationshipViewDataFullName and are not checked against the type information.
		/// </summary>
		private const string ACTIVITY_CONTROL_LINK_SEMANTIC_VIEW_DATA_TYPE = "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas.ActivityControlLinkSingleSemanticViewData";
		private const string ACTIVITY_OBJECT_LINK_SEMANTIC_VIEW_DATA_TYPE = "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas.ActivityObjectLinkSingleSemanticViewData";

		/// <summary>
		/// Appends to entryViewDatas and never clears it, so entries already in the list stay ahead
		/// of the new ones. If no flow matches, the list is left unchanged. New entries are ordered
		/// by the pass order below, then by each flow collection's enumeration order.
		/// </summary>
		public void BuildActivityElementEntries(
			RiaSession session,
			ModelActivityElement activityElement,
			List<ShowNodeContextEntryViewData> entryViewDatas,
			ViewDataTypeInformation viewDataTypeInformation)
		{
			// If a pass throws on an unmapped element kind, entries added by earlier passes, and
			// by earlier flows of the same pass, stay in the list.
			BuildOutgoingControlFlowEntries(session, activityElement, viewDataTypeInformation, entryViewDatas);
			BuildIncomingControlFlowEntries(session, activityElement, viewDataTypeInformation, entryViewDatas);
			BuildOutgoingObjectFlowEntries(session, activityElement, viewDataTypeInformation, entryViewDatas);
			BuildIncomingObjectFlowEntries(session, activityElement, viewDataTypeInformation, entryViewDatas);
		}

		private void BuildOutgoingControlFlowEntries(
			RiaSession session,
			ModelActivityElement activityElement,
			ViewDataTypeInformation viewDataTypeInformation,
			List<ShowNodeContextEntryViewData> entryViewDatas)
		{
			// Takes only control flows; outgoing object flows are handled by
			// BuildOutgoingObjectFlowEntries.
			foreach (var activityFlow in activityElement.OutgoingModelActivityFlow.Where(a => a.Kind == ActivityFlowKind.ControlFlow))
			{
				// A flow whose runtime type the type information does not list is skipped before
				// its target is read, so that target's kind is never checked and cannot throw.
				if (viewDataTypeInformation.ContainsEntityType(activityFlow.GetType()))
				{

					var activityElementTarget = activityFlow.TargetModelActivityElement;

					string semanticType;
					// A control flow may reach six node kinds. Object, or any other kind, ends the
					// whole build with an exception instead of being skipped.
					switch (activityElementTarget.Kind)
					{
						case ActivityElementKind.Action:
							semanticType = ACTION_NODE_SEMANTIC_VIEW_DATA_TYPE;
							break;
						case ActivityElementKind.Control_Activity_Final:
							semanticType = FINAL_NODE_SEMANTIC_VIEW_DATA_TYPE;
							break;
						case ActivityElementKind.Control_Activity_Initial:
							semanticType = INITIAL_NODE_SEMANTIC_VIEW_DATA_TYPE;
							break;
						case ActivityElementKind.Control_Decision:
							semanticType = DECISION_NODE_SEMANTIC_VIEW_DATA_TYPE;
							break;
						case ActivityElementKind.Control_Flow_Final:
							semanticType = FLOW_FINAL_NODE_SEMANTIC_VIEW_DATA_TYPE;
							break;
						case ActivityElementKind.Control_ForkJoin:
							semanticType = FORK_JOIN_NODE_SEMANTIC_VIEW_DATA_TYPE;
							break;
						default:
							throw new Exception (string.Format ("unknown ActivityElementKind '{0}'", activityElementTarget.Kind));
					}

					// A mapped kind can still be dropped here when its view-data type is not
					// registered. For example, a flow into a fork/join node is skipped if the
					// fork/join type name is absent.
					if (!viewDataTypeInformation.ContainsViewDataType (semanticType))
						continue;

					// ContextElementId is the inspected element and the OtherElement fields
					// describe the target. A flow into a decision node gives
					// OtherElementViewDataFullName set to the decision-node type, the control-link
					// type as the relationship and direction OutgoingControlFlow.
					var entryViewData = new ShowNodeContextEntryViewData
					{
						ContextElementId = EntityService.GetEntityId (session, activityElement),

						RelationshipStereotypeName = activityFlow.StereoType.Name,
						RelationshipName = activityFlow.Name,
						RelationshipId = EntityService.GetEntityId (session, activityFlow),
						RelationshipViewDataFullName = ACTIVITY_CONTROL_LINK_SEMANTIC_VIEW_DATA_TYPE,

						OtherElementStereotypeName = activityElementTarget.StereoType.Name,
						OtherElementName = activityElementTarget.Name,
						OtherElementId = EntityService.GetEntityId (session, activityElementTarget),
						OtherElementViewDataFullName = semanticType,

						DirectionName = "OutgoingControlFlow"
					};
					entryViewDatas.Add (entryViewData);
				}
			}
		}

		/// <summary>
		/// Mirrors the outgoing control pass, but walks IncomingModelActivityFlow and describes
		/// each flow's source instead of its target.
		/// </summary>
		private void BuildIncomingControlFlowEntries(
			RiaSession session,
			ModelActivityElement activityElement,
			ViewDataTypeInformation viewDataTypeInformation,
			List<ShowNodeContextEntryViewData> entryViewDatas)
		{
			foreach (var activityFlow in activityElement.IncomingModelActivityFlow.Where(a => a.Kind == ActivityFlowKind.ControlFlow))
			{
				if (viewDataTypeInformation.ContainsEntityType(activityFlow.GetType()))
				{

					// The source is the element at the other end; the inspected element still
					// fills ContextElementId.
					var activityElementSource = activityFlow.SourceModelActivityElement;

					string semanticType;
					switch (activityElementSource.Kind)
					{
						case ActivityElementKind.Action:
							semanticType = ACTION_NODE_SEMANTIC_VIEW_DATA_TYPE;
							break;
						case ActivityElementKind.Control_Activity_Final:
							semanticType = FINAL_NODE_SEMANTIC_VIEW_DATA_TYPE;
							break;
						case ActivityElementKind.Control_Activity_Initial:
							semanticType = INITIAL_NODE_SEMANTIC_VIEW_DATA_TYPE;
							break;
						case ActivityElementKind.Control_Decision:
							semanticType = DECISION_NODE_SEMANTIC_VIEW_DATA_TYPE;
							break;
						case ActivityElementKind.Control_Flow_Final:
							semanticType = FLOW_FINAL_NODE_SEMANTIC_VIEW_DATA_TYPE;
							break;
						case ActivityElementKind.Control_ForkJoin:
							semanticType = FORK_JOIN_NODE_SEMANTIC_VIEW_DATA_TYPE;
							break;
						default:
							throw new Exception (string.Format ("unknown ActivityElementKind '{0}'", activityElementSource.Kind));
					}

					// Same filter as the outgoing pass: a mapped source kind whose view-data type
					// is not registered is skipped without an entry.
					if (!viewDataTypeInformation.ContainsViewDataType (semanticType))
						continue;

					// Apart from the source's data, the direction name is the only field that
					// differs from an outgoing control entry.
					var entryViewData = new ShowNodeContextEntryViewData
					{
						ContextElementId = EntityService.GetEntityId (session, activityElement),
						RelationshipStereotypeName = activityFlow.StereoType.Name,
						RelationshipName = activityFlow.Name,
						RelationshipId = EntityService.GetEntityId (session, activityFlow),
						RelationshipViewDataFullName = ACTIVITY_CONTROL_LINK_SEMANTIC_VIEW_DATA_TYPE,
						OtherElementStereotypeName = activityElementSource.StereoType.Name,
						OtherElementName = activityElementSource.Name,
						OtherElementId = EntityService.GetEntityId (session, activityElementSource),
						OtherElementViewDataFullName = semanticType,
						DirectionName = "IncomingControlFlow"
					};
					entryViewDatas.Add (entryViewData);
				}
			}
		}

		/// <summary>
		/// Object-flow version of the outgoing control pass; entries use the object-link type as
		/// the relationship.
		/// </summary>
		private void BuildOutgoingObjectFlowEntries(
			RiaSession session,
			ModelActivityElement activityElement,
			ViewDataTypeInformation viewDataTypeInformation,
			List<ShowNodeContextEntryViewData> entryViewDatas)
		{
			foreach (var activityFlow in activityElement.OutgoingModelActivityFlow.Where(a => a.Kind == ActivityFlowKind.ObjectFlow))
			{
				if (viewDataTypeInformation.ContainsEntityType(activityFlow.GetType()))
				{

					var activityElementTarget = activityFlow.TargetModelActivityElement;

					string semanticType;
					// Object flows map only Action and Object ends. A decision node or any other
					// control node at the end of an object flow throws.
					switch (activityElementTarget.Kind)
					{
						case ActivityElementKind.Action:
							semanticType = ACTION_NODE_SEMANTIC_VIEW_DATA_TYPE;
							break;
						case ActivityElementKind.Object:
							semanticType = OBJECT_NODE_SEMANTIC_VIEW_DATA_TYPE;
							break;
						default:
							throw new Exception (string.Format ("unknown ActivityElementKind '{0}'", activityElementTarget.Kind));
					}

					// A mapped target whose view-data type is not registered is skipped here,
					// before any entry is built.
					if (!viewDataTypeInformation.ContainsViewDataType (semanticType))
						continue;

					var entryViewData = new ShowNodeContextEntryViewData
					{
						ContextElementId = EntityService.GetEntityId (session, activityElement),

						RelationshipStereotypeName = activityFlow.StereoType.Name,
						RelationshipName = activityFlow.Name,
						RelationshipId = EntityService.GetEntityId (session, activityFlow),
						RelationshipViewDataFullName = ACTIVITY_OBJECT_LINK_SEMANTIC_VIEW_DATA_TYPE,

						OtherElementStereotypeName = activityElementTarget.StereoType.Name,
						OtherElementName = activityElementTarget.Name,
						OtherElementId = EntityService.GetEntityId (session, activityElementTarget),
						OtherElementViewDataFullName = semanticType,

						DirectionName = "OutgoingObjectFlow"
					};
					entryViewDatas.Add (entryViewData);
				}
			}
		}

		/// <summary>
		/// Object-flow version of the incoming control pass; the source's kind must be Action or
		/// Object, or the build throws.
		/// </summary>
		private void BuildIncomingObjectFlowEntries(
			RiaSession session,
			ModelActivityElement activityElement,
			ViewDataTypeInformation viewDataTypeInformation,
			List<ShowNodeContextEntryViewData> entryViewDatas)
		{
			foreach (var activityFlow in activityElement.IncomingModelActivityFlow.Where(a => a.Kind == ActivityFlowKind.ObjectFlow))
			{
				if (viewDataTypeInformation.ContainsEntityType(activityFlow.GetType()))
				{

					var activityElementSource = activityFlow.SourceModelActivityElement;

					string semanticType;
					switch (activityElementSource.Kind)
					{
						case ActivityElementKind.Action:
							semanticType = ACTION_NODE_SEMANTIC_VIEW_DATA_TYPE;
							break;
						case ActivityElementKind.Object:
							semanticType = OBJECT_NODE_SEMANTIC_VIEW_DATA_TYPE;
							break;
						default:
							throw new Exception (string.Format ("unknown ActivityElementKind '{0}'", activityElementSource.Kind));
					}

					if (!viewDataTypeInformation.ContainsViewDataType (semanticType))
						continue;

					var entryViewData = new ShowNodeContextEntryViewData
					{
						ContextElementId = EntityService.GetEntityId (session, activityElement),
						RelationshipStereotypeName = activityFlow.StereoType.Name,
						RelationshipName = activityFlow.Name,
						RelationshipId = EntityService.GetEntityId (session, activityFlow),
						RelationshipViewDataFullName = ACTIVITY_OBJECT_LINK_SEMANTIC_VIEW_DATA_TYPE,
						OtherElementStereotypeName = activityElementSource.StereoType.Name,
						OtherElementName = activityElementSource.Name,
						OtherElementId = EntityService.GetEntityId (session, activityElementSource),
						OtherElementViewDataFullName = semanticType,
						DirectionName = "IncomingObjectFlow"
					};
					entryViewDatas.Add (entryViewData);
				}
			}
		}
	}
}
#endregion Generated Code
