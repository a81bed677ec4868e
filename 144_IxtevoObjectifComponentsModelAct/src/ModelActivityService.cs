using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityServices
{
    using ModelActivityCommon;
    /// <summary>
    /// The service has no fields, so it keeps no state between calls; everything it reads or writes
    /// goes through the session passed to each operation.
    /// </summary>
    public class ModelActivityService : IModelService
    {
        #region IModelService Implementation
        
        /// <summary>
        /// Matches operationId by plain string equality, so matching is exact and case-sensitive;
        /// "refineaction" or a null id fall through to the final exception. Every branch either
        /// assigns result or throws, but several handlers return null, so a null result does not
        /// mean failure.
        /// </summary>
        public ViewData ExecuteCommand(String operationId, RiaSession session, Object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result = null;

            if (operationId == "RefineAction")
            {
                result = RefineAction(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "DeleteRefinement")
            {
                result = DeleteRefinement(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "DeleteActionNode")
            {
                result = DeleteActionNode(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "DeleteModelActivityDiagram")
            {
                result = DeleteModelActivityDiagram(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "GetDiagramWithRefinedAction")
            {
                result = GetDiagramWithRefinedAction(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "GetRefiningDiagram")
            {
                result = GetRefiningDiagram(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "AddActionNodeWithNodeReferences")
            {
                result = AddActionNodeWithNodeReferences(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "AddInitialNodeWithNodeReferences")
            {
                result = AddInitialNodeWithNodeReferences(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "AddDecisionNodeWithNodeReferences")
            {
                result = AddDecisionNodeWithNodeReferences(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "AddFinalNodeWithNodeReferences")
            {
                result = AddFinalNodeWithNodeReferences(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "AddFlowFinalNodeWithNodeReferences")
            {
                result = AddFlowFinalNodeWithNodeReferences(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "AddForkJoinNodeWithNodeReferences")
            {
                result = AddForkJoinNodeWithNodeReferences(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "AddObjectNodeWithNodeReferences")
            {
                result = AddObjectNodeWithNodeReferences(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "CreateDiagramFromPackageOrPattern")
            {
                result = CreateDiagramFromPackageOrPattern(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                // Reached for any unlisted id, including null; the id is embedded in the message,
                // and a null id shows as an empty slot.
                throw new Exception(String.Format("Unknown operation id: {0}", operationId));
            }

            return result;
        }

        #endregion

        #region Service Operation Implementation

        /// <summary>
        /// Creates a new ActivityDiagram that refines the action behind the given node and returns
        /// the window data for it. The diagram joins the same ModelActivity as the action and takes
        /// the action's name, and its RefinedModelActivityElement points back at the action;
        /// GetDiagramWithRefinedAction reads that link to navigate back up. Several diagrams may
        /// end up refining the same action, since nothing here checks for an existing one.
        /// </summary>
        public ViewData RefineAction(RiaSession session, Object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result = null;

            // A null contextEntity also fails the is test, so it throws the same ArgumentException
            // as a wrong type.
            if (!(contextEntity is ActivityActionNode))
            {
                throw new ArgumentException("contextEntity is not an ActivityActionNode");
            }

            // A node without a semantic element cannot be refined, because the new diagram takes
            // its activity, name and back link from that element.
            ModelActivityElement actionNode = ((ActivityActionNode)contextEntity).ActivityElement;
            if (actionNode == null)
            {
                throw new Exception("actionNode has not a semantic Element");
            }

            // Looked up by name in the session's project before anything is created, so a missing
            // stereotype aborts without saving a partial diagram.
            IStereoType diagramStereotype = session.GetProject().GetStereoTypeByName(session, STEREOTYPE.ACTIVITY_DIAGRAM);
            if (diagramStereotype == null)
            {
                throw new Exception(String.Format("Can't find stereotype {0}", STEREOTYPE.ACTIVITY_DIAGRAM));
            }

            ActivityDiagram activityDiagram = new ActivityDiagram(session)
            {
                Activity = actionNode.ModelActivity,
                RefinedModelActivityElement = actionNode,
                Name = actionNode.Name,
                StereoType = diagramStereotype
            };
            // The diagram is saved before the window data is built from it.
            session.SaveOrUpdate(activityDiagram);

            // Return ActivityDiagramWindowData
            result = ViewDataServiceFactory.QueryViewData<ActivityDiagramWindowData>(session, activityDiagram, 1);

            // The third argument 1 is the same one passed by the other two navigation operations;
            // CreateDiagramFromPackageOrPattern passes 0 instead.
            return result;
        }

        /// <summary>
        /// Removes the refining diagram of the action behind the given node but leaves the action
        /// element itself in place. A context that is not an ActivityActionNode is ignored without
        /// error, and the result is null in every case that does not throw.
        /// </summary>
        public ViewData DeleteRefinement(RiaSession session, Object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (contextEntity is ActivityActionNode)
            {
                ModelActivityElement actionNode = ((ActivityActionNode)contextEntity).ActivityElement;
                if (actionNode == null)
                {
                    throw new Exception("actionNode has not a semantic Element");
                }

                // Only the first refining diagram returned is deleted. If an action is refined by
                // several diagrams, each call removes one of them.
                ActivityDiagram refiningDiagram = actionNode.GetRefiningActivityDiagram(session).FirstOrDefault();
                if (refiningDiagram != null)
                {
                    // Passing an ActivityDiagram selects the protected three-argument overload,
                    // which does the real deletion, rather than the public four-argument
                    // operation.
                    DeleteModelActivityDiagram(session, refiningDiagram, filter);
                }
            }

            return null;
        }

        /// <summary>
        /// Deletes the action behind an action node together with everything under its refinement.
        /// Other context types are ignored and null is returned.
        /// </summary>
        public ViewData DeleteActionNode(RiaSession session, Object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (contextEntity is ActivityActionNode)
            {
                ModelActivityElement actionNode = ((ActivityActionNode)contextEntity).ActivityElement;
                if (actionNode == null)
                {
                    throw new Exception("actionNode has not a semantic Element");
                }

                // Delete the subdiagramm when existing
                ActivityDiagram refiningDiagram = actionNode.GetRefiningActivityDiagram(session).FirstOrDefault();
                // The refinement is found and deleted first because the lookup starts from
                // actionNode; deleting the element first would leave nothing to look it up from.
                if (refiningDiagram != null)
                {
                    DeleteModelActivityDiagram(session, refiningDiagram, filter);
                }

                // Only the semantic element is handed to session.Delete; the ActivityActionNode
                // object itself is never passed to Delete here.
                session.Delete(actionNode);
            }

            return null;
        }

        /// <summary>
        /// Public entry for deleting a diagram. A context that is not an ActivityDiagram, including
        /// null, is ignored, and null is returned either way.
        /// </summary>
        public ViewData DeleteModelActivityDiagram(RiaSession session, Object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (contextEntity is ActivityDiagram)
            {
                DeleteModelActivityDiagram(session, (ActivityDiagram)contextEntity, filter);
            }

            return null;
        }

        /// <summary>
        /// Navigates from a refining diagram up to the diagram that contains a node for the action
        /// it refines. Example: diagram D refines action A, A is shown by node N, and N lies on
        /// diagram P, so the window data for P is returned. A diagram that refines nothing yields
        /// null instead of an exception.
        /// </summary>
        public ViewData GetDiagramWithRefinedAction(RiaSession session, Object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (!(contextEntity is ActivityDiagram))
            {
                throw new ArgumentException("contextEntity is not an ActivityDiagram");
            }

            ModelActivityElement refinedAction = ((ActivityDiagram)contextEntity).RefinedModelActivityElement;
            if (refinedAction == null)
            {
                return null;
            }

            // Find referenced activityActionNode ?
            ActivityActionNode actionNode = refinedAction.GetActivityActionNodes(session).FirstOrDefault();
            if (actionNode == null)
            {
                // ArgumentException is reused here for a broken model link, not only for a bad
                // argument.
                throw new ArgumentException(String.Format("Refined action {0} has no ActivityActionNode. No Diagram found to open.", refinedAction.Name));
            }

            ActivityDiagram diagram = actionNode.ActivityDiagram;
            if (diagram == null)
            {
                throw new ArgumentException(String.Format("Node for refined action {0} has no Diagram.", refinedAction.Name));
            }

            // Return ActivityDiagramWindowData
            return ViewDataServiceFactory.QueryViewData<ActivityDiagramWindowData>(session, diagram, 1);
        }

        /// <summary>
        /// Finds and opens the diagram that refines an action. The action can be given either as an
        /// ActivityActionNode, whose ActivityElement is used, or as the ModelActivityElement
        /// itself. Any other type, or a node without an element, ends in the ArgumentException
        /// below.
        /// </summary>
        public ViewData GetRefiningDiagram(RiaSession session, Object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ModelActivityElement refinedAction = null;
            ActivityActionNode node = contextEntity as ActivityActionNode;
            if (node != null)
            {
                refinedAction = node.ActivityElement;
            }

            // The two casts are independent checks; if both succeeded, the element cast runs later
            // and wins.
            ModelActivityElement action = contextEntity as ModelActivityElement;
            if (action != null)
            {
                refinedAction = action;
            }

            if (refinedAction == null)
            {
                throw new ArgumentException("Cannot find refined action element.");
            }

            // Find refining diagram
            ActivityDiagram refinedDiagram = refinedAction.GetRefiningActivityDiagram(session).FirstOrDefault();
            // Only the first refining diagram is opened when several exist.
            if (refinedDiagram == null)
            {
                // The message is built as three pipe-separated parts, ending with the action's
                // name, instead of plain text.
                throw new Exception("_MESSAGE_|ActivityActionNodeViewShowRefinement_NoRefinement|" + refinedAction.Name);
            }

            // Return ActivityDiagramWindowData
            return ViewDataServiceFactory.QueryViewData<ActivityDiagramWindowData>(session, refinedDiagram, 1);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Deletes a diagram and the model content behind it, depth first. For each action node,
        /// any diagram refining its element is deleted first by a recursive call, which in turn
        /// clears that diagram's own refinements; then the element is deleted. After that the
        /// elements behind every other node kind go, then the flows behind control and object
        /// links, then the partitions behind the lanes of every region, and the diagram last.
        /// Except for the diagram itself, only semantic entities (elements, flows, partitions) are
        /// passed to session.Delete, never the diagram-side node, link or lane objects.
        /// </summary>
        protected void DeleteModelActivityDiagram(RiaSession session, ActivityDiagram diagram, IEnumerable<Filter> filter)
        {
            // Delete the action nodes via their actual element
            foreach (ActivityActionNode child in diagram.ActivityActionNodes)
            {
                // Check refinment
                ActivityDiagram childRefiningDiagram = child.ActivityElement.GetRefiningActivityDiagram(session).FirstOrDefault();
                // Every action node reached here must have an ActivityElement, because the lookup
                // above dereferences it before this check.
                if (childRefiningDiagram != null)
                {
                    DeleteModelActivityDiagram(session, childRefiningDiagram, filter);
                }

                // The element is deleted only after its sub-diagram, since the lookup above needs
                // the element.
                session.Delete(child.ActivityElement);
            }

            // Delete rest
            foreach (ActivityObjectNode child in diagram.ActivityObjectNodes)
            {
                // Only action nodes are checked for refinements; the other node kinds simply have
                // their elements deleted.
                session.Delete(child.ActivityElement);
            }

            foreach (ActivityDecisionNode child in diagram.ActivityDecisionNodes)
            {
                session.Delete(child.ActivityElement);
            }

            foreach (ActivityFinalNode child in diagram.ActivityFinalNodes)
            {
                session.Delete(child.ActivityElement);
            }

            foreach (ActivityFlowFinalNode child in diagram.ActivityFlowFinalNodes)
            {
                session.Delete(child.ActivityElement);
            }

            foreach (ActivityForkJoinNode child in diagram.ActivityForkJoinNodes)
            {
                session.Delete(child.ActivityElement);
            }

            foreach (ActivityInitialNode child in diagram.ActivityInitialNodes)
            {
                session.Delete(child.ActivityElement);
            }

            foreach (ActivityControlLink child in diagram.ActivityControlLinks)
            {
                // Control and object links are removed through the ActivityFlow behind each link.
                session.Delete(child.ActivityFlow);
            }

            foreach (ActivityObjectLink child in diagram.ActivityObjectLinks)
            {
                session.Delete(child.ActivityFlow);
            }

            // Lanes sit inside regions, so partitions are reached two levels down; the regions and
            // lanes themselves are not passed to Delete here.
            foreach (ActivityRegion activityRegion in diagram.ActivityRegions)
            {
                foreach (ActivityLane activityLane in activityRegion.ActivityLanes)
                {
                    session.Delete(activityLane.ActivityPartition);
                }
            }

            // The diagram goes last, after everything it contains.
            session.Delete(diagram);
        }

        #endregion

        #region Node Service Operation Implementation

        /// <summary>
        /// Creates an action node from a dialog for a node that has not been saved yet, together
        /// with its semantic element and its lane references. It needs exactly one
        /// ActivityActionNodeDialogData and one or two ActivityLaneViewData among the inputs; any
        /// other view data types in the list are ignored. Nothing is returned to the caller.
        /// </summary>
        public ViewData AddActionNodeWithNodeReferences(RiaSession session, Object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result = null;

            // Get viewDatas
            if (!(contextEntity is ActivityDiagram))
            {
                throw new ArgumentException("contextEntity is not an ActivityDiagram");
            }

            // OfType filters by runtime type and skips null entries, so nulls or unrelated view
            // data in the input do not affect the count.
            ActivityActionNodeDialogData[] newNodeViewData = (from nodeViewData in inputViewDatas.OfType<ActivityActionNodeDialogData>() select nodeViewData).ToArray();
            if (newNodeViewData.Length != 1)
            {
                throw new ArgumentException("inputViewDatas must contain exact one ActivityActionNodeDialogData.");
            }

            ActivityLaneViewData[] activityLaneViewDatas = (from nodeViewData in inputViewDatas.OfType<ActivityLaneViewData>() select nodeViewData).ToArray();
            // Example: zero lanes or three lanes throw; one or two pass, and each one later yields
            // its own pair of references.
            if ((activityLaneViewDatas.Length < 1) || (activityLaneViewDatas.Length > 2))
            {
                throw new ArgumentException("inputViewDatas must contain one or two ActivityLaneViewData.");
            }

            // Services called with no entity id in viewData can only handle temporary 
            // nodes. After those nodes are saved actual nodes have to updated or deleted.
            ActivityDiagram activityDiagram = contextEntity as ActivityDiagram;
            ActivityActionNodeDialogData newNodeViewDatum = newNodeViewData[0];
            // A view datum that already has an entity id is rejected, so this operation only ever
            // creates a node and never updates one.
            if (newNodeViewDatum.EntityId != null)
            {
                throw new ArgumentException("Invalid service call, because ActivityActionNodeDialogData has an entity id. Use this service method only for temporary nodes. Call insert or update instead.");
            }

            // Set semantic element
            IStereoType stereotype = EntityService.QueryEntity(session, newNodeViewDatum.ActivityElement.Element.StereoTypeId) as IStereoType
                ?? session.GetProject().GetStereoTypeByName(session, STEREOTYPE.MODEL_ACTIVITY_ACTION);

            // The stereotype above comes from the id in the dialog's element; if QueryEntity does
            // not yield an IStereoType, the as cast gives null and the default action stereotype
            // is used. The element's Name is copied as given, without the empty-string fallback
            // that the initial, decision, final and flow-final operations apply.
            ModelActivityElement modelActivityElement = new ModelActivityElement()
            {
                ModelActivity = activityDiagram.Activity,
                Name = newNodeViewDatum.ActivityElement.Name,
                Note = newNodeViewDatum.ActivityElement.Note,
                Kind = ActivityElementKind.Action,
                StereoType = stereotype
            };

            // The element is saved first so that it exists when the node that refers to it is
            // saved.
            session.Save(modelActivityElement);
            

            // The node's own Name is left empty; the name from the dialog is set only on the
            // element.
            ActivityActionNode node = new ActivityActionNode(session)
            {
                ActivityDiagram = activityDiagram,
                ActivityElement = modelActivityElement,
                Name = string.Empty,
                StereoType = session.GetProject().GetStereoTypeByName(session, STEREOTYPE.ACTIVITY_ACTION_NODE)
            };

            // Set properties
            SetAbstractNodeProperties(node.Instance, newNodeViewDatum.BaseNodeDialog);
            
            // Geometry is copied from BaseNodeDialog before this save, so the node is stored with
            // its layout in place.
            session.Save(node);

            // Create one node reference per lane (max two, in and out)
            foreach (ActivityLaneViewData laneViewData in activityLaneViewDatas)
            {
                // Each lane gets one group element reference, owned by and pointing at the new
                // element and linked to the lane's partition, then one lane node reference tying
                // the node to that group reference and to the lane. Example: two lanes give two
                // group references and two lane node references.
                var groupElementReference = new ModelActivityGroupElementReference() { Owner = modelActivityElement, ModelActivityElement = modelActivityElement };
                SetActivityGroupElementReference(session, groupElementReference, laneViewData);
                session.Save(groupElementReference);

                var laneNodeReference = new ActivityLaneNodeReference(session) { ActivityActionNode = node, ModelActivityGroupElementReference = groupElementReference };
                SetActivityLaneNodeReference(session, laneNodeReference, laneViewData);

                session.Save(laneNodeReference);
            }

            // result is never assigned in this method, so the caller receives null after a
            // successful insert.
            return result;
        }

        /// <summary>
        /// Same flow as the action variant, for an initial node. The stereotype is always the fixed
        /// initial one, with no id taken from the view data. A null name becomes an empty string.
        /// </summary>
        public ViewData AddInitialNodeWithNodeReferences(RiaSession session, Object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result = null;

            // Get viewDatas
            if (!(contextEntity is ActivityDiagram))
            {
                throw new ArgumentException("contextEntity is not an ActivityDiagram");
            }

            ActivityInitialNodeViewData[] newNodeViewData = (from nodeViewData in inputViewDatas.OfType<ActivityInitialNodeViewData>() select nodeViewData).ToArray();
            if (newNodeViewData.Length != 1)
            {
                throw new ArgumentException("inputViewDatas must contain exact one ActivityInitialNodeViewData.");
            }

            ActivityLaneViewData[] activityLaneViewDatas = (from nodeViewData in inputViewDatas.OfType<ActivityLaneViewData>() select nodeViewData).ToArray();
            if ((activityLaneViewDatas.Length < 1) || (activityLaneViewDatas.Length > 2))
            {
                throw new ArgumentException("inputViewDatas must contain one or two ActivityLaneViewData.");
            }

            // Services called with no entity id in viewData can only handle temporary 
            // nodes. After those nodes are saved actual nodes have to updated or deleted.
            ActivityDiagram activityDiagram = contextEntity as ActivityDiagram;
            ActivityInitialNodeViewData newNodeViewDatum = newNodeViewData[0];
            if (newNodeViewDatum.EntityId != null)
            {
                throw new ArgumentException("Invalid service call, because ActivityInitialNodeViewData has an entity id. Use this service method only for temporary nodes. Call insert or update instead.");
            }

            // Set semantic element
            IStereoType stereotype = session.GetProject().GetStereoTypeByName(session, STEREOTYPE.MODEL_ACTIVITY_INITIAL);

            ModelActivityElement modelActivityElement = new ModelActivityElement()
            {
                ModelActivity = activityDiagram.Activity,
                Name = newNodeViewDatum.ActivityElement.Name ?? string.Empty,
                Note = newNodeViewDatum.ActivityElement.Note,
                Kind = ActivityElementKind.Control_Activity_Initial,
                StereoType = stereotype
            };

            session.Save(modelActivityElement);


            // Geometry is copied field by field straight from the view data's own ZIndex, Height,
            // Width, X and Y, because this input is a node view data without a BaseNodeDialog.
            ActivityInitialNode node = new ActivityInitialNode(session)
            {
                ActivityDiagram = activityDiagram,
                ActivityElement = modelActivityElement,
                Name = string.Empty,
                StereoType = session.GetProject().GetStereoTypeByName(session, STEREOTYPE.ACTIVITY_INITIAL_NODE)
            };

            
            // Set some properties
            node.Instance.ZIndex = newNodeViewDatum.ZIndex;
            node.Instance.Height = newNodeViewDatum.Height;
            node.Instance.Width = newNodeViewDatum.Width;
            node.Instance.X = newNodeViewDatum.X;
            node.Instance.Y = newNodeViewDatum.Y;
            
            // All five layout values are set before the node is saved.
            session.Save(node);

            // Create one node reference per lane (max two, in and out)
            foreach (ActivityLaneViewData laneViewData in activityLaneViewDatas)
            {
                var groupElementReference = new ModelActivityGroupElementReference() { Owner = modelActivityElement, ModelActivityElement = modelActivityElement };
                SetActivityGroupElementReference(session, groupElementReference, laneViewData);
                session.Save(groupElementReference);

                // The lane node reference points to the node through its ActivityInitialNode
                // property; each node kind uses its own property on ActivityLaneNodeReference.
                var laneNodeReference = new ActivityLaneNodeReference(session) { ActivityInitialNode = node, ModelActivityGroupElementReference = groupElementReference };
                SetActivityLaneNodeReference(session, laneNodeReference, laneViewData);

                session.Save(laneNodeReference);
            }

            return result;
        }

        /// <summary>
        /// Creates a decision node with its element and lane references in the same order as the
        /// initial node variant: fixed decision stereotype, null name replaced by an empty string,
        /// geometry read directly from the view data.
        /// </summary>
        public ViewData AddDecisionNodeWithNodeReferences(RiaSession session, Object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result = null;

            // Get viewDatas
            if (!(contextEntity is ActivityDiagram))
            {
                throw new ArgumentException("contextEntity is not an ActivityDiagram");
            }

            ActivityDecisionNodeViewData[] newNodeViewData = (from nodeViewData in inputViewDatas.OfType<ActivityDecisionNodeViewData>() select nodeViewData).ToArray();
            if (newNodeViewData.Length != 1)
            {
                throw new ArgumentException("inputViewDatas must contain exact one ActivityDecisionNodeViewData.");
            }

            ActivityLaneViewData[] activityLaneViewDatas = (from nodeViewData in inputViewDatas.OfType<ActivityLaneViewData>() select nodeViewData).ToArray();
            if ((activityLaneViewDatas.Length < 1) || (activityLaneViewDatas.Length > 2))
            {
                throw new ArgumentException("inputViewDatas must contain one or two ActivityLaneViewData.");
            }

            // Services called with no entity id in viewData can only handle temporary 
            // nodes. After those nodes are saved actual nodes have to updated or deleted.
            ActivityDiagram activityDiagram = contextEntity as ActivityDiagram;
            ActivityDecisionNodeViewData newNodeViewDatum = newNodeViewData[0];
            if (newNodeViewDatum.EntityId != null)
            {
                throw new ArgumentException("Invalid service call, because ActivityDecisionNodeViewData has an entity id. Use this service method only for temporary nodes. Call insert or update instead.");
            }

            // Set semantic element
            IStereoType stereotype = session.GetProject().GetStereoTypeByName(session, STEREOTYPE.MODEL_ACTIVITY_DECISION);

            ModelActivityElement modelActivityElement = new ModelActivityElement()
            {
                ModelActivity = activityDiagram.Activity,
                Name = newNodeViewDatum.ActivityElement.Name ?? string.Empty,
                Note = newNodeViewDatum.ActivityElement.Note,
                Kind = ActivityElementKind.Control_Decision,
                StereoType = stereotype
            };

            session.Save(modelActivityElement);


            ActivityDecisionNode node = new ActivityDecisionNode(session)
            {
                ActivityDiagram = activityDiagram,
                ActivityElement = modelActivityElement,
                Name = string.Empty,
                StereoType = session.GetProject().GetStereoTypeByName(session, STEREOTYPE.ACTIVITY_DECISION_NODE)
            };

            // Set some properties
            node.Instance.ZIndex = newNodeViewDatum.ZIndex;
            node.Instance.Height = newNodeViewDatum.Height;
            node.Instance.Width = newNodeViewDatum.Width;
            node.Instance.X = newNodeViewDatum.X;
            node.Instance.Y = newNodeViewDatum.Y;

            session.Save(node);

            // Create one node reference per lane (max two, in and out)
            foreach (ActivityLaneViewData laneViewData in activityLaneViewDatas)
            {
                var groupElementReference = new ModelActivityGroupElementReference() { Owner = modelActivityElement, ModelActivityElement = modelActivityElement };
                SetActivityGroupElementReference(session, groupElementReference, laneViewData);
                session.Save(groupElementReference);

                // One reference pair is created per lane, linked through ActivityDecisionNode.
                var laneNodeReference = new ActivityLaneNodeReference(session) { ActivityDecisionNode = node, ModelActivityGroupElementReference = groupElementReference };
                SetActivityLaneNodeReference(session, laneNodeReference, laneViewData);

                session.Save(laneNodeReference);
            }

            return result;
        }

        /// <summary>
        /// Creates an activity final node with its element and lane references, following the same
        /// steps as the initial and decision variants, with the fixed final stereotype and the
        /// Control_Activity_Final kind.
        /// </summary>
        public ViewData AddFinalNodeWithNodeReferences(RiaSession session, Object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result = null;

            // Get viewDatas
            if (!(contextEntity is ActivityDiagram))
            {
                throw new ArgumentException("contextEntity is not an ActivityDiagram");
            }

            ActivityFinalNodeViewData[] newNodeViewData = (from nodeViewData in inputViewDatas.OfType<ActivityFinalNodeViewData>() select nodeViewData).ToArray();
            if (newNodeViewData.Length != 1)
            {
                throw new ArgumentException("inputViewDatas must contain exact one ActivityFinalNodeViewData.");
            }

            ActivityLaneViewData[] activityLaneViewDatas = (from nodeViewData in inputViewDatas.OfType<ActivityLaneViewData>() select nodeViewData).ToArray();
            if ((activityLaneViewDatas.Length < 1) || (activityLaneViewDatas.Length > 2))
            {
                throw new ArgumentException("inputViewDatas must contain one or two ActivityLaneViewData.");
            }

            // Services called with no entity id in viewData can only handle temporary 
            // nodes. After those nodes are saved actual nodes have to updated or deleted.
            ActivityDiagram activityDiagram = contextEntity as ActivityDiagram;
            ActivityFinalNodeViewData newNodeViewDatum = newNodeViewData[0];
            if (newNodeViewDatum.EntityId != null)
            {
                throw new ArgumentException("Invalid service call, because ActivityFinalNodeViewData has an entity id. Use this service method only for temporary nodes. Call insert or update instead.");
            }

            // Set semantic element
            IStereoType stereotype = session.GetProject().GetStereoTypeByName(session, STEREOTYPE.MODEL_ACTIVITY_FINAL);

            ModelActivityElement modelActivityElement = new ModelActivityElement()
            {
                ModelActivity = activityDiagram.Activity,
                Name = newNodeViewDatum.ActivityElement.Name ?? string.Empty,
                Note = newNodeViewDatum.ActivityElement.Note,
                Kind = ActivityElementKind.Control_Activity_Final,
                StereoType = stereotype
            };

            session.Save(modelActivityElement);


            ActivityFinalNode node = new ActivityFinalNode(session)
            {
                ActivityDiagram = activityDiagram,
                ActivityElement = modelActivityElement,
                Name = string.Empty,
                StereoType = session.GetProject().GetStereoTypeByName(session, STEREOTYPE.ACTIVITY_FINAL_NODE)
            };

            // Set some properties
            node.Instance.ZIndex = newNodeViewDatum.ZIndex;
            node.Instance.Height = newNodeViewDatum.Height;
            node.Instance.Width = newNodeViewDatum.Width;
            node.Instance.X = newNodeViewDatum.X;
            node.Instance.Y = newNodeViewDatum.Y;

            session.Save(node);

            // Create one node reference per lane (max two, in and out)
            foreach (ActivityLaneViewData laneViewData in activityLaneViewDatas)
            {
                var groupElementReference = new ModelActivityGroupElementReference() { Owner = modelActivityElement, ModelActivityElement = modelActivityElement };
                SetActivityGroupElementReference(session, groupElementReference, laneViewData);
                session.Save(groupElementReference);

                // Each lane's reference uses the ActivityFinalNode property to point at the new
                // node.
                var laneNodeReference = new ActivityLaneNodeReference(session) { ActivityFinalNode = node, ModelActivityGroupElementReference = groupElementReference };
                SetActivityLaneNodeReference(session, laneNodeReference, laneViewData);

                session.Save(laneNodeReference);
            }

            return result;
        }

        /// <summary>
        /// Creates a flow final node with its element and lane references, in the same order as the
        /// other control-node variants, with the fixed flow-final stereotype and the
        /// Control_Flow_Final kind.
        /// </summary>
        public ViewData AddFlowFinalNodeWithNodeReferences(RiaSession session, Object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result = null;

            // Get viewDatas
            if (!(contextEntity is ActivityDiagram))
            {
                throw new ArgumentException("contextEntity is not an ActivityDiagram");
            }

            ActivityFlowFinalNodeViewData[] newNodeViewData = (from nodeViewData in inputViewDatas.OfType<ActivityFlowFinalNodeViewData>() select nodeViewData).ToArray();
            if (newNodeViewData.Length != 1)
            {
                throw new ArgumentException("inputViewDatas must contain exact one ActivityFlowFinalNodeViewData.");
            }

            ActivityLaneViewData[] activityLaneViewDatas = (from nodeViewData in inputViewDatas.OfType<ActivityLaneViewData>() select nodeViewData).ToArray();
            if ((activityLaneViewDatas.Length < 1) || (activityLaneViewDatas.Length > 2))
            {
                throw new ArgumentException("inputViewDatas must contain one or two ActivityLaneViewData.");
            }

            // Services called with no entity id in viewData can only handle temporary 
            // nodes. After those nodes are saved actual nodes have to updated or deleted.
            ActivityDiagram activityDiagram = contextEntity as ActivityDiagram;
            ActivityFlowFinalNodeViewData newNodeViewDatum = newNodeViewData[0];
            if (newNodeViewDatum.EntityId != null)
            {
                throw new ArgumentException("Invalid service call, because ActivityFlowFinalNodeViewData has an entity id. Use this service method only for temporary nodes. Call insert or update instead.");
            }

            // Set semantic element
            IStereoType stereotype = session.GetProject().GetStereoTypeByName(session, STEREOTYPE.MODEL_ACTIVITY_FLOW_FINAL);

            ModelActivityElement modelActivityElement = new ModelActivityElement()
            {
                ModelActivity = activityDiagram.Activity,
                Name = newNodeViewDatum.ActivityElement.Name ?? string.Empty,
                Note = newNodeViewDatum.ActivityElement.Note,
                Kind = ActivityElementKind.Control_Flow_Final,
                StereoType = stereotype
            };

            session.Save(modelActivityElement);


            ActivityFlowFinalNode node = new ActivityFlowFinalNode(session)
            {
                ActivityDiagram = activityDiagram,
                ActivityElement = modelActivityElement,
                Name = string.Empty,
                StereoType = session.GetProject().GetStereoTypeByName(session, STEREOTYPE.ACTIVITY_FLOW_FINAL_NODE)
            };

            // Set some properties
            node.Instance.ZIndex = newNodeViewDatum.ZIndex;
            node.Instance.Height = newNodeViewDatum.Height;
            node.Instance.Width = newNodeViewDatum.Width;
            node.Instance.X = newNodeViewDatum.X;
            node.Instance.Y = newNodeViewDatum.Y;

            session.Save(node);

            // Create one node reference per lane (max two, in and out)
            foreach (ActivityLaneViewData laneViewData in activityLaneViewDatas)
            {
                var groupElementReference = new ModelActivityGroupElementReference() { Owner = modelActivityElement, ModelActivityElement = modelActivityElement };
                SetActivityGroupElementReference(session, groupElementReference, laneViewData);
                session.Save(groupElementReference);

                // Each lane's reference uses the ActivityFlowFinalNode property to point at the
                // new node.
                var laneNodeReference = new ActivityLaneNodeReference(session) { ActivityFlowFinalNode = node, ModelActivityGroupElementReference = groupElementReference };
                SetActivityLaneNodeReference(session, laneNodeReference, laneViewData);

                session.Save(laneNodeReference);
            }

            return result;
        }

        /// <summary>
        /// Creates a fork/join node from dialog data. Like the action variant, and unlike the other
        /// control nodes, it takes the stereotype from the dialog's element when that id resolves
        /// to an IStereoType, copies the name without a fallback, and reads geometry from
        /// BaseNodeDialog.
        /// </summary>
        public ViewData AddForkJoinNodeWithNodeReferences(RiaSession session, Object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result = null;

            // Get viewDatas
            if (!(contextEntity is ActivityDiagram))
            {
                throw new ArgumentException("contextEntity is not an ActivityDiagram");
            }

            ActivityForkJoinNodeDialogData[] newNodeViewData = (from nodeViewData in inputViewDatas.OfType<ActivityForkJoinNodeDialogData>() select nodeViewData).ToArray();
            if (newNodeViewData.Length != 1)
            {
                throw new ArgumentException("inputViewDatas must contain exact one ActivityForkJoinNodeDialogData.");
            }

            ActivityLaneViewData[] activityLaneViewDatas = (from nodeViewData in inputViewDatas.OfType<ActivityLaneViewData>() select nodeViewData).ToArray();
            if ((activityLaneViewDatas.Length < 1) || (activityLaneViewDatas.Length > 2))
            {
                throw new ArgumentException("inputViewDatas must contain one or two ActivityLaneViewData.");
            }

            // Services called with no entity id in viewData can only handle temporary 
            // nodes. After those nodes are saved actual nodes have to updated or deleted.
            ActivityDiagram activityDiagram = contextEntity as ActivityDiagram;
            ActivityForkJoinNodeDialogData newNodeViewDatum = newNodeViewData[0];
            if (newNodeViewDatum.EntityId != null)
            {
                throw new ArgumentException("Invalid service call, because ActivityForkJoinNodeDialogData has an entity id. Use this service method only for temporary nodes. Call insert or update instead.");
            }

            // Set semantic element
            IStereoType stereotype = EntityService.QueryEntity(session, newNodeViewDatum.ActivityElement.Element.StereoTypeId) as IStereoType
                ?? session.GetProject().GetStereoTypeByName(session, STEREOTYPE.MODEL_ACTIVITY_FORK_JOIN);

            // Falls back to the fork/join stereotype when the id from the dialog does not resolve
            // to an IStereoType.
            ModelActivityElement modelActivityElement = new ModelActivityElement()
            {
                ModelActivity = activityDiagram.Activity,
                Name = newNodeViewDatum.ActivityElement.Name,
                Note = newNodeViewDatum.ActivityElement.Note,
                Kind = ActivityElementKind.Control_ForkJoin,
                StereoType = stereotype
            };

            session.Save(modelActivityElement);


            ActivityForkJoinNode node = new ActivityForkJoinNode(session)
            {
                ActivityDiagram = activityDiagram,
                ActivityElement = modelActivityElement,
                Name = string.Empty,
                StereoType = session.GetProject().GetStereoTypeByName(session, STEREOTYPE.ACTIVITY_FORK_JOIN_NODE)
            };


            // Set properties
            SetAbstractNodeProperties(node.Instance, newNodeViewDatum.BaseNodeDialog);

            // Saved after SetAbstractNodeProperties so that the stored node already has its
            // position and size.
            session.Save(node);

            // Create one node reference per lane (max two, in and out)
            foreach (ActivityLaneViewData laneViewData in activityLaneViewDatas)
            {
                var groupElementReference = new ModelActivityGroupElementReference() { Owner = modelActivityElement, ModelActivityElement = modelActivityElement };
                SetActivityGroupElementReference(session, groupElementReference, laneViewData);
                session.Save(groupElementReference);

                // Each lane's reference uses the ActivityForkJoinNode property to point at the new
                // node.
                var laneNodeReference = new ActivityLaneNodeReference(session) { ActivityForkJoinNode = node, ModelActivityGroupElementReference = groupElementReference };
                SetActivityLaneNodeReference(session, laneNodeReference, laneViewData);

                session.Save(laneNodeReference);
            }

            return result;
        }

        /// <summary>
        /// Creates an object node from dialog data with its element of kind Object and its lane
        /// references. The stereotype comes from the dialog's element when its id resolves,
        /// otherwise the object stereotype is used; the name is copied as given and geometry comes
        /// from BaseNodeDialog.
        /// </summary>
        public ViewData AddObjectNodeWithNodeReferences(RiaSession session, Object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result = null;

            // Get viewDatas
            if (!(contextEntity is ActivityDiagram))
            {
                throw new ArgumentException("contextEntity is not an ActivityDiagram");
            }

            ActivityObjectNodeDialogData[] newNodeViewData = (from nodeViewData in inputViewDatas.OfType<ActivityObjectNodeDialogData>() select nodeViewData).ToArray();
            if (newNodeViewData.Length != 1)
            {
                throw new ArgumentException("inputViewDatas must contain exact one ActivityObjectNodeDialogData.");
            }

            ActivityLaneViewData[] activityLaneViewDatas = (from nodeViewData in inputViewDatas.OfType<ActivityLaneViewData>() select nodeViewData).ToArray();
            if ((activityLaneViewDatas.Length < 1) || (activityLaneViewDatas.Length > 2))
            {
                throw new ArgumentException("inputViewDatas must contain one or two ActivityLaneViewData.");
            }

            // Services called with no entity id in viewData can only handle temporary 
            // nodes. After those nodes are saved actual nodes have to updated or deleted.
            ActivityDiagram activityDiagram = contextEntity as ActivityDiagram;
            ActivityObjectNodeDialogData newNodeViewDatum = newNodeViewData[0];
            if (newNodeViewDatum.EntityId != null)
            {
                throw new ArgumentException("Invalid service call, because ActivityObjectNodeDialogData has an entity id. Use this service method only for temporary nodes. Call insert or update instead.");
            }

            // Set semantic element
            IStereoType stereotype = EntityService.QueryEntity(session, newNodeViewDatum.ActivityElement.Element.StereoTypeId) as IStereoType
                ?? session.GetProject().GetStereoTypeByName(session, STEREOTYPE.MODEL_ACTIVITY_OBJECT);

            ModelActivityElement modelActivityElement = new ModelActivityElement()
            {
                ModelActivity = activityDiagram.Activity,
                Name = newNodeViewDatum.ActivityElement.Name,
                Note = newNodeViewDatum.ActivityElement.Note,
                Kind = ActivityElementKind.Object,
                StereoType = stereotype
            };

            // The element is saved before the node that refers to it.
            session.Save(modelActivityElement);


            ActivityObjectNode node = new ActivityObjectNode(session)
            {
                ActivityDiagram = activityDiagram,
                ActivityElement = modelActivityElement,
                Name = string.Empty,
                StereoType = session.GetProject().GetStereoTypeByName(session, STEREOTYPE.ACTIVITY_OBJECT_NODE)
            };


            // Set properties
            SetAbstractNodeProperties(node.Instance, newNodeViewDatum.BaseNodeDialog);

            session.Save(node);

            // Create one node reference per lane (max two, in and out)
            foreach (ActivityLaneViewData laneViewData in activityLaneViewDatas)
            {
                var groupElementReference = new ModelActivityGroupElementReference() { Owner = modelActivityElement, ModelActivityElement = modelActivityElement };
                SetActivityGroupElementReference(session, groupElementReference, laneViewData);
                session.Save(groupElementReference);

                // Each lane's reference uses the ActivityObjectNode property to point at the new
                // node.
                var laneNodeReference = new ActivityLaneNodeReference(session) { ActivityObjectNode = node, ModelActivityGroupElementReference = groupElementReference };
                SetActivityLaneNodeReference(session, laneNodeReference, laneViewData);

                session.Save(laneNodeReference);
            }

            return result;
        }

        /// <summary>
        /// Copies the five layout values from a dialog's base node data onto a diagram node as they
        /// are, with no scaling or bounds check. The dialog-based operations use it; the
        /// view-data-based ones set the same five fields inline.
        /// </summary>
        private static void SetAbstractNodeProperties(IAbstractDiagramNode abstractDiagramNode, BaseNodeDialogData baseNodeDialog)
        {
            abstractDiagramNode.ZIndex = baseNodeDialog.ZIndex;
            abstractDiagramNode.Height = baseNodeDialog.Height;
            abstractDiagramNode.Width = baseNodeDialog.Width;
            abstractDiagramNode.X = baseNodeDialog.X;
            abstractDiagramNode.Y = baseNodeDialog.Y;
        }

        /// <summary>
        /// Fills a new group element reference for one lane: empty name, the group element
        /// reference stereotype, and the group loaded from the lane's ActivityPartition entity id.
        /// If that id resolves to something that is not an AbstractModelActivityGroup, the as cast
        /// leaves ModelActivityGroup null, and the reference is still saved by the caller.
        /// </summary>
        private static void SetActivityGroupElementReference(RiaSession session, ModelActivityGroupElementReference activityGroupElementReference, ActivityLaneViewData laneViewData)
        {
            activityGroupElementReference.Name = string.Empty;
            activityGroupElementReference.StereoType = session.GetProject().GetStereoTypeByName(session, STEREOTYPE.MODEL_ACTIVITY_GROUP_ELEMENT_REFERENCE);
            activityGroupElementReference.ModelActivityGroup = EntityService.QueryEntity(session, laneViewData.ActivityPartition.EntityId) as AbstractModelActivityGroup;
        }

        /// <summary>
        /// Fills a new lane node reference for one lane. The lane is loaded from the lane view
        /// data's own EntityId, while the group reference above uses the id of its
        /// ActivityPartition, so one view datum supplies two different ids. Name and stereotype are
        /// set through Instance, as the node geometry is elsewhere.
        /// </summary>
        private static void SetActivityLaneNodeReference(RiaSession session, ActivityLaneNodeReference laneNodeReference, ActivityLaneViewData laneViewData)
        {
            laneNodeReference.Instance.Name = string.Empty;
            laneNodeReference.Instance.StereoType = session.GetProject().GetStereoTypeByName(session, STEREOTYPE.ACTIVITY_LANE_NODE_REFERENCE);
            laneNodeReference.ActivityLane = EntityService.QueryEntity(session, laneViewData.EntityId) as ActivityLane;
        }

        /// <summary>
        /// Creates a new ModelActivity under a package or pattern and then its first diagram, and
        /// returns that diagram's window data. The dialog's OwnerEntityId first identifies the
        /// package or pattern; after the activity is saved it is overwritten with the activity's
        /// id, so the following InsertViewData places the diagram under the new activity. This
        /// changes the caller's dialog object in place.
        /// </summary>
        public ViewData CreateDiagramFromPackageOrPattern(RiaSession session, Object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Only the first ActivityDiagramDialogData in the inputs is used; contextEntity plays
            // no part in this operation.
            ActivityDiagramDialogData activityDK5DialogData = inputViewDatas.FirstOrDefault(i => i is ActivityDiagramDialogData) as ActivityDiagramDialogData;
            if (activityDK5DialogData == null)
            {
                throw new ArgumentException("inputViewData is not an ActivityDialogData");
            }

            IElement contextOwnerEntity = EntityService.QueryEntity<IElement>(session, activityDK5DialogData.OwnerEntityId);
            // A null owner fails both casts and throws, as does any element that is neither an
            // IPackage nor a Pattern.
            if ((contextOwnerEntity as IPackage) == null && (contextOwnerEntity as Pattern) == null)
            {
                throw new Exception("ModelActivityComponent_Exception_InvalidParentType");
            }

            // The activity's stereotype is the global one registered for the ModelActivity type,
            // not a project stereotype looked up by name.
            ModelActivity modelActivity = new ModelActivity
            {
                Name = activityDK5DialogData.Name,
                Owner = contextOwnerEntity,
                StereoType = session.GetGlobalStereoTypeByType(typeof(ModelActivity)),
            };

            session.SaveOrUpdate(modelActivity);
            // The id is read after SaveOrUpdate so it refers to the saved activity; InsertViewData
            // then receives the dialog with this new owner.
            activityDK5DialogData.OwnerEntityId = EntityService.GetEntityId(session, modelActivity);

            EntityId activityDiagramEntityId = ViewDataServiceFactory.InsertViewData(session, activityDK5DialogData);
            // The inserted diagram is loaded again by the returned id, so the window data is built
            // from the saved entity.
            Object activityDiagram = EntityService.QueryEntity(session, activityDiagramEntityId);
            // Passes 0 as the third argument, where the navigation operations pass 1.
            return ViewDataServiceFactory.QueryViewData<ActivityDiagramWindowData>(session, activityDiagram, 0);
        }
        
        #endregion
    }
}
