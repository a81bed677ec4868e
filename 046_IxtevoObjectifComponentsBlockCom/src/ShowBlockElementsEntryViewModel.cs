/*
 * Holds one row of the block-elements dialog: an element's name, id and stereotype name, a
 * port-part id and two visibility flags, and copies them to and from
 * ShowBlockElementsEntryViewData. The owning dialog model matches ElementId against the nodes
 * already in its owner and sets IsVisible to hide those rows. Its select-all box only selects, and
 * only counts as all-checked from, rows whose IsVisibleInList is true. Most setters store the
 * value, run Validate and raise a change notification only when the value differs.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    /// <summary>
    /// The attribute pairs this view model with ShowBlockElementsEntryViewData, the type that
    /// CopyFromViewData and CopyToViewData cast their argument to.
    /// </summary>
    [ViewModel(typeof(ShowBlockElementsEntryViewData))]
    public class ShowBlockElementsEntryViewModel : ValidatingViewModel
    {
        #region ViewModel properties
        private string _elementName;
        private EntityId _elementId;
        private string _elementStereotypeName;
        /// <summary>
        /// Written by the dialog model when it hides elements already present in the diagram or
        /// node; it is neither read from nor written to view data.
        /// </summary>
        private bool _isVisible;
        private EntityId _portPartId;
        /// <summary>
        /// The dialog's select-all only selects entries with this flag set, and its all-checked
        /// state considers only these entries.
        /// </summary>
        private bool _isVisibleInList;
        
        public string ElementName
        {
            get { return _elementName; }
            set
            {
                if (_elementName != value)
                {
                    string oldValue = _elementName;
                    _elementName = value;
                    Validate();

                    FirePropertyChanged(nameof(ElementName));
                }
            }
        }
        
        public EntityId ElementId
        {
            get { return _elementId;}
            set
            {
                EntityId oldValue = _elementId;
                _elementId = value;
                Validate();

                // Validate runs on every assignment, even an unchanged one, but the notification
                // compares ids ignoring version. From null to an id it fires. From an id at one
                // version to the same id at another version it stores the new value and stays
                // silent. From null to null it stays silent.
                if (oldValue == null && _elementId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_elementId))
                {
                    FirePropertyChanged(nameof(ElementId));
                }
            }
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                // Unlike most setters here this one skips Validate and only stores the flag and
                // notifies.
                if (_isVisible != value)
                {
                    _isVisible = value;
                    FirePropertyChanged(nameof(IsVisible));
                }
            }
        }
        
        public string ElementStereotypeName
        {
            get { return _elementStereotypeName; }
            set
            {
                if (_elementStereotypeName != value)
                {
                    string oldValue = _elementStereotypeName;
                    _elementStereotypeName = value;
                    Validate();

                    FirePropertyChanged(nameof(ElementStereotypeName));
                }
            }
        }

        #endregion

        #region ViewModelParts implementations

        /// <summary>
        /// Each helper called here sets a null error for its property, so a call clears any error
        /// previously recorded on these six properties.
        /// </summary>
        protected override void Validate()
        {
            ValidateElementName();
            ValidateElementId();
            ValidateElementStereotypeName();
            ValidateIsVisible();
            ValidatePortPartId();
            ValidateIsVisibleInList();
        }

        private void ValidateElementName()
        {
            string validationError = null;
            SetValidationError(nameof(ElementName), validationError);
        }
        
        private void ValidateElementId()
        {
            string validationError = null;
            SetValidationError(nameof(ElementId), validationError);
        }
        
        private void ValidateStereotypeName()
        {
            string validationError = null;
            SetValidationError("StereotypeName", validationError);
        }

        /// <summary>
        /// Each assignment goes through its property setter, so a load can run Validate several
        /// times and raise change notifications. IsVisible is not loaded; the dialog recomputes it
        /// with UpdateEntriesVisibility after copying its entries.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var showBlockElementsEntryViewData = (ShowBlockElementsEntryViewData)viewData;

            ElementName = showBlockElementsEntryViewData.ElementName;
            ElementId = showBlockElementsEntryViewData.ElementId;
            ElementStereotypeName = showBlockElementsEntryViewData.ElementStereotypeName;
            PortPartId = showBlockElementsEntryViewData.PortPartId;
            IsVisibleInList = showBlockElementsEntryViewData.IsVisibleInList;
            
            IsVisibleInList = true; // IsVisibleInList = true by default
        }

        /// <summary>
        /// Writes back the five fields that view data carries; IsVisible stays in this view model
        /// only.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var showBlockElementsEntryViewData = (ShowBlockElementsEntryViewData)viewData;

            showBlockElementsEntryViewData.ElementName = ElementName;
            showBlockElementsEntryViewData.ElementId = ElementId;
            showBlockElementsEntryViewData.ElementStereotypeName = ElementStereotypeName;
            showBlockElementsEntryViewData.PortPartId = PortPartId;
            showBlockElementsEntryViewData.IsVisibleInList = IsVisibleInList;
        }

        /// <summary>
        /// Yields only the non-null ids, in the order entity, element, port part; when all three
        /// are null the sequence is empty.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
            if (ElementId != null)
                yield return ElementId;
            if (PortPartId != null)
                yield return PortPartId;
        }

        #endregion

        #region Validation

        private void ValidateElementStereotypeName()
        {
            string validationError = null;
            SetValidationError(nameof(ElementStereotypeName), validationError);
        }
        
        private void ValidateIsVisible()
        {
            string validationError = null;
            SetValidationError(nameof(IsVisible), validationError);
        }
        
        public EntityId PortPartId
        {
            get { return _portPartId;}
            set
            {
                EntityId oldValue = _portPartId;
                _portPartId = value;
                Validate();

                // Same rule as ElementId: a version-only change of the same id is stored without a
                // notification, while a change from null to an id always notifies.
                if (oldValue == null && _portPartId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_portPartId))
                {
                    FirePropertyChanged(nameof(PortPartId));
                }
            }
        }

        private void ValidatePortPartId()
        {
            string validationError = null;
            SetValidationError(nameof(PortPartId), validationError);
        }
        
        public bool IsVisibleInList
        {
            get { return _isVisibleInList; }
            set
            {
                if (_isVisibleInList != value)
                {
                    bool oldValue = _isVisibleInList;
                    _isVisibleInList = value;
                    // Validate runs only when the flag actually flips, unlike the id setters,
                    // which validate on every assignment.
                    Validate();

                    FirePropertyChanged(nameof(IsVisibleInList));
                }
            }
        }

        private void ValidateIsVisibleInList()
        {
            string validationError = null;
            SetValidationError(nameof(IsVisibleInList), validationError);
        }
        #endregion
    }
}
