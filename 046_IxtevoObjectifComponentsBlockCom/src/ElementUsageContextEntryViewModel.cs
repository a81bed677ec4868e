/*
 * Represents one entry in an element usage list: the element's id, name and stereotype name, plus
 * the same three facts for its owner. These values are mirrored to and from an
 * ElementUsageContextEntryViewData. Id setters always store and validate, and notify only on a
 * version-insensitive change. String setters skip both Validate and the event when the value is
 * equal. Validate rechecks all six properties at once, and GetObservedEntityIds reports the
 * element and owner ids so observers track both entities.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    [ViewModel(typeof(ElementUsageContextEntryViewData))]
    public class ElementUsageContextEntryViewModel : ValidatingViewModel
    {

        #region Constructors

        public ElementUsageContextEntryViewModel()
        {

        }

        #endregion

        #region Properties

        private EntityId _elementId;
        public EntityId ElementId
        {
            get { return _elementId; }

            set
            {
                // Unlike the string properties, this setter always stores and validates; only the
                // event depends on EqualsIgnoreVersion. A new version of the same entity therefore
                // replaces the field without notifying.
                EntityId oldValue = _elementId;
                _elementId = value;
                Validate();
                if ((oldValue == null && _elementId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_elementId)))
                {
                    FirePropertyChanged("ElementId");
                }
            }
         }

        private string _elementName;
        public string ElementName
        {
            get { return _elementName; }

            set
            {
                // String != compares contents, so assigning an equal string, or null over null,
                // does nothing at all. Only a real change stores, validates and fires.
                if (_elementName != value)
                {
                    string oldValue = _elementName;
                    _elementName = value;
                    Validate();
                    FirePropertyChanged("ElementName");
                }
            }
        }

        private string _elementStereoTypeName;
        public string ElementStereoTypeName
        {
            get { return _elementStereoTypeName; }

            set
            {
                // Same content comparison as ElementName: for example, "Block" over "Block" is
                // ignored.
                if (_elementStereoTypeName != value)
                {
                    string oldValue = _elementStereoTypeName;
                    _elementStereoTypeName = value;
                    Validate();
                    FirePropertyChanged("ElementStereoTypeName");
                }
            }
        }

        private EntityId _elementOwnerId;
        public EntityId ElementOwnerId
        {
            get { return _elementOwnerId; }

            set
            {
                // Same rule as ElementId: the owner id is always stored. A change event is raised
                // only when it goes from null to set, or to a different entity ignoring version.
                EntityId oldValue = _elementOwnerId;
                _elementOwnerId = value;
                Validate();
                if ((oldValue == null && _elementOwnerId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_elementOwnerId)))
                {
                    FirePropertyChanged("ElementOwnerId");
                }
            }
         }

        private string _elementOwnerName;
        public string ElementOwnerName
        {
            get { return _elementOwnerName; }

            set
            {
                // Equal owner names are ignored, so neither Validate nor the event runs for them.
                if (_elementOwnerName != value)
                {
                    string oldValue = _elementOwnerName;
                    _elementOwnerName = value;
                    Validate();
                    FirePropertyChanged("ElementOwnerName");
                }
            }
        }

        private string _elementOwnerStereoTypeName;
        public string ElementOwnerStereoTypeName
        {
            get { return _elementOwnerStereoTypeName; }

            set
            {
                if (_elementOwnerStereoTypeName != value)
                {
                    string oldValue = _elementOwnerStereoTypeName;
                    _elementOwnerStereoTypeName = value;
                    Validate();
                    FirePropertyChanged("ElementOwnerStereoTypeName");
                }
            }
        }

        #endregion

        #region Behavior

        /// <summary>
        /// Runs all six checks in property order. Loading a full view data runs it between two and
        /// six times: twice for the ids, plus once per string that actually changed.
        /// </summary>
        protected override void Validate()
        {
            ValidateElementId();
            ValidateElementName();
            ValidateElementStereoTypeName();
            ValidateElementOwnerId();
            ValidateElementOwnerName();
            ValidateElementOwnerStereoTypeName();
        }

        /// <summary>
        /// Each of these checks passes a null error, so the property is recorded as valid whatever
        /// its value.
        /// </summary>
        private void ValidateElementId()
        {
            string error = null;
            SetValidationError("ElementId", error);
        }

        private void ValidateElementName()
        {
            string error = null;
            SetValidationError("ElementName", error);
        }

        private void ValidateElementStereoTypeName()
        {
            string error = null;
            SetValidationError("ElementStereoTypeName", error);
        }

        private void ValidateElementOwnerId()
        {
            string error = null;
            SetValidationError("ElementOwnerId", error);
        }

        private void ValidateElementOwnerName()
        {
            string error = null;
            SetValidationError("ElementOwnerName", error);
        }

        private void ValidateElementOwnerStereoTypeName()
        {
            string error = null;
            SetValidationError("ElementOwnerStereoTypeName", error);
        }

        #endregion

        /// <summary>
        /// Assigns through the setters, so each changed value raises its own event. The element's
        /// values are set before the owner's, so a handler for ElementName already sees the new
        /// ElementId.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            ElementUsageContextEntryViewData tmpViewData = (ElementUsageContextEntryViewData)viewData;
            ElementId = tmpViewData.ElementId;
            ElementName = tmpViewData.ElementName;
            ElementStereoTypeName = tmpViewData.ElementStereoTypeName;
            ElementOwnerId = tmpViewData.ElementOwnerId;
            ElementOwnerName = tmpViewData.ElementOwnerName;
            ElementOwnerStereoTypeName = tmpViewData.ElementOwnerStereoTypeName;
        }

        /// <summary>
        /// Writes all six values straight to the view data, so every property is copied back as it
        /// stands.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            ElementUsageContextEntryViewData tmpViewData = (ElementUsageContextEntryViewData)viewData;
            tmpViewData.ElementId = ElementId;
            tmpViewData.ElementName = ElementName;
            tmpViewData.ElementStereoTypeName = ElementStereoTypeName;
            tmpViewData.ElementOwnerId = ElementOwnerId;
            tmpViewData.ElementOwnerName = ElementOwnerName;
            tmpViewData.ElementOwnerStereoTypeName = ElementOwnerStereoTypeName;
        }

        /// <summary>
        /// Returns EntityIds initializing Observers required by this ViewModel
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {

            // Null ids are left out: an entry with no owner yields at most EntityId and ElementId,
            // and one with nothing set yields nothing.
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (ElementId != null)
            {
                yield return ElementId;
            }
            if (ElementOwnerId != null)
            {
                yield return ElementOwnerId;
            }
        }
    }
}
