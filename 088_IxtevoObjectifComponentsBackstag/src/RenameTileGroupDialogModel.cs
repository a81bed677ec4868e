/*
 * Holds one editable name for a dialog. CopyFromViewData loads Name from
 * RenameTileGroupDialogData, edits go through the Name setter, and CopyToViewData writes the value
 * back into the same data type. Setting Name reruns validation before the change is announced. The
 * model observes only its own EntityId.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    [ViewModel(typeof(RenameTileGroupDialogData))]
    public class RenameTileGroupDialogModel : ValidatingViewModel
    {
        private string _name;

        public RenameTileGroupDialogModel()
        {
        }

        public string Name
        {
            get { return _name; }
            // Only a real change counts: assigning the same text, compared by value, skips both
            // validation and notification.
            set
            {
                if (_name != value)
                {
                    var oldValue = _name;
                    _name = value;

                    // Validation runs before FirePropertyChanged, so the error entry for Name is
                    // already set for the new value when listeners hear of the change.
                    Validate();

                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        protected override void Validate()
        {
            ValidateName();
        }

        private void ValidateName()
        {
            string result = null;

            SetValidationError(nameof(Name), result);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var typedViewData = (RenameTileGroupDialogData)viewData;

            Name = typedViewData.Name;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var typedViewData = (RenameTileGroupDialogData)viewData;

            typedViewData.Name = Name;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
    }
}
