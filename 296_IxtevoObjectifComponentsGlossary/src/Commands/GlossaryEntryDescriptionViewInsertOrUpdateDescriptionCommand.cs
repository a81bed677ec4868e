/*
 * Saves a glossary entry description, inserting it when it has no entity id and updating it
 * otherwise, always with executeAsync false because GetExecuteAsync returns false. An insert goes
 * into the parent window's GlossaryEntries; the new entry is then selected in the list and the
 * editor stays in edit mode. An update also reloads the matching list entry. Both paths end by
 * clearing the window's confirm flag and the description's dirty flag.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Linq;

namespace Ixtevo.Objectif.Components.GlossaryComponent.GlossaryViewModels.Commands
{
	[CommandPosition(500)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class GlossaryEntryDescriptionViewInsertOrUpdateDescriptionCommand : UpdateViewCmd<GlossaryEntryDescriptionViewModel>
	{
		protected override bool GetExecuteAsync(GlossaryEntryDescriptionViewModel contextViewModel)
		{
			return false;
		}

		public override void Execute(GlossaryEntryDescriptionViewModel contextViewModel, object? contextView)
		{
			// The cast assumes a glossary window parent; a parent of another type throws
			// InvalidCastException.
			var glossaryViewModel = (GlossaryWindowModel)contextViewModel.ParentViewModel!;
			var executeAsync = GetExecuteAsync(contextViewModel);

			if (contextViewModel.EntityId == null)
			{
				var insertedGlossaryEntry = ViewModelService.InsertViewModelAndQueryResult<GlossaryEntryViewModel>(
					glossaryViewModel, contextViewModel,
					"GlossaryEntries",
					executeAsync: executeAsync);

				glossaryViewModel.NeedToConfirmCancelEditing = false;
				if (insertedGlossaryEntry != null)
				{
					glossaryViewModel.SetGlossaryEntryListBoxSelectedItem(insertedGlossaryEntry);
					glossaryViewModel.RichTextEditorIsInEditMode = true;
				}
			}
			else
			{
				// Compares ids ignoring version, so a list entry holding an older version of the
				// same record still matches.
				var correspondingGlossaryEntry = glossaryViewModel.GlossaryEntries.FirstOrDefault(
					entry => entry.EntityId != null && entry.EntityId.EqualsIgnoreVersion(contextViewModel.EntityId!));

				var primaryModelsToUpdate = new List<ViewModel> { contextViewModel };
				// The description is both saved and reloaded; the list entry, when found, is only
				// reloaded so its shown data follows the update.
				var secondaryModelsToBeBackSynchronized = new List<ViewModel> { contextViewModel };
				if (correspondingGlossaryEntry != null)
				{
					secondaryModelsToBeBackSynchronized.Add(correspondingGlossaryEntry);
				}

				ViewModelService.UpdateAndQueryViewModels(primaryModelsToUpdate, secondaryModelsToBeBackSynchronized,
					executeAsync: executeAsync);
			}
			
			glossaryViewModel.NeedToConfirmCancelEditing = false;
			contextViewModel.IsDirty = false;
		}
	}
}
