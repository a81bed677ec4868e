using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;


namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Commands
{
	/// <summary>
	/// The command is opening the ProjectGroup dialog and updates the preselected ProjectGroup.
	/// </summary>
	[Ixtevo.RiaFramework.RiaViewModel.Commands.CommandPositionAttribute(700)]
	[Ixtevo.RiaFramework.RiaViewModel.Commands.CommandRequiredAccessRightAttribute(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Read)]
	public class ProjectGroupViewEditCommand : Ixtevo.RiaFramework.RiaViewModel.Commands.UpdateViewWithDialogCmd<Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.ProjectGroupViewModel, Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.PatternProjectGroupDialogModel>
	{
		/// <summary>Executes the command.</summary>
		/// <param name="contextViewModel">The context view model.</param>
		/// <param name="contextView">The context view.</param>
		public override void Execute(Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.ProjectGroupViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}

		/// <summary>
		/// Gets whether the command is to be executed asynchronously by returning True, if it is to be executed asynchronously. Otherwise False is returned.
		/// </summary>
		/// <param name="contextViewModel">The context view-model of the event.</param>
		/// <param name="inputViewModel">The dialog model containing the input.</param>
		/// <returns>The command execution mode asynchronous or synchronous.</returns>
		protected override bool GetExecuteAsync(Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.ProjectGroupViewModel contextViewModel, Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.PatternProjectGroupDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		/// <summary>Sets up the dialog with the specified data and opens it.</summary>
		/// <param name="contextViewModel">The context view-model.</param>
		/// <param name="dialogModel">The current dialog.</param>
		protected override void SetupDialog(Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.ProjectGroupViewModel contextViewModel, Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.PatternProjectGroupDialogModel dialogModel)
		{
			base.SetupDialog(contextViewModel, dialogModel);
			// Without write access the dialog opens read-only, since the command itself requires
			// only select access.
			if (!dialogModel.HasWriteAccessKind)
			{
				dialogModel.IsReadOnly = true;
			}
		}
	}
}
