namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
  using Ixtevo.RiaFramework.RiaAccessScopes;
  using Ixtevo.RiaFramework.RiaFilter;
  using Ixtevo.RiaFramework.RiaViewData;
  using Ixtevo.RiaFramework.RiaViewModel;
  using Ixtevo.RiaFramework.RiaViewModel.Commands;

  /// <summary>
  /// Refines a test case into a new activity diagram through the TestCaseExtensionService. It is
  /// offered only when the user has create access on the context entity and may create activity
  /// diagrams.
  /// </summary>
  [CommandPosition(0)]
  [GenericeCommandForEntityType("Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase")]
  [CommandRequiredAccessRight(AccessKind.Create)]
  [CommandCreatingTypes("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")]
  public class TestCaseCommandsRefineActivityDiagramCommand : GenericExecuteWithDialogCmd<TestCaseRefineActDiagramDialogModel>,
    IGenericConfigurableCommand
  {
    protected override string ModelServiceId
    {
      get
      {
        return "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityServices.TestCaseExtensionService";
      }
    }

    protected override string OperationId
    {
      get
      {
        return "RefineTestCaseByActivityDiagram";
      }
    }

    protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel, TestCaseRefineActDiagramDialogModel inputViewModel)
    {
      return new List<ViewModel> { contextViewModel };
    }

    protected override bool GetExecuteAsync(ViewModel contextViewModel, TestCaseRefineActDiagramDialogModel inputViewModel)
    {
      return base.GetExecuteAsync(contextViewModel, inputViewModel);
    }

    /// <summary>
    /// Executes the query und refreshes the respective ViewModels. If possible the created ViewModel will be opened.
    /// </summary>
    /// <param name="contextViewModel">The current Viewmodel, see <see cref="Ixtevo.RiaFramework.RiaViewModel.Commands.ViewModelCommand{TViewModel}.Execute(TViewModel, object)"/>.</param>
    /// <param name="dialogModel">The generic data model.</param>
    /// <param name="executeAsync">Determines if the operation should be executed asynchronously.</param>
    /// <returns>The newly created ViewModel, or null if it could not have been created.</returns>
    /// <remarks>
    /// To retrieve all necessary input/output collections this method calls other methods 
    /// in the correct order depending on the passed context ViewModel and dialog model.
    /// </remarks>
    public override ViewModel Execute(ViewModel contextViewModel, TestCaseRefineActDiagramDialogModel dialogModel, bool executeAsync)
    {
      // The inputs and the refresh list are gathered before the operation runs, so the context
      // test case is refreshed once the diagram has been created.
      IEnumerable<ViewModel> inputViewModels = GetInputViewModels(contextViewModel, dialogModel);
      List<ViewModel> viewModelsToRefresh = GetViewModelsToRefresh(contextViewModel, dialogModel);

      // The cast expects an ActivityDiagramWindowModel or null from the operation; any other
      // result type throws InvalidCastException here.
      var createdViewModel = (ActivityDiagramWindowModel)ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, DevianceContextEntityId, inputViewModels, viewModelsToRefresh, executeAsync);

      // The diagram is opened only if the user ticked OpenDiagram and creation returned a view
      // model. Either way the result is returned to the caller.
      if (this.CanProceed(contextViewModel, dialogModel, createdViewModel))
      {
        WpfViewService.PaneService.OpenInDocumentContentHost(createdViewModel);
      }

      return createdViewModel;
    }
    
    /// <summary>
    /// contextViewModel is not read here. A null dialogModel throws, and a null createdViewModel
    /// gives false.
    /// </summary>
    public bool CanProceed(ViewModel contextViewModel, TestCaseRefineActDiagramDialogModel dialogModel, ActivityDiagramWindowModel createdViewModel)
    {
      return dialogModel.OpenDiagram && createdViewModel != null;
    }

    /// <summary>
    /// Determines if the <paramref name="contextViewModel"/> has the correct <see cref="RiaViewData.EntityId.EntityTypeId"/> (see this.<see cref="Ixtevo.RiaFramework.RiaViewModel.Commands.GenericeCommandForEntityTypeAttribute"/>) and has the correct <see cref="AccessKind.Create"/>.
    /// </summary>
    /// <param name="contextViewModel">The current Viewmodel <see cref="Ixtevo.RiaFramework.RiaViewModel.Commands.ViewModelCommand{TViewModel}.CanExecute(TViewModel)"/>.</param>
    /// <returns>True if the command can be executed.</returns>
    public override bool CanExecute(ViewModel contextViewModel)
    {
      // The null check comes before EntityId is read, so a null context returns false instead of
      // throwing.
      return base.CanExecute(contextViewModel) && contextViewModel != null && contextViewModel.EntityId.HasCreateAccessKind() &&
           ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram", null);
    }
  }

  /// <summary>
  /// Assigns existing activity diagrams to a test case, so it needs update access rather than
  /// create access.
  /// </summary>
  [CommandPosition(100)]
  [GenericeCommandForEntityType("Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase")]
  [CommandRequiredAccessRight(AccessKind.Write)]
  public class TestCaseCommandsAssignActivityDiagramCommand : GenericExecuteWithDialogCmd<SelectElementsDialogModel>,
    IGenericConfigurableCommand
  {
    protected override string ModelServiceId
    {
      get
      {
        return "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityServices.TestCaseExtensionService";
      }
    }

    protected override string OperationId
    {
      get
      {
        return "QueryBrowserForActivityDialogAssignment";
      }
    }

    protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel, SelectElementsDialogModel inputViewModel)
    {
      return new List<ViewModel> { contextViewModel };
    }

    protected override bool GetExecuteAsync(ViewModel contextViewModel, SelectElementsDialogModel inputViewModel)
    {
      return base.GetExecuteAsync(contextViewModel, inputViewModel);
    }

    /// <summary>
    /// Queries the dialog model for this command.
    /// </summary>
    /// <param name="contextViewModel">The current ViewModel.</param>
    /// <returns>The dialog model.</returns>
    public override SelectElementsDialogModel QueryDialog(ViewModel contextViewModel)
    {
      var injectedDataViewModels = new List<ViewModel>();

      // This first run of the operation only builds the browser dialog. It runs synchronously,
      // with no injected inputs and nothing to refresh.
      SelectElementsDialogModel browserDialogModel = (SelectElementsDialogModel)ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, DevianceContextEntityId, injectedDataViewModels, Enumerable.Empty<ViewModel>(), false);

      // Only activity diagrams the user may update can be picked in the browser.
      browserDialogModel.AddValidViewModelType(typeof(ActivityDiagramViewModel));

      browserDialogModel.RequiredAccessKind = AccessKind.Write;

      return browserDialogModel;
    }

    /// <summary>
    /// Executes the query und refreshes the respective ViewModels.
    /// </summary>
    /// <param name="contextViewModel">The current Viewmodel, see <see cref="Ixtevo.RiaFramework.RiaViewModel.Commands.ViewModelCommand{TViewModel}.Execute(TViewModel, object)"/>.</param>
    /// <param name="dialogModel">The generic data model.</param>
    /// <param name="executeAsync">Determines if the operation should be executed asynchronously.</param>
    /// <returns>The newly created ViewModel, or null if it could not have been created.</returns>
    /// <exception cref="InvalidOperationException">If A <see cref="ActivityDiagramViewModel"/> was not selected.</exception>
    /// <remarks>
    /// To retrieve all necessary input/output collections this method calls other methods 
    /// in the correct order depending on the passed context ViewModel and dialog model.
    /// </remarks>
    public override ViewModel Execute(ViewModel contextViewModel, SelectElementsDialogModel dialogModel, bool executeAsync)
    {
      ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);

      IEnumerable<ViewModel> inputViewModels = GetInputViewModels(contextViewModel, dialogModel);
      List<ViewModel> viewModelsToRefresh = GetViewModelsToRefresh(contextViewModel, dialogModel);
      // This runs the same browser query operation again, now with the dialog's inputs. The actual
      // assignment is done afterwards in ProcessSelection.
      ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, DevianceContextEntityId, inputViewModels, viewModelsToRefresh, executeAsync);

      this.ProcessSelection(contextViewModel, dialogModel);

      return null;
    }

    public IEnumerable<ViewModel> ProcessSelection(ViewModel contextViewModel, SelectElementsDialogModel dialogModel)
    {
      // The selection must be non-empty and hold only activity diagrams. Otherwise a localized
      // InvalidOperationException is thrown before anything is assigned.
      if (dialogModel.SelectedElements.Any(v => !(v is ActivityDiagramViewModel)) ||
        !dialogModel.SelectedElements.Any())
      {
        throw new InvalidOperationException(LocalizationService.Localize("UseCaseViewCommandExtensionAssignActivityDiagramCommand_ActivityDiagrammMustBeSelected"));
      }

      // When the command context carries test case ids, the assignment targets a test case view
      // model instead of the original context. If there are several, the last one wins.
      foreach (EntityId entityId in contextViewModel.DevianceCommandContextEntityIds)
      {
        if (entityId.EntityTypeId == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase")
        {
          contextViewModel = ViewModelService.QueryViewModel<EntityContextViewModel>(entityId);
        }
      }

      List<ViewModel> viewModelsToRefresh = new List<ViewModel>();

      // Runs with no filters and an empty refresh list.
      ViewModelService.ExecuteOperation(ModelServiceId, "AssignTestCaseByActivityDiagrams", contextViewModel, dialogModel.SelectedElements, new Filter[0], viewModelsToRefresh);

      // Always returns null, so Execute has no created view model to hand back.
      return null;
    }
  }
}
