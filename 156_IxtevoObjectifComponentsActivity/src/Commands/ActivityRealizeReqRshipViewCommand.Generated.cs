/*
 * Holds the UI commands for a requirement row inside an activity dialog and the save commands for
 * the activity dialog and four chart-instance dialogs. The two row commands, replace and remove,
 * change the dialog's ChildActivityRealizeReqRships list. They then call the ActivityDialogService
 * operation ProcessRealizeReqWorkloadCalculation to set IsUsedForCalculation on every remaining
 * row. Finally they start ActivityDialogQueryWorkloadFromRequirementsCommand on a separate task.
 * Each save command's BeginExecute sets IsWorking, runs Execute through Task.Factory.StartNew and
 * reports any fault to ErrorProvider. Every save Execute detaches the dialog model from
 * ViewModelFactory, persists it, clears IsDirty and IsWorking, and closes the view.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using System.Threading.Tasks;


namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands {
        /// <summary>
        ///     all command methods of ActivityRealizeReqRshipViewModel
        /// </summary>
        
        #region Command Implementations 
        
        /// <summary>
        ///     Implementation class for UI command 'Replace' on ActivityRealizeReqRshipViewModel
        /// </summary>
        [Ixtevo.RiaFramework.RiaViewModel.Commands.CommandPositionAttribute(300)]
        [Ixtevo.RiaFramework.RiaViewModel.Commands.IsSessionContextIndependentAttribute]
        public class ActivityRealizeReqRshipViewReplaceRealizeRequirementCommand : Ixtevo.RiaFramework.RiaViewModel.Commands.UpdateViewWithDialogCmd<Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.ActivityRealizeReqRshipViewModel, Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.ReplaceActivityRealizedRequirementDialogModel> {
            
            /// <summary>
            /// Gives back null, so no dialog model is returned, unless the row sits directly in an
            /// ActivityDialogModel. A dialog model comes back only when it was built and has at
            /// least one contained requirement to choose from.
            /// </summary>
            public override ReplaceActivityRealizedRequirementDialogModel QueryDialog(ActivityRealizeReqRshipViewModel contextViewModel) {
                if (!(contextViewModel.ParentViewModel is ActivityDialogModel)) {
                    return null;
                }
                
                ReplaceActivityRealizedRequirementDialogModel dialogModel = base.QueryDialog(contextViewModel);
                
                
                // With no contained requirements there is nothing to replace with. The message is
                // formatted with the dialog's requirement name and shown instead of the dialog.
                if((dialogModel.ContainedRequirements.Count == 0)){
                    string message = string.Format((string)LocalizationService.Localize("ReplaceRealizeRequirementCommand_Msg_NoContainedRequirements"), dialogModel.RequirementName);
                    string header = (string)LocalizationService.Localize("ReplaceRealizeRequirementDialog_Title_Replace");
                    
                    // The unused dialog model is disposed before the message box appears, and null
                    // is returned, so the caller never receives a disposed model.
                    OnDisposeDialog(dialogModel);
                    ViewModelService.ViewService.ShowMessageBox(message, header, null);
                    
                    return null;
                }
                
                return dialogModel;
            }
            
            /// <summary>
            ///     returns Id of context Element
            /// </summary>
            protected override Ixtevo.RiaFramework.RiaViewData.EntityId GetInputEntityId(ActivityRealizeReqRshipViewModel contextViewModel)
            {
                // Supplies the id of the requirement on this row, not of the relationship row. The
                // replacement dialog is therefore built around that requirement.
                return contextViewModel.Requirement.EntityId;
            }
            /// <summary>
            ///     initializes Dialog with context/selected Elements
            /// </summary>
            protected override void SetupDialog(ActivityRealizeReqRshipViewModel contextViewModel, Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.ReplaceActivityRealizedRequirementDialogModel dialogModel)
             {
                // SetupDialog only works when the row's parent is an activity dialog. Otherwise
                // the dialog model is left as the base class created it.
                var activityDialogModel = contextViewModel.ParentViewModel as ActivityDialogModel;
                if (activityDialogModel == null)
                    return;

                    dialogModel.ActivityId = activityDialogModel.EntityId;
                dialogModel.ActivityName = activityDialogModel.Name;
                dialogModel.RequirementRelativeWorkload = contextViewModel.RelativeWorkload;
                // The absolute realized workload is the requirement's workload times the row's
                // relative share, converted to double. For example, a workload of 40 with
                // RelativeWorkload 0.25 gives 10.
                dialogModel.RequirementRealizedWorkload = contextViewModel.Requirement.Workload * (Double)contextViewModel.RelativeWorkload;
                // Both the activity's initially assigned rows and its current child rows are
                // handed over, so the dialog can start from the activity's present state.
                dialogModel.InitFromActivityDialog(activityDialogModel.InitialAssignedActivityRealizeRequirements, activityDialogModel.ChildActivityRealizeReqRships);
            }

            
            /// <summary>
            ///     this method is called by the framework with the result of the dialog, use this to update something in the main view (dummy UI). This is the place to put your custom command logic (Edit, move or delete ViewModels, trigger service operations and ...).
            /// </summary>
            public override void UpdateDialogModel(ActivityRealizeReqRshipViewModel contextViewModel, ReplaceActivityRealizedRequirementDialogModel dialogModel, bool executeAsync) {
                // Applies the dialog result to the parent activity dialog's rows. If the parent is
                // not an activity dialog, nothing changes.
                var activityDialogModel = contextViewModel.ParentViewModel as ActivityDialogModel;
                if (activityDialogModel == null)
                    return;

                // The tree of contained requirements is flattened depth-first, children before
                // parents, so every node can be checked the same way. For a tree A{B, C}, the list
                // is B, C, A.
                var allRequirements = new List<ReplaceReqContainedRequirementViewModel>();
                AddAllRequirements(allRequirements, dialogModel.ContainedRequirements);
                
                // The dialog model is taken out of the factory before the rows are changed; its
                // collected requirements live on in the local list.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel);
                    
                // The original row is removed only when at least one replacement is selected. If
                // nothing is selected, the replaced requirement stays in place.
                if (allRequirements.Any(req => req.IsSelectedRequirement))
                {
                    activityDialogModel.RemoveItemFromChildActivityRealizeReqRships(contextViewModel);
                }
                
                foreach (var replacedRequirement in allRequirements)
                {
                    // Rows are matched to requirements by id, ignoring the version, so an existing
                    // row for the same requirement is reused rather than duplicated.
                    var rship = activityDialogModel.ChildActivityRealizeReqRships
                        .FirstOrDefault(r => r.Requirement.EntityId.EqualsIgnoreVersion(replacedRequirement.EntityId));

                    // Selected requirements get a row, either the matched one or a newly created
                    // one, with the chosen relative workload and a freshly queried requirement
                    // view model. A matched row whose requirement is not selected is removed.
                    // Example: in A{B, C} with only B selected, B gets a row, and any rows for C
                    // or A are dropped.
                    if (replacedRequirement.IsSelectedRequirement)
                    {
                        if (rship == null)
                            rship = activityDialogModel.CreateItemInChildActivityRealizeReqRships();
                        rship.RelativeWorkload = replacedRequirement.SelectedRelativeWorkload;
                        var request = ViewModelService.QueryViewModel<RealizeRequirementViewModel>(replacedRequirement.EntityId, 1);
                        rship.SetRequirement(request);
                    }
                    else if (rship != null)
                        activityDialogModel.RemoveItemFromChildActivityRealizeReqRships(rship);
                }
                
                // The recalculation runs only after every add and remove, so the service sees the
                // final row set.
                RefreshWorkloadCalculation(activityDialogModel);
            }

            /// <summary>
            /// Recursive helper that appends descendants before the node itself. A node without an
            /// EntityId is skipped together with its whole subtree. A node already in the list, by
            /// the list's Contains check, is not added twice.
            /// </summary>
            private static void AddAllRequirements(IList<ReplaceReqContainedRequirementViewModel> allRequirements, IEnumerable<ReplaceReqContainedRequirementViewModel> requirements)
            {
                foreach (ReplaceReqContainedRequirementViewModel req in requirements)
                {
                    if (req.EntityId == null)
                    {
                        continue;
                    }
                    AddAllRequirements(allRequirements, req.ContainedRequirements);
                    if (!allRequirements.Contains(req))
                    {
                        allRequirements.Add(req);
                    }
                }
            }
            
            /// <summary>
            /// Asks the ActivityDialogService which rows count toward the workload and copies that
            /// flag back onto the matching rows.
            /// </summary>
            private void RefreshWorkloadCalculation(ActivityDialogModel activityDialogModel)
            {
                // A dialog for an activity without its own EntityId falls back to OwnerEntityId as
                // the result id.
                var resultId = activityDialogModel.EntityId ?? activityDialogModel.OwnerEntityId;
                var processed = (ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ActivityDialogService", "ProcessRealizeReqWorkloadCalculation", activityDialogModel, resultId,
                    activityDialogModel.ChildActivityRealizeReqRships, new List<Filter>(), null, false) as ProcessRealizeReqWorkloadCalculationViewModel);
                foreach (var realizeModel in processed.ActivityRealizeReqRships)
                {
                    // Each row returned by the service must match exactly one current row by
                    // requirement id, ignoring the version; Single throws on zero or several
                    // matches.
                    var realizeReq = activityDialogModel.ChildActivityRealizeReqRships.Single(req => req.Requirement.EntityId.EqualsIgnoreVersion(realizeModel.Requirement.EntityId));
                    realizeReq.IsUsedForCalculation = realizeModel.IsUsedForCalculation;
                }
            }

            
            /// <summary>
            ///     this method is called by the framework if ui command was executed, use this to update something in the main view (dummy UI). This is the place to put your custom command logic (Edit, move or delete ViewModels, trigger service operations and ...).
            /// </summary>
            public override void Execute(ActivityRealizeReqRshipViewModel contextViewModel, object contextView) {
                
                // The base command's execution runs first. The workload query below starts only
                // once base.Execute has returned.
                base.Execute(contextViewModel, contextView);
                
                
                // Without an activity dialog parent there is no workload to refresh.
                var activityDialogModel = contextViewModel.ParentViewModel as ActivityDialogModel;
                if (activityDialogModel == null)
                    return;
                
                // The query runs on a separately started task, so Execute returns without waiting
                // for it.
                var queryCmd = new ActivityDialogQueryWorkloadFromRequirementsCommand();
                var task = new Task(delegate
                {
                    try
                    {
                        queryCmd.Execute(activityDialogModel, null);
                    }
                    catch (Exception ex)
                    {
                        // The exception is recorded with ErrorProvider and then rethrown, which
                        // leaves the task faulted.
                        ErrorProvider.Instance.AddError(ex);
                        throw;
                    }
                });
                task.Start();
            }

        }
        /// <summary>
        ///     Implementation class for UI command 'Remove requirement' on ActivityRealizeReqRshipViewModel
        /// </summary>
        [Ixtevo.RiaFramework.RiaViewModel.Commands.CommandPositionAttribute(400)]
        [Ixtevo.RiaFramework.RiaViewModel.Commands.CommandRequiredAccessRightAttribute(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Write)]
        [Ixtevo.RiaFramework.RiaViewModel.Commands.IsSessionContextIndependentAttribute]
        public class ActivityRealizeReqRshipViewRemoveRealizeRequirementCommand : Ixtevo.RiaFramework.RiaViewModel.Commands.ViewModelCommand<Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.ActivityRealizeReqRshipViewModel> {
            
            /// <summary>
            /// Identifies the service and the operation used to decide which requirement rows take
            /// part in the workload calculation. They are the same strings that the replace command
            /// passes inline.
            /// </summary>
            private const string ProcessModelServiceId = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ActivityDialogService";
            private const string ProcessOperationId = "ProcessRealizeReqWorkloadCalculation";
            
            /// <summary>
            ///     this method is called by the framework if ui command was executed, use this to update something in the main view (dummy UI). This is the place to put your custom command logic (Edit, move or delete ViewModels, trigger service operations and ...).
            /// </summary>
            public override void Execute(ActivityRealizeReqRshipViewModel contextViewModel, Object contextView) {
                
                // The remove command only acts on rows whose parent is an activity dialog; any
                // other parent makes it a no-op.
                var contextElement = contextViewModel.ParentViewModel;
                var activityDialogModel = contextElement as ActivityDialogModel;
                if (activityDialogModel == null)
                    return;

                // The row is removed first, so the calculation below sees only the remaining
                // requirements.
                activityDialogModel.RemoveItemFromChildActivityRealizeReqRships(contextViewModel);
                
                
                // An unsaved activity with no EntityId uses OwnerEntityId as the result id.
                var resultId = activityDialogModel.EntityId ?? activityDialogModel.OwnerEntityId;
                // The operation result is cast directly, and its rows drive the update. Each row's
                // IsUsedForCalculation is copied onto the dialog row with the same requirement id.
                foreach (var processedRealizeReqPair in ((ProcessRealizeReqWorkloadCalculationViewModel)ViewModelService.ExecuteOperation(ProcessModelServiceId, ProcessOperationId, activityDialogModel, resultId, activityDialogModel.ChildActivityRealizeReqRships, new List<Filter>(), null)).ActivityRealizeReqRships)
                {
                    // Single requires exactly one remaining row per returned requirement, compared
                    // ignoring the version.
                    var realizeReq = activityDialogModel.ChildActivityRealizeReqRships.Single(req => req.Requirement.EntityId.EqualsIgnoreVersion(processedRealizeReqPair.Requirement.EntityId));
                    realizeReq.IsUsedForCalculation = processedRealizeReqPair.IsUsedForCalculation;
                }

                // The workload query runs on a separate task after the flags are set. Failures are
                // logged to ErrorProvider and rethrown inside the task.
                var queryCmd = new ActivityDialogQueryWorkloadFromRequirementsCommand();
                var task = new Task(delegate
                {
                    try
                    {
                        queryCmd.Execute(activityDialogModel, null);
                    }
                    catch (Exception ex)
                    {
                        ErrorProvider.Instance.AddError(ex);
                        throw;
                    }
                });
                task.Start();
            }

        }
        #endregion // Command Implementations 
        
        #region Interface Command Implementations 
        
        /// <summary>
        ///     Implementation class for UI command 'Speichern' on ActivityDialogModel
        /// </summary>
        [Ixtevo.RiaFramework.RiaViewModel.Commands.CommandPositionAttribute(3300)]
        [Ixtevo.RiaFramework.RiaViewModel.Commands.CommandRequiredAccessRightAttribute(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Write)]
        [Ixtevo.RiaFramework.RiaViewModel.Commands.IsSessionContextIndependentAttribute]
        public class ActivityDialogSaveCommand : Ixtevo.RiaFramework.RiaViewModel.Commands.ViewModelCommand<Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.ActivityDialogModel>, Ixtevo.RiaFramework.RiaViewModel.IAsyncViewModelCommand {
            
            /// <summary>
            ///     this method is called by the framework if ui command was executed, use this to update something in the main view (dummy UI). This is the place to put your custom command logic (Edit, move or delete ViewModels, trigger service operations and ...).
            /// </summary>
            public override void Execute(ActivityDialogModel contextViewModel, Object contextView) {
                
                // Execute only forwards to Save, so the synchronous path and BeginExecute's
                // background path share one save routine.
                Save(contextViewModel, contextView);
            }
            
            /// <summary>
            ///     Save entity
            /// </summary>
            public void Save(ActivityDialogModel contextViewModel, Object contextView) {
                    
                // The dialog model is detached from the factory before it is sent to the save
                // operation.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel);
                // SaveActivityDialog receives the dialog model both as input and as result target,
                // with an empty list of extra view models.
                var resultViewModel =
                    ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ActivityDialogService",
                        "SaveActivityDialog",
                        contextViewModel,
                        contextViewModel,
                        new List<ViewModel>());

                // The result is passed to SafeProcessResultAction even when it is null. Only the
                // access-history entry is skipped for a null result.
                contextViewModel.SafeProcessResultAction(resultViewModel);
                if (resultViewModel != null)
                {
                    ViewModelService.AddViewModelsToElementAccessHistory(TypeOfElementAccess.Opened, resultViewModel);
                }
                // The dialog is marked clean and idle before its view is closed, so closing does
                // not see it as having unsaved changes.
                contextViewModel.IsDirty = false;
                IsWorking = false;
                
                ViewModelService.ViewService.CloseView(contextView);
            }

            /// <summary>
            /// Asynchronous entry point. If any activity resource is over-planned, the user must
            /// confirm first. Declining returns before IsWorking is set, so nothing is saved.
            /// </summary>
            public void BeginExecute(ViewModel contextViewModel, object contextView)
            {
                var vm = (ActivityDialogModel) contextViewModel;
                if (vm.ActivityDialogActivityResourcesView.ActivityResources.Any(r => r.IsOverPlanned)
                    && !ViewModelService.ViewService.Confirm(LocalizationService.Localize("ActivityDialog_Overplanned_Question") as string, LocalizationService.Localize("ActivityDialog_Overplanned_Caption") as string, contextView))
                {
                    return;
                }
                
                IsWorking = true;
                
                // The save runs on a thread-pool task, and the continuation runs whether it
                // succeeds or fails.
                var task = Task.Factory.StartNew(() => Execute(vm, contextView));
                task.ContinueWith(a =>
                {
                    // Each inner exception of a faulted save is reported separately.
                    if (task.IsFaulted && task.Exception != null)
                    {
                        foreach (Exception exception in task.Exception.InnerExceptions)
                        {
                            ErrorProvider.Instance.AddError(exception);
                        }
                    }

                    // IsWorking is reset here as well, because a failed save never reaches the
                    // reset inside Save.
                    IsWorking = false;
                });
            }
        }
        #endregion // Interface Command Implementations 
        
        #region Interface Command Implementations 
        
        /// <summary>
        ///     Implementation class for UI command 'Save' on EarnedValueChartInstanceDialogModel
        /// </summary>
        [Ixtevo.RiaFramework.RiaViewModel.Commands.CommandPositionAttribute(900)]
        [Ixtevo.RiaFramework.RiaViewModel.Commands.CommandRequiredAccessRightAttribute(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Write)]
        public class EarnedValueChartInstanceDialogSaveCommand : Ixtevo.RiaFramework.RiaViewModel.Commands.ViewModelCommand<Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.EarnedValueChartInstanceDialogModel>, Ixtevo.RiaFramework.RiaViewModel.IAsyncViewModelCommand {
            
            /// <summary>
            ///     this method is called by the framework if ui command was executed, use this to update something in the main view (dummy UI). This is the place to put your custom command logic (Edit, move or delete ViewModels, trigger service operations and ...).
            /// </summary>
            public override void Execute(EarnedValueChartInstanceDialogModel contextViewModel, Object contextView) {
                
                // A model without an EntityId is new and is inserted; one with an EntityId already
                // exists and is updated in place.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel);
                if (contextViewModel.EntityId == null)
                {
                    // A new chart instance is inserted under the dialog's parent view model in its
                    // AdditionalChildren collection, and the resulting
                    // EarnedValueChartInstanceViewModel is queried back.
                    ViewModelService.InsertViewModelAndQueryResult<EarnedValueChartInstanceViewModel>(contextViewModel.ParentViewModel,
                        contextViewModel,
                        "AdditionalChildren",
                        insertMode: 0);
                }
                else
                {
                    // An existing chart instance is written back through UpdateViewModel.
                    ViewModelService.UpdateViewModel(contextViewModel, false);
                }

                // The dialog is cleared as dirty and as working before the view closes.
                contextViewModel.IsDirty = false;
                IsWorking = false;
                
                ViewModelService.ViewService.CloseView(contextView);
            }

            /// <summary>
            /// There is no confirmation step here; IsWorking is set and the save starts on a
            /// background task at once.
            /// </summary>
            public void BeginExecute(ViewModel contextViewModel, object contextView)
            {
                IsWorking = true;
                
                // The untyped view model is cast to the dialog type this command serves, so a
                // different model type makes the task fault.
                var task = Task.Factory.StartNew(() => Execute((EarnedValueChartInstanceDialogModel)contextViewModel, contextView));
                task.ContinueWith(a =>
                {
                    // Each inner exception is reported, and IsWorking is then cleared, whatever
                    // the outcome.
                    if (task.IsFaulted && task.Exception != null)
                    {
                        foreach (Exception exception in task.Exception.InnerExceptions)
                        {
                            ErrorProvider.Instance.AddError(exception);
                        }
                    }

                    IsWorking = false;
                });
            }
        }
        #endregion // Interface Command Implementations 
        
        #region Interface Command Implementations 
        
        /// <summary>
        ///     Implementation class for UI command 'Save' on OrganizationResourceChartInstanceDialogModel
        /// </summary>
        [Ixtevo.RiaFramework.RiaViewModel.Commands.CommandPositionAttribute(900)]
        [Ixtevo.RiaFramework.RiaViewModel.Commands.CommandRequiredAccessRightAttribute(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Write)]
        public class OrganizationResourceChartInstanceDialogSaveCommand : Ixtevo.RiaFramework.RiaViewModel.Commands.ViewModelCommand<Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.OrganizationResourceChartInstanceDialogModel>, Ixtevo.RiaFramework.RiaViewModel.IAsyncViewModelCommand {
            
            /// <summary>
            ///     this method is called by the framework if ui command was executed, use this to update something in the main view (dummy UI). This is the place to put your custom command logic (Edit, move or delete ViewModels, trigger service operations and ...).
            /// </summary>
            public override void Execute(OrganizationResourceChartInstanceDialogModel contextViewModel, Object contextView) {
                
                // The save follows the same order as the other chart dialogs: detach from the
                // factory, insert or update, clear the flags, close the view.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel);
                if (contextViewModel.EntityId == null)
                {
                    // New instances are inserted under the parent's AdditionalChildren collection
                    // and queried back as OrganizationResourceChartInstanceViewModel.
                    ViewModelService.InsertViewModelAndQueryResult<OrganizationResourceChartInstanceViewModel>(contextViewModel.ParentViewModel,
                        contextViewModel,
                        "AdditionalChildren",
                        insertMode: 0);
                }
                else
                {
                    // An instance that already has an EntityId is updated rather than inserted.
                    ViewModelService.UpdateViewModel(contextViewModel, false);
                }

                contextViewModel.IsDirty = false;
                IsWorking = false;
                
                ViewModelService.ViewService.CloseView(contextView);
            }

            /// <summary>
            /// Starts the save on a background task with IsWorking set. The continuation clears the
            /// flag even after a failure.
            /// </summary>
            public void BeginExecute(ViewModel contextViewModel, object contextView)
            {
                IsWorking = true;
                
                var task = Task.Factory.StartNew(() => Execute((OrganizationResourceChartInstanceDialogModel)contextViewModel, contextView));
                task.ContinueWith(a =>
                {
                    // Faults are reported per inner exception before IsWorking is reset.
                    if (task.IsFaulted && task.Exception != null)
                    {
                        foreach (Exception exception in task.Exception.InnerExceptions)
                        {
                            ErrorProvider.Instance.AddError(exception);
                        }
                    }

                    IsWorking = false;
                });
            }
        }
        #endregion // Interface Command Implementations 
        
        #region Interface Command Implementations 
        
        /// <summary>
        ///     Implementation class for UI command 'Save' on ProjectResourceWorkloadChartInstanceDialogModel
        /// </summary>
        [Ixtevo.RiaFramework.RiaViewModel.Commands.CommandPositionAttribute(1000)]
        [Ixtevo.RiaFramework.RiaViewModel.Commands.CommandRequiredAccessRightAttribute(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Write)]
        public class ProjectResourceWorkloadChartInstanceDialogSaveCommand : Ixtevo.RiaFramework.RiaViewModel.Commands.ViewModelCommand<Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.ProjectResourceWorkloadChartInstanceDialogModel>, Ixtevo.RiaFramework.RiaViewModel.IAsyncViewModelCommand {
            
            /// <summary>
            ///     this method is called by the framework if ui command was executed, use this to update something in the main view (dummy UI). This is the place to put your custom command logic (Edit, move or delete ViewModels, trigger service operations and ...).
            /// </summary>
            public override void Execute(ProjectResourceWorkloadChartInstanceDialogModel contextViewModel, Object contextView) {
                
                // The model leaves the factory first and is then inserted if it has no EntityId,
                // or updated if it has one.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel);
                if (contextViewModel.EntityId == null)
                {
                    // Unlike the earlier chart dialogs, this insert names no parent or collection;
                    // only the dialog model and 0 are passed.
                    ViewModelService.InsertViewModelAndQueryResult<ProjectResourceWorkloadChartInstanceViewModel>(contextViewModel, 0);
                }
                else
                {
                    ViewModelService.UpdateViewModel(contextViewModel, false);
                }

                // The flags are cleared before the close, as in the other save commands.
                contextViewModel.IsDirty = false;
                IsWorking = false;
                
                ViewModelService.ViewService.CloseView(contextView);
            }

            /// <summary>
            /// Marks the command busy and runs Execute on the thread pool, with a continuation that
            /// logs faults and clears IsWorking.
            /// </summary>
            public void BeginExecute(ViewModel contextViewModel, object contextView)
            {
                IsWorking = true;
                
                // The cast to ProjectResourceWorkloadChartInstanceDialogModel happens inside the
                // task, so a wrong type ends up as a reported fault.
                var task = Task.Factory.StartNew(() => Execute((ProjectResourceWorkloadChartInstanceDialogModel)contextViewModel, contextView));
                task.ContinueWith(a =>
                {
                    if (task.IsFaulted && task.Exception != null)
                    {
                        foreach (Exception exception in task.Exception.InnerExceptions)
                        {
                            ErrorProvider.Instance.AddError(exception);
                        }
                    }

                    IsWorking = false;
                });
            }
        }
        #endregion // Interface Command Implementations 
        
        #region Interface Command Implementations 
        
        /// <summary>
        ///     Implementation class for UI command 'Save' on OrganizationRoadMapChartInstanceDialogModel
        /// </summary>
        [Ixtevo.RiaFramework.RiaViewModel.Commands.CommandPositionAttribute(800)]
        [Ixtevo.RiaFramework.RiaViewModel.Commands.CommandRequiredAccessRightAttribute(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Write)]
        public class OrganizationRoadMapChartInstanceDialogSaveCommand : Ixtevo.RiaFramework.RiaViewModel.Commands.ViewModelCommand<Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.OrganizationRoadMapChartInstanceDialogModel>, Ixtevo.RiaFramework.RiaViewModel.IAsyncViewModelCommand {
            
            /// <summary>
            ///     this method is called by the framework if ui command was executed, use this to update something in the main view (dummy UI). This is the place to put your custom command logic (Edit, move or delete ViewModels, trigger service operations and ...).
            /// </summary>
            public override void Execute(OrganizationRoadMapChartInstanceDialogModel contextViewModel, Object contextView) {
                
                // Saves the roadmap chart dialog: a model without an EntityId is inserted, an
                // existing one is updated, and the view is then closed.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel);
                if (contextViewModel.EntityId == null)
                {
                    // As with the project workload chart, the insert gets only the dialog model
                    // and 0, with no parent or collection name.
                    ViewModelService.InsertViewModelAndQueryResult<OrganizationRoadMapChartInstanceViewModel>(contextViewModel, 0);
                }
                else
                {
                    ViewModelService.UpdateViewModel(contextViewModel, false);
                }

                // The flags are reset before the close, keeping every save command in the same
                // order.
                contextViewModel.IsDirty = false;
                IsWorking = false;
                
                ViewModelService.ViewService.CloseView(contextView);
            }

            /// <summary>
            /// Same background pattern as the other chart saves: IsWorking goes on, Execute runs on
            /// a task, and the continuation reports faults and turns IsWorking off.
            /// </summary>
            public void BeginExecute(ViewModel contextViewModel, object contextView)
            {
                IsWorking = true;
                
                var task = Task.Factory.StartNew(() => Execute((OrganizationRoadMapChartInstanceDialogModel)contextViewModel, contextView));
                task.ContinueWith(a =>
                {
                    // Only a faulted task with an Exception present is reported; a successful run
                    // only resets the flag.
                    if (task.IsFaulted && task.Exception != null)
                    {
                        foreach (Exception exception in task.Exception.InnerExceptions)
                        {
                            ErrorProvider.Instance.AddError(exception);
                        }
                    }

                    IsWorking = false;
                });
            }
        }
        #endregion // Interface Command Implementations 
    }
