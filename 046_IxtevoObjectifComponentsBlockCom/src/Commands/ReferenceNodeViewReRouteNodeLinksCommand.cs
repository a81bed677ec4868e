#region References

using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

#endregion

#region Ixtevo

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
	/// <summary>ReferenceNodeViewModel : ReRoute Node Links Command.</summary>
	public class ReferenceNodeViewReRouteNodeLinksCommand : ReRouteNodeLinksCommand<ReferenceNodeViewModel>
	{

		#region Methods

		/// <summary>
		/// Checks if this command is enabled for the specified context viewModel and returns true if the execution should be called asynchronously.
		/// </summary>
		/// <param name="contextViewModel">The context view model.</param>
		/// <returns>Should the execution be asynchronously?</returns>
		protected override bool GetExecuteAsync(ReferenceNodeViewModel contextViewModel)
		{
			// Async behaviour and rerouting are fully inherited; these overrides only bind the
			// generic command to ReferenceNodeViewModel.
			bool result = base.GetExecuteAsync(contextViewModel);
			return result;
		}

		/// <summary>
		/// Executes the command for the specified context viewModel.
		/// </summary>
		/// <param name="contextViewModel">The context view model.</param>
		/// <param name="contextView">The context view.</param>
		public override void Execute(ReferenceNodeViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}
	    #endregion
	}
}
#endregion
