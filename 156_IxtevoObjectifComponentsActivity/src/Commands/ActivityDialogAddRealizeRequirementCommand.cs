using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
	/// <summary>
	/// Command to select and process new ActivityRealizeReqRship (ProcessRealizeReqWorkloadCalculation )
	/// </summary>
	[CommandPosition(2900)]
	[CommandRequiredAccessRight(AccessKind.Create)]
	[IsSessionContextIndependent]
	public class ActivityDialogAddRealizeRequirementCommand : SelectFromDialogAndProcessCmd<ActivityDialogModel, SelectElementsDialogModel>
	{
		public const string SETTING_KEY = "ActivityDialogAddRealizeRequirementSetting";

		private const string ProcessModelServiceId = "Ixtevo.Objectif.Components.ActivityComponent."
		                                             + "ActivityServices.ActivityDialogService";
		private const string ProcessOperationId = "ProcessRealizeReqWorkloadCalculation";

		/// <summary>
		/// Checks if the specified view model is valid for input.
		/// </summary>
		/// <param name="dialog">The dialog.</param>
		/// <param name="viewModel">The view model.</param>
		/// <returns></returns>
		private static bool IsValidForInput(ActivityDialogModel dialog, ViewModel viewModel)
		{
			// Only view models of the requirement entity type can become realize-requirement
			// relationships; anything else selected in the browser is skipped.
			if (viewModel.EntityId.EntityTypeId != "Ixtevo.Objectif.Components.RequirementComponent."
			    + "RequirementEntityWrappers.Requirement")
			{
				return false;
			}

			// A requirement that is already linked is rejected, compared without regard to
			// version, so the same requirement is never added twice.
			return !dialog.ChildActivityRealizeReqRships.Any(
				reqRship => reqRship.Requirement.EntityId.EqualsIgnoreVersion(viewModel.EntityId));
		}

		/// <summary>
		/// Gets the filters used when querying the select element dialog
		/// </summary>
		/// <param name="contextViewModel">The context view model the dialog is created for.</param>
		protected override IEnumerable<Filter> GetFilters(ActivityDialogModel contextViewModel)
		{
			var reqIds = contextViewModel.ChildActivityRealizeReqRships.Select(req => req.Requirement.Id).ToList();
			// The ids are joined with "|", so two linked requirements give "Requirement?a|b". With
			// no linked requirements the list part is empty.
			var joinedReqIds = string.Join("|", reqIds);
			var containsReqsString = string.Format("{0}?{1}", "Requirement", joinedReqIds);

			// This hides packages that carry the requirement stereotype in their hierarchy but
			// whose children are all already linked.
			var reqStereotypeCondition = new CombinedCondition();
			reqStereotypeCondition.AddSubCondition(new PredicateCondition { PredicateType = "AnyElementInHierarchyHasStereotype", Param = "Requirement" });
			reqStereotypeCondition.AddSubCondition(new PredicateCondition
			{
				PredicateType = "ElementChildrenContainsAllIdsIn", Param = containsReqsString, CombinationOperatorToPreviousCondition = Operator.AND, Negate = true
			});

			var reqStereotypeFilter = new Filter
			{
				ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
				CollectionName = "Packages",
				Condition = reqStereotypeCondition
			};

			Filter patternRequirementFilter = GetPatternRequirementFilter();

			//alltypes IElement filter
			var alltypesCondition = new CombinedCondition();

			//withIPackge filter
			alltypesCondition.AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage" });

			//with Pattern types filter
			alltypesCondition.AddSubCondition(new PredicateCondition
			{
				PredicateType = "IsOfType",
				Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
				CombinationOperatorToPreviousCondition = Operator.OR
			});
			// This combines with the preceding pattern test, so patterns are shown only when they
			// lie in the hierarchy of the dialog's owner.
			alltypesCondition.AddSubCondition(new PredicateCondition
			{
				PredicateType = "IsElementInPatternHierarchy",
				Param = contextViewModel.OwnerEntityId.Id,
				CombinationOperatorToPreviousCondition = Operator.AND,
				Negate = false
			});
			alltypesCondition.AddSubCondition(new PredicateCondition
			{
				PredicateType = "IsOfType",
				Param = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement",
				CombinationOperatorToPreviousCondition = Operator.OR
			});
			// Requirements that are already linked are excluded from the selectable elements.
			alltypesCondition.AddSubCondition(new PredicateCondition
			{
				PredicateType = "ElementHasIdIn",
				Param = joinedReqIds,
				CombinationOperatorToPreviousCondition = Operator.AND,
				Negate = true
			});

			var alltypesFilter = new Filter
			{
				ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
				CollectionName = "*",
				Condition = alltypesCondition
			};
			// All three filters go to the browser query together: general elements, requirement
			// packages and requirement patterns.
			return new[] { alltypesFilter, reqStereotypeFilter, patternRequirementFilter };
		}

		/// <summary>
		/// Sets the the dialog.
		/// </summary>
		/// <param name="contextViewModel">The model that provides the context for the dialog.</param>
		/// <param name="dialogModel">The dialog model.</param>
		protected override void SetupDialog(ActivityDialogModel contextViewModel, SelectElementsDialogModel dialogModel)
		{
			base.SetupDialog(contextViewModel, dialogModel);

			if (dialogModel.PreloadedEntityId != null)
			{
				BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, dialogModel.PreloadedEntityId);
			}

			dialogModel.AddValidViewModelTypeFullName(
				"Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.SystemRequirementViewModel");
		}

		protected override ViewModel GetInputViewModel(ActivityDialogModel contextViewModel)
		{
			var info = new QueryBrowserInfoModel();
			info.InitNew(null);
			info.PreLoadedEntityId = contextViewModel.OwnerEntityId;
			info.EntityToPreloadSettingKey = SETTING_KEY;
			info.LoadPreloadedEntityChildren = true;
			return info;
		}

		protected override string ModelServiceId
		{
			get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
		}

		protected override string OperationId
		{
			get { return "QueryBrowserForSelectElements"; 	}
		}

		/// <summary>
		/// Queries the dialog and sets the filter.
		/// </summary>
		/// <param name="contextViewModel">The model that provides the context for the dialog.</param>
		public override SelectElementsDialogModel QueryDialog(ActivityDialogModel contextViewModel)
		{
			IEnumerable<ViewModel> inputViewModels = GetInputViewModels(contextViewModel);
			IEnumerable<Filter> filter = GetFilters(contextViewModel);
			IEnumerable<ViewModel> viewModelsToRefresh = GetViewModelsToRefresh(contextViewModel);
			// A new activity may still have no entity id, so the owner id is used as the query
			// context instead.
			EntityId contextEntityId = contextViewModel.EntityId ?? contextViewModel.OwnerEntityId;

			SelectElementsDialogModel model = (SelectElementsDialogModel)ViewModelService.ExecuteOperation(ModelServiceId,
				OperationId, contextViewModel, contextEntityId, inputViewModels, filter, viewModelsToRefresh, false);

			// If setup fails, the queried dialog is disposed before the exception is rethrown, so
			// no half-initialised dialog stays alive.
			try
			{
				SetupDialog(contextViewModel, model);
				return model;
			}
			catch
			{
				OnDisposeDialog(model);
				throw;
			}
		}

		/// <summary>
		/// Processes a selection done in a dialog. Is implemented to read the results from the dialog
		/// model and perform actions on the view model, which instantiated and queried the dialog model,
		/// based on the results.
		/// </summary>
		/// <param name="contextViewModel">The model from which the dialog is created.</param>
		/// <param name="dialogModel">The dialog model.</param>
		/// <returns>The ViewModels affected by the selection. Can be null if no information
		/// regarding affected ViewModels is available.</returns>
		public override IEnumerable<ViewModel> ProcessSelection(ActivityDialogModel contextViewModel, SelectElementsDialogModel dialogModel)
		{
			var elementsToCreate = dialogModel.SelectedElements.Where(vm => IsValidForInput(contextViewModel, vm)).ToList();
			foreach (ViewModel element in elementsToCreate)
			{
				ActivityRealizeReqRshipViewModel reqRship = contextViewModel.CreateItemInChildActivityRealizeReqRships(true);
				// Each new link starts with a relative workload of 1 before the workload
				// calculation runs.
				reqRship.RelativeWorkload = 1;

				var selectedReq = ViewModelService.QueryViewModel<RealizeRequirementViewModel>(element.EntityId, 1);

				reqRship.SetRequirement(selectedReq);
			}

			var contextEntityId = contextViewModel.EntityId ?? contextViewModel.OwnerEntityId;

			//refresh workload calc
			var result = (ProcessRealizeReqWorkloadCalculationViewModel)ViewModelService.ExecuteOperation(ProcessModelServiceId,
				ProcessOperationId, contextViewModel, contextEntityId, contextViewModel.ChildActivityRealizeReqRships, new List<Filter>());

			// Single throws if a calculated link has no match or more than one match among the
			// dialog's links, compared without regard to version.
			foreach (var viewModel in result.ActivityRealizeReqRships)
			{
				contextViewModel.ChildActivityRealizeReqRships.Single(
					req => req.Requirement.EntityId.EqualsIgnoreVersion(viewModel.Requirement.EntityId))
					.IsUsedForCalculation = viewModel.IsUsedForCalculation;
			}

			var someSelectedVm = elementsToCreate.FirstOrDefault();
			// Only the first newly linked element is saved as the preload setting, and only if it
			// still has a parent.
			if (someSelectedVm != null && someSelectedVm.ParentViewModel != null)
			{
				// Add to favorites after everything is done and also do not rely on SetupDialog to do it for us
				SelectElementSettingsService.SaveAsync(someSelectedVm, SETTING_KEY);
			}

			// Null means no information about affected view models is reported.
			return null;
		}

		/// <summary>
		/// Executes the command.
		/// </summary>
		/// <param name="contextViewModel">The model on which the command was called.</param>
		/// <param name="contextView">The view on which the command was called.</param>
		public override void Execute(ActivityDialogModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);

			var queryCmd = new ActivityDialogQueryWorkloadFromRequirementsCommand();

			// The workload query runs on a separate task. Errors are recorded and then rethrown
			// inside the task, which does not reach this caller.
			Task task = new Task(() =>
				{
					try
					{
						queryCmd.Execute(contextViewModel, null);
					}
					catch (Exception ex)
					{
						ErrorProvider.Instance.AddError(ex);
						throw;
					}

				});
			task.Start();
		}

		private Filter GetPatternRequirementFilter()
		{
			var reqStereotypeFilter = new Filter()
			{
				ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
				CollectionName = "*",
				Condition = new PredicateCondition() { PredicateType = "AnyElementInHierarchyHasStereotype", Param = "Requirement", CombinationOperatorToPreviousCondition = Operator.OR, Negate=false }
			};
			return reqStereotypeFilter;
		}
	}
}
