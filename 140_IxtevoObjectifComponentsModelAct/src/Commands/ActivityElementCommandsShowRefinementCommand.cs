/*
 * Opens the activity diagram that refines a modeled activity element. QueryViewModelToProceed asks
 * the activity service's refining-diagram operation for a window model, and ShowView opens a
 * non-null result as a document. IsVisible hides the command for elements without a refining
 * diagram.
 */
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
  using System.Collections.Generic;
  using Ixtevo.RiaFramework.RiaViewModel.Commands;
  using Ixtevo.RiaFramework.RiaAccessScopes;
  using Ixtevo.RiaFramework.RiaViewModel;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;

  /// <summary>
  /// Command to start refinement of the modeled element.
  /// </summary>
  [CommandPosition(200)]
  [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivityElement")]
  [CommandRequiredAccessRight(AccessKind.Read)]
  public class ActivityElementCommandsShowRefinementCommand : GenericProceedToNextViewCmd<ActivityDiagramWindowModel>
  {
    protected string ModelServiceId
    {
      get
      {
        return "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityServices.ModelActivityService";
      }
    }

    protected string OperationId
    {
      get
      {
        return "GetRefiningDiagram";
      }
    }

    public override ActivityDiagramWindowModel QueryViewModelToProceed(ViewModel contextViewModel)
    {
      List<ViewModel> injectedViewModels = new List<ViewModel>();

      List<ViewModel> viewModelsToRefresh = new List<ViewModel>();
      
      // The as cast yields null whenever the operation returns anything other than an
      // ActivityDiagramWindowModel, and ShowView then opens nothing.
      return ViewModelService.ExecuteOperation(this.ModelServiceId, this.OperationId, contextViewModel, viewModelsToRefresh, injectedViewModels) as ActivityDiagramWindowModel;
    }
    protected override void ShowView(ActivityDiagramWindowModel viewModelToShow)
    {
      if (viewModelToShow != null)
      {
        WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToShow);
      }
    }

    /// <summary>
    /// Action nodes are checked first, through their ActivityElement, and a null ActivityElement
    /// hides the command. Other activity elements are visible only when they have a refining
    /// diagram id. Every other context, including null, leaves the command visible.
    /// </summary>
    public override bool IsVisible(ViewModel contextViewModel)
    {
      ActivityActionNodeViewModel activityElementViewModel = contextViewModel as ActivityActionNodeViewModel;

      if (activityElementViewModel != null)
      {
        return activityElementViewModel?.ActivityElement?.RefiningActivityDiagramId != null;
      }

      var vm = contextViewModel as ActivityElementViewModel;

      return vm == null || vm.RefiningActivityDiagramId != null;
    }

    public override void Execute(ViewModel contextViewModel, object contextView)
    {
      base.Execute(contextViewModel, contextView);
    }
  }
}
