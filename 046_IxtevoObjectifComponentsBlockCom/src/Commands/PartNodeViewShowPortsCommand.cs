/*
 * Turns the ports selected in a ShowBlockElementsDialogModel into port sub-nodes on a part node's
 * border. QueryDialog runs the block element service's GetBlockPorts operation for the node and
 * sets the returned dialog's OwnerViewModel. ProcessSelection reserves border slots and turns each
 * selected entry that has an ElementId into a flow-port, standard-port or port sub-node, chosen by
 * its entity type. All the new nodes are inserted in one batch. Only write access is required.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using Ixtevo.RiaFramework.RiaDiagram;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    [CommandPosition(1100), CommandRequiredAccessRight(AccessKind.Write)]
    public class PartNodeViewShowPortsCommand : SelectFromDialogAndProcessCmd<PartNodeViewModel, ShowBlockElementsDialogModel>
    {
        /// <summary>
        /// ModelServiceId and OperationId name the operation that QueryDialog runs through
        /// ExecuteOperation.
        /// </summary>
        protected override string ModelServiceId
        {
            get
            {
                return "Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockElementService";
            }
        }

        protected override string OperationId
        {
            get
            {
                return "GetBlockPorts";
            }
        }

        public override ShowBlockElementsDialogModel QueryDialog(PartNodeViewModel contextViewModel)
        {
            // The as cast yields null when the operation returns anything else; in that case no
            // owner is set and null is returned.
            var result = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel) as ShowBlockElementsDialogModel;
            if (result != null)
            {
                SetOwnerViewModelPropertyOnDialog(contextViewModel, result);
            }
            return result;
        }

        public override IEnumerable<ViewModel> ProcessSelection(PartNodeViewModel contextViewModel, ShowBlockElementsDialogModel dialogModel)
        {
            // For an expanded part node 100 wide and 60 high, these values give eight
            // non-overlapping slots. They are (-10,3) and its copy (90,3), then (3,-10), (28,-10)
            // and (53,-10), with copies at y 50.
            var subNodeSize = new Size(20, 20);
            const double containerMargin = 3;
            // SubNodeCount counts all entries, selected or not, so at least as many slots exist as
            // can be taken below and the index into emptyBorderPositions stays in range.
            var emptyBorderPositions = new EmptySubNodePositionCalculationData()
                                       {
                                           ContainerNode = contextViewModel,
                                           ContainerCornerMargin = containerMargin,
                                           NodeOffset = 5,
                                           SubNodeCount = dialogModel.Entries.Count,
                                           SubNodeSize = subNodeSize
                                       }
                                       .GetEmptyBorderPositions();

            var emptySubNodePosition = 0;

            var newViewModels = new Collection<ViewModelInsertRequest>();

            foreach (var entryViewModel in dialogModel.Entries.Where(cur => cur.IsSelected))
            {
                // Entries without an ElementId are skipped before taking a slot, so they leave no
                // gap among the placed nodes.
                if (entryViewModel.ElementId == null)
                {
                    continue;
                }

                var emptyPosition = emptyBorderPositions[emptySubNodePosition];
                emptySubNodePosition ++;

                // An entity type outside the three cases still uses up a slot but creates no node
                // and no insert request.
                switch (entryViewModel.ElementId.EntityTypeId)
                {
                    case "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPort":
                        var baseViewModel1 = (GraphNodeViewModel) contextViewModel;
                        var newFlowPortNode = contextViewModel.CreateItemInFlowPortPartNodes(true);

                        newFlowPortNode.FlowPortPart = new FlowPortPartNodeFlowPortPartViewModel();
                        // An existing PortPartId initializes the part from that id and marks it
                        // IsQueryOnly. Otherwise InitNew receives the part node's
                        // SemanticElementId.
                        if (entryViewModel.PortPartId != null)
                        {
                            newFlowPortNode.FlowPortPart.Init(entryViewModel.PortPartId);
                            newFlowPortNode.FlowPortPart.IsQueryOnly = true;
                        }
                        else
                        {
                            newFlowPortNode.FlowPortPart.InitNew(baseViewModel1.SemanticElementId);
                        }
                        newFlowPortNode.FlowPortPart.FlowPortId = entryViewModel.ElementId;
                        newFlowPortNode.FlowPortPart.FlowPortName = entryViewModel.ElementName;

                        // The slot, including its side, is handed to SetSubNodeOffsetPosition.
                        newFlowPortNode.SetSubNodeOffsetPosition(emptyPosition);
                        
                        // Each request carries the part node, the new node, its type and the same
                        // collection name as the CreateItemIn call above.
                        newViewModels.Add(new ViewModelInsertRequest(baseViewModel1, newFlowPortNode, typeof (FlowPortPartNodeViewModel), "FlowPortPartNodes"));
                        break;
                    // The same steps as the flow-port case, applied to standard ports.
                    case "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPort":
                        var baseViewModel2 = (GraphNodeViewModel) contextViewModel;
                        var newStandardPortNode = contextViewModel.CreateItemInStandardPortPartNodes(true);

                        newStandardPortNode.StandardPortPart = new StandardPortPartNodeStandardPortPartViewModel();
                        if (entryViewModel.PortPartId != null)
                        {
                            newStandardPortNode.StandardPortPart.Init(entryViewModel.PortPartId);
                            newStandardPortNode.StandardPortPart.IsQueryOnly = true;
                        }
                        else
                        {
                            newStandardPortNode.StandardPortPart.InitNew(baseViewModel2.SemanticElementId);
                        }
                        newStandardPortNode.StandardPortPart.StandardPortId = entryViewModel.ElementId;
                        newStandardPortNode.StandardPortPart.StandardPortName = entryViewModel.ElementName;

                        newStandardPortNode.SetSubNodeOffsetPosition(emptyPosition);

                        newViewModels.Add(new ViewModelInsertRequest(baseViewModel2, newStandardPortNode, typeof (StandardPortPartNodeViewModel), "StandardPortPartNodes"));
                        break;
                    // The same steps again, applied to plain ports.
                    case "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Port":
                        var baseViewModel3 = (GraphNodeViewModel) contextViewModel;
                        var newPortNode = contextViewModel.CreateItemInPortPartNodes(true);

                        newPortNode.PortPart = new PortPartNodePortPartViewModel();
                        if (entryViewModel.PortPartId != null)
                        {
                            newPortNode.PortPart.Init(entryViewModel.PortPartId);
                            newPortNode.PortPart.IsQueryOnly = true;
                        }
                        else
                        {
                            newPortNode.PortPart.InitNew(baseViewModel3.SemanticElementId);
                        }
                        newPortNode.PortPart.PortId = entryViewModel.ElementId;
                        newPortNode.PortPart.PortName = entryViewModel.ElementName;

                        newPortNode.SetSubNodeOffsetPosition(emptyPosition);

                        newViewModels.Add(new ViewModelInsertRequest(baseViewModel3, newPortNode, typeof (PortPartNodeViewModel), "PortPartNodes"));
                        break;
                }
            }

            // Views are refreshed and the requests submitted only when at least one node was
            // built. The method returns null, since its effect lies in these calls.
            if (newViewModels.Count > 0)
            {
                ViewModelService.ViewService.UpdateAllViews();
                ViewModelService.InsertViewModelsAndQueryResult(newViewModels);
            }


            return null;
        }

        /// <summary>
        /// Looks up a property named OwnerViewModel on the dialog's runtime type by reflection and
        /// sets it to the part node. Dialog types without such a property are left unchanged.
        /// </summary>
        private void SetOwnerViewModelPropertyOnDialog(ViewModel ownerViewModel, ViewModel nodeContextViewModel)
        {
            var setPropertyOnTarget = nodeContextViewModel.GetType().GetProperty("OwnerViewModel");

            if (setPropertyOnTarget != null)
            {
                setPropertyOnTarget.SetValue(nodeContextViewModel, ownerViewModel, null);
            }
        }
    }
}
