using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using static Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.WpfViewService;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Extensions;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    /// <summary> Create a new Activity below the selected Activity. </summary>
    [CommandPosition(1700)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")]
    [IsSessionContextIndependent]

    [CommandCreatingTypes("Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")]
    public class ActivityCommandsCreateActivityBelowCommand: 
        RiaFramework.RiaViewModel.Commands.GenericCreateViewWithDialogCmd<ActivityDialogModel>,
        IGenericConfigurableCommand
    {
        /// <summary> Async </summary>
        /// <param name="contextViewModel"> The view model that the command is executed on. </param>
        protected override bool GetExecuteAsync(RiaFramework.RiaViewModel.ViewModel contextViewModel, ActivityDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        /// <summary> Is this command applicable on the selected Activity? </summary>
        /// <param name="contextViewModel"> The context view model that the command should be executed on. </param>
        public override bool CanExecute(RiaFramework.RiaViewModel.ViewModel contextViewModel)
        {
            // Returning early keeps a null context from reaching the base check and EntityId.
            if (contextViewModel == null) return false;
            return base.CanExecute(contextViewModel)
                && contextViewModel != null
                && contextViewModel.EntityId.HasCreateAccessKind()
                && CoreComponent.CoreViewServices.ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.EntityComponent.Entities.Activity", null);
        }

        /// <summary> Show the dialog for creating a new Activity below the selected Activity. </summary>
        /// <param name="contextViewModel"> The view model that the command is executed on. </param>
        /// <param name="contextView"> The view that the command is executed on. </param>
        public override void Execute(RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView)
        {
            var lActivityDialog = InitDialog(contextViewModel);
            ViewModelService.ViewService.ShowDialog(lActivityDialog, contextView);
        }

        /// <summary> Create a new ViewModel for the dialog to initiate a new Activity in. </summary>
        /// <param name="contextViewModel"> The context view model of that new Activity. </param>
        public override ActivityDialogModel InitDialog(RiaFramework.RiaViewModel.ViewModel contextViewModel)
        {
            // The context activity is looked up through DevianceContextEntityId, not read from
            // contextViewModel. Its owner and position decide where the new activity goes.
            var lContextActivity = ViewModelService.QueryViewModel<ActivityInfoViewModel>(DevianceContextEntityId, 0, null);
            // The new activity gets the same owner as the context activity, which makes it a
            // sibling rather than a child.
            ActivityDialogModel lActivity = ActivityDialogQueryService.InitActivityDialogModel(contextViewModel, lContextActivity.OwnerEntityId);
            // The new activity goes one slot after the context activity. For example, if the
            // context activity is at position 3, the new one gets position 4.
            lActivity.Position = lContextActivity.Position + 1;
			lActivity.IsCreateActivityBelow = true;

            return lActivity;
        }
    }
}
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    /// <summary> Copy workload from requirements to the activity dialog. </summary>
    [CommandPosition(4000)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [IsSessionContextIndependent]
    public class ActivityDialogCopyWorkloadFromRequirementsCommand
        : RiaFramework.RiaViewModel.Commands.ViewModelCommand<ActivityDialogModel>
    {
        /// <summary> Execute </summary>
        /// <param name="contextViewModel"> Which ViewModel does this command executes on</param>
        public override void Execute(ActivityDialogModel contextViewModel, object contextView)
        {
            // This overwrites any value already typed into FixedPlannedWorkload with the last
            // value loaded from the requirements, which may be 0.
            contextViewModel.FixedPlannedWorkload = contextViewModel.WorkloadFromRequirements;
        }

        /// <summary> Is this command applicable on the selected Element? </summary>
        /// <param name="contextViewModel"> The context view model that the command should be executed on. </param>
        public override bool CanExecute(ActivityDialogModel contextViewModel)
        {
            // Copying is offered only when scheduling is not automatic. Under automatic scheduling
            // a fixed planned workload is not edited by hand.
            return contextViewModel.SchedulingKind != ActivitySchedulingKind.AutomaticScheduling;
        }
    }

    /// <summary> Execute the query workload operation. </summary>
    [CommandPosition(4300)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [IsSessionContextIndependent]
    public class ActivityDialogQueryWorkloadFromRequirementsCommand : RiaFramework.RiaViewModel.Commands.ExecuteCmd<ActivityDialogModel>
    {
        /// <summary> Query service id used to query the view data. </summary>
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ActivityDialogService";

        /// <summary> Query operation id used to query the view data. </summary>
        protected override string OperationId => "QueryWorkloadFromRequirements";

        /// <summary> ViewModels to refresh </summary>
        protected override List<RiaFramework.RiaViewModel.ViewModel> GetViewModelsToRefresh(ActivityDialogModel contextViewModel)
        {
            return new List<RiaFramework.RiaViewModel.ViewModel> { contextViewModel };
        }

        /// <summary> Async </summary>
        protected override bool GetExecuteAsync(ActivityDialogModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary> Execute </summary>
        /// <param name="activityDialogModel"> Which ViewModel does this command executes on</param>
        public override void Execute(ActivityDialogModel activityDialogModel, object contextView)
        {
            // The loaded flag is cleared before the query and set again in the finally block.
            // Bindings watching it therefore see a "loading" phase, and the flag never stays
            // false, even when the query throws.
            activityDialogModel.IsWorkloadFromRequirementsLoaded = false;
            try
            {
                // The server is asked only when at least one realize-requirement relationship
                // exists. With none, the workload is set to 0 without a round trip.
                if (activityDialogModel.ChildActivityRealizeReqRships.Count > 0)
                {
                    // A dialog for an activity that is not yet saved has no EntityId, so the
                    // owner's id becomes the query context instead.
                    var lContextId = activityDialogModel.EntityId ?? activityDialogModel.OwnerEntityId;

                    var result = (QueryWorkloadForRequirementsViewModel)ViewModelService.ExecuteOperation(ModelServiceId,
                        OperationId,
                        activityDialogModel,
                        lContextId,
                        activityDialogModel.ChildActivityRealizeReqRships,
                        new List<Filter>(),
                        null,
                        false
                    ) ;

                    // The early return skips the reset to 0 below. The finally block still runs
                    // and marks the workload as loaded.
                    activityDialogModel.WorkloadFromRequirements = result.Workload;
                    return;
                }

                // An empty relationship list always gives a workload of 0, replacing any value
                // from an earlier query.
                activityDialogModel.WorkloadFromRequirements = 0;
            }
            finally
            {
                activityDialogModel.IsWorkloadFromRequirementsLoaded = true;
            }
        }
    }
}
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
	/// <summary> Create a Link file for this Activity. </summary>
	[CommandPosition(1800)]
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")]
	[CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Create)]
	[IsSessionContextIndependent]
	public class ActivityCommandsCreateLinkFileCommand : RiaFramework.RiaViewModel.Commands.GenericViewModelCommand
	{
		/// <summary> Create Link File. </summary>
		/// <param name="contextViewModel"> The view model that the command is executed on. </param>
		/// <param name="contextView"> The view that the command is executed on. </param>
		public override void Execute(RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView)
		{
			LinkCreatorService.TrySaveArtefactAsLinkFile(contextViewModel, DevianceContextEntityId, null);
		}
	}

	/// <summary> Create a Hyperlink for this Activity. </summary>
	[CommandPosition(1900)]
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")]
	[CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Create)]
	[IsSessionContextIndependent]
	public class ActivityCommandsCreateHyperlinkCommand
	  : RiaFramework.RiaViewModel.Commands.GenericViewModelCommand
	{
		/// <summary> Create Hyperlink. </summary>
		/// <param name="contextViewModel"> The view model that the command is executed on. </param>
		/// <param name="contextView"> The view that the command is executed on. </param>
		public override void Execute(RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView)
		{
			LinkCreatorService.TrySaveArtefactAsHyperlink(contextViewModel, DevianceContextEntityId, null);
		}
	}

	/// <summary> Create a Link email for this Activity. </summary>
	[CommandPosition(2000)]
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")]
	[CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Create)]
	[IsSessionContextIndependent]
	public class ActivityCommandsCreateLinkMailCommand : RiaFramework.RiaViewModel.Commands.GenericViewModelCommand
	{
		/// <summary> Create Link email. </summary>
		/// <param name="contextViewModel"> The view model that the command is executed on. </param>
		/// <param name="contextView"> The view that the command is executed on. </param>
		public override void Execute(RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView)
		{
			LinkCreatorService.TryCreateLinkMail(contextViewModel, DevianceContextEntityId, null);
		}
	}
}
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    /// <summary>
    /// ShowAgileEarnedValuePaneCommand
    /// </summary>
    [CommandPosition(2100)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")]
    [CommandRequiredAccessRight(AccessKind.Create)]
    [IsSessionContextIndependent]
    public class ActivityCommandsShowAgileEarnedValuePaneCommand : GenericExecuteAndProceedCmd<AgileEarnedValuePaneModel>
    {
        /// <summary> Query service id used to query the view data. </summary>
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.AgileEarnedValueService";

        /// <summary> Query operation id used to query the view data. </summary>
        protected override string OperationId => "CalculateAgileEarnedValuePane";

        /// <summary> ViewModels to refresh </summary>
        protected override List<RiaFramework.RiaViewModel.ViewModel> GetViewModelsToRefresh(RiaFramework.RiaViewModel.ViewModel contextViewModel)
        {
            return new List<RiaFramework.RiaViewModel.ViewModel> { contextViewModel };
        }

        /// <summary> Async </summary>
        protected override bool GetExecuteAsync(RiaFramework.RiaViewModel.ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary> Query View Model that shall be proceed. This directly queries agile earned value data and does not proceed the result. </summary>
        /// <param name="contextViewModel"> The context view model. </param>
        public override AgileEarnedValuePaneModel QueryViewModelToProceed(RiaFramework.RiaViewModel.ViewModel contextViewModel)
        {
            var lExecuteAsync = GetExecuteAsync(contextViewModel);
            var lInputViewModels = GetInputViewModels(contextViewModel);
            var lViewModelsToRefresh = GetViewModelsToRefresh(contextViewModel);
            // The pane is calculated for DevianceContextEntityId. The cast gives null if the
            // operation returns another type.
            var agileEarnedValueModel = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, DevianceContextEntityId, lInputViewModels, lViewModelsToRefresh, lExecuteAsync) as AgileEarnedValuePaneModel;
 
            return agileEarnedValueModel;
        }

        /// <summary> Show View to Proceed, for example Open In Document Content Host. </summary>
        protected override void ShowViewToProceed(AgileEarnedValuePaneModel viewModelToProceed)
        {
            // A null result from the query opens nothing.
            if (viewModelToProceed != null)
            {
				PaneService.OpenInDocumentContentHost(viewModelToProceed, true);
			}
		}

		/// <summary> Execute - returns no view model. </summary>
		public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
		{
			// This overload yields no view model. The work is done in the Execute overload that
			// takes a view.
			return null;
		}

		/// <summary> Proceed </summary>
		/// <param name="contextViewModel"> Which ViewModel does this command executes on</param>
		public override void Execute(RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView)
        {
            // The cursor override is reset in the finally block, so it is released on an early
            // return and on exceptions.
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Normal, typeof(AgileEarnedValuePaneModel));
            try
            {
                //Open workspace of the context element.
                if (!OpenElementWorkspace(contextViewModel, out var lNewWorspaceContextViewModel))
                {
                    return;
                }

                //Activate proceed definition of the object
                var viewModelToProceed = QueryViewModelToProceed(contextViewModel);
 
                ShowViewToProceed(viewModelToProceed);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary> Open element workspace. </summary>
        /// <param name="contextViewModel"> The context view model. </param>
        /// <param name="newWorkspaceContextViewModel"> The new workspace context view model. </param>
        public bool OpenElementWorkspace(ViewModel contextViewModel, out ViewModel newWorkspaceContextViewModel)
        {
            return GotoDefinitionService.OpenElementWorkspace(DevianceContextEntityId, out newWorkspaceContextViewModel);
        }
    }
}
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
	/// <summary> Open context menu to pick a context activity </summary>
	[CommandPosition(400)]
	[CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Write)]
	public class EarnedValueAnalysisDialogSelectContextActivityCommand
		: RiaFramework.RiaViewModel.Commands.SelectFromDialogAndProcessCmd<EarnedValueAnalysisDialogModel, SelectElementOrActivityDialogModel>
	{
		/// <summary> Query the select element or activity </summary>
		protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

		/// <summary> Query the select element or activity </summary>
		protected override string OperationId => "QueryBrowserForSelectElementOrActivity";

		/// <summary>
		/// Gets the filters.
		/// </summary>
		/// <param name="contextViewModel">The context view model.</param>
		/// <returns></returns>
		protected override IEnumerable<Filter> GetFilters(EarnedValueAnalysisDialogModel contextViewModel)
		{
			// Packages are listed only when some element in their hierarchy has the Activity
			// stereotype. This keeps packages that lead to no activity out of the browser.
			var lPackageFilter = new Filter
			{
				ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
				CollectionName = "Packages",
				Condition = new PredicateCondition { PredicateType = "AnyElementInHierarchyHasStereotype", Param = "Activity" }
			};

			var lElementFilter = new Filter
			{
				ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
				CollectionName = "*"
			};

			// The element filter is an OR of package, pattern and activity types. Packages and
			// patterns are shown so the user can navigate to the activities beneath them.
			var lTypeCondition = new CombinedCondition();
			lTypeCondition.AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage" });
			lTypeCondition.AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern", CombinationOperatorToPreviousCondition = Operator.OR });
			lTypeCondition.AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity", CombinationOperatorToPreviousCondition = Operator.OR });
			lElementFilter.Condition = lTypeCondition;

			return new[] { lPackageFilter, lElementFilter };
		}

		/// <summary> Setup the dialog </summary>
		protected override void SetupDialog(EarnedValueAnalysisDialogModel contextViewModel, SelectElementOrActivityDialogModel dialogModel)
		{
			dialogModel.AddValidViewModelTypeByFullName("Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.CoreActivityViewModel");
			dialogModel.AddValidViewModelTypeByFullName("Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.PatternActivityViewModel");
			// When an activity is already chosen, the browser is expanded down to it so the
			// current choice is visible.
			if (contextViewModel.ActivityId != null)
			{
				BrowserService.ExpandSelectElementBrowser(dialogModel, contextViewModel.ActivityId);
			}
		}

		/// <summary> Process selection of Activity </summary>
		/// <param name="contextViewModel"> Context </param>
		/// <param name="dialogModel"> Dialog that Activity is selected in </param>
		/// <returns> An empty sequence </returns>
		public override IEnumerable<RiaFramework.RiaViewModel.ViewModel> ProcessSelection(
			EarnedValueAnalysisDialogModel contextViewModel,
			SelectElementOrActivityDialogModel dialogModel)
		{
			if (dialogModel.SelectedElement != null)
			{
				var lSelectedElement = dialogModel.SelectedElement;
				// Only an Activity is accepted, even though packages and patterns are browsable.
				// Picking one of those throws with a localized message.
				if (lSelectedElement.EntityId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")
				{
					throw new Exception(LocalizationService.Localize("EarnedValueAnalysisDialogSelectContextActivityCommand_SelectedIsNotActivity"));
				}

				// Picking the activity that is already set returns without touching the model. The
				// comparison ignores the entity version.
				if (contextViewModel.ActivityId != null && contextViewModel.ActivityId.EqualsIgnoreVersion(lSelectedElement.EntityId))
				{
					return Enumerable.Empty<RiaFramework.RiaViewModel.ViewModel>();
				}

				contextViewModel.SetContextActivity(lSelectedElement.EntityId, GetSelectedElementName(lSelectedElement));
			}
			else
			{
				// With nothing selected, the context activity is cleared to a null id and an empty
				// name.
				contextViewModel.SetContextActivity(null, string.Empty);
			}

			return Enumerable.Empty<RiaFramework.RiaViewModel.ViewModel>();
		}

		/// <summary>
		///   Gets the selected element name.
		/// </summary>
		/// <param name="selectedElement">The selected element.</param>
		/// <returns></returns>
		private string GetSelectedElementName(RiaFramework.RiaViewModel.ViewModel selectedElement)
		{
			// The name is read by reflection because the selected model's type varies. If there is
			// no string Name property, or its value is null, the Id is used instead.
			var lInfoViewModelType = selectedElement.GetType();
			var lNameProperty = lInfoViewModelType.GetProperty("Name");
			if (lNameProperty != null)
			{
				var lValue = lNameProperty.GetValue(selectedElement, null);

				if (lValue != null
				 && lValue is string)
				{
					return (string) lValue;
				}
			}

			return selectedElement.Id;
		}

		/// <summary>
		///   Empty selection in case empty selection is desired
		/// </summary>
		protected override RiaFramework.RiaViewModel.ViewModel GetInputViewModel(EarnedValueAnalysisDialogModel contextViewModel)
		{
			// The current activity is preloaded, and it may be null when none is chosen yet.
			var lQueryBrowserInfoModel = new QueryBrowserInfoModel
			{
				PreLoadedEntityId = contextViewModel.ActivityId
			};

			lQueryBrowserInfoModel.InitNew(null);

			return lQueryBrowserInfoModel;
		}
	}
}
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
	/// <summary> Save the dialog and create a new dialog </summary>
	[CommandPosition(500)]
	[CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Create)]
	public class EarnedValueAnalysisDialogSaveAndNewCommand
		: RiaFramework.RiaViewModel.Commands.ViewModelCommand<EarnedValueAnalysisDialogModel>
		, RiaFramework.RiaViewModel.IAsyncViewModelCommand
	{
		private const string ModelServiceId = @"Ixtevo.Objectif.Components.CoreComponent.CoreServices.DialogService";
		private const string OperationId = @"InsertAndInitViewData";

		/// <summary>Save dialog and create new dialog.</summary>
		public EarnedValueAnalysisDialogModel SaveDialogAndInitNew(EarnedValueAnalysisDialogModel contextViewModel)
		{
			var lSavedDialog = (EarnedValueAnalysisDialogModel)ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel,
				new List<RiaFramework.RiaViewModel.ViewModel>(), false);
			return lSavedDialog;
		}

		/// <summary> Create new dialog, save parameters from this dialog in the new dialog, then save this dialog. </summary>
		public override void Execute(EarnedValueAnalysisDialogModel contextViewModel, object contextView)
		{
			var lSavedDialog = SaveDialogAndInitNew(contextViewModel);
			// Static data is copied from the old dialog into the freshly saved and re-initialised
			// one before the window switches. The new dialog then opens with the same parameters.
			DialogSaveAndNewService.CopyStaticDialogData(contextViewModel, lSavedDialog);

			// The window is rebound to the new dialog model first. Only after that is the old
			// instance dropped from the factory below.
			PaneService.ChangeWindowDataContext(contextViewModel, lSavedDialog);
			PaneService.FocusFirstElement(lSavedDialog);

			// The old model leaves the factory last, after nothing in the window points at it any
			// more.
			ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
		}

		/// <summary> Start execution on separate thread </summary>
		public void BeginExecute(RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView)
		{
			IsWorking = true;
			// Execute runs on a pool thread, and IsWorking is set beforehand so the command
			// reports busy for the whole save.
			var lTask = System.Threading.Tasks.Task.Factory.StartNew(
				() =>
				{
					Execute((EarnedValueAnalysisDialogModel)contextViewModel, contextView);
				});

			// The continuation runs whether the task finishes or faults. It reports each inner
			// exception on its own and always clears IsWorking.
			lTask.ContinueWith(a =>
				{
					if (lTask.IsFaulted
						&& lTask.Exception != null)
					{
						foreach (var lException in lTask.Exception.InnerExceptions)
						{
							ErrorProvider.Instance.AddError(lException);
						}
					}

					IsWorking = false;
				});
		}
	}
}
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
	/// <summary> Save the dialog </summary>
	[CommandPosition(600)]
	[CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Write)]
	public class EarnedValueAnalysisDialogSaveCommand
		: RiaFramework.RiaViewModel.Commands.ViewModelCommand<EarnedValueAnalysisDialogModel>
		, RiaFramework.RiaViewModel.IAsyncViewModelCommand
	{
		/// <summary> Save the dialog </summary>
		public override void Execute(EarnedValueAnalysisDialogModel contextViewModel, object contextView)
		{
			// The instance is removed from the factory before it is written.
			ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);

			// A null EntityId marks an analysis that has never been stored, so it is inserted.
			// Otherwise the existing one is updated.
			if (contextViewModel.EntityId == null)
			{
				ViewModelService.InsertViewModelAndQueryResult<EarnedValueAnalysisViewModel>(contextViewModel);
			}
			else
			{
				ViewModelService.UpdateViewModel(contextViewModel);
			}

			// IsDirty is cleared only after the insert or update returns. If either throws, the
			// dialog stays dirty and the view stays open.
			contextViewModel.IsDirty = false;

			IsWorking = false;
			ViewModelService.ViewService.CloseView(contextView);
		}

		/// <summary> Start execution on separate thread </summary>
		public void BeginExecute(RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView)
		{
			IsWorking = true;
			var lTask = System.Threading.Tasks.Task.Factory.StartNew(
				() =>
				{
					Execute((EarnedValueAnalysisDialogModel)contextViewModel, contextView);
				});

			// Each inner exception of a faulted save is reported through ErrorProvider, and
			// IsWorking is reset even after a failure.
			lTask.ContinueWith(a =>
				{
					if (lTask.IsFaulted
						&& lTask.Exception != null)
					{
						foreach (var lException in lTask.Exception.InnerExceptions)
						{
							ErrorProvider.Instance.AddError(lException);
						}
					}

					IsWorking = false;
				});
		}
	}
}
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    /// <summary>Refresh agile earned value pane command</summary>
    [CommandPosition(600)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class AgileEarnedValuePaneRefreshCommand : ExecuteCmd<AgileEarnedValuePaneModel>
    {
        /// <summary>Query service id used to query the view data.</summary>
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.AgileEarnedValueService";

        /// <summary>Query operation id used to query the view data.</summary>
        protected override string OperationId => "RefreshAgileEarnedValuePane";

        /// <summary>Execute</summary>
        /// <param name="contextViewModel">The execution context view model</param>
        /// <param name="contextView">The execution context view</param>
        public override void Execute(AgileEarnedValuePaneModel contextViewModel, object contextView)
        {
            // The cursor override is reset in finally, even if the refresh operation throws.
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Normal, typeof(AgileEarnedValuePaneModel));
            try
            {
                IEnumerable<RiaFramework.RiaViewModel.ViewModel> lInputViewModels = Enumerable.Empty<RiaFramework.RiaViewModel.ViewModel>();

                // The refresh sends no input view models, and the false argument runs it
                // synchronously.
                ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel, lInputViewModels, false);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }
}
