/*
 * Edits one pattern item of a query: its name, referenced pattern, pattern context element,
 * stereotype, position and element position, together with display names and a list of patterns to
 * choose from. Validation runs from the constructor and from most setters. Only the name (must not
 * be null or empty) and the referenced pattern id (must not be null) can produce errors, so a new
 * instance starts with both errors set. Display names have internal setters that only notify and
 * are filled by CopyFromViewData, while CopyToViewData writes back just the name, ids and
 * position.
 */
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;

using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels
{
    [ViewModel(typeof(QueryPatternItemViewData))]
    public class QueryPatternItemViewModel : ValidatingViewModel
    {
        #region CTR

        /// <summary>
        /// Both _name and _referencedPatternId start null, so validating here makes the Name and
        /// ReferencedPatternId errors exist before any data is loaded.
        /// </summary>
        public QueryPatternItemViewModel()
        {
            Validate();
        }

        #endregion

        #region Properties

        private string _patternContextElementName;
        public string PatternContextElementName
        {
        	get { return _patternContextElementName; }
            // This setter is internal and does not call Validate; the display name only notifies.
            // The public route to it is SetPatternContextElementName.
            internal set
            {
                if (_patternContextElementName != value)
                {
        	        _patternContextElementName = value;
        	        FirePropertyChanged("PatternContextElementName");
                }
            }
        }

        private string _referencedPatternName;
        public string ReferencedPatternName
        {
        	get { return _referencedPatternName; }
            internal set
            {
                if (_referencedPatternName != value)
                {
        	        _referencedPatternName = value;
        	        FirePropertyChanged("ReferencedPatternName");
                }
            }
        }

        private string _name;
        public string Name
        {
            get
            { 
                return _name; 
            }
            set
            {
                // Any change revalidates the name. Clearing it to "" sets the empty-name error,
                // while a name of only spaces passes the check.
                if (_name != value)
                {
                    var oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        private string _stereoTypeName;
        public string StereoTypeName
        {
        	get { return _stereoTypeName; }
            internal set
            {
                if (_stereoTypeName != value)
                {
        	        _stereoTypeName = value;
        	        FirePropertyChanged("StereoTypeName");
                }
            }
        }

        private EntityId _patternContextElementId;
        public EntityId PatternContextElementId
        {
        	get { return _patternContextElementId; }
            set
            {
                // All four id setters follow the same rule: they assign and validate every time,
                // but notify only when the id goes from null to a value or EqualsIgnoreVersion
                // reports a different entity. A version-only change is stored without an event.
                var oldValue = _patternContextElementId;
                _patternContextElementId = value;
                Validate();
                if ((oldValue == null && _patternContextElementId != null)||(oldValue != null && !oldValue.EqualsIgnoreVersion(_patternContextElementId)))
                {
        	        FirePropertyChanged("PatternContextElementId");
                }
            }
        }

        private EntityId _referencedPatternId;
        public EntityId ReferencedPatternId
        {
        	get { return _referencedPatternId; }
            set
            {
                var oldValue = _referencedPatternId;
                _referencedPatternId = value;
                Validate();
                if ((oldValue == null && _referencedPatternId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_referencedPatternId)))
                {
        	        FirePropertyChanged("ReferencedPatternId");
                }
            }
        }

        private EntityId _stereoTypeId;
        public EntityId StereoTypeId
        {
        	get { return _stereoTypeId; }
            set
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
        	        FirePropertyChanged("StereoTypeId");
                }
            }
        }

        private long _position;
        public long Position
        {
        	get { return _position; }
            set
            {
                // Position is a long compared by value: changing 3 to 3 is ignored, while changing
                // 3 to 4 validates and notifies.
                if (_position != value)
                {
                    var oldValue = _position;
        	        _position = value;
                    Validate();
        	        FirePropertyChanged("Position");
                }
            }
        }

        private EntityId _elementPositionId;
        public EntityId ElementPositionId
        {
            get { return _elementPositionId; }
            set
            {
                var oldValue = _elementPositionId;
                _elementPositionId = value;
                Validate();
                if ((oldValue == null && _elementPositionId!= null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_elementPositionId)))
                {
                    FirePropertyChanged("ElementPositionId");
                }
            }
        }

        private string _stereoTypeHierarchy;
        public string StereoTypeHierarchy
        {
            get
            {
                return _stereoTypeHierarchy;
            }
            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    var oldValue = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }
        #endregion

        #region Validation

        /// <summary>
        /// Calls all thirteen checks in a fixed order, each writing the error entry for its own
        /// property name. Only ValidateName and ValidateReferencedPatternId can set a non-null
        /// message.
        /// </summary>
        protected override void Validate()
        {
            ValidatePatternContextElementName();
            ValidateReferencedPatternName();
            ValidateName();
            ValidateStereoTypeName();
            ValidatePatternContextElementId();
            ValidateReferencedPatternId();
            ValidateStereoTypeId();
            ValidatePosition();
            ValidateElementPositionId();
            ValidateStereoTypeHierarchy();
            ValidateAvailbleQueryPatterns();
            ValidateIsReadOnly();
            ValidateValidateReferencedElement();
        }

        private void ValidatePatternContextElementName()
        {
            string validationError = null;
            SetValidationError("PatternContextElementName", validationError);
        }
        private void ValidateReferencedPatternName()
        {
            string validationError = null;
            SetValidationError("ReferencedPatternName", validationError);
        }
        private void ValidateName()
        {
            string validationError = null;

            // IsNullOrEmpty treats null and "" as missing but accepts whitespace. The message is
            // looked up by key through LocalizationService.
            if (string.IsNullOrEmpty(_name))
            {
                validationError = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
            }

            SetValidationError("Name", validationError);
        }
        private void ValidateStereoTypeName()
        {
            string validationError = null;
            SetValidationError("StereoTypeName", validationError);
        }
        private void ValidatePatternContextElementId()
        {
            string validationError = null;
            SetValidationError("PatternContextElementId", validationError);
        }
        private void ValidateReferencedPatternId()
        {
            string validationError = null;
            // Unlike the name check, this message is a fixed string and is not localized.
            if (_referencedPatternId == null)
            {
                validationError = "Pattern must not be null.";
            }

            SetValidationError("ReferencedPatternId", validationError);
        }
        private void ValidateStereoTypeId()
        {
            string validationError = null;
            SetValidationError("StereoTypeId", validationError);
        }
        private void ValidatePosition()
        {
            string validationError = null;
            SetValidationError("Position", validationError);
        }
        private void ValidateElementPositionId()
        {
            string validationError = null;
            SetValidationError("ElementPositionId", validationError);
        }

        private void ValidateStereoTypeHierarchy()
        {
            string validationError = null;
            SetValidationError("StereoTypeHierarchy", validationError);
        }

        #endregion

        #region Copying

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (QueryPatternItemViewData)viewData;
            // The display names go through their internal setters first, followed by Name and the
            // ids. Each changed value validates and notifies.
            this.PatternContextElementName = data.PatternContextElementName;
            this.ReferencedPatternName = data.ReferencedPatternName;
            this.Name = data.Name;
            this.StereoTypeName = data.StereoTypeName;
            this.PatternContextElementId = data.PatternContextElementId;
            this.ReferencedPatternId = data.ReferencedPatternId;
            this.StereoTypeId = data.StereoTypeId;
            this.StereoTypeHierarchy = data.StereoTypeHierarchy;
            this.Position = data.Position;
            this.ElementPositionId = data.ElementPositionId;

        }

        /// <summary>
        /// The display names and StereoTypeHierarchy are not written back. Only the name, the three
        /// reference ids, the position and the element position id are written.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (QueryPatternItemViewData)viewData;
            data.Name = this.Name;
            data.PatternContextElementId = this.PatternContextElementId;
            data.ReferencedPatternId = this.ReferencedPatternId;
            data.StereoTypeId = this.StereoTypeId;
            data.Position = this.Position;
            data.ElementPositionId = this.ElementPositionId;
        }

        /// <summary>
        /// Yields up to five ids, skipping nulls, in this order: own id, context element,
        /// referenced pattern, stereotype, element position.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
            if (this.PatternContextElementId != null)
                yield return this.PatternContextElementId;
            if (this.ReferencedPatternId != null)
                yield return this.ReferencedPatternId;
            if (this.StereoTypeId != null)
                yield return this.StereoTypeId;
            if (ElementPositionId != null)
            {
                yield return ElementPositionId;
            }
        }
        #endregion
        private SimpleElementsViewModel _availbleQueryPatterns;
        public SimpleElementsViewModel AvailbleQueryPatterns
        {
            get { return _availbleQueryPatterns; }
            // There is no equality check, so every assignment, even of the same list, raises both
            // events. The second event tells bindings that the derived sorted view must be read
            // again.
            set
            {
                _availbleQueryPatterns = value;

                this.FirePropertyChanged("AvailbleQueryPatterns");
                this.FirePropertyChanged("OrderedAvailbleQueryPatterns");
            }
        }

        public IOrderedEnumerable<SimpleElementViewModel> OrderedAvailbleQueryPatterns
        {
            get
            {
                // Returns null when no list is set. ToList takes a snapshot of Elements at read
                // time, and OrderBy then sorts that snapshot by Name when it is enumerated,
                // keeping equal names in their original order.
                if (AvailbleQueryPatterns != null)
                {
                    return AvailbleQueryPatterns.Elements.ToList().OrderBy(pattern => pattern.Name);
                }
                else
                    return null;
            }
        }

        private bool _isReadOnly;
        public bool IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }
            set
            {
                // Neither this flag nor ValidateReferencedElement triggers Validate. Their
                // validation entries update only when another change or ForceValidation runs the
                // full pass.
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged("IsReadOnly");
                }
            }
        }

        /// <summary>
        /// Public entry to the protected Validate, for callers that need the error state refreshed
        /// without changing a property.
        /// </summary>
        public void ForceValidation()
        {
            Validate();
        }

        private bool _validateReferencedElement;
        public bool ValidateReferencedElement
        {
            get
            {
                return _validateReferencedElement;
            }
            set
            {
                if (_validateReferencedElement != value)
                {
                    _validateReferencedElement = value;
                    this.FirePropertyChanged("ValidateReferencedElement");
                }
            }
        }

        /// <summary>
        /// Public route to the internal PatternContextElementName setter.
        /// </summary>
        public void SetPatternContextElementName(string patternContextElementName)
        {
            this.PatternContextElementName = patternContextElementName;
        }
        private void ValidateAvailbleQueryPatterns()
        {
            string validationError = null;
            SetValidationError("AvailbleQueryPatterns", validationError);
        }
        private void ValidateIsReadOnly()
        {
            string validationError = null;
            SetValidationError("IsReadOnly", validationError);
        }
        private void ValidateValidateReferencedElement()
        {
            string validationError = null;
            SetValidationError("ValidateReferencedElement", validationError);
        }
    }
}
