/*
 * Starts a new glossary entry in the window's description pane. Unsaved edits are settled first
 * through the window's confirm dialog: Yes saves the current description, Cancel aborts, and any
 * other answer continues without saving. The entry being left is pushed onto back history and
 * forward history is cleared. The selection is then replaced by a freshly initialized description
 * model with a localized default name, with the editor in edit mode and the title box focused.
 * CanExecute blocks the command while the selected description has no EntityId.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GlossaryComponent.GlossaryViewModels.Commands
{
	[CommandPosition(200)]
	[CommandRequiredAccessRight(AccessKind.Create)]
	public class GlossaryWindowInitGlossaryEntryCommand : ProceedToNextViewCmd<GlossaryWindowModel, GlossaryEntryDescriptionViewModel>
	{
		public override void Execute(GlossaryWindowModel contextViewModel, object contextView)
		{
			#region confirm dialog Handling

			if (contextViewModel.NeedToConfirmCancelEditing)
			{
				var dialogResult = contextViewModel.ConfirmCancelEditing();

				switch (dialogResult)
				{
					case DialogResult.Yes:
					{
						try
						{
							// On Yes the pending edits are written and both dirty flags are
							// cleared. The catch rethrows unchanged, so a failed save ends the
							// command with the flags still set.
							ViewModelService.UpdateViewModelAndQueryResult(contextViewModel.SelectedGlossaryEntryDescription, contextViewModel.SelectedGlossaryEntryDescription, false, null);
							contextViewModel.NeedToConfirmCancelEditing = false;
							contextViewModel.SelectedGlossaryEntryDescription.IsDirty = false;
						}
						catch (System.Exception)
						{
							throw;
						}
					}
					break;
					case DialogResult.Cancel:
						return;
				}
			}

			#endregion

			// Focus is set to false first so that setting it to true at the end is a real change
			// and raises PropertyChanged, even if it was already true.
			contextViewModel.GlossaryEntryTitleTextBoxIsFocused = false;

			// Starting a new entry begins a new branch, so forward history is discarded.
			contextViewModel.FollowingGlossaryEntries.Clear();

			if (contextViewModel.SelectedGlossaryEntryDescription != null && contextViewModel.SelectedGlossaryEntryDescription.EntityId != null)
			{
				// The push is skipped when the top already holds this id, ignoring version, so
				// repeated creates from the same entry do not stack duplicates.
				if (contextViewModel.PreviousGlossaryEntries.Count == 0 ||
				    !contextViewModel.PreviousGlossaryEntries.Peek().EqualsIgnoreVersion(contextViewModel.SelectedGlossaryEntryDescription.EntityId))
				{
					contextViewModel.PreviousGlossaryEntries.Push(contextViewModel.SelectedGlossaryEntryDescription.EntityId);
				}
			}

			var newGlossaryEntryViewModel = ViewModelService.InitViewModel<GlossaryEntryDescriptionViewModel>(contextViewModel, ViewModelQueryDepth, null);
			newGlossaryEntryViewModel.Name = LocalizationService.Localize("GlossaryView_GlossaryEntry_DefaultName");

			contextViewModel.SelectedGlossaryEntryDescription = newGlossaryEntryViewModel;
			contextViewModel.RichTextEditorIsInEditMode = true;
			contextViewModel.GlossaryEntryTitleTextBoxIsFocused = true;
		}

		public override bool CanExecute(GlossaryWindowModel contextViewModel)
		{
			if (!base.CanExecute(contextViewModel))
				return false;

			// The command is allowed when nothing is selected or the selection has an id. A
			// selected description with a null EntityId, such as one this command just created,
			// disables it.
			return (contextViewModel.SelectedGlossaryEntryDescription == null || contextViewModel.SelectedGlossaryEntryDescription.EntityId != null);
		}
	}
}
