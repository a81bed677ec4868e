/*
 * Supplies the delete command for value type properties shown under a value type node. All
 * behaviour except the confirmation texts is inherited from DeleteViewCmd. The question inserts
 * the property's Name.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
	[CommandPosition(400)]
	public class BlockValueTypeNodeBlockValueTypePropertyViewDeleteCommand : DeleteViewCmd<BlockValueTypeNodeBlockValueTypePropertyViewModel>
	{
		protected override bool GetExecuteAsync(BlockValueTypeNodeBlockValueTypePropertyViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		public override bool CanExecute(BlockValueTypeNodeBlockValueTypePropertyViewModel contextViewModel)
		{
			return base.CanExecute(contextViewModel);
		}

		protected override string GetConfirmCaption(BlockValueTypeNodeBlockValueTypePropertyViewModel contextViewModel, object contextView)
		{
			string text = LocalizationService.Localize("BlockValueTypeNodeBlockValueTypePropertyViewDeleteCommand_ConfirmCaption");
			// A leading "@" marks an unresolved localization key, so the English fallback caption
			// is used.
			if (text.StartsWith("@"))
			{
				text = "Delete element";
			}
			return text;
		}

		protected override string GetConfirmQuestion(BlockValueTypeNodeBlockValueTypePropertyViewModel contextViewModel, object contextView)
		{
			string text = LocalizationService.Localize("BlockValueTypeNodeBlockValueTypePropertyViewDeleteCommand_ConfirmQuestion");
			if (text.StartsWith("@"))
			{
				text = "Are you sure you want to delete {0}?";
			}
			// For example, with the fallback text and Name "Mass", the question reads "Are you
			// sure you want to delete Mass?".
			return string.Format(text, contextViewModel.Name);
		}

		/// <summary>
		/// Deletion itself is left entirely to the base command.
		/// </summary>
		public override void Execute(BlockValueTypeNodeBlockValueTypePropertyViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}
	}
}
