/*
 * Offers creation of a new activity from the activity browser context. Execute builds the dialog
 * model through InitDialog, which delegates to ActivityDialogQueryService. It then hands that
 * model to the view service to show as a dialog relative to the calling view. Whether the command
 * is redirected elsewhere is decided by the shared default command extension, using the context's
 * entity id and the "Activity" type key.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
	/// <summary>
	/// Creates a new activity
	/// </summary>
	[CommandContext("Ixtevo.Objectif.Components.ActivityBrowserComponent.ActivityBrowserViewModels.ActivityBrowserViewModel")]
	[CommandPosition(100)]
	public class ActivityBrowserCommandsCreateActivityCommand : CreateViewWithDialogCmd<ViewModel, ActivityDialogModel, PatternActivityViewModel>
	{
		public ActivityBrowserCommandsCreateActivityCommand()
			: base("AdditionalChildren")
		{
		}

		/// <summary>
		/// Both the result and redirectionCommand come from the shared helper, which also receives
		/// the modifier-key state, so this command adds no redirection rules of its own.
		/// </summary>
		public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModfierKeysPressed, out IViewModelCommand redirectionCommand)
		{
			return DefaultCommandExtension.IsCreateViewModelCommandRedirected(contextViewModel,
				contextViewModel.EntityId, "Activity", areModfierKeysPressed,
				out redirectionCommand);
		}

		/// <summary>
		/// Executes the command.
		/// </summary>
		///  <param name="contextViewModel">The context viewmodel.</param>
		///  <param name="contextView">The context view.</param>
		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			ActivityDialogModel model = InitDialog(contextViewModel);
			ViewModelService.ViewService.ShowDialog(model, contextView);
		}

		public override ActivityDialogModel InitDialog(ViewModel contextViewModel)
		{
			return ActivityDialogQueryService.InitActivityDialogModel(contextViewModel);
		}
	}
}
