/*
 * Handles a selection change in the glossary list by loading the selected entry's description into
 * the window's pane. The event is left alone when the models are not of the expected types, when
 * the entry is already shown, or while the window is deleting. Unsaved edits go through the
 * confirm dialog first: Yes saves through the insert-or-update command, and Cancel stops. Forward
 * history is then cleared, the previously shown entry is pushed onto back history, and a freshly
 * queried description model is attached to the window. Edit mode is left, and every path returns
 * Unhandled.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.GlossaryComponent.GlossaryViewModels.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.Objectif.Components.GlossaryComponent.GlossaryViewModels.Handlers
{
	public class GlossaryEntryViewShowDescriptionStateMachine : SelectStateMachine
	{
		[SemanticEventHandler(SemanticEvents.SelectionChanged)]
		public override HandlerResponse SelectionChanged(BaseSemanticEventParams semanticEventParams)
		{
			var glossaryEntryViewModel = semanticEventParams.ViewModel as GlossaryEntryViewModel;
			if (glossaryEntryViewModel == null)
				return HandlerResponse.Unhandled;

			var glossaryWindowModel = glossaryEntryViewModel.ParentViewModel as GlossaryWindowModel;
			if (glossaryWindowModel == null)
				return HandlerResponse.Unhandled;

			// Reselecting the entry already shown, matched by id ignoring version, changes
			// nothing, so history is not pushed twice.
			if (glossaryWindowModel.SelectedGlossaryEntryDescription != null && glossaryWindowModel.SelectedGlossaryEntryDescription.EntityId != null &&
			    glossaryWindowModel.SelectedGlossaryEntryDescription.EntityId.EqualsIgnoreVersion(glossaryEntryViewModel.EntityId))
			{
				return HandlerResponse.Unhandled;
			}

			// Set by the delete command so that selection changes caused by a deletion neither
			// save nor alter history.
			if (glossaryWindowModel.IsDeleting)
				return HandlerResponse.Unhandled;

			#region confirm dialog Handling

			if (glossaryWindowModel.NeedToConfirmCancelEditing)
			{
				var dialogResult = glossaryWindowModel.ConfirmCancelEditing();

				switch (dialogResult)
				{
					case DialogResult.Yes:
						// The save targets the description still shown, before it is replaced
						// below.
						if (glossaryWindowModel.SelectedGlossaryEntryDescription != null)
						{
							new GlossaryEntryDescriptionViewInsertOrUpdateDescriptionCommand().Execute(glossaryWindowModel.SelectedGlossaryEntryDescription, null);
						}
						break;
					case DialogResult.Cancel:
						return HandlerResponse.Unhandled;
				}
			}

			#endregion confirm dialog Handling


			// These calls have no effect if this runs while SetGlossaryEntryListBoxSelectedItem
			// has the stack flag lowered, so the description loads but history stays unchanged.
			glossaryWindowModel.ClearGlossaryEntryFollowingStack();

			if (glossaryWindowModel.SelectedGlossaryEntryDescription != null && glossaryWindowModel.SelectedGlossaryEntryDescription.EntityId != null)
			{
				glossaryWindowModel.AddGlossaryEntryToPreviousGlossaryEntries(glossaryWindowModel.SelectedGlossaryEntryDescription.EntityId);
			}

			var glossaryEntryDescriptionViewModel = ViewModelService.QueryViewModel<GlossaryEntryDescriptionViewModel>(glossaryEntryViewModel, 0, null);
			glossaryWindowModel.SelectedGlossaryEntryDescription = glossaryEntryDescriptionViewModel;
			glossaryEntryDescriptionViewModel.SetParentViewModel(glossaryWindowModel);

			if (glossaryWindowModel.RichTextEditorIsInEditMode)
			{
				glossaryWindowModel.RichTextEditorIsInEditMode = false;
			}

			// Pending-edit state belonged to the previous entry, so it is reset once the new one
			// is shown.
			glossaryWindowModel.NeedToConfirmCancelEditing = false;

			return HandlerResponse.Unhandled;
		}
	}
}
