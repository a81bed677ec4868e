/*
 * Opens a glossary entry for editing: loads its description view model, selects the entry in the
 * window's list, makes the description current and switches the rich text editor into edit mode.
 * CanExecute disables the command while that same entry, compared by id ignoring version, is
 * already being edited.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GlossaryComponent.GlossaryViewModels.Commands
{
	[CommandPosition(400)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class GlossaryEntryViewEditGlossaryEntryCommand : ProceedToNextViewCmd<GlossaryEntryViewModel, GlossaryEntryDescriptionViewModel>
	{
		public override void Execute(GlossaryEntryViewModel contextViewModel, object? contextView)
		{
			if (contextViewModel.ParentViewModel is not GlossaryWindowModel glossaryViewModel)
				return;

			// The description is loaded from the entry view model itself, then given the window as
			// parent, which the save and cancel commands cast back to.
			GlossaryEntryDescriptionViewModel newGlossaryEntryDescriptionVm = ViewModelService.QueryViewModel<GlossaryEntryDescriptionViewModel>(contextViewModel);

			glossaryViewModel.SetGlossaryEntryListBoxSelectedItem(contextViewModel);
			glossaryViewModel.SelectedGlossaryEntryDescription = newGlossaryEntryDescriptionVm;
			newGlossaryEntryDescriptionVm.SetParentViewModel(glossaryViewModel);
			glossaryViewModel.RichTextEditorIsInEditMode = true;
		}

		public override bool CanExecute(GlossaryEntryViewModel contextViewModel)
		{
			if (!base.CanExecute(contextViewModel))
				return false;

			if (contextViewModel.ParentViewModel is not GlossaryWindowModel glossaryViewModel)
				return false;

			return !(glossaryViewModel.RichTextEditorIsInEditMode && glossaryViewModel.SelectedGlossaryEntryDescription is { EntityId: not null } &&
				glossaryViewModel.SelectedGlossaryEntryDescription.EntityId.EqualsIgnoreVersion(contextViewModel.EntityId));
		}
	}
}
