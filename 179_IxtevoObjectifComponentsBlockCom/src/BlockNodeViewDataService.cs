/*
 * Maps block diagram nodes in both directions between stored entities, their revisions and the
 * view data sent to the client. Reading from an entity or a revision copies the layout values and
 * loads the node's Block and its four child node collections. InitCompartments then builds nine
 * compartment objects from the Block's contents and the stored space-separated relative heights.
 * It hides each compartment whose Block collection is empty, gives any missing share of the total
 * height to the first visible compartment and writes the adjusted heights back as text. Writing to
 * an entity copies the layout back, links or saves the Block, saves the node and then synchronises
 * its owned child node lists.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using ViewData = Ixtevo.RiaFramework.RiaViewData.ViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    /// <summary>
    /// Supplies the BlockNode-specific copy, creation and compartment logic for the generic
    /// entity-and-revision view data service base class.
    /// </summary>
    public class BlockNodeViewDataService : EntityAndRevisionViewDataServiceBase<BlockNodeViewData, BlockNode, BlockNodeRevision>
    {
        /// <summary>
        /// Fills resultViewData from a stored node, or from the parent alone when sourceEntity is
        /// null. Compartments are not finished here: InitCompartments, run from
        /// AfterCopyFromEntity, needs the Block that this method loads.
        /// </summary>
        protected override void CopyFromEntity(
            RiaSession session,
            BlockNodeViewData resultViewData,
            object parentEntity,
            BlockNode sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            // The Block is loaded one level shallower, never below zero: depth 3 gives 2, depth 1
            // gives 0, and depth 0 stays 0. The child node collections below get the unreduced
            // depth.
            var childDepth = Math.Max(0, depth - 1);

            #region [ Compartments ]

            BlockNodeBlockAggregationCompartmentViewData blockAggregationCompartment = null;

            BlockNodeReferencePropertyCompartmentViewData referencePropertyCompartment = null;

            BlockNodeStandardPortCompartmentViewData standardPortCompartment = null;

            BlockNodeValuePropertyCompartmentViewData valuePropertyCompartment = null;

            BlockNodeFlowPortCompartmentViewData flowPortCompartment = null;

            BlockNodeCustomElementCompartmentViewData customElementCompartment = null;

            BlockNodeFlowPropertyCompartmentViewData flowPropertyCompartment = null;

            BlockNodePortCompartmentViewData portCompartment = null;

            BlockNodeBlockOperationCompartmentViewData blockOperationCompartment = null;

            #endregion
            var parent = parentEntity;
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;

                // Grandchild counts are fetched only when loading a single level. They are passed
                // to the Block and collection queries; at any other depth they stay null.
                if (depth == 1)
                {
                    var id = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, id);
                }

                // Layout values are copied straight from the node's Instance. InitCompartments
                // later parses RelativeCompartmentHeightsAsString and rewrites it.
                resultViewData.ZIndex =  sourceEntity.Instance.ZIndex;
                resultViewData.RelativeCompartmentHeightsAsString =  sourceEntity.Instance.RelativeCompartmentHeightsAsString;
                resultViewData.Width =  sourceEntity.Instance.Width;
                resultViewData.X =  sourceEntity.Instance.X;
                resultViewData.Y =  sourceEntity.Instance.Y;
                resultViewData.Height =  sourceEntity.Instance.Height;
                resultViewData.IsExpanded =  sourceEntity.Instance.IsExpanded;
                // Each child collection goes through GetItems with its property name and the
                // caller's filter before it is turned into view data below.
                var node_StandardPortNodes = GetItems(session, sourceEntity.StandardPortNodes, "StandardPortNodes", filter);
                var node_FlowPortNodes = GetItems(session, sourceEntity.FlowPortNodes, "FlowPortNodes", filter);
                var node_GeneralisationSetNodes = GetItems(session, sourceEntity.GeneralisationSetNodes, "GeneralisationSetNodes", filter);
                var node_PortNodes = GetItems(session, sourceEntity.PortNodes, "PortNodes", filter);
               
                // When there is no Block, resultViewData.Block is not assigned here. If it stays
                // null, InitCompartments treats every compartment as hidden.
                if (sourceEntity.Block != null)
                {
                    resultViewData.Block = ViewDataServiceFactory.QueryViewData<BlockNodeBlockViewData>
                        (session, sourceEntity.Block, childDepth, filter, grandChildCounts);
                }

                // Collections use depth rather than childDepth, so child nodes load at the same
                // depth as this node.
                resultViewData.StandardPortNodes = ViewDataServiceFactory.QueryViewDataCollection<StandardPortNodeViewData>
                    (session, node_StandardPortNodes, depth, filter, grandChildCounts);

                resultViewData.FlowPortNodes = ViewDataServiceFactory.QueryViewDataCollection<FlowPortNodeViewData>
                    (session, node_FlowPortNodes, depth, filter, grandChildCounts);

                resultViewData.GeneralisationSetNodes = ViewDataServiceFactory.QueryViewDataCollection<GeneralisationSetNodeViewData>
                    (session, node_GeneralisationSetNodes, depth, filter, grandChildCounts);

                resultViewData.PortNodes = ViewDataServiceFactory.QueryViewDataCollection<PortNodeViewData>
                    (session, node_PortNodes, depth, filter, grandChildCounts);
                // OwnerEntityId is set only when the node has a BlockDiagram; otherwise it is left
                // as it was.
                if (sourceEntity.BlockDiagram != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.BlockDiagram);
            }
            else
            {
                // A null sourceEntity stands for view data of a node not yet stored. The owner id
                // comes from the parent, and Block is initialised from the parent at the reduced
                // depth instead of being queried.
                if (parentEntity != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);

                resultViewData.Block = ViewDataServiceFactory.InitViewData<BlockNodeBlockViewData>(session, parent, childDepth, filter);
            }

            if (blockAggregationCompartment != null)
            {
                resultViewData.BlockAggregationCompartment = ViewDataServiceFactory.QueryViewData<BlockNodeBlockAggregationCompartmentViewData>
                    (session, blockAggregationCompartment, childDepth, filter);
            }

            if (referencePropertyCompartment != null)
            {
                resultViewData.ReferencePropertyCompartment = ViewDataServiceFactory.QueryViewData<BlockNodeReferencePropertyCompartmentViewData>
                    (session, referencePropertyCompartment, childDepth, filter);
            }

            if (standardPortCompartment != null)
            {
                resultViewData.StandardPortCompartment = ViewDataServiceFactory.QueryViewData<BlockNodeStandardPortCompartmentViewData>
                    (session, standardPortCompartment, childDepth, filter);
            }

            if (valuePropertyCompartment != null)
            {
                resultViewData.ValuePropertyCompartment = ViewDataServiceFactory.QueryViewData<BlockNodeValuePropertyCompartmentViewData>
                    (session, valuePropertyCompartment, childDepth, filter);
            }

            if (flowPortCompartment != null)
            {
                resultViewData.FlowPortCompartment = ViewDataServiceFactory.QueryViewData<BlockNodeFlowPortCompartmentViewData>
                    (session, flowPortCompartment, childDepth, filter);
            }

            if (customElementCompartment != null)
            {
                resultViewData.CustomElementCompartment = ViewDataServiceFactory.QueryViewData<BlockNodeCustomElementCompartmentViewData>
                    (session, customElementCompartment, childDepth, filter);
            }

            if (flowPropertyCompartment != null)
            {
                resultViewData.FlowPropertyCompartment = ViewDataServiceFactory.QueryViewData<BlockNodeFlowPropertyCompartmentViewData>
                    (session, flowPropertyCompartment, childDepth, filter);
            }

            if (portCompartment != null)
            {
                resultViewData.PortCompartment = ViewDataServiceFactory.QueryViewData<BlockNodePortCompartmentViewData>
                    (session, portCompartment, childDepth, filter);
            }

            if (blockOperationCompartment != null)
            {
                resultViewData.BlockOperationCompartment = ViewDataServiceFactory.QueryViewData<BlockNodeBlockOperationCompartmentViewData>
                    (session, blockOperationCompartment, childDepth, filter);
            }
        }

        /// <summary>
        /// Runs InitCompartments on the filled view data. Each compartment's visibility is read
        /// from resultViewData.Block, so this has to happen after Block has been assigned.
        /// </summary>
        protected override void AfterCopyFromEntity(
            RiaSession session,
            BlockNodeViewData resultViewData,
            object parentEntity,
            BlockNode sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            InitCompartments(resultViewData);
        }

        /// <summary>
        /// Writes view data back into a node. Only the layout values and the Block link are taken;
        /// the compartment objects are not read, but RelativeCompartmentHeightsAsString carries
        /// their heights as text.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, BlockNode targetEntity, BlockNodeViewData sourceViewData)

        {
            // Name is always cleared, and the stereotype is looked up by the fixed name
            // "BlockNode", whatever the view data holds.
            targetEntity.Instance.Name = "";
            targetEntity.Instance.StereoType = session.GetGlobalStereoTypeByName("BlockNode");
            targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
            targetEntity.Instance.RelativeCompartmentHeightsAsString = sourceViewData.RelativeCompartmentHeightsAsString;
            targetEntity.Instance.Width = sourceViewData.Width;
            targetEntity.Instance.X = sourceViewData.X;
            targetEntity.Instance.Y = sourceViewData.Y;
            targetEntity.Instance.Height = sourceViewData.Height;
            targetEntity.Instance.IsExpanded = sourceViewData.IsExpanded;
            // There are three Block cases. A transient Block is inserted and then linked. A Block
            // with a different id, or a node with no Block yet, is re-linked and then updated. The
            // same Block is only updated.
            if (sourceViewData.Block != null)
            {
                if (sourceViewData.Block.IsTransient)
                {
                    // The insert must come first because QueryEntity needs the id it returns.
                    var id = ViewDataServiceFactory.InsertViewData(session, sourceViewData.Block);
                    targetEntity.Block = EntityService.QueryEntity<Block>(session, id);
                }
                else if(targetEntity.Block == null || sourceViewData.Block.EntityId != EntityService.GetEntityId(session, targetEntity.Block))
                {
                    targetEntity.Block = EntityService.QueryEntity<Block>(session, sourceViewData.Block.EntityId);
                    ViewDataServiceFactory.UpdateViewData(session, sourceViewData.Block);
                }
                else
                {
                    ViewDataServiceFactory.UpdateViewData(session, sourceViewData.Block);
                }
            }
            else
            {
                // A null Block in the view data removes the node's link to its Block.
                targetEntity.Block = null;
            }

            // The node is saved before its owned lists are synchronised, so the owner passed to
            // each SaveOwnedEntityList call has already been saved.
            session.SaveOrUpdate(targetEntity);

            // Each owned list is reconciled from the node's current entity collection and the
            // matching view data collection. These are the same four collections that
            // CopyFromEntity reads.
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, 
                targetEntity.StandardPortNodes, sourceViewData.StandardPortNodes);

            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, 
                targetEntity.FlowPortNodes, sourceViewData.FlowPortNodes);

            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, 
                targetEntity.GeneralisationSetNodes, sourceViewData.GeneralisationSetNodes);

            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, 
                targetEntity.PortNodes, sourceViewData.PortNodes);
        }

        /// <summary>
        /// The diagram check comes before the IElement check, so a diagram parent sets BlockDiagram
        /// and not Instance.Parent. A wrapper is unwrapped and passed back to this method. Any other parent
        /// type returns null.
        /// </summary>
        protected override BlockNode CreateEntity(RiaSession session, object parentEntity)
        {
            BlockNode result = null;
            if (parentEntity is BlockDiagram)
            {
                var newParentEntity = (BlockDiagram)parentEntity;
                result = new BlockNode(session);
                result.BlockDiagram = newParentEntity;
            }
            else if (parentEntity is IElement)
            {
                var newParentEntity = (IElement) parentEntity;
                result = new BlockNode(session);
                result.Instance.Parent = newParentEntity;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }

        /// <summary>
        /// Works like CopyFromEntity but reads a BlockNodeRevision. It sets no OwnerEntityId and
        /// has no branch for a null revision, so a null sourceEntity leaves every copied field as
        /// it was.
        /// </summary>
        protected override void CopyFromEntityRevision(
            RiaSession session,
            BlockNodeViewData resultViewData,
            object parentEntity,
            BlockNodeRevision sourceEntity,
            int depth,
            IEnumerable<Filter> filter)
        {
            var childDepth = Math.Max(0, depth - 1);

            #region [ Compartments ]
            
            BlockNodeBlockAggregationCompartmentViewData blockAggregationCompartment = null;

            BlockNodeReferencePropertyCompartmentViewData referencePropertyCompartment = null;

            BlockNodeStandardPortCompartmentViewData standardPortCompartment = null;

            BlockNodeValuePropertyCompartmentViewData valuePropertyCompartment = null;

            BlockNodeFlowPortCompartmentViewData flowPortCompartment = null;

            BlockNodeCustomElementCompartmentViewData customElementCompartment = null;

            BlockNodeFlowPropertyCompartmentViewData flowPropertyCompartment = null;

            BlockNodePortCompartmentViewData portCompartment = null;

            BlockNodeBlockOperationCompartmentViewData blockOperationCompartment = null;
            
            #endregion

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;

                // As in CopyFromEntity, grandchild counts are gathered only at depth 1, here keyed
                // by the revision's id.
                if (depth == 1)
                {
                    var id = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, id);
                }

                resultViewData.ZIndex =  sourceEntity.Instance.ZIndex;
                resultViewData.RelativeCompartmentHeightsAsString =  sourceEntity.Instance.RelativeCompartmentHeightsAsString;
                resultViewData.Width =  sourceEntity.Instance.Width;
                resultViewData.X =  sourceEntity.Instance.X;
                resultViewData.Y =  sourceEntity.Instance.Y;
                resultViewData.Height =  sourceEntity.Instance.Height;
                resultViewData.IsExpanded =  sourceEntity.Instance.IsExpanded;
                var node_StandardPortNodes = GetItems(session, sourceEntity.StandardPortNodes, "StandardPortNodes", filter);
                var node_FlowPortNodes = GetItems(session, sourceEntity.FlowPortNodes, "FlowPortNodes", filter);
                var node_GeneralisationSetNodes = GetItems(session, sourceEntity.GeneralisationSetNodes, "GeneralisationSetNodes", filter);
                var node_PortNodes = GetItems(session, sourceEntity.PortNodes, "PortNodes", filter);
               
                // The revision's Block is queried with the same view data type and reduced depth
                // as a live node's Block.
                if (sourceEntity.Block != null)
                {
                    resultViewData.Block = ViewDataServiceFactory.QueryViewData<BlockNodeBlockViewData>
                        (session, sourceEntity.Block, childDepth, filter, grandChildCounts);
                }

                // As for live nodes, the child collections are loaded at the unreduced depth.
                resultViewData.StandardPortNodes = ViewDataServiceFactory.QueryViewDataCollection<StandardPortNodeViewData>
                    (session, node_StandardPortNodes, depth, filter, grandChildCounts);

                resultViewData.FlowPortNodes = ViewDataServiceFactory.QueryViewDataCollection<FlowPortNodeViewData>
                    (session, node_FlowPortNodes, depth, filter, grandChildCounts);

                resultViewData.GeneralisationSetNodes = ViewDataServiceFactory.QueryViewDataCollection<GeneralisationSetNodeViewData>
                    (session, node_GeneralisationSetNodes, depth, filter, grandChildCounts);

                resultViewData.PortNodes = ViewDataServiceFactory.QueryViewDataCollection<PortNodeViewData>
                    (session, node_PortNodes, depth, filter, grandChildCounts);
               
            }

            if (blockAggregationCompartment != null)
            {
                resultViewData.BlockAggregationCompartment = ViewDataServiceFactory.QueryViewData<BlockNodeBlockAggregationCompartmentViewData>
                    (session, blockAggregationCompartment, childDepth, filter);
            }

            if (referencePropertyCompartment != null)
            {
                resultViewData.ReferencePropertyCompartment = ViewDataServiceFactory.QueryViewData<BlockNodeReferencePropertyCompartmentViewData>
                    (session, referencePropertyCompartment, childDepth, filter);
            }

            if (standardPortCompartment != null)
            {
                resultViewData.StandardPortCompartment = ViewDataServiceFactory.QueryViewData<BlockNodeStandardPortCompartmentViewData>
                    (session, standardPortCompartment, childDepth, filter);
            }

            if (valuePropertyCompartment != null)
            {
                resultViewData.ValuePropertyCompartment = ViewDataServiceFactory.QueryViewData<BlockNodeValuePropertyCompartmentViewData>
                    (session, valuePropertyCompartment, childDepth, filter);
            }

            if (flowPortCompartment != null)
            {
                resultViewData.FlowPortCompartment = ViewDataServiceFactory.QueryViewData<BlockNodeFlowPortCompartmentViewData>
                    (session, flowPortCompartment, childDepth, filter);
            }

            if (customElementCompartment != null)
            {
                resultViewData.CustomElementCompartment = ViewDataServiceFactory.QueryViewData<BlockNodeCustomElementCompartmentViewData>
                    (session, customElementCompartment, childDepth, filter);
            }

            if (flowPropertyCompartment != null)
            {
                resultViewData.FlowPropertyCompartment = ViewDataServiceFactory.QueryViewData<BlockNodeFlowPropertyCompartmentViewData>
                    (session, flowPropertyCompartment, childDepth, filter);
            }

            if (portCompartment != null)
            {
                resultViewData.PortCompartment = ViewDataServiceFactory.QueryViewData<BlockNodePortCompartmentViewData>
                    (session, portCompartment, childDepth, filter);
            }

            if (blockOperationCompartment != null)
            {
                resultViewData.BlockOperationCompartment = ViewDataServiceFactory.QueryViewData<BlockNodeBlockOperationCompartmentViewData>
                    (session, blockOperationCompartment, childDepth, filter);
            }
        }

        /// <summary>
        /// Builds the compartments for revision data the same way as for live data, using the Block
        /// and heights that CopyFromEntityRevision loaded.
        /// </summary>
        protected override void AfterCopyFromEntityRevision(
           RiaSession session,
           BlockNodeViewData resultViewData,
           object parentEntityRevision,
           BlockNodeRevision sourceEntityRevision,
           int depth,
           IEnumerable<Filter> filter)
        {
            InitCompartments(resultViewData);
        }


        /// <summary>
        /// Rebuilds all nine compartments from scratch, overwriting any compartment objects already
        /// on resultViewData. Their heights are then adjusted to add up to 1 whenever at least one
        /// compartment is visible. Example: stored "0.25 0.25 0.5" with only BlockOperations and
        /// FlowProperties non-empty gives 0.25 at position 0 and 0.5 at position 2, a total of
        /// 0.75. Position 0 grows to 0.5, and the text becomes "0.5 0 0.5 0 0 0 0 0 0".
        /// </summary>
        private void InitCompartments(BlockNodeViewData resultViewData)
        {
            double[] relativeHeights = DeserializeRelativeCompartmentHeights(resultViewData.RelativeCompartmentHeightsAsString);
            // A compartment is visible only when the matching Block collection has at least one
            // item. A null Block, collection or Items list counts as hidden.
            var isBlockOperationVisible = resultViewData.Block?.BlockOperations?.Items?.Any() ?? false;
            var isCustomElementVisible = resultViewData.Block?.CustomElements?.Items?.Any() ?? false;
            var isFlowPropertyVisible = resultViewData.Block?.FlowProperties?.Items?.Any() ?? false;
            var isBlockAggregationVisible = resultViewData.Block?.Parts?.Items?.Any() ?? false;
            var isReferencePropertyVisible = resultViewData.Block?.ReferenceProperties?.Items?.Any() ?? false;
            var isPortVisible = resultViewData.Block?.Ports?.Items?.Any() ?? false;
            var isStandardPortVisible = resultViewData.Block?.StandardPorts?.Items?.Any() ?? false;
            var isFlowPortVisible = resultViewData.Block?.FlowPorts?.Items?.Any() ?? false;
            var isValuePropertyVisible = resultViewData.Block?.ValueProperties?.Items?.Any() ?? false;

            
            // Position fixes each compartment's index in the heights string. A stored height is
            // used only if that index exists and the compartment is visible; otherwise the height
            // is 0. So a hidden compartment's stored height is lost when the string is rewritten
            // below.
            resultViewData.BlockOperationCompartment = new BlockNodeBlockOperationCompartmentViewData
            {
                Position = 0,
                Height = (relativeHeights.Length > 0 && isBlockOperationVisible) ? relativeHeights[0] : 0,
                IsVisible = isBlockOperationVisible
                
            };
            resultViewData.CustomElementCompartment = new BlockNodeCustomElementCompartmentViewData
            {
                Position = 1,
                Height = (relativeHeights.Length > 1 && isCustomElementVisible) ? relativeHeights[1] : 0,
                IsVisible = isCustomElementVisible
                
            };
            resultViewData.FlowPropertyCompartment = new BlockNodeFlowPropertyCompartmentViewData
            {
                Position = 2,
                Height = (relativeHeights.Length > 2 && isFlowPropertyVisible) ? relativeHeights[2] : 0,
                IsVisible = isFlowPropertyVisible
                
            };
            resultViewData.BlockAggregationCompartment = new BlockNodeBlockAggregationCompartmentViewData
            {
                Position = 3,
                Height = (relativeHeights.Length > 3 && isBlockAggregationVisible) ? relativeHeights[3] : 0,
                IsVisible = isBlockAggregationVisible
                
            };
            resultViewData.ReferencePropertyCompartment = new BlockNodeReferencePropertyCompartmentViewData
            {
                Position = 4,
                Height = (relativeHeights.Length > 4 && isReferencePropertyVisible) ? relativeHeights[4] : 0,
                IsVisible = isReferencePropertyVisible
                
            };
            resultViewData.PortCompartment = new BlockNodePortCompartmentViewData
            {
                Position = 5,
                Height = (relativeHeights.Length > 5 && isPortVisible) ? relativeHeights[5] : 0,
                IsVisible = isPortVisible
                
            };
            resultViewData.StandardPortCompartment = new BlockNodeStandardPortCompartmentViewData
            {
                Position = 6,
                Height = (relativeHeights.Length > 6 && isStandardPortVisible) ? relativeHeights[6] : 0,
                IsVisible = isStandardPortVisible
                
            };
            resultViewData.FlowPortCompartment = new BlockNodeFlowPortCompartmentViewData
            {
                Position = 7,
                Height = (relativeHeights.Length > 7 && isFlowPortVisible) ? relativeHeights[7] : 0,
                IsVisible = isFlowPortVisible
                
            };
            resultViewData.ValuePropertyCompartment = new BlockNodeValuePropertyCompartmentViewData
            {
                Position = 8,
                Height = (relativeHeights.Length > 8 && isValuePropertyVisible) ? relativeHeights[8] : 0,
                IsVisible = isValuePropertyVisible
                
            };

            #region [ GSD-7261 ]
            // This list must stay in the same order as the Position values 0 to 8 set above,
            // because the heights string is written in this order and read back by index.
            var compartments = GetCompartmentsOrderedByPosition(resultViewData);

            // Only Height changes after this point, so counting now gives the same result as
            // counting after the adjustment.
            var numberOfVisibleCompartments = CalculateNumberOfVisibleCompartments(compartments);

            var firstVisibleCompartment = GetFirstVisibleCompartment(compartments);

            // The gap between 1 and the current total, which covers only visible compartments
            // because hidden ones have height 0. With no stored heights and one or more visible
            // compartments, the gap is 1 and the first visible compartment takes the whole height.
            // A total above 1 gives a negative gap that shrinks the first visible compartment.
            var visibpleCompartmentsRelativeHeightsCorrection = 1 - GetVisibleCompartmentsHeightSum(compartments);

            // When nothing is visible, no compartment is adjusted or marked, and the rewritten
            // string is nine zeros.
            if (firstVisibleCompartment != null)
            {
                ExpandFirstVisibleCompartment(firstVisibleCompartment, visibpleCompartmentsRelativeHeightsCorrection);
                SetIsFirstVisibleCompartment(firstVisibleCompartment);
            }

            resultViewData.NumberOfVisibleCompartments = numberOfVisibleCompartments;
            // After this the string always has nine space-separated entries, whatever number of
            // entries was stored.
            resultViewData.RelativeCompartmentHeightsAsString = GetRelativeHeightAsString(compartments);
            #endregion
        }

        /// <summary>
        /// Parses the space-separated heights with the invariant culture, the same format
        /// GetRelativeHeightAsString writes, so the decimal point is read the same on any server
        /// locale. Example: "0.5  0.5" gives [0.5, 0.5], because the empty entry from the doubled
        /// space is dropped.
        /// </summary>
        private static double[] DeserializeRelativeCompartmentHeights(string relativeCompartmentHeights)
        {
            if (string.IsNullOrEmpty(relativeCompartmentHeights))
            {
                return Array.Empty<double>();
            }

            string[] heightStringParts = relativeCompartmentHeights.Split(new[] { " " }, StringSplitOptions.RemoveEmptyEntries);

            var length = heightStringParts.Length;

            var deserializedHeights = new double[length];
            for (int i = 0; i < length; i++)
            {
                deserializedHeights[i] = Convert.ToDouble(heightStringParts[i], CultureInfo.InvariantCulture);
            }

            return deserializedHeights;
        }

        /// <summary>
        /// The compartments are held as ViewData, so IsVisible is read by name through reflection
        /// and unboxed to bool. The count becomes NumberOfVisibleCompartments.
        /// </summary>
        private long CalculateNumberOfVisibleCompartments(List<ViewData> compartments)
        {
            return compartments.Where(c => (bool)c.GetType().GetProperty("IsVisible").GetValue(c)).Count();
        }

        /// <summary>
        /// Returns the lowest-position visible compartment, or null if none is visible. This relies
        /// on the list being in position order.
        /// </summary>
        private object GetFirstVisibleCompartment(List<ViewData> compartments)
        {
            return compartments.FirstOrDefault(c => (bool)c.GetType().GetProperty("IsVisible").GetValue(c));
        }

        /// <summary>
        /// Adds relativeHeightDifference to the compartment's current Height through reflection. A
        /// null compartment, or one without a Height property, is left unchanged. Example: Height
        /// 0.25 with a difference of 0.25 becomes 0.5.
        /// </summary>
        private void ExpandFirstVisibleCompartment(object firstVisibleCompartment, double relativeHeightDifference)
        {
            var heightProp = firstVisibleCompartment?.GetType().GetProperty("Height");

            if (heightProp != null)
            {
                var averageHeightValue = (double)heightProp.GetValue(firstVisibleCompartment);

                heightProp.SetValue(firstVisibleCompartment, averageHeightValue + relativeHeightDifference);
            }
        }

        /// <summary>
        /// Sets the flag through reflection. Nothing happens if the object is null or has no
        /// IsFirstVisibleCompartment property.
        /// </summary>
        private void SetIsFirstVisibleCompartment(object firstVisibleCompartment)
        {
            var isFirstVisibleCompartmentProp = firstVisibleCompartment?.GetType().GetProperty("IsFirstVisibleCompartment");

            if (isFirstVisibleCompartmentProp != null)
            {
                isFirstVisibleCompartmentProp.SetValue(firstVisibleCompartment, true);
            }
        }

        /// <summary>
        /// Sums Height over every compartment in the list. This equals the visible total only
        /// because InitCompartments gives hidden compartments height 0.
        /// </summary>
        private double GetVisibleCompartmentsHeightSum(List<ViewData> compartments) {
           return compartments.Select(c => (double)c.GetType().GetProperty("Height").GetValue(c)).Sum();
        }

        /// <summary>
        /// Lists the compartments in the fixed order 0 to 8, matching the Position values assigned
        /// in InitCompartments.
        /// </summary>
        private List<ViewData> GetCompartmentsOrderedByPosition(BlockNodeViewData resultViewData)
        {
            return new List<ViewData>
            {
                resultViewData.BlockOperationCompartment,
                resultViewData.CustomElementCompartment ,
                resultViewData.FlowPropertyCompartment,
                resultViewData.BlockAggregationCompartment,
                resultViewData.ReferencePropertyCompartment ,
                resultViewData.PortCompartment,
                resultViewData.StandardPortCompartment,
                resultViewData.FlowPortCompartment,
                resultViewData.ValuePropertyCompartment
            };
        }

        /// <summary>
        /// Writes each Height with the invariant culture, joined by single spaces, which is the
        /// format DeserializeRelativeCompartmentHeights reads. For example, 0.5 becomes "0.5" and 0
        /// becomes "0".
        /// </summary>
        private string GetRelativeHeightAsString(List<ViewData> compartments) {            
            var relativeHeights = compartments.Select(c => ((double)c.GetType().GetProperty("Height").GetValue(c)).ToString(CultureInfo.InvariantCulture));
            return string.Join(" ", relativeHeights);             
        }
    }
}
