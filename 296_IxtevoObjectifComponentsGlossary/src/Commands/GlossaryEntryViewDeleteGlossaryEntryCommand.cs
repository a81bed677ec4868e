/*
 * Deletes a glossary entry after a localized confirmation and then repairs the glossary window's
 * navigation history. The caption and question overrides supply the dialog text, and the question
 * includes the entry's name. DeleteViewModel raises the parent window's IsDeleting flag around the
 * base deletion, so GlossaryEntryViewShowDescriptionStateMachine ignores any selection change the
 * deletion causes. It then removes every copy of the deleted id from both history stacks. If the
 * deleted entry is the one shown in the description pane, it clears the pane and moves forward if
 * it can, otherwise backward.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GlossaryComponent.GlossaryViewModels.Commands
{
	[CommandPosition(300)]
	[CommandRequiredAccessRight(AccessKind.Delete)]
	public class GlossaryEntryViewDeleteGlossaryEntryCommand : DeleteViewCmd<GlossaryEntryViewModel>
	{
		/// <summary>
		/// Returns false for every entry, so this command never asks for asynchronous execution.
		/// </summary>
		protected override bool GetExecuteAsync(GlossaryEntryViewModel contextViewModel)
		{
			return false;
		}

		public override bool CanExecute(GlossaryEntryViewModel contextViewModel)
		{
			return base.CanExecute(contextViewModel);
		}

		protected override string GetConfirmCaption(GlossaryEntryViewModel contextViewModel, object contextView)
		{
			return LocalizationService.Localize("GlossaryWindowModel_MsgBoxCaption_DeleteGlossaryEntry");
		}

		protected override string GetConfirmQuestion(GlossaryEntryViewModel contextViewModel, object contextView)
		{
			// The message is built with the entry's Name before localization, so the question
			// names the entry being deleted.
			return LocalizationService.Localize(LocalizationService.BuildMessage("GlossaryWindowModel_MsgBoxQuestion_DeleteGlossaryEntry", contextViewModel.Name));
		}

		public override void DeleteViewModel(GlossaryEntryViewModel contextViewModel, bool executeAsync)
		{
			// Entries whose parent is not a GlossaryWindowModel are not deleted by this override,
			// because the method returns before the base deletion runs.
			var glossaryWindowModel = contextViewModel.ParentViewModel as GlossaryWindowModel;

			if (glossaryWindowModel == null)
				return;

			// The flag is raised before the base deletion, so selection-change handling stays idle
			// for the whole removal. It is lowered again at the end.
			glossaryWindowModel.IsDeleting = true;

			base.DeleteViewModel(contextViewModel, executeAsync);

			// The stacks are purged before navigating, so the forward and backward commands below
			// cannot land on the deleted entry.
			RemoveIdFromNavigationStacks(glossaryWindowModel, contextViewModel.EntityId);

			// Only when the pane shows the deleted entry, matched by id ignoring version, is the
			// pane cleared and a neighbour shown. Forward history is preferred over backward, and
			// if neither command can run, the pane stays empty.
			if (glossaryWindowModel.SelectedGlossaryEntryDescription != null && glossaryWindowModel.SelectedGlossaryEntryDescription.EntityId != null && glossaryWindowModel.SelectedGlossaryEntryDescription.EntityId.EqualsIgnoreVersion(contextViewModel.EntityId))
			{
				glossaryWindowModel.SelectedGlossaryEntryDescription = null;

				var glossaryWindowNavigateForwardCommand = new GlossaryWindowNavigateForwardCommand();
				if (glossaryWindowNavigateForwardCommand.CanExecute(glossaryWindowModel))
				{
					glossaryWindowNavigateForwardCommand.Execute(glossaryWindowModel, null);
				}
				else
				{
					var glossaryWindowNavigateBackwardCommand = new GlossaryWindowNavigateBackwardCommand();
					if (glossaryWindowNavigateBackwardCommand.CanExecute(glossaryWindowModel))
					{
						glossaryWindowNavigateBackwardCommand.Execute(glossaryWindowModel, null);
					}
				}
			}

			glossaryWindowModel.IsDeleting = false;
		}

		/// <summary>
		/// Removes every occurrence of the id from both stacks and keeps the rest in order. Popping
		/// into a temporary stack reverses the items and popping back reverses them again. For
		/// example, a stack holding A, B, C with C on top, where B is deleted, ends as A, C with C
		/// still on top.
		/// </summary>
		private void RemoveIdFromNavigationStacks(GlossaryWindowModel glossaryWindowModel, EntityId deletedEntityId)
		{
			// With a null id nothing is removed.
			if (glossaryWindowModel == null || deletedEntityId == null)
				return;

			var tempForwardStack = new Stack<EntityId>();
			while (glossaryWindowModel.FollowingGlossaryEntries.Count > 0)
			{
				var item = glossaryWindowModel.FollowingGlossaryEntries.Pop();
				if (!item.EqualsIgnoreVersion(deletedEntityId))
					tempForwardStack.Push(item);
			}

			while (tempForwardStack.Count > 0)
				glossaryWindowModel.FollowingGlossaryEntries.Push(tempForwardStack.Pop());


			var tempBackwardStack = new Stack<EntityId>();
			while (glossaryWindowModel.PreviousGlossaryEntries.Count > 0)
			{
				var item = glossaryWindowModel.PreviousGlossaryEntries.Pop();
				if (!item.EqualsIgnoreVersion(deletedEntityId))
					tempBackwardStack.Push(item);
			}

			while (tempBackwardStack.Count > 0)
				glossaryWindowModel.PreviousGlossaryEntries.Push(tempBackwardStack.Pop());

		}
	}
}
