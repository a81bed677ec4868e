using System;
using System.Linq;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Helpers;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
	/// <summary>
	/// Dialog SaveThe specified model backstage option button
	/// </summary>
	[CommandRequiredAccessRight(AccessKind.None)]
	[CommandPosition(400)]
	public class CostCenterDialogSaveCommand : ViewModelCommand<CostCenterDialogModel>, IAsyncViewModelCommand
	{
		#region Public methods, Commands, Operators

		/// <summary>
		/// Validates, saves and refreshes the list; any exception leaves the dialog open because
		/// closing only happens at the end.
		/// </summary>
		public override void Execute(CostCenterDialogModel contextViewModel, object contextView)
		{
			if (contextViewModel == null)
			{
				var exc = new Exception("contextViewModel is null");
				throw exc;
			}

			// validate if some fields are not valid
			if (string.IsNullOrEmpty(contextViewModel.Name))
			{
				var exc = new Exception($"_MESSAGE_|CostCenterDialog_Validation_NameIsEmpty");
				throw exc;
			}

			InsertOrUpdateViewModel(contextViewModel);
			// The list is reloaded after every save so it shows the stored state.
			CostCenterHelper.RefreshCostCentersView(contextViewModel.CostCentersView);

			//Finally, check closing of dialog
			OnSaveFinished(contextViewModel, contextView);
		}

		/// <summary>
		/// Inserts or updates a cost center item to database
		/// </summary>
		/// <param name="contextViewModel"> <see cref="CostCenterDialogModel"/> (derived from <see cref="ViewModel"/>) that represent a configured output </param>
		private void InsertOrUpdateViewModel(CostCenterDialogModel contextViewModel)
		{
			//remove instance from cache CostCenterDialogModel
			ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);

			// A null entity id means the cost center has not been stored yet.
			if (contextViewModel.EntityId == null)
			{
				// new cost center
				InsertViewModel(contextViewModel);
			}
			else
			{
				// already created cost center
				UpdateViewModel(contextViewModel);
			}
		}

		/// <summary>
		/// Insert a cost center item to database
		/// </summary>
		/// <param name="contextViewModel"> <see cref="CostCenterDialogModel"/> (derived from <see cref="ViewModel"/>) that represent a configured output </param>
		private void InsertViewModel(CostCenterDialogModel contextViewModel)
		{
			// A new cost center is inserted without the name and short name duplicate checks used
			// for updates.
			ViewModelService.InsertViewModelAndQueryResult<CostCenterViewModel>(contextViewModel);
		}

		/// <summary>
		/// Updates a cost center item to database and handles existing names and shortnames
		/// </summary>
		/// <param name="contextViewModel"> <see cref="CostCenterDialogModel"/> (derived from <see cref="ViewModel"/>) that represent a configured output </param>
		private void UpdateViewModel(CostCenterDialogModel contextViewModel)
		{
			//get costCenterModel to check validation
			var costCenterModel = ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.CostCenterService", "QueryCostCenters", contextViewModel, contextViewModel, Enumerable.Empty<ViewModel>()) as CostCentersViewModel;

			var exceptionMessages = new System.Collections.Generic.List<string>();

			if (NameAlreadyExists(contextViewModel, costCenterModel, contextViewModel.Name))
			{
				exceptionMessages.Add($"_MESSAGE_|CostCenterDialog_Exception_Edit_CostCenterNameAlreadyExists|{contextViewModel.Name}");
			}

			if (ShortNameAlreadyExists(contextViewModel, costCenterModel, contextViewModel.ShortName))
			{
				exceptionMessages.Add($"_MESSAGE_|CostCenterDialog_Exception_Edit_CostCenterShortNameAlreadyExists|{contextViewModel.ShortName}");
			}

			// Both duplicate messages are collected first so one exception can report name and
			// short name together.
			if (exceptionMessages.Any())
			{
				throw new Exception(string.Join(" ", exceptionMessages));
			}

			//execute update
			ViewModelService.UpdateViewModel(contextViewModel);
		}
		/// <summary>
		/// Handles isDirty and Dialog close when save has finished
		/// </summary>
		/// <param name="contextViewModel"> <see cref="CostCenterDialogModel"/> (derived from <see cref="ViewModel"/>) that represent a configured output </param>
		private void OnSaveFinished(ViewModel contextViewModel, object contextView)
		{
			// Clearing IsDirty before closing keeps the dialog from asking about unsaved changes.
			contextViewModel.IsDirty = false;
			base.IsWorking = false;

			// close dialog (Save And New saves with no view, and keeps its window)
			if (contextView != null)
				ViewModelService.ViewService.CloseView(contextView);
		}
		public void BeginExecute(ViewModel contextViewModel, object contextView)
		{
			base.IsWorking = true;

			var task = Task.Factory.StartNew(() =>
			{
				Execute((CostCenterDialogModel)contextViewModel, contextView);
			});

			task.ContinueWith((Task t) =>
			{
				// Faults are reported through the error provider; the dialog then stays open
				// because OnSaveFinished was not reached.
				if (task.IsFaulted && task.Exception != null)
				{
					foreach (var innerException in task.Exception.InnerExceptions)
					{
						ErrorProvider.Instance.AddError(innerException);
					}
				}

				base.IsWorking = false;
			});
		}

		/// <summary>
		/// Return indiciation if cost center name already exists.
		/// </summary>
		/// <param name="costCenterViewModel"> <see cref="CostCenterDialogModel"/> (derived from <see cref="ViewModel"/>) that represent a configured output </param>
		/// <param name="costCentersViewModel"> <see cref="CostCentersViewModel"/> (derived from <see cref="ViewModel"/>) contains all available cost centers </param>
		/// <param name="name"> Name of cost center</param>
		/// <returns></returns>
		public static bool NameAlreadyExists(CostCenterDialogModel costCenterViewModel, CostCentersViewModel costCentersViewModel, string name)
		{
			// Comparison ignores case under invariant culture, so "Sales" and "SALES" collide. The
			// cost center being edited is skipped by comparing entity ids while ignoring version.
			// A null list counts as no duplicate.
			return ((costCentersViewModel != null) &&
					(costCentersViewModel != null) &&
					costCentersViewModel.CostCenters.Any(c =>
					{
						return (!c.EntityId.EqualsIgnoreVersion(costCenterViewModel.EntityId) &&
								(c.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase)));
					})
			);
		}

		/// <summary>
		/// Return indiciation if cost center short name already exists.
		/// </summary>
		/// <param name="costCenterViewModel"> <see cref="CostCenterDialogModel"/> (derived from <see cref="ViewModel"/>) that represent a configured output </param>
		/// <param name="costCentersViewModel"> <see cref="CostCentersViewModel"/> (derived from <see cref="ViewModel"/>) contains all available cost centers </param>
		/// <param name="shortName"> Name of cost center short name</param>
		/// <returns></returns>
		public static bool ShortNameAlreadyExists(CostCenterDialogModel costCenterViewModel, CostCentersViewModel costCentersViewModel, string shortName)
		{
			return ((costCentersViewModel != null) &&
					(costCentersViewModel != null) &&
					costCentersViewModel.CostCenters.Any(c =>
					{
						// Cost centers without a short name never count as duplicates.
						return (!c.EntityId.EqualsIgnoreVersion(costCenterViewModel.EntityId) &&
								c.ShortName != null &&
								c.ShortName.Equals(shortName, StringComparison.InvariantCultureIgnoreCase));
					})
			);
		}
		#endregion
	}
}
