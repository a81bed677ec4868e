using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
	/// <summary>
	/// Command for creating a custom element of a block
	/// </summary>
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")]
	[CommandCreatingTypes( "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.CustomElement" )]
	[ CommandPosition( 3200 ) ]
	public class BlockCommandsCreateCustomElementCommand : GenericCreateViewWithDialogCmd<CustomElementDialogModel>
	{
		/// <summary>
		/// Determines whether the ViewModel is redirected and if true gets the ViewModelCommand for redirection.
		/// Calls IsCreateViewModelCommandRedirected from DefaultCommandExtensions
		/// </summary>
		/// <param name="contextViewModel">the context ViewModel</param>
		/// <param name="areModifierKeysPressed">Flag for pressed modifier keys</param>
		/// <param name="redirectionCommand">The new command </param>
		/// <returns>true if the ViewModelCommand should be redirected else false</returns>
		public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed,
																	 out IViewModelCommand redirectionCommand)
		{
			// A create request may be redirected to another command for the "CustomElement" type.
			// Modifier keys and the deviance context entity decide whether it is redirected.
			return DefaultCommandExtension.IsCreateViewModelCommandRedirected(contextViewModel, DevianceContextEntityId, "CustomElement",
				areModifierKeysPressed, out redirectionCommand);
		}

		/// <summary>
		/// Keeps the base behaviour for running asynchronously.
		/// </summary>
		protected override bool GetExecuteAsync(ViewModel contextViewModel, CustomElementDialogModel inputViewModel)
		{
		   return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		/// <summary>
		/// Keeps the base create flow, which opens the custom element dialog and saves the result.
		/// </summary>
		public override void Execute(ViewModel contextViewModel, object contextView)
		{
		   base.Execute(contextViewModel, contextView);
		}
	}
}
