/*
 * Moves the derive-requirements wizard to its requirements-derive step. Execute does this
 * synchronously. BeginExecute does it on a task, reports any failures to the error provider and
 * sets IsWorking while the work runs.
 */
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Enums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
	[CommandPositionAttribute(2000)]
	[CommandRequiredAccessRight(AccessKind.None)]
	public class DeriveRequirementsFromProjectDialogSetDeriveRequriementsStepCommand : ViewModelCommand<DeriveRequirementsFromProjectDialogModel>, IAsyncViewModelCommand
	{
		public override void Execute(DeriveRequirementsFromProjectDialogModel contextViewModel, object contextView)
		{
			SetRequirementsDeriveStep(contextViewModel);
		}

		public void BeginExecute(ViewModel contextViewModel, object contextView)
		{
			IsWorking = true;
			// The cast to the dialog model happens inside the task. A view model of another type
			// therefore faults the task, and the continuation reports it instead of the caller
			// receiving the exception.
			Task bae = Task.Factory.StartNew(() =>
			{
				this.Execute((DeriveRequirementsFromProjectDialogModel)contextViewModel, contextView);
			});

			bae.ContinueWith((a) =>
			{
				if (bae.IsFaulted && bae.Exception != null)
				{
					foreach (var error in bae.Exception.InnerExceptions)
					{
						ErrorProvider.Instance.AddError(error);
					}
				}
				IsWorking = false;
			});
		}

		public static void SetRequirementsDeriveStep(DeriveRequirementsFromProjectDialogModel contextViewModel)
		{
			contextViewModel.ResetOperationStatus();
			// With no source query there is nothing to look up, so the step changes at once.
			// Otherwise the step is set only after TryGetQueryWithAvailableRequirements returns,
			// so an exception from it leaves the step unchanged.
			if (contextViewModel.SourceQueryId == null)
			{
				contextViewModel.ExecutedStep = DeriveRequirementsFromProjectDialogWizardStep.RequirementsDeriveStep;
				return;
			}

			contextViewModel.TryGetQueryWithAvailableRequirements();
			contextViewModel.ExecutedStep = DeriveRequirementsFromProjectDialogWizardStep.RequirementsDeriveStep;
		}
	}

}
