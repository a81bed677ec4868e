/*
 * Deletes a block diagram lane after a localized confirmation, by deleting the region the lane
 * belongs to rather than the lane view model itself. The base delete command takes the
 * confirmation caption and question from the two overrides here and then calls DeleteViewModel.
 * The remaining overrides pass straight through to the base.
 */
using System;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
	/// <summary>
	/// Deletes a block diagram lane.
	/// </summary>
	[CommandPosition(1000)]
	[CommandRequiredAccessRight(AccessKind.Delete)]
	public class BlockDiagramLaneViewDeleteCommand : DeleteViewCmd<BlockDiagramLaneViewModel>
	{
		#region CommandBase Members

		protected override bool GetExecuteAsync(BlockDiagramLaneViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		public override bool CanExecute(BlockDiagramLaneViewModel contextViewModel)
		{
			return base.CanExecute(contextViewModel);
		}

		protected override string GetConfirmCaption(BlockDiagramLaneViewModel contextViewModel, object contextView)
		{
			return LocalizationService.Localize("BlockDiagramLaneViewDeleteCommand_ConfirmCaption");
		}

		protected override string GetConfirmQuestion(BlockDiagramLaneViewModel contextViewModel, object contextView)
		{
			return LocalizationService.Localize("BlockDiagramLaneViewDeleteCommand_ConfirmQuestion");
		}

		public override void Execute(BlockDiagramLaneViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}
		#endregion

		#region DeleteViewModelCmd<BlockDiagramLaneViewModel> Members

		/// <summary>
		/// The lane's Region is deleted with the same executeAsync flag; a lane without a region
		/// throws before anything is deleted.
		/// </summary>
		public override void DeleteViewModel(BlockDiagramLaneViewModel contextViewModel, bool executeAsync)
		{
			var region = contextViewModel.Region;
			if (region == null)
				throw new NullReferenceException("Region not set");

			ViewModelService.DeleteViewModel(region, executeAsync);
		}

		#endregion
	}
}
