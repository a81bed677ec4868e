using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;


namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Commands
{
	/// <summary>Command to delete the selected project group.</summary>
	[Ixtevo.RiaFramework.RiaViewModel.Commands.CommandPositionAttribute(600)]
	public class ProjectGroupViewDeleteCommand : Ixtevo.RiaFramework.RiaViewModel.Commands.DeleteViewCmd<Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.ProjectGroupViewModel>
	{
		/// <summary>
		/// Gets whether the command is to be executed asynchronously by returning True, if it is to be executed asynchronously. Otherwise False is returned.
		/// </summary>
		/// <param name="contextViewModel">The context view-model of the event.</param>
		/// <returns>The command execution mode asynchronous or synchronous.</returns>
		protected override bool GetExecuteAsync(Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.ProjectGroupViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		/// <summary>
		/// Determines whether the command can execute in its current state.
		/// </summary>
		/// <param name="contextViewModel">View-model from which the command's associated control's command target is visible.</param>
		/// <returns>True if the command can be executed, else false.</returns>
		public override bool CanExecute(Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.ProjectGroupViewModel contextViewModel)
		{
			return base.CanExecute(contextViewModel);
		}

		/// <summary>
		/// Returns the confirmation caption for the <paramref name="contextViewModel" />.
		/// </summary>
		/// <param name="contextViewModel">The view-model to which the command is applicable.</param>
		/// <param name="contextView">The view to which the view-model is applicable.</param>
		/// <returns>The confirmation caption.</returns>
		protected override string GetConfirmCaption(Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.ProjectGroupViewModel contextViewModel, object contextView)
		{
			// A localized result that starts with "@" is treated as an unresolved key, and an
			// English caption is used instead.
			string text = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.Localize("ProjectGroupViewDeleteCommand_DeleteCaption");

			if (text.StartsWith("@"))
			{
				text = "Delete project group";
			}

			return text;
		}

		/// <summary>
		/// Returns the confirmation question for the <paramref name="contextViewModel" />.
		/// </summary>
		/// <param name="contextViewModel">The view-model to which the command is applicable.</param>
		/// <param name="contextView">The view to which the view-model is applicable.</param>
		/// <returns>The confirmation question.</returns>
		protected override string GetConfirmQuestion(Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.ProjectGroupViewModel contextViewModel, object contextView)
		{
			// The same "@" fallback is applied to the confirmation question.
			string text = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.Localize("ProjectGroupViewDeleteCommand_DeleteQuestion");

			if (text.StartsWith("@"))
			{
				text = "Are you sure you want to delete the project group?";
			}

			return text;
		}

		/// <summary>Executes the command.</summary>
		/// <param name="contextViewModel">The context view model.</param>
		/// <param name="contextView">The context view.</param>
		public override void Execute(Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.ProjectGroupViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}
	}
}
