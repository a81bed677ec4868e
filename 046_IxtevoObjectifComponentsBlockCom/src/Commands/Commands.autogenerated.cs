/*
 * Provides the user commands for block-model elements: editing and deleting value and reference
 * properties, saving the flow property dialog, and creating value properties, generalisation sets,
 * flow properties and internal block diagrams from a block. Most classes only pass their calls
 * through to the generic base commands, and their attributes set a position number, the entity
 * type they apply to, the types they create and the access right they require. Creating an
 * internal block diagram runs a chain of steps: a dialog, the insert, opening the new diagram, a
 * service query for the block's elements, a selection dialog, building one node per chosen
 * element, and a diagram service call that adds intermediary nodes and edges. The two asynchronous
 * save commands run Execute as a task, send any failure to the error provider and reset IsWorking
 * when the task ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using static Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.WpfViewService;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
#pragma warning disable 1591
    /// <summary>
    /// Edit ValueProperty
    /// </summary>
  [CommandPosition(100)]
  [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ValueProperty")]
  [DefaultCommand()]
  [CommandRequiredAccessRight(AccessKind.Read)]
  public class ValuePropertyCommandsEditCommand : GenericUpdateViewWithDialogCmd<BlockViewModels.ValuePropertyDialogModel>
  {
    /// <summary>
    /// Passes straight to the base decision on asynchronous execution; the edit flow itself is left
    /// to the generic update-with-dialog base.
    /// </summary>
    protected override bool GetExecuteAsync(ViewModel contextViewModel, BlockViewModels.ValuePropertyDialogModel inputViewModel)
    {
      return base.GetExecuteAsync(contextViewModel, inputViewModel);
    }
    
    public override void Execute(ViewModel contextViewModel, object contextView)
    {
      base.Execute(contextViewModel, contextView);
    }

    protected override void SetupDialog(ViewModel contextViewModel, BlockViewModels.ValuePropertyDialogModel dialogModel)
    {
      base.SetupDialog(contextViewModel, dialogModel);
      // The command only needs Read access, so it can open for users who cannot write; such users
      // get the dialog in read-only mode and can view the element but not change it.
      if (!dialogModel.HasWriteAccessKind)
      {
        dialogModel.IsReadOnly = true;
      }
    }
  }


    /// <summary>
    /// Delete ValueProperty
    /// </summary>
  [CommandPosition(200)]
  [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ValueProperty")]
  public class ValuePropertyCommandsDeleteCommand : GenericDeleteViewCmd
  {
    protected override bool GetExecuteAsync(ViewModel contextViewModel)
    {
      return base.GetExecuteAsync(contextViewModel);
    }

    public override bool CanExecute(ViewModel contextViewModel)
    {
      return base.CanExecute(contextViewModel);
    }

    /// <summary>
    /// Supplies the title of the delete confirmation.
    /// </summary>
    protected override string GetConfirmCaption(ViewModel contextViewModel, object contextView)
    {
      string value = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.Localize("ValuePropertyCommandsDeleteCommand_ConfirmCaption");
      // A localized result that starts with "@" is taken as an unresolved key, and the built-in
      // English caption is used in its place.
      if (value.StartsWith("@"))
        value = "Delete element";
      return value;
    }

    protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
    {
      string value = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.Localize("ValuePropertyCommandsDeleteCommand_ConfirmQuestion");
      // Same "@" rule as the caption, with an English fallback that has a {0} slot for the element
      // name.
      if (value.StartsWith("@"))
        value = "Are you sure you want to delete {0}?";
      // The element name fills {0}, and "ValueProperty" is used when TryGetName gives null; for a
      // property named Mass the question reads "Are you sure you want to delete Mass?".
      return string.Format(value, (object) contextViewModel.TryGetName() ?? "ValueProperty");
    }
    
    public override void Execute(ViewModel contextViewModel, object contextView)
    {
      base.Execute(contextViewModel, contextView);
    }

    /// <summary>
    /// The context view model is not sent to the service; only the id in DevianceContextEntityId
    /// travels, wrapped in a fresh SimpleElementViewModel, and the executeAsync flag is passed
    /// through unchanged.
    /// </summary>
    public override void DeleteViewModel(ViewModel contextViewModel, bool executeAsync)
    {
      SimpleElementViewModel viewModel = new SimpleElementViewModel();
      viewModel.Init(DevianceContextEntityId, null);
      // The BlockService "DeleteElement" operation is called with empty input and parameter lists,
      // so the wrapped id is the only data it receives.
      Ixtevo.RiaFramework.RiaViewModel.ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockService", "DeleteElement", viewModel, Enumerable.Empty<ViewModel>(), Enumerable.Empty<ViewModel>(), executeAsync);
    }

    public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
    {
      return contextViewModel.TryGetElementName(DevianceContextEntityId, out elementName);
    }

    /// <summary>
    /// Returning true turns on the reference check of the base delete command for this element
    /// type.
    /// </summary>
    public override bool DeleteWithReferencesCheck
    {
      get { return true; }
    }
      
    /// <summary>
    /// Looks up the name and referencing elements for DevianceContextEntityId rather than for the
    /// context view model's own entity.
    /// </summary>
    public override bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName, out IList<ElementReferenceInfo> referenceNameWithStereoType)
    {
      return contextViewModel.TryGetElementNameAndReferences(DevianceContextEntityId, out elementName, out referenceNameWithStereoType);
    }
  }


    /// <summary>
    /// OK
    /// </summary>
  [CommandPosition(1300)]
  [CommandRequiredAccessRight(AccessKind.Write)]
  public class FlowPropertyDialogSaveCommand : ViewModelCommand<BlockViewModels.FlowPropertyDialogModel>, IAsyncViewModelCommand
  {

    /// <summary>
    /// The parent view model's type decides how the save is done: the first matching branch picks
    /// the child view model type and owner collection given to DialogSaveService.
    /// </summary>
    public override void Execute(BlockViewModels.FlowPropertyDialogModel contextViewModel, object contextView)
    {
      if (contextViewModel.ParentViewModel is BlockNodeViewModel)
      {
        Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services.DialogSaveService.Execute<BlockNodeFlowPropertyViewModel>(contextViewModel, contextViewModel.ParentViewModel, new Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services.DialogSaveServiceOptions() { OwnerCollectionPropertyName = "", });
      }
      else if (contextViewModel.ParentViewModel is FlowSpecificationNodeViewModel)
      {
        Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services.DialogSaveService.Execute<FlowSpecificationNodeFlowPropertyViewModel>(contextViewModel, contextViewModel.ParentViewModel, new Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services.DialogSaveServiceOptions() { OwnerCollectionPropertyName = "", });
      }
      else if (contextViewModel.ParentViewModel is FlowSpecificationViewModel)
      {
        // Only a FlowSpecificationViewModel parent names an owner collection, "FlowProperties";
        // the two node parents pass an empty name.
        Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services.DialogSaveService.Execute<BlockViewModels.FlowPropertyViewModel>(contextViewModel, contextViewModel.ParentViewModel, new Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services.DialogSaveServiceOptions() { OwnerCollectionPropertyName = "FlowProperties", });
      }
      else
      {
        // With no recognised parent the dialog model is saved directly: a null EntityId means a
        // new element, which is inserted and queried back, and any other value leads to an update.
        if (contextViewModel.EntityId == null)
        {
          Ixtevo.RiaFramework.RiaViewModel.ViewModelService.InsertViewModelAndQueryResult<BlockViewModels.FlowPropertyViewModel>(contextViewModel);
        }
        else
        {
          Ixtevo.RiaFramework.RiaViewModel.ViewModelService.UpdateViewModel(contextViewModel);
        }
        // IsDirty is cleared only on this direct-save path; the DialogSaveService branches leave
        // it as it is.
        contextViewModel.IsDirty = false;
      }
      // Also reset in the BeginExecute continuation, so a synchronous call to Execute clears the
      // busy flag on its own.
      IsWorking = false;
      // Close dialog
      if (contextView != null) Ixtevo.RiaFramework.RiaViewModel.ViewModelService.ViewService.CloseView(contextView);
    }

    /// <summary>
    /// Sets IsWorking before the task starts, so the busy state covers the whole background save.
    /// </summary>
    public void BeginExecute(ViewModel contextViewModel, object contextView)
    {
      IsWorking = true;
      // The cast happens inside the task, so a context of the wrong type faults the task and is
      // reported below instead of being thrown to the caller.
      var task = System.Threading.Tasks.Task.Factory.StartNew(() => Execute((Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.FlowPropertyDialogModel)contextViewModel, contextView));
      task.ContinueWith(c =>
      {
        // Each inner exception of a faulted task goes to the error provider separately.
        if (task.IsFaulted && task.Exception != null)
        {
          foreach (var i in task.Exception.InnerExceptions)
          {
            Ixtevo.RiaFramework.RiaViewModel.ErrorProvider.Instance.AddError(i);
          }
        }
        // Runs whether the task succeeded or failed, so the busy state always ends.
        IsWorking = false;
      });
    }
  }


    /// <summary>
    /// OK and New
    /// </summary>
  [CommandPosition(1400)]
  [CommandRequiredAccessRight(AccessKind.Write)]
  public class FlowPropertyDialogSaveAndNewCommand : ViewModelCommand<BlockViewModels.FlowPropertyDialogModel>, IAsyncViewModelCommand
  {
    public override void Execute(BlockViewModels.FlowPropertyDialogModel contextViewModel, object contextView)
    {
      this.SaveDialogAndInitNew(contextViewModel);
    }
    
    public BlockViewModels.FlowPropertyDialogModel SaveDialogAndInitNew(BlockViewModels.FlowPropertyDialogModel contextViewModel)
    {
      // Returns null when the service's result is not a FlowPropertyDialogModel; Execute ignores
      // the returned model.
      return Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services.DialogSaveAndNewService.Execute(contextViewModel) as BlockViewModels.FlowPropertyDialogModel; 
    }

    public void BeginExecute(ViewModel contextViewModel, object contextView)
    {
      // Same background pattern as the OK command: busy flag set, Execute run as a task, faults
      // sent to the error provider, flag cleared.
      IsWorking = true;
      var task = System.Threading.Tasks.Task.Factory.StartNew(() => Execute((Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.FlowPropertyDialogModel)contextViewModel, contextView));
      task.ContinueWith(c =>
      {
        if (task.IsFaulted && task.Exception != null)
        {
          foreach (var i in task.Exception.InnerExceptions)
          {
            Ixtevo.RiaFramework.RiaViewModel.ErrorProvider.Instance.AddError(i);
          }
        }
        IsWorking = false;
      });
    }
  }


  /// <summary>
  /// Create command for a value property on a block; creation goes entirely through the generic
  /// create-with-dialog base.
  /// </summary>
  [CommandPosition(2800)]
  [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")]
  [CommandCreatingTypes("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ValueProperty")]
  public class BlockCommandsCreateValuePropertyCommand : GenericCreateViewWithDialogCmd<BlockViewModels.ValuePropertyDialogModel>
  {
    protected override bool GetExecuteAsync(ViewModel contextViewModel, BlockViewModels.ValuePropertyDialogModel inputViewModel)
    {
      return base.GetExecuteAsync(contextViewModel, inputViewModel);
    }

    public override void Execute(ViewModel contextViewModel, object contextView)
    {
      base.Execute(contextViewModel, contextView);
    }
  }


  [CommandPosition(2900)]
  [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")]
  [CommandCreatingTypes("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationSet")]
  public class BlockCommandsCreateGeneralisationSetCommand : GenericCreateViewWithDialogCmd<BlockViewModels.GeneralisationSetDialogModel>
  {
    protected override bool GetExecuteAsync(ViewModel contextViewModel, BlockViewModels.GeneralisationSetDialogModel inputViewModel)
    {
      return base.GetExecuteAsync(contextViewModel, inputViewModel);
    }

    public override void Execute(ViewModel contextViewModel, object contextView)
    {
      base.Execute(contextViewModel, contextView);
    }
  }


  [CommandPosition(3000)]
  [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")]
  [CommandCreatingTypes("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowProperty")]
  public class BlockCommandsCreateFlowPropertyCommand : GenericCreateViewWithDialogCmd<BlockViewModels.FlowPropertyDialogModel>
  {
    protected override bool GetExecuteAsync(ViewModel contextViewModel, BlockViewModels.FlowPropertyDialogModel inputViewModel)
    {
      return base.GetExecuteAsync(contextViewModel, inputViewModel);
    }

    public override void Execute(ViewModel contextViewModel, object contextView)
    {
      base.Execute(contextViewModel, contextView);
    }
  }


  [CommandPosition(3100)]
  [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")]
  [CommandCreatingTypes("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")]
  public class BlockCommandsCreateInternalBlockDiagramCommand : GenericCreateViewWithDialogCmd<BlockViewModels.InternalBlockDiagramDialogModel>, IGenericConfigurableCommand
  {

    /// <summary>
    /// Service and operation that InitAddChildElementsDialog calls to get the list of the block's
    /// elements.
    /// </summary>
    protected string ModelServiceId
    {
      get { return "Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockElementService"; }
    }

    protected string OperationId
    {
      get { return "GetAllBlockElements"; }
    }

    /// <summary>
    /// Service and operation that ProcessAddChildElementsDialogResult calls for the nodes it has
    /// built.
    /// </summary>
    protected string DiagramServiceId
    {
      get { return "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramService"; }
    }

    protected string InsertOperationId
    {
      get { return "InsertIntermediaryNodesAndEdges"; }
    }
    
    public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
    {
      // Whether the command is redirected depends on the context, the DevianceContextEntityId, the
      // "InternalBlockDiagram" type name and the modifier keys; IsRedirectionAvailable below
      // allows this.
      return contextViewModel.IsCreateViewModelCommandRedirected(DevianceContextEntityId, "InternalBlockDiagram", areModifierKeysPressed, out redirectionCommand);
    }

    protected override bool GetExecuteAsync(ViewModel contextViewModel, BlockViewModels.InternalBlockDiagramDialogModel inputViewModel)
    {
      return base.GetExecuteAsync(contextViewModel, inputViewModel);
    }

    /// <summary>
    /// Replaces the base create flow: the steps after insertion run only when the dialog is
    /// confirmed, OpenDiagram is set and the insert gives a view model.
    /// </summary>
    public override void Execute(ViewModel contextViewModel, object contextView)
    {
      // Create new ElementDialogModel
      var dialogModel = this.InitDialog(contextViewModel);

      // Show dialog
      if(ViewModelService.ViewService.ShowDialog(dialogModel, contextView))
      {
        // Uses the dialog model as insert input and asks the base whether to run asynchronously.
        var newElementViewModel = this.InsertDialogModelAndQueryResult(contextViewModel, dialogModel, this.GetExecuteAsync(contextViewModel, dialogModel));
        // Check if tab must be opened
        if(dialogModel.OpenDiagram && newElementViewModel != null)
        {
          // Open view
          var diagramViewModel = this.QueryViewModelToProceed(contextViewModel, newElementViewModel);
          // The diagram window is opened before the child-element dialog, so the nodes built next
          // go into a diagram that is already shown.
          PaneService.OpenInDocumentContentHost(diagramViewModel);
          // Check if new elements must be created
          this.ShowAddChildElementsDialog(diagramViewModel);
        }
      }
    }

    public ViewModel InsertDialogModelAndQueryResult(ViewModel contextViewModel, BlockViewModels.InternalBlockDiagramDialogModel dialogModel, bool executeAsync)
    {
      ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
      // For a block node the diagram is inserted under the node's Block, for a block view model
      // under the context itself, both in "InternalBlockDiagrams"; any other context inserts the
      // dialog model with no owner.
      if(contextViewModel is BlockNodeViewModel)
      {
        return ViewModelService.InsertViewModelAndQueryResult<BlockNodeInternalBlockDiagramViewModel>((contextViewModel as BlockNodeViewModel).Block, dialogModel, "InternalBlockDiagrams", 0, executeAsync);
      }
      else if(contextViewModel is BlockViewModel)
      {
        return ViewModelService.InsertViewModelAndQueryResult<InternalBlockDiagramViewModel>(contextViewModel, dialogModel, "InternalBlockDiagrams", 0, executeAsync);
      }
      else
      {
        return ViewModelService.InsertViewModelAndQueryResult<InternalBlockDiagramViewModel>(dialogModel);
      }
    }

    public BlockViewModels.InternalBlockDiagramWindowModel QueryViewModelToProceed(ViewModel contextViewModel, ViewModel createdViewModel)
    {
      // Reads back the new element as the window model that is opened as the diagram.
      return ViewModelService.QueryViewModel<BlockViewModels.InternalBlockDiagramWindowModel>(createdViewModel, 1);
    }

    private void ShowAddChildElementsDialog(BlockViewModels.InternalBlockDiagramWindowModel diagramViewModel)
    {
      // Create new ElementDialogModel
      var dialogModel = this.InitAddChildElementsDialog(diagramViewModel);
      // If the service result is missing or of another type, no selection dialog appears and no
      // nodes are built.
      if (dialogModel != null)
      {
        // Show dialog
        if(ViewModelService.ViewService.ShowDialog(dialogModel))
        {
          this.ProcessAddChildElementsDialogResult(dialogModel, diagramViewModel);
        }
      }
    }

    public BlockViewModels.ShowBlockElementsDialogModel InitAddChildElementsDialog(BlockViewModels.InternalBlockDiagramWindowModel diagramViewModel)
    {
      var serviceParameters = Enumerable.Empty<ViewModel>();
      // The diagram window model is passed as both context and input, with no extra parameters;
      // the result is kept only if it is a ShowBlockElementsDialogModel.
      var dialogModel = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, diagramViewModel, diagramViewModel, serviceParameters) as BlockViewModels.ShowBlockElementsDialogModel;

      // Find OwnerViewModel propertyInfo
      if (dialogModel != null)
        this.SetOwnerViewModelPropertyOnDialog(diagramViewModel, dialogModel);

      return dialogModel;
    }

    //find an OwnerViewModel property on the dialogModel and set it to ownerViewModel
    private void SetOwnerViewModelPropertyOnDialog(ViewModel ownerViewModel, ViewModel nodeContextViewModel)
    {
       // Reflection is used so any dialog type that has a public OwnerViewModel property gets the
       // owner; a type without one is left unchanged and no error is raised.
       PropertyInfo ownerViewModelPropertyInfo = nodeContextViewModel.GetType().GetProperty("OwnerViewModel");

      if (ownerViewModelPropertyInfo != null)
      {     
        ownerViewModelPropertyInfo.SetValue(nodeContextViewModel, ownerViewModel, null);
      }
    }

    public void ProcessAddChildElementsDialogResult(BlockViewModels.ShowBlockElementsDialogModel dialogModel, BlockViewModels.InternalBlockDiagramWindowModel diagramViewModel)
    {
      // Nodes are staggered diagonally from (100, 100): the first built node sits there, the
      // second at (150, 150), the third at (200, 200); entries that give no node do not move the
      // position.
      var nodePosition = new SemanticPoint(100, 100);
      List<ViewModel> createdNodes = new List<ViewModel>();

      // Only entries the user ticked in the dialog are turned into nodes.
      foreach(var entryViewModel in dialogModel.Entries.Where(cur => cur.IsSelected))
      {
        var newNode = TryBuildNode(diagramViewModel, entryViewModel, nodePosition);
        if(newNode != null)
        {
          createdNodes.Add(newNode);
          nodePosition.X += 50;
          nodePosition.Y += 50;
        }
      }

      // When nothing was built, neither the views nor the diagram service are touched.
      if(createdNodes.Count > 0)
      {
        ViewModelService.ViewService.UpdateAllViews();
        // The built nodes are passed as both lists of the operation, and the call is always
        // asynchronous.
        ViewModelService.ExecuteOperation(DiagramServiceId, InsertOperationId, diagramViewModel, createdNodes, createdNodes, true);
      }
    }

    private GraphNodeViewModel TryBuildNode(BlockViewModels.InternalBlockDiagramWindowModel diagramViewModel, BlockViewModels.ShowBlockElementsEntryViewModel entryViewModel, SemanticPoint position)
    {
      // Entries without an element id cannot be bound to a node and are skipped.
      if(entryViewModel.ElementId == null)
      {
        return null;
      }

      // The entity type id picks the node collection; every case creates the node through the
      // diagram, binds a new query-only view model to the element id and entry name, and places it
      // at the given position.
      switch(entryViewModel.ElementId.EntityTypeId)
      {
        case "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation":
        var partNodeViewModel = diagramViewModel.CreateItemInPartNodes(true);
        partNodeViewModel.Part = new PartNodePartViewModel();
        partNodeViewModel.Part.Init(entryViewModel.ElementId, null);
        partNodeViewModel.Part.Name = entryViewModel.ElementName;
        partNodeViewModel.Part.IsQueryOnly = true;
        partNodeViewModel.X = position.X;
        partNodeViewModel.Y = position.Y;
        return partNodeViewModel;

        case "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceProperty":
        var referenceNodeViewModel = diagramViewModel.CreateItemInReferenceNodes(true);
        referenceNodeViewModel.ReferenceProperty = new ReferenceNodeReferencePropertyViewModel();
        referenceNodeViewModel.ReferenceProperty.Init(entryViewModel.ElementId, null);
        referenceNodeViewModel.ReferenceProperty.Name = entryViewModel.ElementName;
        referenceNodeViewModel.ReferenceProperty.IsQueryOnly = true;
        referenceNodeViewModel.X = position.X;
        referenceNodeViewModel.Y = position.Y;
        return referenceNodeViewModel;

        case "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPort":
        var flowPortNodeViewModel = diagramViewModel.CreateItemInFlowPortNodes(true);
        flowPortNodeViewModel.FlowPort = new FlowPortNodeFlowPortViewModel();
        flowPortNodeViewModel.FlowPort.Init(entryViewModel.ElementId, null);
        flowPortNodeViewModel.FlowPort.Name = entryViewModel.ElementName;
        flowPortNodeViewModel.FlowPort.IsQueryOnly = true;
        flowPortNodeViewModel.X = position.X;
        flowPortNodeViewModel.Y = position.Y;
        return flowPortNodeViewModel;

        case "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPort":
        var standardPortNodeViewModel = diagramViewModel.CreateItemInStandardPortNodes(true);
        standardPortNodeViewModel.StandardPort = new StandardPortNodeStandardPortViewModel();
        standardPortNodeViewModel.StandardPort.Init(entryViewModel.ElementId, null);
        standardPortNodeViewModel.StandardPort.Name = entryViewModel.ElementName;
        standardPortNodeViewModel.StandardPort.IsQueryOnly = true;
        standardPortNodeViewModel.X = position.X;
        standardPortNodeViewModel.Y = position.Y;
        return standardPortNodeViewModel;

        case "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Port":
        var portNodeViewModel = diagramViewModel.CreateItemInPortNodes(true);
        portNodeViewModel.Port = new PortNodePortViewModel();
        portNodeViewModel.Port.Init(entryViewModel.ElementId, null);
        portNodeViewModel.Port.Name = entryViewModel.ElementName;
        portNodeViewModel.Port.IsQueryOnly = true;
        portNodeViewModel.X = position.X;
        portNodeViewModel.Y = position.Y;
        return portNodeViewModel;

        // Element types without a node kind give null, so the caller skips them without moving the
        // position.
        default:
          return null;
      }
    }

    public override bool CanExecute(ViewModel contextViewModel)
    {
      // The checks run in order and stop at the first false: base, non-null context, create access
      // on its EntityId, then workspace permission to create an InternalBlockDiagram.
      return base.CanExecute(contextViewModel) && contextViewModel != null && contextViewModel.EntityId.HasCreateAccessKind() && CoreComponent.CoreViewServices.ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram", null);
    }

    public override bool IsRedirectionAvailable
    {
      get { return true; }
    }
  }


    /// <summary>
    /// Edit ReferenceProperty
    /// </summary>
  [CommandPosition(100)]
  [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceProperty")]
  [DefaultCommand()]
  [CommandRequiredAccessRight(AccessKind.Read)]
  public class ReferencePropertyCommandsEditCommand : GenericUpdateViewWithDialogCmd<BlockViewModels.ReferencePropertyDialogModel>
  {
    protected override bool GetExecuteAsync(ViewModel contextViewModel, BlockViewModels.ReferencePropertyDialogModel inputViewModel)
    {
      return base.GetExecuteAsync(contextViewModel, inputViewModel);
    }
    
    public override void Execute(ViewModel contextViewModel, object contextView)
    {
      base.Execute(contextViewModel, contextView);
    }

    /// <summary>
    /// Same rule as the value property edit: users without write access get the dialog read-only.
    /// </summary>
    protected override void SetupDialog(ViewModel contextViewModel, BlockViewModels.ReferencePropertyDialogModel dialogModel)
    {
      base.SetupDialog(contextViewModel, dialogModel);
      if (!dialogModel.HasWriteAccessKind)
      {
        dialogModel.IsReadOnly = true;
      }
    }
  }
}
