using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using static Ixtevo.RiaFramework.RiaViewModel.IViewServiceDelegates;
using Ixtevo.RiaFramework.RiaAccessScopes;

using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Services;

using System.Diagnostics.CodeAnalysis;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
	/// <summary>
	/// Command for "Go to Diagrams" of the considered Block Interface
	/// </summary>
    [
		CommandPosition(200), GenericeCommandForEntityType(typeof(BlockInterface)), CommandRequiredAccessRight(AccessKind.Read)
	]
	public class BlockInterfaceCommandsGotoDiagramsCommand: GenericViewModelCommand
	{
		/// <summary>
		/// Offered for block interfaces at position 200 and needs operate rights.
		/// </summary>
		public override void Execute ( ViewModel contextViewModel, object contextView )
		{
			SelectDiagramsDialogModel viewModelToShow = QueryViewModelToProceed(contextViewModel);
			ShowView (viewModelToShow);
		}

		/// <summary>
		/// Query dialog view model.
		/// </summary>
		/// <param name="contextViewModel">The context view model.</param>
		/// <returns>The dialog view model to be shown.</returns>
		public SelectDiagramsDialogModel QueryViewModelToProceed(ViewModel contextViewModel)
		{
			// Builds the diagram list for the bound interface; a null result means no dialog is
			// shown.
			return BlockOpenDiagramsService.QueryDialog (contextViewModel, DevianceContextEntityId);
		}

		///////// OTHER REUSABLE CODE ///////////

		private void ShowView(SelectDiagramsDialogModel viewModelToShow)
		{
			// A null model means there is nothing to show, so no dialog opens.
			if(viewModelToShow == null)
				return;
			//Show the diagram selection viewmodel.
			ViewModelService.ViewService.ShowDialog
			(
				viewModelToShow, contextView: null, contextViewModel: null, result: result =>
				{
					//Remove the viewmodel from the list of child viewmodel instances in the factory.
					ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, withChildren: true);
				}
			);
		}
	}
}
