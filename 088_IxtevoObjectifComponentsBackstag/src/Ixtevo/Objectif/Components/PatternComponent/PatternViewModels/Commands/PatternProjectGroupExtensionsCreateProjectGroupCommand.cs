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
	/// Creates a new project group with a dialog model of the type PatternProjectGroupDialogModel.
	/// After initializing the view model, the view model is inserted into the AdditionalChildren collection.
	/// </summary>
	[Ixtevo.RiaFramework.RiaViewModel.Commands.CommandContextAttribute("Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.PatternViewModel")]
	[Ixtevo.RiaFramework.RiaViewModel.Commands.CommandPositionAttribute(100)]
	public class PatternProjectGroupExtensionsCreateProjectGroupCommand : Ixtevo.RiaFramework.RiaViewModel.Commands.CreateViewWithDialogCmd<Ixtevo.RiaFramework.RiaViewModel.ViewModel, PatternProjectGroupDialogModel, ProjectGroupViewModel>
	{
		/// <summary>
		/// New groups are inserted into the parent's "AdditionalChildren" collection, which matches
		/// the save command.
		/// </summary>
		public PatternProjectGroupExtensionsCreateProjectGroupCommand() : base("AdditionalChildren")
		{
		}

		/// <summary>Executes the command.</summary>
		/// <param name="contextViewModel">The context view model.</param>
		/// <param name="contextView">The context view.</param>
		public override void Execute(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}

		/// <summary>
		/// Gets whether the command is to be executed asynchronously by returning True, if it is to be executed asynchronously. Otherwise False is returned.
		/// </summary>
		/// <param name="contextViewModel">The context view-model of the event.</param>
		/// <param name="inputViewModel">The dialog model containing the input.</param>
		/// <returns>The command execution mode asynchronous or synchronous.</returns>
		protected override bool GetExecuteAsync(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel, PatternProjectGroupDialogModel inputViewModel)
		{
			// Defers to the base class; kept as an override point.
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}
	}
}
