/*
 * Moves the glossary window forward, the mirror of the back command: it pops from
 * FollowingGlossaryEntries and pushes the current description's id onto PreviousGlossaryEntries.
 * Execute returns at once on an empty forward stack, then asks about pending edits, saving on Yes
 * and stopping on Cancel. A loaded description replaces the current one, gets the window as
 * parent, and has edit mode and the confirm flag cleared and its list entry selected.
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
	[CommandPosition(400)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class GlossaryWindowNavigateForwardCommand : ProceedToNextViewCmd<GlossaryWindowModel, GlossaryEntryDescriptionViewModel>
	{
		public override bool CanExecute(GlossaryWindowModel contextViewModel)
		{
			return contextViewModel.FollowingGlossaryEntries.Count > 0;
		}

		public override void Execute(GlossaryWindowModel contextViewModel, object? contextView)
		{
			// Checked before the dialog, so the user is not asked about edits when there is
			// nowhere to go.
			if (contextViewModel.FollowingGlossaryEntries.Count == 0)
			{
				return;
			}
			if (contextViewModel.NeedToConfirmCancelEditing)
			{
				switch (ViewModelService.ViewService.ConfirmOrCancel(
					LocalizationService.Localize("GlossaryWindowModel_MsgBoxQuestion_ConfirmCancelEditing"),
					LocalizationService.Localize("GlossaryWindowModel_MsgBoxCaption_ConfirmCancelEditing")))
				{
					// Yes saves first, Cancel leaves both stacks untouched, and other answers drop
					// the edits.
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

			if (contextViewModel.SelectedGlossaryEntryDescription is { EntityId: not null })
			{
				contextViewModel.PreviousGlossaryEntries.Push(contextViewModel.SelectedGlossaryEntryDescription.EntityId);
			}

			contextViewModel.SelectedGlossaryEntryDescription = descriptionViewModel;
			// The parent is set here, not in QueryViewModelToProceed, so a description returned by
			// that method alone has no window parent yet.
			descriptionViewModel.SetParentViewModel(contextViewModel);
			if (contextViewModel.RichTextEditorIsInEditMode)
			{
				contextViewModel.RichTextEditorIsInEditMode = false;
			}
			contextViewModel.NeedToConfirmCancelEditing = false;

			contextViewModel.SetGlossaryEntryListBoxSelectedItem(contextViewModel.GlossaryEntries.FirstOrDefault(cur =>
				cur.EntityId.EqualsIgnoreVersion(descriptionViewModel.EntityId!)));
		}

		/// <summary>
		/// Pops ids until one loads: stack [C, D] with D on top and D raising MultiUserException
		/// gives C's view model and an empty stack. Other exceptions return null after the id has
		/// been popped.
		/// </summary>
		public override GlossaryEntryDescriptionViewModel? QueryViewModelToProceed(GlossaryWindowModel contextViewModel)
		{
			try
			{
				var nextGlossaryEntry = contextViewModel.FollowingGlossaryEntries.Count > 0 ? contextViewModel.FollowingGlossaryEntries.Pop() : null;
				if (nextGlossaryEntry == null)
					return null;

				var nextGlossaryEntryViewModel = ViewModelService.QueryViewModel<GlossaryEntryDescriptionViewModel>(nextGlossaryEntry);
				return nextGlossaryEntryViewModel;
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
