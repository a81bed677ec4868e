/*
 * Offers, on test cases, a command that opens a dialog for creating a Review element through the
 * generic create-with-dialog base. GetExecuteAsync and Execute only forward to the base class, so
 * asynchronous execution and the run itself follow the base behavior unchanged.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Runtime.CompilerServices;
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase")]
	[CommandCreatingTypes("Ixtevo.Objectif.Components.EntityComponent.Entities.Review")]
	[CommandPosition(2100)]
	public class TestCaseCommandsCreateReviewCommand: GenericCreateViewWithDialogCmd<ReviewDialogModel>
	{
		#region Methods

		protected override bool GetExecuteAsync(ViewModel contextViewModel, ReviewDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}
		#endregion
	}
}
