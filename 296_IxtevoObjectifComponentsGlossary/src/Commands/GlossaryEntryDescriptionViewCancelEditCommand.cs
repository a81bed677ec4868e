/*
 * Cancels editing of a glossary entry description. If the parent window flags unsaved edits, the
 * user chooses to save, discard or abort; Yes hands the description to the insert-or-update
 * command first. The window then leaves edit mode, the description is reloaded, and its dirty and
 * confirm flags are cleared. When the shown description has no entity id, the window falls back to
 * an entry taken from its back-navigation stack.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GlossaryComponent.GlossaryViewModels.Commands
{
	[CommandPosition(400)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class GlossaryEntryDescriptionViewCancelEditCommand : ViewModelCommand<GlossaryEntryDescriptionViewModel>
	{
		public override void Execute(GlossaryEntryDescriptionViewModel contextViewModel, object? contextView)
		{
			// Only descriptions hosted in a glossary window are handled; any other parent makes
			// the command do nothing.
			if (contextViewModel.ParentViewModel is not GlossaryWindowModel glossaryViewModel)
				return;
			if (glossaryViewModel.NeedToConfirmCancelEditing)
			{
				// Yes saves before cancelling, Cancel aborts the whole command, and any other
				// answer falls through and drops the edits.
				switch (ViewModelService.ViewService.ConfirmOrCancel(
					LocalizationService.Localize("GlossaryWindowModel_MsgBoxQuestion_ConfirmCancelEditing"),
					LocalizationService.Localize("GlossaryWindowModel_MsgBoxCaption_ConfirmCancelEditing")))
				{
					case DialogResult.Yes:
						if (glossaryViewModel.SelectedGlossaryEntryDescription != null)
						{
							new GlossaryEntryDescriptionViewInsertOrUpdateDescriptionCommand().
								Execute(glossaryViewModel.SelectedGlossaryEntryDescription, null);
						}
						break;
					case DialogResult.Cancel:
						return;
				}
			}

			if (glossaryViewModel != null) glossaryViewModel.RichTextEditorIsInEditMode = false;

			// Reloads the view model, which replaces unsaved text before the flags below are
			// reset.
			ViewModelService.RefreshViewModel(contextViewModel);

			contextViewModel.IsDirty = false;
			glossaryViewModel.NeedToConfirmCancelEditing = false;

			// A null id, or no selection at all, means nothing stored is shown, so the selection
			// becomes the previous history entry, or null if none loads.
			if (glossaryViewModel.SelectedGlossaryEntryDescription?.EntityId == null)
			{
				glossaryViewModel.SelectedGlossaryEntryDescription = QueryPreviousGlossaryEntry(glossaryViewModel);
			}
		}

		/// <summary>
		/// Pops ids off the back stack until one loads; a multi-user conflict drops that id and
		/// retries with the next, any other error yields null. Example: stack [A, B] with B on top
		/// and B conflicting returns A's view model and leaves the stack empty.
		/// </summary>
		private GlossaryEntryDescriptionViewModel? QueryPreviousGlossaryEntry(GlossaryWindowModel contextViewModel)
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
				return QueryPreviousGlossaryEntry(contextViewModel);
			}
			catch (Exception)
			{
				return null;
			}
		}
	}
}
