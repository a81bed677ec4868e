/*
 * Shows context links for a port node on a diagram, using overrides of
 * ShowNodeContextLinksCommand. GetAvailableBuilderInformation describes each registered node and
 * edge context builder by its view-data name. GetNodeSemanticElementInformation identifies the
 * port's semantic element, and also the diagram when that diagram is an internal block diagram.
 * BuildContextLinks turns the entries the user selected into edges. The id properties at the end
 * name BlockDiagramContextCommandsService with its GetContextRelationships operation, and
 * DiagramService with its InsertIntermediaryNodesAndEdges operation.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
  [CommandPosition(1300)]
  [CommandRequiredAccessRight(AccessKind.Write)]
  public class PortNodeViewShowLinksCommand : ShowNodeContextLinksCommand<PortNodeViewModel>
  {
    protected override void BuildContextLinks(ViewModel nodeContextViewModel,
      DiagramViewModel diagramViewModel,
      PortNodeViewModel contextViewModel,
      List<GraphEdgeViewModel> linksToInsert)
    {
      // The cast requires nodeContextViewModel to be a ShowNodeContextDialogModel. Only ticked
      // entries are processed, so when none are ticked linksToInsert is unchanged.
      IEnumerable<ShowNodeContextEntryViewModel> entries = ((ShowNodeContextDialogModel)nodeContextViewModel).Entries.Where(c => c.IsSelected);
      foreach (var entry in entries)
      {
        // Each entry picks its edge builder by the relationship's view-data full name. Links are
        // built from the entry's direction, relationship id and other element id, plus the port
        // node.
        IDiagramEdgeContextBuilder builder = GetEdgeContextBuilder(diagramViewModel, entry.RelationshipViewDataFullName);
        var relationShipLinks = BuildLinksByExtension(builder, diagramViewModel,
          entry.DirectionName, entry.RelationshipId, entry.OtherElementId, contextViewModel);
        // Results are appended to the list the caller owns, and the method returns nothing itself.
        linksToInsert.AddRange(relationShipLinks);
      }

    }
    /// <summary>
    /// This is a lazy iterator, so DiagramContextService is queried only when the result is
    /// enumerated, and again on each new enumeration. Node-builder models come first and
    /// edge-builder models second. Each model is freshly initialized and carries only a view-data
    /// full name.
    /// </summary>
    protected override IEnumerable<ViewModel> GetAvailableBuilderInformation(DiagramViewModel diagramViewModel)
    {
      IEnumerable<IDiagramNodeContextBuilder> nodeContextBuilders = DiagramContextService.GetDiagramNodeContextBuilders(diagramViewModel);
      foreach (var nodeBuilder in nodeContextBuilders)
      {
        NodeContextElementInformationViewModel model = new NodeContextElementInformationViewModel();
        model.InitNew();
        model.ViewDataFullName = nodeBuilder.GetNodeContextViewDataFullName();

        yield return model;
      }

      IEnumerable<IDiagramEdgeContextBuilder> edgeBuilders = DiagramContextService.GetDiagramEdgeBuilders(diagramViewModel);
      foreach (var edgeBuilder in edgeBuilders)
      {
        NodeContextRelationshipInformationViewModel model = new NodeContextRelationshipInformationViewModel();
        model.InitNew();
        model.ViewDataFullName = edgeBuilder.GetRelationshipViewDataFullName();

        yield return model;
      }
    }

    protected override ViewModel GetNodeSemanticElementInformation(PortNodeViewModel contextViewModel)
    {
      var ret = new CustomNodeContextInformationViewModel();
      ret.InitNew();

      // The semantic element id is always set. The diagram id stays null unless the parent diagram
      // is an InternalBlockDiagramWindowModel.
      EntityId semanticElementId = contextViewModel.SemanticElementId;
      EntityId armInternalBlockDiagramId = null;

      //If we are on an internal Block Diagram we must set the internalBlockDiagramId
      if (contextViewModel.ParentDiagram is InternalBlockDiagramWindowModel)
      {
        armInternalBlockDiagramId = contextViewModel.ParentDiagram.EntityId;
      }
      
      ret.SemanticElementId = semanticElementId;
      ret.InternalBlockDiagramId = armInternalBlockDiagramId;

      return ret;
    }
    /// <summary>
    /// This service id is paired with GetContextRelationshipsOperationId below.
    /// </summary>
    protected override string DiagramContextCommandsServiceId
    {
      get { return "Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockDiagramContextCommandsService"; }
    }

    protected override string GetContextRelationshipsOperationId
    {
      get { return "GetContextRelationships"; }
    }

    /// <summary>
    /// This service id is paired with InsertOperationId below.
    /// </summary>
    protected override string DiagramServiceId
    {
      get { return "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramService"; }
    }

    protected override string InsertOperationId
    {
      get { return "InsertIntermediaryNodesAndEdges"; }
    }
  }
}
