/*
 * Holds the editable note text of a dialog and moves it between the view model and an
 * EditNoteContentDialogData instance: CopyFromViewData loads Note through its setter, which
 * revalidates and notifies, and CopyToViewData writes it back.
 */
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels
{
    [ViewModel(typeof(EditNoteContentDialogData))]
    /// <summary>
    /// The view model for the EditNoteContentDialog content
    /// </summary>
    public class EditNoteContentDialogModel : ValidatingViewModel
    {
        /// <summary>
        /// The property backing Note
        /// </summary>
        private string _note;
        /// <summary>
        /// Gets and sets Note 
        /// </summary>
        public string Note
        {
            get => _note;
            set
            {
                // Skips revalidation and change notification when the text is unchanged; strings
                // compare by value, so assigning an equal string does nothing.
                if (_note != value)
                {
                    _note = value;
                    Validate();
                    FirePropertyChanged(nameof(Note));
                }
            }
        }

        protected override void Validate()
        {
            ValidateNote();
        }

        private void ValidateNote()
        {
            // Always passes null, which clears any error recorded for Note.
            string error = null;
            SetValidationError(nameof(Note), error);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if any other ViewData type is passed in.
            var editNoteContentDialogModelData = (EditNoteContentDialogData)viewData;
            Note = editNoteContentDialogModelData.Note;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var editNoteContentDialogModelData = (EditNoteContentDialogData)viewData;
            editNoteContentDialogModelData.Note = Note;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields nothing when the model has no entity id.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
    }
}
