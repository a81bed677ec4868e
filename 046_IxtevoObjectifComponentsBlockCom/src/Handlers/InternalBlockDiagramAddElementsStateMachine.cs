/*
 * Adds existing model elements to an internal block diagram through a selection dialog. A left
 * click stores the click position divided by the zoom and builds the dialog through a synchronous
 * browser query. It then passes the user's selection to ProcessSelection. The query is narrowed by
 * three filters: a package-stereotype filter, an element-type filter, and a filter that removes
 * the diagram's own entity. ProcessSelection builds one temporary node per selected element and
 * staggers their positions. It then sends all nodes to the diagram service in one asynchronous
 * insert, and removes them again if anything throws.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Handlers
{
  [AddHandlerDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel")]
  public class InternalBlockDiagramAddElementsStateMachine : AddElementsStateMachine, IDiagramAddElementsStateMachine
  {
    /// <summary>
    /// Holds the point where the first added node goes. It is set either by LeftButtonDown or by
    /// Init.
    /// </summary>
    private SemanticPoint InsertPosition { get; set; }

    [SemanticEventHandler(new SemanticEvents[] { SemanticEvents.MouseLeftButtonDown })]
    public override HandlerResponse LeftButtonDown(BaseSemanticStateMachine.BaseSemanticEventParams semanticEventParams)
    {
      BaseAddElementsStateMachine.LeftButtonDownEventParams localSemanticParams = semanticEventParams as BaseAddElementsStateMachine.LeftButtonDownEventParams;

      // On any other diagram type the handler makes itself inactive and leaves the click to other
      // handlers.
      if (!(localSemanticParams.ViewModel is InternalBlockDiagramWindowModel))
      {
        IsActive = false;
        return HandlerResponse.Unhandled;
      }

      InternalBlockDiagramWindowModel diagramViewModel = localSemanticParams.ViewModel as InternalBlockDiagramWindowModel;

      this.InsertPosition = localSemanticParams.SemanticPoint;
      // Converts the click to unzoomed diagram units. For example, a click at X 300 with zoom 1.5
      // gives 200. For this member assignment through a property to compile, SemanticPoint must be
      // a reference type, so the click point object from the event parameters is itself rewritten.
      InsertPosition.X = Math.Round(InsertPosition.X / diagramViewModel.Zoom);
      InsertPosition.Y = Math.Round(InsertPosition.Y / diagramViewModel.Zoom);

      SelectElementsDialogModel dialogViewModel = (SelectElementsDialogModel)QueryDialog(diagramViewModel);

      // If the dialog is cancelled, nothing is added, yet the click is still reported as handled.
      if (ViewModelService.ViewService.ShowDialog(dialogViewModel, localSemanticParams.ContainerWindow))
      {
        ProcessSelection(diagramViewModel, dialogViewModel, true);
      }

      return HandlerResponse.Handled;
    }

    public void Init(DiagramViewModel diagramViewModel, SemanticPoint insertPosition)
    {
      InsertPosition = insertPosition;
    }

    public ViewModel QueryDialog(DiagramViewModel contextViewModel)
    {
      InternalBlockDiagramWindowModel diagramViewModel = contextViewModel as InternalBlockDiagramWindowModel;
      // The query runs synchronously because the returned dialog model is cast and configured at
      // once.
      bool executeAsnyc = false;
      List<ViewModel> viewModelsToRefresh = GetViewModelsToRefresh(diagramViewModel);
      List<IDiagramElementNodeBuilder> diagramElementNodeBuilders = DiagramElementService.GetDiagramElementNodeBuilders(diagramViewModel).ToList();
      Filter availableStereotypeFilter = BuildStereotypeFilter(diagramElementNodeBuilders);
      Filter availableElementTypeFilter = BuildTypeFilter(diagramElementNodeBuilders);
      // Excludes the diagram's own entity from the results.
      Filter notAlreadyInClassFilter = BuildEntityIdFilter(diagramViewModel);

      SelectElementsDialogModel dialogModel = (SelectElementsDialogModel)ViewModelService.ExecuteOperation(
        ModelServiceId,
        OperationId,
        diagramViewModel,
        diagramViewModel,
        new Filter[] { availableElementTypeFilter, availableStereotypeFilter, notAlreadyInClassFilter },
        viewModelsToRefresh,
        executeAsnyc);
      // Selection is limited to block interfaces and the listed diagram view model types, given by
      // full type name.
      dialogModel.AddValidViewModelType(typeof(BlockInterfaceViewModel));
      dialogModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.SystemRequirementViewModel");
      dialogModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramViewModel");
      dialogModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramViewModel");
      dialogModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.PackageDiagramViewModel");
      dialogModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramViewModel");
      dialogModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramViewModel");
      dialogModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramViewModel");
      dialogModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramViewModel");
      dialogModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityDiagramViewModel");
      dialogModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramViewModel");
      return dialogModel;
    }

    public void ProcessSelection(DiagramViewModel contextViewModel, ViewModel dialogModel, bool executeAsnyc)
    {
      InternalBlockDiagramWindowModel diagramViewModel = contextViewModel as InternalBlockDiagramWindowModel;
      SelectElementsDialogModel dialogViewModel = (SelectElementsDialogModel)dialogModel;
      List<ViewModel> temporaryNodeViewModels = new List<ViewModel>();

      try
      {
        // currentPosition refers to the same point object as InsertPosition, so each offset below
        // also moves InsertPosition.
        SemanticPoint currentPosition = InsertPosition;

        // Here create all intermediary nodes
        foreach (ViewModel selectedElement in dialogViewModel.SelectedElements)
        {
          // The local builder is tried first, and the base extension builder is used only when it
          // returns null.
          GraphNodeViewModel node = TryBuildNode(
            diagramViewModel,
            selectedElement,
            currentPosition) ?? BuildNodeByExtension(diagramViewModel, selectedElement, currentPosition.X, currentPosition.Y);

          if (node != null)
          {
            temporaryNodeViewModels.Add(node);

            // OffSet paste position
            currentPosition.X = currentPosition.X + 50;
            currentPosition.Y = currentPosition.Y + 50;
          }
          else
          {
            // An element with no builder produces a general error naming its type, and the
            // remaining selections continue.
            string errorText = LocalizationService.BuildMessage("AddElementStateMachine_Exceptions_UnableToBuildNodeForElementType", selectedElement.GetType().FullName);
            ErrorProvider.Instance.AddError(new GeneralError(errorText));
          }
        }

        // The insert runs only when at least one node was built, so an empty selection calls no
        // service.
        if (temporaryNodeViewModels.Count > 0)
        {
          // In case of unsaved data, ensure pasted element's actual base type are displayed in diagram, before inserting elements in it
          ViewModelService.ViewService.UpdateAllViews();

          // Here save all the intermediary nodes and insert all nodes in diagram
          ViewModelService.ExecuteOperation(DiagramServiceId, InsertOperationId, diagramViewModel, temporaryNodeViewModels, temporaryNodeViewModels, true);
        }
      }
      catch
      {
        // Removes the temporary nodes built so far from the diagram, then rethrows the original
        // exception.
        RemoveTemporaryViewModels(diagramViewModel, temporaryNodeViewModels);
        throw;
      }
    }

    private Filter BuildStereotypeFilter(IEnumerable<IDiagramElementNodeBuilder> nodeBuilders)
    {
      Filter filter = new Filter
      {
        ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
        CollectionName = "Packages"
      };

      // BlockInterface is always included, even when no node builder exists.
      List<string> allSemanticStereotypeNames = new List<string>() { "BlockInterface" };
      if (nodeBuilders.Count() > 0)
      {
        foreach (IDiagramElementNodeBuilder nodeBuilder in nodeBuilders)
        {
          allSemanticStereotypeNames.AddRange(nodeBuilder.SemanticStereotypeNames);
        }
      }

      // The names are joined with commas, for example "BlockInterface,Block" when one builder adds
      // Block.
      filter.Condition = new PredicateCondition { PredicateType = "AnyElementInHierarchyHasStereotypeIn", Param = String.Join(",", allSemanticStereotypeNames) };
      return filter;
    }

    private Filter BuildTypeFilter(IEnumerable<IDiagramElementNodeBuilder> nodeBuilders)
    {
      Filter filter = new Filter
      {
        ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
        CollectionName = "*"
      };

      // Return [VisibleSemanticEntityTypes as filter] || IPackage || Stereotype InternalBlock/ActivityDiagram

      CombinedCondition filterCondition = new CombinedCondition();

      // BlockInterface is again the seed type, so block interfaces remain selectable when no node
      // builder exists.
      List<string> allAvailableElementTypesForDiagram = new List<string>() { "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterface" };
      if (nodeBuilders.Count() > 0)
      {
        foreach (IDiagramElementNodeBuilder nodeBuilder in nodeBuilders)
        {
          allAvailableElementTypesForDiagram.AddRange(nodeBuilder.VisibleSemanticEntityTypeNames);
        }
      }

      // Allow to select drawing in organizer
      filterCondition.AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage" });

      foreach (string entityTypeName in allAvailableElementTypesForDiagram)
      {
        filterCondition.AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = entityTypeName, CombinationOperatorToPreviousCondition = Operator.OR });
      }

      // Elements whose hierarchy has an InternalBlockDiagram or ActivityDiagram stereotype are
      // also let through.
      filterCondition.AddSubCondition(new PredicateCondition { PredicateType = "AnyElementInHierarchyHasStereotypeIn", Param = "InternalBlockDiagram,ActivityDiagram", CombinationOperatorToPreviousCondition = Operator.OR });

      filter.Condition = filterCondition;

      return filter;
    }

    private Filter BuildEntityIdFilter(InternalBlockDiagramWindowModel diagramViewModel)
    {
      var filter = new Filter
      {
        ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
        CollectionName = "*",
        Condition = new PredicateCondition { PredicateType = "ElementHasIdIn", Param = diagramViewModel.EntityId.Id, Negate = true }
      };
      return filter;
    }

    private GraphNodeViewModel TryBuildNode(InternalBlockDiagramWindowModel diagramViewModel, ViewModel elementViewModel, SemanticPoint position)
    {
      // BlockInterfaceNode
      if (elementViewModel is BlockInterfaceViewModel && BlockInterfaceNodeViewModel.CanBeAddedToDiagram(diagramViewModel, "BlockInterfaceNode"))
      {
        BlockInterfaceNodeViewModel blockInterfaceNodeViewModel = diagramViewModel.CreateItemInBlockInterfaceNodes(true);
        blockInterfaceNodeViewModel.BlockInterface = new BlockInterfaceNodeBlockInterfaceViewModel();
        // Init is given the selected element's existing entity id rather than creating a new
        // entity, and the wrapper is marked query-only.
        blockInterfaceNodeViewModel.BlockInterface.Init(elementViewModel.EntityId, null);
        blockInterfaceNodeViewModel.BlockInterface.IsQueryOnly = true;
        blockInterfaceNodeViewModel.X = position.X;
        blockInterfaceNodeViewModel.Y = position.Y;

        return blockInterfaceNodeViewModel;
      }
      return null;
    }

    private List<ViewModel> GetViewModelsToRefresh(InternalBlockDiagramWindowModel contextViewModel)
    {
      // Only the diagram itself is refreshed after the browser query.
      List<ViewModel> viewModelsToRefresh = new List<ViewModel> { contextViewModel };
      return viewModelsToRefresh;
    }

    private string ModelServiceId
    {
      get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
    }

    private string OperationId
    {
      get { return "QueryBrowserForSelectElements"; }
    }

    private string DiagramServiceId
    {
      get { return "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramService"; }
    }

    private string InsertOperationId
    {
      get { return "InsertIntermediaryNodesAndEdges"; }
    }
  }
}
