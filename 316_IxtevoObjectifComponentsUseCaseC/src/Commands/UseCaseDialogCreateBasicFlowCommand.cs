using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
	/// <summary>
	/// Create new Basic-Flow
	/// </summary>
	[CommandPosition(2500)]
    [CommandRequiredAccessRight(AccessKind.Create)]
	[IsSessionContextIndependent]
	public class UseCaseDialogCreateBasicFlowCommand : ViewModelCommand<UseCaseDialogModel>
	{
		/// <summary>
		/// <see cref="ICommand.Execute"/>
		/// </summary>
		/// <param name="contextViewModel">
		/// <see cref="ICommand.Execute"/>
		/// </param>
		/// <param name="contextView">
		/// <see cref="ICommand.Execute"/>
		/// </param>
		public override void Execute(UseCaseDialogModel contextViewModel, object contextView)
		{
			// All basic-flow setup is delegated to the dialog model.
			contextViewModel.InitBasicFlow();
		}
    }
}
