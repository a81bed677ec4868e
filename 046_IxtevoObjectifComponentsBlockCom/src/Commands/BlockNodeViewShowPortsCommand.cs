/*
 * Shows the ports of a block node in a selection dialog and places the chosen ports as sub-nodes
 * on the block's border. QueryDialog runs the GetBlockPorts operation on the block element service
 * and prepares the returned dialog model. ProcessSelection computes free border positions for all
 * dialog entries, then creates a flow port, standard port or port sub-node for each selected entry
 * according to its entity type. The new nodes are inserted in one batch after a view update.
 * Writing access is required to run the command.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary>
    /// Command for showing linked elements for a node by edge-extension in a dialog.
    /// The selected elements are added to the diagram.
    /// </summary>
    [CommandPosition(1600)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class BlockNodeViewShowPortsCommand : SelectFromDialogAndProcessCmd<BlockNodeViewModel, ShowBlockElementsDialogModel>
    {
        /// <summary>
        /// Service that QueryDialog calls together with OperationId.
        /// </summary>
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockElementService";

        /// <summary> Gets the operation identifier </summary>
        protected override string OperationId
        {
            // Initialised once; QueryDialog passes it as the operation to run.
            get;
        } = "GetBlockPorts";

        /// <summary> Queries the dialog </summary>
        /// <returns> The queried dialog </returns>
        public override ShowBlockElementsDialogModel QueryDialog(BlockNodeViewModel contextViewModel)
        {
            // The block node is passed both as context and as operation argument. The `as` cast
            // yields null when the operation returns anything other than a
            // ShowBlockElementsDialogModel.
            ShowBlockElementsDialogModel result = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel, null, false, null) as ShowBlockElementsDialogModel;
            // A missing or wrongly typed result is returned as null before any property is set.
            if (result == null)
                return null;
            // Links the dialog back to the block node and asks for entries already present to be
            // hidden.
            result.OwnerViewModel = contextViewModel;
            result.IsHideExistingContextEntries = true;
            return result;
        }

        /// <summary>
        /// Places the selected ports as sub-nodes and always returns null, so no further view
        /// models are reported back.
        /// </summary>
        public override IEnumerable<ViewModel> ProcessSelection(BlockNodeViewModel contextViewModel, ShowBlockElementsDialogModel dialogModel)
        {
            // Each port is placed as a 20 by 20 sub-node, kept at least 3 units from the
            // container's corners.
            Size ellipseSize = new Size(20, 20);
            double minimalDistanceFromNodeCorner = 3;
            // SubNodeCount uses all entries, not only the selected ones. The index used below can
            // only reach the number of selected entries with an ElementId, which is never more
            // than Entries.Count.
            EmptySubNodePositionCalculationData data = new EmptySubNodePositionCalculationData
            {
                ContainerNode = contextViewModel,
                ContainerCornerMargin = minimalDistanceFromNodeCorner,
                NodeOffset = 5,
                SubNodeCount = dialogModel.Entries.Count,
                SubNodeSize = ellipseSize
            };
            List<DirectedSemanticPoint> positions = data.GetEmptyBorderPositions();
            // Advances only for entries that have an ElementId. Example: four entries, two
            // selected, one of them with a null ElementId: only positions[0] is used and the
            // counter ends at 1.
            int portCounter = 0;
            Collection<ViewModelInsertRequest> insertList = new Collection<ViewModelInsertRequest>();
            foreach (ShowBlockElementsEntryViewModel entry in dialogModel.Entries.Where(cur => cur.IsSelected))
            {
                // Entries without an ElementId are skipped and use up no border position.
                if (entry.ElementId != null)
                {
                    // The position is taken before the type check, so a selected entry of an
                    // unlisted type still uses up a slot and leaves a gap on the border.
                    DirectedSemanticPoint position = positions[portCounter];
                    portCounter++;
                    // Only the three entity type ids below create a node. Any other type adds no
                    // insert request.
                    switch (entry.ElementId.EntityTypeId)
                    {
                        case "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPort":
                            // Each case follows the same pattern: create the sub-node in the
                            // block's matching collection, attach a new port view model
                            // initialised from the entry's id and name and marked query-only,
                            // place it at the border position, and queue an insert request naming
                            // that collection.
                            FlowPortNodeViewModel flowPortNode = contextViewModel.CreateItemInFlowPortNodes(true);
                            flowPortNode.FlowPort = new FlowPortNodeFlowPortViewModel();
                            flowPortNode.FlowPort.Init(entry.ElementId);
                            flowPortNode.FlowPort.Name = entry.ElementName;
                            flowPortNode.FlowPort.IsQueryOnly = true;
                            flowPortNode.SetSubNodeOffsetPosition(position);
                            insertList.Add(new ViewModelInsertRequest(contextViewModel, flowPortNode, typeof(FlowPortNodeViewModel), "FlowPortNodes"));
                            break;
                        case "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPort":
                            StandardPortNodeViewModel standardPortNode = contextViewModel.CreateItemInStandardPortNodes(true);
                            standardPortNode.StandardPort = new StandardPortNodeStandardPortViewModel();
                            standardPortNode.StandardPort.Init(entry.ElementId);
                            standardPortNode.StandardPort.Name = entry.ElementName;
                            standardPortNode.StandardPort.IsQueryOnly = true;
                            standardPortNode.SetSubNodeOffsetPosition(position);
                            insertList.Add(new ViewModelInsertRequest(contextViewModel, standardPortNode, typeof(StandardPortNodeViewModel), "StandardPortNodes"));
                            break;
                        case "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Port":
                            PortNodeViewModel portNode = contextViewModel.CreateItemInPortNodes(true);
                            portNode.Port = new PortNodePortViewModel();
                            portNode.Port.Init(entry.ElementId);
                            portNode.Port.Name = entry.ElementName;
                            portNode.Port.IsQueryOnly = true;
                            portNode.SetSubNodeOffsetPosition(position);
                            insertList.Add(new ViewModelInsertRequest(contextViewModel, portNode, typeof(PortNodeViewModel), "PortNodes"));
                            break;
                    }
                }
            }
            // Nothing is updated or inserted when no selected entry produced a node.
            if (insertList.Count > 0)
            {
                // All views are updated before the batch insert, and both calls run only after
                // every node has been created and positioned.
                ViewModelService.ViewService.UpdateAllViews();
                ViewModelService.InsertViewModelsAndQueryResult(insertList, false, null);
            }
            // no extra updates necessary
            return null;
        }
    }
}
