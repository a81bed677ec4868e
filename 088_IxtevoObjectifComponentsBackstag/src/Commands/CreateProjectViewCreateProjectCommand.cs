/*
 * Creates a project from a template on a BackgroundWorker, then updates the create-project dialog
 * from the result. Execute starts the worker. ExecuteDispatched runs on the worker: it calls
 * CreateProjectFromTemplate on the create-project service, stores the new entity id in
 * NewSystemId, pins the project to the user board and refreshes the workspace. When the worker
 * finishes, HandleExecuteDispatchedCompleted reads the outcome. An error or cancellation keeps the
 * failure status written by HandleException; success writes a success status and then opens the
 * project, closes the dialog or clears it for another entry. Both stages share the status flags
 * and text on the CreateProjectViewModel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Constants;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
  [CommandPosition(1200)]
  [CommandRequiredAccessRight(AccessKind.Create)]
  public class CreateProjectViewCreateProjectCommand : ExecuteCmd<CreateProjectViewModel>
  {
    /// <summary>
    /// Replaced by a new worker on every Execute call; the lambdas attached to that worker capture
    /// the view model and view for that run.
    /// </summary>
    private BackgroundWorker _backgroundWorker;

    protected override string ModelServiceId
    {
      get { return "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.CreateProjectService"; }
    }

    protected override string OperationId
    {
      get { return "CreateProjectFromTemplate";  }
    }

    /// <summary>
    /// Only the dialog's own view model is listed for refresh after the operation.
    /// </summary>
    protected override List<ViewModel> GetViewModelsToRefresh(CreateProjectViewModel contextViewModel)
    {
      return new List<ViewModel> {contextViewModel };
    }

    protected override bool GetExecuteAsync(CreateProjectViewModel contextViewModel)
    {
      return base.GetExecuteAsync(contextViewModel);
    }

    public override void Execute(CreateProjectViewModel contextViewModel, object contextView)
    {
      // Each run gets a fresh worker whose completion handler receives
      // RunWorkerCompletedEventArgs, including any exception thrown by ExecuteDispatched.
      _backgroundWorker = new BackgroundWorker {WorkerSupportsCancellation = true};
      _backgroundWorker.DoWork += (s, e) =>
                                    {
                                      ExecuteDispatched(contextViewModel, contextView);
                                    };
      _backgroundWorker.RunWorkerCompleted += (s, e) =>
                                                {
                                                  ExecuteDispatchedCompleted(contextViewModel, contextView,e);
                                                };

      // Returns at once while creation continues on a background thread; the worker itself sets
      // IsCreationInProgress.
      _backgroundWorker.RunWorkerAsync();
    }

    public void ExecuteDispatched(CreateProjectViewModel contextViewModel, object contextView)
    {
      // All three outcome flags are cleared before each attempt, so a status left by an earlier
      // create does not carry into this one.
      contextViewModel.OperationFailed = false;
      contextViewModel.OperationSucceeded = false;
      contextViewModel.OperationCanceled = false;
      contextViewModel.IsCreationInProgress = true;
      try
      {
        var sources = new List<ViewModel>();
        sources.Add(contextViewModel);

        // The dialog view model is both the context and the only source view model; the result's
        // EntityId becomes NewSystemId, which the completion stage later opens.
        NewSystemId = ViewModelService.ExecuteOperation(ModelServiceId, OperationId,
          contextViewModel, sources, new List<ViewModel>()).EntityId;
      }
      catch (Exception ex)
      {
        // The failure status is written before the rethrow; the rethrow makes the worker report
        // the exception in e.Error, which stops the completion stage before it can write a success
        // status.
        HandleException(contextViewModel, ex);
        throw ex;
      }

      // A null id skips pinning, but the workspace is still refreshed.
      if (NewSystemId != null)
      {
        var boardViewModels = new List<ViewModel>();
        // The backstage content is passed only when it is a user board; otherwise the board list
        // stays empty.
        if (ApplicationService.Backstage.BackstageContent is UserBoardViewModel)
        {
          boardViewModels.Add(ApplicationService.Backstage.BackstageContent);
        }
        UserBoardTileService.TryToPinNewProjectToUserBoard(NewSystemId, boardViewModels);
      }
      WorkspaceService.RefreshWorkspace();
    }

    public void ExecuteDispatchedCompleted(CreateProjectViewModel contextViewModel, object contextView, RunWorkerCompletedEventArgs e)
    {
      HandleExecuteDispatchedCompleted(contextViewModel, contextView, e);
    }

    /// <summary>
    /// Returns true only when the project was opened and OpenProjectWorkspace reported success;
    /// closing or resetting the dialog returns false.
    /// </summary>
    public bool HandleExecuteDispatchedCompleted(CreateProjectViewModel contextViewModel, object contextView, RunWorkerCompletedEventArgs e)
    {
      bool success= false;
      // On error or cancel, the flags and status stay as HandleException left them, and the dialog
      // stays open.
      if (e.Cancelled || e.Error != null)
      {
        return false;
      }
      HandleSucceeded(contextViewModel);
      if (contextViewModel.OpenProject )
      {
        ViewModelService.ViewService.CloseView(contextView);
        success = WorkspaceService.OpenProjectWorkspace(NewSystemId);
      }
      else if (contextViewModel.CloseDialogAfterCreate)
      {
        ViewModelService.ViewService.CloseView(contextView);
      }
      else
      {
        // The dialog stays open for another project: name, short name and the template option are
        // reset, while other choices remain.
        contextViewModel.Name = string.Empty;
        contextViewModel.ShortName = string.Empty;
        contextViewModel.CreateAsTemplate = false;
      }
      return success;
    }

    /// <summary>
    /// Variant of the completion handling that only writes the success status, without closing the
    /// dialog or opening the project.
    /// </summary>
    public void HandleExecuteDispatchedOnValueStreamProjectCreated(CreateProjectViewModel contextViewModel,RunWorkerCompletedEventArgs e)
    {
      if (e.Cancelled || e.Error != null)
      {
        return;
      }
      HandleSucceeded(contextViewModel);
    }

    private void HandleException(CreateProjectViewModel dialogModel, Exception ex)
    {
      dialogModel.OperationFailed = true;
      // TargetStereoType picks the label: Portfolio and Program have their own, and any other
      // value falls back to the project label, which becomes the format argument of the failure
      // text.
      var entityTypeName = dialogModel.TargetStereoType == ProjectStereoType.Portfolio
        ? LocalizationService.Localize("ValueStreamDialog_TabHeader_ValueStreamProject_Portfolio").ToString()
        : dialogModel.TargetStereoType == ProjectStereoType.Program
          ? LocalizationService.Localize("ValueStreamDialog_TabHeader_ValueStreamProject_Program").ToString()
          : LocalizationService.Localize("ValueStreamDialog_TabHeader_ValueStreamProject_Project").ToString();
      dialogModel.OperationStatus = string.Format(LocalizationService.Localize("CreateSystemDialog_OperationFailed").ToString(), entityTypeName);
      dialogModel.OperationStatus += Environment.NewLine;
      // The exception message is run through localization too; if that returns null, the
      // null-conditional leaves the status ending in the newline.
      dialogModel.OperationStatus +=
        LocalizationManager.Instance.Localize(ex.Message, returnPlaceholder: false)?.ToString();
      dialogModel.IsCreationInProgress = false;
      dialogModel.IsEditPlaceholder = false;
    }

    /// <summary>
    /// Mirrors HandleException for success, with the same type-name choice and the success text,
    /// and clears the in-progress and placeholder flags.
    /// </summary>
    private static void HandleSucceeded(CreateProjectViewModel dialogModel)
    {
      dialogModel.OperationSucceeded = true;
      var entityTypeName = dialogModel.TargetStereoType == ProjectStereoType.Portfolio
        ? LocalizationService.Localize("ValueStreamDialog_TabHeader_ValueStreamProject_Portfolio").ToString()
        : dialogModel.TargetStereoType == ProjectStereoType.Program
          ? LocalizationService.Localize("ValueStreamDialog_TabHeader_ValueStreamProject_Program").ToString()
          : LocalizationService.Localize("ValueStreamDialog_TabHeader_ValueStreamProject_Project").ToString();
      dialogModel.OperationStatus = string.Format(LocalizationService.Localize("CreateSystemDialog_OperationSucceeded").ToString(),entityTypeName);
      dialogModel.IsCreationInProgress = false;
      dialogModel.IsEditPlaceholder = false;
    }

    /// <summary>
    /// Written on the worker thread by ExecuteDispatched and read in the completion stage; it keeps
    /// the previous run's value when the operation throws before assignment.
    /// </summary>
    public Ixtevo.RiaFramework.RiaViewData.EntityId NewSystemId { get; private set; }
  }
}
