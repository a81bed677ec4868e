/*
 * Deletes a scenario step from its scenario and closes the gap in the step numbering. Execute does
 * nothing unless the step's parent is a TestCaseScenarioViewModel. Otherwise it shifts every later
 * step down by one and then removes the step, without calling the base Execute or Confirm.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Linq;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
	[CommandPosition(400)]
	public class TestCaseScenarioStepViewDeleteCommand : DeleteViewCmd<TestCaseScenarioStepViewModel>
	{
		#region ViewCommand

		protected override bool GetExecuteAsync(TestCaseScenarioStepViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		public override bool CanExecute(TestCaseScenarioStepViewModel contextViewModel)
		{
			return base.CanExecute(contextViewModel);
		}
		#endregion

		#region DeleteViewCmd

		protected override string GetConfirmCaption(TestCaseScenarioStepViewModel contextViewModel, object contextView)
		{
			return base.GetConfirmCaption(contextViewModel, contextView);
		}

		protected override string GetConfirmQuestion(TestCaseScenarioStepViewModel contextViewModel, object contextView)
		{
			return base.GetConfirmQuestion(contextViewModel, contextView);
		}
		#endregion

		public override void Execute(TestCaseScenarioStepViewModel contextViewModel, object contextView)
		{
			// Only delete test case scenario step if form is open
			if (contextViewModel.ParentViewModel is TestCaseScenarioViewModel)
			{
				TestCaseScenarioViewModel parent = (contextViewModel.ParentViewModel as TestCaseScenarioViewModel);
				// The position is read before anything changes. E.g. deleting step 2 of steps 1,
				// 2, 3 and 4 turns 3 and 4 into 2 and 3.
				long deletedPosition = contextViewModel.Position;
				foreach (TestCaseScenarioStepViewModel step in parent.TestCaseScenarioSteps.Where(s => s.Position > deletedPosition))
				{
					// The filter only matches positions above deletedPosition, so the deleted step
					// itself is never renumbered.
					step.Position--;
				}
				// Removal happens after renumbering, so the remaining steps already run without a
				// gap.
				parent.RemoveItemFromTestCaseScenarioSteps(contextViewModel);
			}
		}
	}
}
