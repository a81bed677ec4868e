namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
  using System;
  using System.Linq;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
  using Ixtevo.RiaFramework.RiaAccessScopes;
  using Ixtevo.RiaFramework.RiaFilter;
  using Ixtevo.RiaFramework.RiaViewData;
  using Ixtevo.RiaFramework.RiaViewModel;
  using Ixtevo.RiaFramework.RiaViewModel.Commands;
  using System.Collections.Generic;

  /// <summary>
  /// Command to create a new ModelActivity. The command is associated with the package entity.
  /// </summary>
  [CommandPosition(100)]
  [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage")]
  [CommandCreatingTypes("Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivity")]
  public class PackageCommandsCreateActivityCommand : GenericCreateViewWithDialogCmd<Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityDialogModel>,
    IGenericConfigurableCommand
  {
    /// <summary>
    /// Redirection is decided by the shared create helper, keyed by "ModelActivity" and by whether
    /// modifier keys are pressed.
    /// </summary>
    public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
    {
      return DefaultCommandExtension.IsCreateViewModelCommandRedirected(contextViewModel, DevianceContextEntityId, "ModelActivity", areModifierKeysPressed, out redirectionCommand);
    }

    protected override bool GetExecuteAsync(ViewModel contextViewModel, ActivityDialogModel inputViewModel)
    {
      return base.GetExecuteAsync(contextViewModel, inputViewModel);
    }

    /// <summary>
    /// Shows the <see cref="ActivityDialogModel"/> using the given <paramref name="contextView"/>.
    /// </summary>
    /// <param name="contextViewModel">The relevant <see cref="ActivityDialogModel"/> instance (through <see cref="ViewModelCommand{TViewModel}"/>).</param>
    /// <param name="contextView">The context view passed to the command.</param>
    public override void Execute(ViewModel contextViewModel, object contextView)
    {
      base.Execute(contextViewModel, contextView);
    }

    public override bool CanExecute(ViewModel contextViewModel)
    {
      // The null check comes before EntityId is read. Both create access on the package and
      // permission to create ModelActivity elements are required.
      return base.CanExecute(contextViewModel) && contextViewModel != null && contextViewModel.EntityId.HasCreateAccessKind() &&
           ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivity", null);
    }

    /// <summary>
    /// Gets a value indicating whether the command is available on a references control.
    /// </summary>
    /// <value>True if the command is available on a references control. False otherwise.</value>
    public override bool IsAvailableOnReferencesControl
    {
      get
      {
        // Makes the create command available from a references control as well as from the package
        // itself.
        return true;
      }
    }
  }

  /// <summary>
  /// Command to create a new activity diagram reference as child of a package.
  /// </summary>
  [CommandPosition(200)]
  [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage")]
  [CommandCreatingTypes("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagramReference")]
  public class PackageCommandsCreateActivityDiagramReferenceCommand : GenericCreateViewWithDialogCmd<SelectElementDialogModel>
  {
    protected override bool GetExecuteAsync(ViewModel contextViewModel, SelectElementDialogModel inputViewModel)
    {
      return base.GetExecuteAsync(contextViewModel, inputViewModel);
    }

    /// <summary>
    /// Shows the <see cref="SelectElementDialogModel"/> using the given <paramref name="contextView"/>.
    /// </summary>
    /// <param name="contextViewModel">The relevant <see cref="ActivityViewModel"/> instance (through <see cref="ViewModelCommand{TViewModel}"/>).</param>
    /// <param name="contextView">The context view passed to the command.</param>
    public override void Execute(ViewModel contextViewModel, object contextView)
    {
      base.Execute(contextViewModel, contextView);
    }

    public List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
    {
      return new List<ViewModel> { contextViewModel };
    }
    /// <summary>
    /// Nothing is inserted when the selection is not an activity diagram or there is no context
    /// entity. The new reference is created under the context entity and points at the chosen
    /// diagram only by its entity id.
    /// </summary>
    public override void InsertDialogModel(ViewModel contextViewModel, SelectElementDialogModel dialogModel, bool executeAsync)
    {
      ActivityDiagramViewModel selectedDiagram = dialogModel.SelectedElement as ActivityDiagramViewModel;

      if (selectedDiagram == null || this.DevianceContextEntityId == null)
      {
        return;
      }

      ActivityDiagramReferenceViewModel newDiagramReference = new ActivityDiagramReferenceViewModel();
      newDiagramReference.InitNew(this.DevianceContextEntityId);

      newDiagramReference.ActivityDiagramId = selectedDiagram.EntityId;

      ViewModelService.InsertViewModelAndQueryResult<ActivityDiagramReferenceViewModel>(newDiagramReference);
    }

    public override SelectElementDialogModel InitDialog(ViewModel contextViewModel)
    {
      List<ViewModel> viewModelsToRefresh = this.GetViewModelsToRefresh(contextViewModel);

      // The browser is queried with the filters below and refreshes the context view model.
      return (SelectElementDialogModel)ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService", "QueryBrowser", contextViewModel, this.DevianceContextEntityId, Enumerable.Empty<ViewModel>(), this.GetFilters(), viewModelsToRefresh);
    }
    
    /// <summary>
    /// First filter: any collection of any element shows packages, model activities and activity
    /// diagrams. Second filter: a package's Packages collection keeps only packages that contain an
    /// element with the ActivityDiagram stereotype somewhere in their hierarchy, so the user is not
    /// led into empty branches.
    /// </summary>
    IEnumerable<Filter> GetFilters()
    {
      List<Filter> filters = new List<Filter>();

      CombinedCondition packageCondition = new CombinedCondition();
      packageCondition.AddSubCondition(new PredicateCondition()
      {
        PredicateType = "IsOfType",
        Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
      });
      // Or joins this condition to the previous one. The first condition has no operator, so the
      // three type tests form one OR group.
      packageCondition.AddSubCondition(new PredicateCondition()
      {
        PredicateType = "IsOfType",
        Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivity",
        CombinationOperatorToPreviousCondition = Operator.OR
      });
      packageCondition.AddSubCondition(new PredicateCondition()
      {
        PredicateType = "IsOfType",
        Param = "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram",
        CombinationOperatorToPreviousCondition = Operator.OR
      });

      Filter packageFilter = new Filter()
      {
        ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
        CollectionName = "*",
        Condition = packageCondition
      };

      filters.Add(packageFilter);

      Filter matchingActivityDiagramFilter = new Filter()
      {
        ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
        CollectionName = "Packages",
        Condition = new PredicateCondition()
        {
          PredicateType = "AnyElementInHierarchyHasStereotype",
          Param = "ActivityDiagram"
        }
      };

      filters.Add(matchingActivityDiagramFilter);

      return filters;
    }
  }

  /// <summary>
  /// Command to open the dialog model with allowing edition of the respective <see cref="ActivityViewModel"/> instance.
  /// </summary>
  [CommandPosition(0)]
  [GenericeCommandForEntityTypeAttribute("Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivityElement")]
  [DefaultCommand]
  [CommandRequiredAccessRight(AccessKind.Read)]
  public class ActivityElementCommandsEditCommand : GenericUpdateViewWithDialogCmd<ActivityActionElementDialogModel>
  {
    /// <summary>
    /// Sets the default values for a newly instantiated <see cref="ActivityActionElementDialogModel"/> instance.
    /// </summary>
    /// <param name="contextViewModel">The relevant <see cref="ActivityViewModel"/> instance (through <see cref="ViewModelCommand{TViewModel}"/>).</param>
    /// <param name="dialogModel">The newly instantiated <see cref="ActivityActionElementDialogModel"/> instance.</param>
    protected override void SetupDialog(ViewModel contextViewModel, ActivityActionElementDialogModel dialogModel)
    {
      base.SetupDialog(contextViewModel, dialogModel);
      // The command needs only read access, so users without write access get a read-only dialog
      // instead of being refused.
      dialogModel.IsReadOnly = !dialogModel.HasWriteAccessKind;
      dialogModel.SetParentViewModel(contextViewModel);
    }

    protected override bool GetExecuteAsync(ViewModel contextViewModel, ActivityActionElementDialogModel inputViewModel)
    {
      return base.GetExecuteAsync(contextViewModel, inputViewModel);
    }
    /// <summary>
    /// Shows the <see cref="ActivityActionElementDialogModel"/> using the given <paramref name="contextView"/>.
    /// </summary>
    /// <param name="contextViewModel">The relevant <see cref="ActivityViewModel"/> instance (through <see cref="ViewModelCommand{TViewModel}"/>).</param>
    /// <param name="contextView">The context view passed to the command.</param>
    public override void Execute(ViewModel contextViewModel, object contextView)
    {
      base.Execute(contextViewModel, contextView);
    }
  }

  /// <summary>
  /// Command to save the data of a given <see cref="ActivityDialogModel"/> instance and close the respective dialog.
  /// </summary>
  [CommandPosition(500)]
  [CommandRequiredAccessRight(AccessKind.None)]
  public class ActivityDialogSaveCommand : ViewModelCommand<ActivityDialogModel>, IAsyncViewModelCommand
  {
    /// <summary>
    /// Updates/inserts the bound <see cref="ActivityViewModel"/> instance from the current <paramref name="contextViewModel"/> (<see cref="ActivityDialogModel"/> instance) and closes the window.
    /// </summary>
    /// <param name="contextViewModel">The relevant <see cref="ActivityDialogModel"/> instance (through <see cref="ViewModelCommand{TViewModel}"/>).</param>
    /// <param name="contextView">The context view passed to the command.</param>
    public override void Execute(ActivityDialogModel contextViewModel, object contextView)
    {
      contextViewModel.ExecuteSaveAction<ActivityDialogModel, Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityViewModel>(false);
      // After closing the dialog we set the dirty flag in the dialog model to false
      // to ensure the ViewModel is disposed properly. Due to commit of parts in data binding
      // during disposing, the dirty flag might been when closing the dialog. Then the ViewModel
      // is not disposed and gets orphaned, which in result also causes an orphaned view (see TFS 11942).
      contextViewModel.IsDirty = false;
      // IsWorking is cleared here for direct calls. When the command is started through
      // BeginExecute, the continuation clears it again.
      IsWorking = false;
      ViewModelService.ViewService.CloseView(contextView);
    }

    /// <summary>
    /// Begins the execution of the command.
    /// </summary>
    /// <param name="contextViewModel">The current context ViewModel</param>
    /// <param name="contextView">The context view of the command.</param>
    public void BeginExecute(ViewModel contextViewModel, object contextView)
    {
      // Set before the task starts, so the working state is visible for the whole save.
      IsWorking = true;

      // Execute runs on a task from the current scheduler. An InvalidCastException from the cast
      // surfaces as a task fault, not to the caller.
      var task = System.Threading.Tasks.Task.Factory.StartNew(() => Execute((ActivityDialogModel)contextViewModel, contextView));
      // The continuation runs whether the save succeeded or failed. Faults are reported to
      // ErrorProvider and are not rethrown, and IsWorking is always reset.
      task.ContinueWith(c =>
       {
         // Only add the exceptions, nothing to cleanup 
         if (task.IsFaulted && task.Exception != null)
         {
           foreach (Exception ex in task.Exception.InnerExceptions)
           {
             ErrorProvider.Instance.AddError(ex);
           }
         }

         IsWorking = false;
       });
    }
  }

  /// <summary>
  /// Creates an activity diagram in a package through the ModelActivityService and opens it on
  /// request.
  /// </summary>
  [CommandPosition(100)]
  [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage")]
  [CommandCreatingTypes("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")]
  public class SystemPackageViewModelActivityGenericCommandsCreateActivityDiagramCommand : GenericCreateViewWithDialogAndProceedCmd<ActivityDiagramDialogModel, ActivityDiagramWindowModel>,
    IGenericConfigurableCommand
  {
    public override void Execute(ViewModel contextViewModel, object contextView)
    {
      base.Execute(contextViewModel, contextView);
    }

    #region Service
    private string ModelServiceId
    {
      get
      {
        return "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityServices.ModelActivityService";
      }
    }
    private string OperationId
    {
      get
      {
        return "CreateDiagramFromPackageOrPattern";
      }
    }
    #endregion
    public override ActivityDiagramWindowModel InsertDialogModelAndQueryNextView(ViewModel contextViewModel, ActivityDiagramDialogModel dialogModel)
    {
      ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);

      // The diagram is always created. OpenDiagram only decides whether it is passed on to be
      // shown.
      ActivityDiagramWindowModel newdiagram = ViewModelService.ExecuteOperation(this.ModelServiceId, this.OperationId, contextViewModel, dialogModel, new List<ViewModel>()) as ActivityDiagramWindowModel;
      
      if (this.CanProceed(contextViewModel, dialogModel))
      {
        return newdiagram;
      }

      return null;
    }

    protected override void ShowViewToProceed(ActivityDiagramWindowModel viewModelToProceed)
    {
      // A null result means nothing is opened, for example when OpenDiagram was unticked.
      if (viewModelToProceed != null)
      {
        WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToProceed);
      }
    }

    public override bool CanProceed(ViewModel contextViewModel, ActivityDiagramDialogModel dialogModel)
    {
      return dialogModel.OpenDiagram;
    }
  }
}
