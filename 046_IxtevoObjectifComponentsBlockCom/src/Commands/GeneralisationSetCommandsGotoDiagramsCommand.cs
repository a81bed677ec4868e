#region Using Directives
using System.Linq;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Services;
#endregion


namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
	/// <summary>
	/// Command to query and show the diagrams in which a GeneralisationSet is used.
	/// </summary>
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationSet")]
	[CommandPosition(300)]
	[CommandRequiredAccessRight(AccessKind.Read)]	  
	public class GeneralisationSetCommandsGotoDiagramsCommand : Ixtevo.RiaFramework.RiaViewModel.Commands.GenericViewModelCommand
	{
		/// <summary>
		/// Execute command for GotoDiagrams of generalisation set element.
		/// </summary>
		/// <param name="contextViewModel">ViewModel whose command to execute.</param>
		/// <param name="contextView">View whose command to execute.</param>
		public override void Execute(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView)
		{
			// Query the viewmodel to proceed for specified context view model
			SelectDiagramsDialogModel viewModelToShow = this.QueryViewModelToProceed(contextViewModel);

			// Check is any element is used in any diagram or not
			if (viewModelToShow == null)
				return;

			// Show SelectDiagramsDialogModel
			ViewModelService.ViewService.ShowDialog(viewModelToShow, contextView, contextViewModel, (DialogResult result) =>
			{
				// Remove SelectDiagramsDialogModel from viewmodel factory cache
				ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true);
			});
		}

		/// <summary>
		/// Test interface to get view model which will be executed to get usages in loaded diagrams.
		/// </summary>
		/// <param name="contextViewModel">Input viewmodel asked for being executed.</param>
		/// <returns>Returns the viewmodel to proceed.</returns>
		public SelectDiagramsDialogModel QueryViewModelToProceed(ViewModel contextViewModel)
		{
			// Falls back to the view model's entity id when no context entity id is set. A null
			// result means no diagram shows the set, and no dialog is opened.
			return BlockOpenDiagramsService.QueryDialog(contextViewModel, DevianceContextEntityId ?? contextViewModel.EntityId);
		}

	}
}
