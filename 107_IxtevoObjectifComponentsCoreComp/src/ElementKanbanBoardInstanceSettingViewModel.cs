/*
 * Holds one kanban board instance's settings: a sorting kind, a board id and a flag for showing
 * only associated elements. CopyFromViewData loads the values and CopyToViewData writes them back.
 * Loading goes through the setters, so each changed value re-runs Validate and raises
 * PropertyChanged.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// The attribute pairs this view model with ElementKanbanBoardInstanceSettingViewData, which is
    /// the type both copy methods cast to.
    /// </summary>
    [ViewModel(typeof(ElementKanbanBoardInstanceSettingViewData))]
    public class ElementKanbanBoardInstanceSettingViewModel : ValidatingViewModel
    {
        private long _sortingKind;

        public long SortingKind
        {
            get
            {
                return _sortingKind;
            }
            set
            {
                // Assigning the current value does nothing, so reloading unchanged view data
                // neither re-validates nor notifies.
                if (_sortingKind != value)
                {
                    long oldValue = _sortingKind;
                    _sortingKind = value;
                    // Validation runs before the notification, so listeners that react to the
                    // change already see the updated validation state.
                    Validate();
                    FirePropertyChanged("SortingKind");
                }
            }
        }

        private string _elementKanbanBoardId;

        public string ElementKanbanBoardId
        {
            get
            {
                return _elementKanbanBoardId;
            }
            set
            {
                // The string != operator compares contents, so assigning an equal string from
                // another instance is still a no-op.
                if (_elementKanbanBoardId != value)
                {
                    string oldValue = _elementKanbanBoardId;
                    _elementKanbanBoardId = value;
                    Validate();
                    FirePropertyChanged("ElementKanbanBoardId");
                }
            }
        }

        private bool _onlyShowAssociatedElements;

        public bool OnlyShowAssociatedElements
        {
            get
            {
                return _onlyShowAssociatedElements;
            }
            set
            {
                if (_onlyShowAssociatedElements != value)
                {
                    bool oldValue = _onlyShowAssociatedElements;
                    _onlyShowAssociatedElements = value;
                    Validate();
                    FirePropertyChanged("OnlyShowAssociatedElements");
                }
            }
        }
        public ElementKanbanBoardInstanceSettingViewModel()
        {
        }

        /// <summary>
        /// Each setter calls this, so every validator runs even when only one property changed.
        /// </summary>
        protected override void Validate()
        {
            ValidateSortingKind();
            ValidateElementKanbanBoardId();
            ValidateOnlyShowAssociatedElements();
        }

        private void ValidateSortingKind()
        {
            string errorMessages = null;
            // The message is always null because no check is made here; this method never records
            // an error text for SortingKind.
            SetValidationError("SortingKind", errorMessages);
        }

        private void ValidateElementKanbanBoardId()
        {
            string errorMessages = null;
            SetValidationError("ElementKanbanBoardId", errorMessages);
        }

        private void ValidateOnlyShowAssociatedElements()
        {
            string errorMessages = null;
            SetValidationError("OnlyShowAssociatedElements", errorMessages);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // Passing any other ViewData type makes this cast throw InvalidCastException.
            var vd = (ElementKanbanBoardInstanceSettingViewData)viewData;
            // The public setters are used rather than the fields, so each value that differs
            // triggers Validate and its own PropertyChanged.
            SortingKind = vd.SortingKind;
            ElementKanbanBoardId = vd.ElementKanbanBoardId;
            OnlyShowAssociatedElements = vd.OnlyShowAssociatedElements;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var vd = (ElementKanbanBoardInstanceSettingViewData)viewData;
            vd.SortingKind = SortingKind;
            vd.ElementKanbanBoardId = ElementKanbanBoardId;
            vd.OnlyShowAssociatedElements = OnlyShowAssociatedElements;
        }

        /// <summary>
        /// Nothing is yielded while EntityId is null, which gives an empty sequence.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

    }
}
