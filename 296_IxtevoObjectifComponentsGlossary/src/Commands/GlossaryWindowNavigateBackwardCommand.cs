/*
 * Moves the glossary window back to the previously viewed entry. Pending edits are first
 * confirmed: saved through the insert-or-update command, dropped, or the move is abandoned. The id
 * on top of PreviousGlossaryEntries is popped and loaded; on success the current description's id
 * goes onto FollowingGlossaryEntries so the forward command can return to it. The loaded
 * description then becomes current, edit mode and the confirm flag are cleared, and the matching
 * list entry is selected.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Linq;

namespace Ixtevo.Objectif.Components.GlossaryComponent.GlossaryViewModels.Commands
{
	[CommandPosition(300)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class GlossaryWindowNavigateBackwardCommand : ProceedToNextViewCmd<GlossaryWindowModel, GlossaryEntryDescriptionViewModel>
	{
		public override bool CanExecute(GlossaryWindowModel contextViewModel)
		{
			return contextViewModel.PreviousGlossaryEntries.Count > 0;
		}

		public override void Execute(GlossaryWindowModel contextViewModel, object? contextView)
		{
			if (contextViewModel.NeedToConfirmCancelEditing)
			{
				// Yes saves first, Cancel stops here with nothing popped, and other answers drop
				// the edits and continue.
				switch (ViewModelService.ViewService.ConfirmOrCancel(
					LocalizationService.Localize("GlossaryWindowModel_MsgBoxQuestion_ConfirmCancelEditing"),
					LocalizationService.Localize("GlossaryWindowModel_MsgBoxCaption_ConfirmCancelEditing")))
				{
					case DialogResult.Yes:
						if (contextViewModel.SelectedGlossaryEntryDescription != null)
						{
							new GlossaryEntryDescriptionViewInsertOrUpdateDescriptionCommand().Execute(contextViewModel.SelectedGlossaryEntryDescription, null);
						}
						break;
					case DialogResult.Cancel:
						return;
				}
			}

			var descriptionViewModel = QueryViewModelToProceed(contextViewModel);

			if (descriptionViewModel == null)
			{
				return;
			}

			// A description with a null id is not pushed, so forward navigation can never return
			// to it.
			if (contextViewModel.SelectedGlossaryEntryDescription is { EntityId: not null })
			{
				contextViewModel.FollowingGlossaryEntries.Push(contextViewModel.SelectedGlossaryEntryDescription.EntityId);
			}

			contextViewModel.SelectedGlossaryEntryDescription = descriptionViewModel;
			if (contextViewModel.RichTextEditorIsInEditMode)
			{
				contextViewModel.RichTextEditorIsInEditMode = false;
			}
			contextViewModel.NeedToConfirmCancelEditing = false;

			// If no list entry matches the loaded id, null is passed as the selection.
			contextViewModel.SetGlossaryEntryListBoxSelectedItem(contextViewModel.GlossaryEntries.FirstOrDefault(cur =>
				cur.EntityId.EqualsIgnoreVersion(descriptionViewModel.EntityId!)));
		}

		/// <summary>
		/// Each MultiUserException drops the popped id and retries with the next, so several ids
		/// can be skipped in one call; other errors return null with the popped id already gone.
		/// </summary>
		public override GlossaryEntryDescriptionViewModel? QueryViewModelToProceed(GlossaryWindowModel contextViewModel)
		{
			try
			{
				var previousGlossaryEntry = contextViewModel.PreviousGlossaryEntries.Count > 0 ? contextViewModel.PreviousGlossaryEntries.Pop() : null;
				if (previousGlossaryEntry == null)
					return null;
				var previousGlossaryEntryViewModel = ViewModelService.QueryViewModel<GlossaryEntryDescriptionViewModel>(previousGlossaryEntry);
				
				previousGlossaryEntryViewModel.SetParentViewModel(contextViewModel);
				return previousGlossaryEntryViewModel;
			}
			catch (MultiUserException)
			{
				return QueryViewModelToProceed(contextViewModel);
			}
			catch (Exception)
			{
				return null;
			}
		}
	}
}
