/*
 * Lets the user pick ports of a reference node's element from a dialog, then places one port-part
 * sub-node on the node's border for each pick. QueryDialog runs the block element service's
 * GetBlockPorts operation to build a ShowBlockElementsDialogModel and gives it the node as owner.
 * ProcessSelection computes empty border slots and creates a flow port, standard port or plain
 * port part node for each selected entry. It then inserts all the new nodes with a single request
 * list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
  #region Commands

  [CommandPosition(1400)]
  [CommandRequiredAccessRight(AccessKind.Write)]
  public class ReferenceNodeViewShowPortsCommand : SelectFromDialogAndProcessCmd<ReferenceNodeViewModel, ShowBlockElementsDialogModel>
  {
    /// <summary>
    /// Id of the model service that QueryDialog calls together with OperationId.
    /// </summary>
    protected override string ModelServiceId
    {
      get { return "Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockElementService"; }
    }

    protected override string OperationId
    {
      get { return "GetBlockPorts"; }
    }

    /// <summary>
    /// Returns null when the operation result is not a ShowBlockElementsDialogModel; the owner is
    /// set only on a real dialog model.
    /// </summary>
    public override ShowBlockElementsDialogModel QueryDialog(ReferenceNodeViewModel contextViewModel)
    {
      var dialogModel = ViewModelService.ExecuteOperation(
          ModelServiceId,
          OperationId,
          contextViewModel,
          contextViewModel,
          resultViewModels: null) as ShowBlockElementsDialogModel;

      if (dialogModel != null)
        SetOwnerViewModelPropertyOnDialog(contextViewModel, dialogModel);

      return dialogModel;
    }

    /// <summary>
    /// Always returns null. Its effect is the insertion of the new sub-nodes under the reference
    /// node.
    /// </summary>
    public override IEnumerable<ViewModel> ProcessSelection(ReferenceNodeViewModel contextViewModel, ShowBlockElementsDialogModel dialogModel)
    {
      // Every new port part node is laid out as 20 by 20.
      var subNodeSize = new Size(20, 20);

      const double containerCornerMargin = 3;
      // SubNodeCount counts every entry, selected or not, while the loop uses at most one slot per
      // selected entry. For example, with 5 entries and 2 selected, slots are requested for 5 and
      // the loop uses at most 2.
      var subNodePositionCalculationData = new EmptySubNodePositionCalculationData
      {
          ContainerNode = contextViewModel,
          ContainerCornerMargin = containerCornerMargin,
          NodeOffset = 5,
          SubNodeCount = dialogModel.Entries.Count,
          SubNodeSize = subNodeSize
      };

      var emptySubNodePositions = subNodePositionCalculationData.GetEmptyBorderPositions();
      // Index of the next free slot. It advances once per selected entry that has an ElementId.
      int emptySubNodeIdx = 0;

      Collection<ViewModelInsertRequest> viewModelToInsert = new Collection<ViewModelInsertRequest>();
      foreach (var entry in dialogModel.Entries.Where(cur => cur.IsSelected))
      {
        // Entries without an ElementId are skipped and take no slot.
        if (Equals(entry.ElementId, null)) continue;

        // The slot is taken before the type switch, so an entry whose EntityTypeId matches no case
        // still uses up a position.
        DirectedSemanticPoint semanticPosition = emptySubNodePositions[emptySubNodeIdx];
        emptySubNodeIdx++;

        // Only these three entity type ids produce a node; any other id adds nothing to the insert
        // list.
        switch (entry.ElementId.EntityTypeId)
        {
          case "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPort":
            FlowPortPartNodeViewModel flowPortPartNodeViewModel = contextViewModel.CreateItemInFlowPortPartNodes(true);
            flowPortPartNodeViewModel.FlowPortPart = new FlowPortPartNodeFlowPortPartViewModel();
            // With an existing port part id, the part is loaded and marked query-only. Without
            // one, a new part is initialised under the reference node's semantic element.
            if (!Equals(entry.PortPartId, null))
            {
              flowPortPartNodeViewModel.FlowPortPart.Init(entry.PortPartId, null);
              flowPortPartNodeViewModel.FlowPortPart.IsQueryOnly = true;
            }
            else
            {
              flowPortPartNodeViewModel.FlowPortPart.InitNew(contextViewModel.SemanticElementId);
            }
            // Set after Init or InitNew in both branches, so the port id and name come from the
            // dialog entry either way.
            flowPortPartNodeViewModel.FlowPortPart.FlowPortId = entry.ElementId;
            flowPortPartNodeViewModel.FlowPortPart.FlowPortName = entry.ElementName;
            flowPortPartNodeViewModel.SetSubNodeOffsetPosition(semanticPosition);

            // The request names the parent, the new node, its type and the FlowPortPartNodes
            // collection it goes into.
            viewModelToInsert.Add(new ViewModelInsertRequest(contextViewModel, 
                                                             flowPortPartNodeViewModel, 
                                                             typeof(FlowPortPartNodeViewModel), 
                                                             "FlowPortPartNodes"));
            break;
          // Same steps as the flow port case, but with the standard port part and the
          // StandardPortPartNodes collection.
          case "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPort":
            StandardPortPartNodeViewModel standardPortPartNodeViewModel = contextViewModel.CreateItemInStandardPortPartNodes(true);
            standardPortPartNodeViewModel.StandardPortPart = new StandardPortPartNodeStandardPortPartViewModel();
            if (!Equals(entry.PortPartId, null))
            {
              standardPortPartNodeViewModel.StandardPortPart.Init(entry.PortPartId, null);
              standardPortPartNodeViewModel.StandardPortPart.IsQueryOnly = true;
            }
            else
            {
              standardPortPartNodeViewModel.StandardPortPart.InitNew(contextViewModel.SemanticElementId);
            }
            standardPortPartNodeViewModel.StandardPortPart.StandardPortId = entry.ElementId;
            standardPortPartNodeViewModel.StandardPortPart.StandardPortName = entry.ElementName;
            standardPortPartNodeViewModel.SetSubNodeOffsetPosition(semanticPosition);

            viewModelToInsert.Add(new ViewModelInsertRequest(contextViewModel, 
                                                             standardPortPartNodeViewModel, 
                                                             typeof(StandardPortPartNodeViewModel), 
                                                             "StandardPortPartNodes"));
            break;

          // Same steps again for a plain port, filling PortId and PortName and targeting
          // PortPartNodes.
          case "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Port":
            PortPartNodeViewModel portPartNodeViewModel = contextViewModel.CreateItemInPortPartNodes(true);
            portPartNodeViewModel.PortPart = new PortPartNodePortPartViewModel();
            if (!Equals(entry.PortPartId, null))
            {
              portPartNodeViewModel.PortPart.Init(entry.PortPartId, null);
              portPartNodeViewModel.PortPart.IsQueryOnly = true;
            }
            else
            {
              portPartNodeViewModel.PortPart.InitNew(contextViewModel.SemanticElementId);
            }
            portPartNodeViewModel.PortPart.PortId = entry.ElementId;
            portPartNodeViewModel.PortPart.PortName = entry.ElementName;
            portPartNodeViewModel.SetSubNodeOffsetPosition(semanticPosition);

            viewModelToInsert.Add(new ViewModelInsertRequest(contextViewModel, 
                                                             portPartNodeViewModel, 
                                                             typeof(PortPartNodeViewModel), 
                                                             "PortPartNodes"));
            break;
        }
      }
      // If nothing is selected or no entry matches a case, neither the view refresh nor the insert
      // runs.
      if (viewModelToInsert.Count > 0)
      {
        ViewModelService.ViewService.UpdateAllViews();
        // All collected requests go in one call, after UpdateAllViews.
        ViewModelService.InsertViewModelsAndQueryResult(viewModelToInsert, false);
      }

      return null;
    }

    /// <summary>
    /// Sets a public OwnerViewModel property by reflection when the dialog type has one; dialogs
    /// without it are left unchanged. The parameter named nodeContextViewModel receives the dialog,
    /// and ownerViewModel receives the reference node.
    /// </summary>
    private void SetOwnerViewModelPropertyOnDialog(ViewModel ownerViewModel,
                                                   ViewModel nodeContextViewModel)
    {
      var ownerViewModelProperty = nodeContextViewModel.GetType().GetProperty("OwnerViewModel");
      if (ownerViewModelProperty != null)
      {
        ownerViewModelProperty.SetValue(nodeContextViewModel, ownerViewModel, null);
      }
    }
  }

  #endregion Commands
}
