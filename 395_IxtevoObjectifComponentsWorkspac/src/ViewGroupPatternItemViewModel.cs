using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels
{
    /// <summary>
    /// Edits one item of a view group pattern: icon, name, position, stereotype, context element
    /// and the referenced pattern. A valid item needs a non-empty name and a referenced pattern.
    /// </summary>
    [ViewModel(typeof(ViewGroupPatternItemViewData))]
    public class ViewGroupPatternItemViewModel : ValidatingViewModel
    {
        #region Properties

        /// <summary>
        /// Gets or sets the Icon of the pattern item
        /// </summary>
        /// <value>
        /// The Icon of the pattern item
        /// </value>
        public byte[] Icon
        {
            get { return _icon; }
            set
            {
                // Byte arrays are compared by reference, so assigning a new array with the same
                // content still validates and raises the change event.
                if (_icon != value)
                {
                    _ = _icon;
                    _icon = value;
                    Validate();
                    FirePropertyChanged("Icon");
                }
            }
        }

        private byte[] _icon;

        /// <summary>
        /// Gets or sets the Context Name of the pattern item
        /// </summary>
        /// <value>
        /// The Context Name of the pattern item
        /// </value>
        public string PatternContextElementName
        {
            get
            {
                return _patternContextElementName;
            }
            // The internal setter skips validation; this value is display-only and is filled from
            // view data or SetPatternContextElementName.
            internal set
            {
                if (_patternContextElementName != value)
                {
                    _patternContextElementName = value;
                    FirePropertyChanged("PatternContextElementName");
                }
            }
        }

        private string _patternContextElementName;

        /// <summary>
        /// Gets or sets the name of the pattern item
        /// </summary>
        /// <value>
        /// The name of the pattern item
        /// </value>
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _ = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        private string _name;



        /// <summary>
        /// Gets or sets the position of the pattern item
        /// </summary>
        /// <value>
        /// The position of the pattern item
        /// </value>
        public long Position
        {
            get
            {
                return _position;
            }

            set
            {
                if (_position != value)
                {
                    var oldValue = _position;
                    _position = value;
                    Validate();
                    FirePropertyChanged("Position");
                }
            }
        }

        private long _position;

        // Stereotype
        /// <summary>
        /// Gets or sets the name of stereotype of the view group pattern item
        /// </summary>
        /// <value>
        /// The name of the stereotype of the view group pattern item
        /// </value>
        public string StereoTypeName
        {
            get
            {
                return _stereoTypeName;
            }
            // Display-only like PatternContextElementName: it is read from view data and never
            // written back in CopyToViewData.
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }
        private string _stereoTypeName;

        /// <summary>
        /// Gets or sets the Entity id of the pattern context
        /// </summary>
        /// <value>
        /// The Entity id of the pattern context
        /// </value>
        public EntityId PatternContextElementId
        {
            get { return _patternContextElementId; }
            set
            {
                var oldValue = _patternContextElementId;
                _patternContextElementId = value;
                Validate();
                if ((oldValue == null && _patternContextElementId != null) ||
                   (oldValue != null && !oldValue.EqualsIgnoreVersion(_patternContextElementId)))
                {
                    FirePropertyChanged("PatternContextElementId");
                }
            }
        }

        private EntityId _patternContextElementId;

        /// <summary>
        /// Gets or sets the referenced Pattern Entity ID
        /// </summary>
        /// <value>
        /// The referenced Pattern Entity ID
        /// </value>
        public EntityId ReferencedPatternId
        {
            get { return _referencedPatternId; }
            set
            {
                EntityId oldValue = _referencedPatternId;
                _referencedPatternId = value;
                Validate();
                // Because the comparison ignores version, a new version of the same pattern raises
                // no event. Changing from a pattern to null raises none either, yet validation has
                // already flagged the null.
                if ((oldValue == null && _referencedPatternId != null) ||
                   (oldValue != null && !oldValue.EqualsIgnoreVersion(_referencedPatternId)))
                {
                    FirePropertyChanged("ReferencedPatternId");
                }
            }
        }

        private EntityId _referencedPatternId;

        /// <summary>
        /// Gets or sets the Entity id of the element position
        /// </summary>
        /// <value>
        /// The Entity id of the element position
        /// </value>
        public EntityId ElementPositionId
        {
            get { return _elementPositionId; }
            set
            {
                var oldValue = _elementPositionId;
                _elementPositionId = value;
                Validate();
                if ((oldValue == null && _elementPositionId != null) ||
                   (oldValue != null && !oldValue.EqualsIgnoreVersion(_elementPositionId)))
                {
                    FirePropertyChanged("ElementPositionId");
                }
            }
        }

        private EntityId _elementPositionId;


        // Stereotype

        /// <summary>
        /// Gets or sets id of stereotype of the view group pattern item
        /// </summary>
        /// <value>
        /// The id of the stereotype of the view group pattern item
        /// </value>
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            set
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if ((oldValue == null && _stereoTypeId != null) ||
                   (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        private EntityId _stereoTypeId;

        /// <summary>
        /// gets or sets the stereotype hierarchy of the pattern item.
        /// </summary>
        /// <value>
        /// The name of the stereotype hierarchy.
        /// </value>
        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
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

        private string _stereoTypeHierarchy;

        /// <summary>
        /// Dialog-level validation is followed by this item's own validation, so errors such as an
        /// empty name appear even if no property was edited.
        /// </summary>
        public override void PropagateDialogValidation()
        {
            base.PropagateDialogValidation();
            Validate();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Validates this instance.
        /// </summary>
        protected override void Validate()
        {
            ValidateIcon();
            ValidatePatternContextElementName();
            ValidateName();
            ValidatePosition();
            ValidateStereoTypeName();
            ValidatePatternContextElementId();
            ValidateReferencedPatternId();
            ValidateElementPositionId();
            ValidateStereoTypeId();
            ValidateStereoTypeHierarchy();
            // ValidateReferencedElement, AvailbleViewGroupPatterns and IsReadOnly are registered
            // here, but their setters never call Validate.
            ValidateValidateReferencedElement();
            ValidateAvailbleViewGroupPatterns();
            ValidateIsReadOnly();
        }

        /// <summary>
        /// Force validation of the inner state.
        /// </summary>
        public void ForceValidation()
        {
            Validate();
        }

        /// <summary>
        /// Validates Icon.
        /// </summary>
        private void ValidateIcon()
        {
            string error = null;

            SetValidationError("Icon", error);
        }

        /// <summary>
        /// Validates PatternContextElementName.
        /// </summary>
        private void ValidatePatternContextElementName()
        {
            string error = null;

            SetValidationError("PatternContextElementName", error);
        }

        /// <summary>
        /// Validates Name.
        /// </summary>
        private void ValidateName()
        {
            string error = null;
            // Both null and empty count as a missing name; a name of only spaces passes.
            if (String.IsNullOrEmpty(_name))
            {
                error = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
            }
            SetValidationError("Name", error);
        }

        /// <summary>
        /// Validates Position.
        /// </summary>
        private void ValidatePosition()
        {
            string error = null;

            SetValidationError("Position", error);
        }

        /// <summary>
        /// Validates StereoTypeName.
        /// </summary>
        private void ValidateStereoTypeName()
        {
            string error = null;

            SetValidationError("StereoTypeName", error);
        }

        /// <summary>
        /// Validates the pattern context id
        /// </summary>
        private void ValidatePatternContextElementId()
        {
            string error = null;

            SetValidationError("PatternContextElementId", error);
        }

        /// <summary>
        /// Validates the referenced pattern id
        /// </summary>
        private void ValidateReferencedPatternId()
        {
            string error = null;
            if (_referencedPatternId == null)
            {
                // This message is a literal rather than going through LocalizationService like the
                // name error.
                error = "Pattern must not be null.";
            }

            SetValidationError("ReferencedPatternId", error);
        }

        /// <summary>
        /// Validates the element position id
        /// </summary>
        private void ValidateElementPositionId()
        {
            string error = null;

            SetValidationError("ElementPositionId", error);
        }

        /// <summary>
        /// Validates the stereotype id
        /// </summary>
        private void ValidateStereoTypeId()
        {
            string error = null;

            SetValidationError("StereoTypeId", error);
        }

        /// <summary>
        /// Validates the stereotype hierarchy
        /// </summary>
        private void ValidateStereoTypeHierarchy()
        {
            string error = null;

            SetValidationError("StereoTypeHierarchy", error);
        }

        /// <summary>
        /// Copies the view model from the specified ViewData.
        /// </summary>
        /// <param name="viewData">The view data.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // Each assignment runs the setter, so validation runs several times during the copy.
            // The error state left afterwards reflects every loaded value.
            var typedViewData = (ViewGroupPatternItemViewData)viewData;
            Icon = typedViewData.Icon;
            PatternContextElementName = typedViewData.PatternContextElementName;
            Name = typedViewData.Name;
            Position = typedViewData.Position;
            StereoTypeName = typedViewData.StereoTypeName;
            PatternContextElementId = typedViewData.PatternContextElementId;
            ReferencedPatternId = typedViewData.ReferencedPatternId;
            ElementPositionId = typedViewData.ElementPositionId;
            StereoTypeId = typedViewData.StereoTypeId;
            StereoTypeHierarchy = typedViewData.StereoTypeHierarchy;
        }

        /// <summary>
        /// Copies the view model to the specified ViewData.
        /// </summary>
        /// <param name="viewData">The view data.</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            // Only editable values are written back; PatternContextElementName, StereoTypeName and
            // StereoTypeHierarchy are read from view data but never returned to it.
            var typedViewData = (ViewGroupPatternItemViewData)viewData;
            typedViewData.Icon = Icon;
            typedViewData.Name = Name;
            typedViewData.Position = Position;
            typedViewData.PatternContextElementId = PatternContextElementId;
            typedViewData.ReferencedPatternId = ReferencedPatternId;
            typedViewData.ElementPositionId = ElementPositionId;
            typedViewData.StereoTypeId = StereoTypeId;
        }

        /// <summary>
        /// Gets the observed entity ids.
        /// </summary>
        /// <returns>The <see cref="EntityId" />s to observe</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Every non-null reference id is observed, so changes to the context element, pattern,
            // position or stereotype reach this item.
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (PatternContextElementId != null)
            {
                yield return PatternContextElementId;
            }
            if (ReferencedPatternId != null)
            {
                yield return ReferencedPatternId;
            }
            if (ElementPositionId != null)
            {
                yield return ElementPositionId;
            }
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }

        #endregion

        public bool ValidateReferencedElement
        {
            get { return _validateReferencedElement; }
            set
            {
                if (_validateReferencedElement != value)
                {
                    _validateReferencedElement = value;
                    FirePropertyChanged("ValidateReferencedElement");
                }
            }
        }

        private bool _validateReferencedElement;


        public SimpleElementsViewModel AvailbleViewGroupPatterns
        {
            get { return _availbleViewGroupPatterns; }
            set
            {
                // There is no equality check here; every assignment raises both notifications,
                // including the one for the derived ordered list.
                _availbleViewGroupPatterns = value;
                FirePropertyChanged("AvailbleViewGroupPatterns");
                FirePropertyChanged("OrderedAvailbleViewGroupPatterns");
            }
        }

        public IOrderedEnumerable<SimpleElementViewModel> OrderedAvailbleViewGroupPatterns
        {
            get
            {
                if (_availbleViewGroupPatterns == null)
                {
                    // OrderBy over an empty sequence gives an empty result that still matches the
                    // IOrderedEnumerable return type.
                    return Enumerable.Empty<SimpleElementViewModel>().OrderBy(x => 1);
                }

                // The elements are copied with ToList before sorting, and the result is sorted by
                // Name each time the property is read.
                return _availbleViewGroupPatterns.Elements.ToList().OrderBy(pattern => pattern.Name);
            }
        }

        private SimpleElementsViewModel _availbleViewGroupPatterns;

        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set
            {
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged("IsReadOnly");
                }
            }
        }

        private bool _isReadOnly;

        /// <summary>
        /// Sets the patter context element name
        /// </summary>
        /// <param name="patternContextElementName"></param>
        public void SetPatternContextElementName(string patternContextElementName)
        {
            PatternContextElementName = patternContextElementName;
        }

        private void ValidateValidateReferencedElement()
        {
            string error = null;

            SetValidationError("ValidateReferencedElement", error);
        }

        private void ValidateAvailbleViewGroupPatterns()
        {
            string error = null;

            SetValidationError("AvailbleViewGroupPatterns", error);
        }

        private void ValidateIsReadOnly()
        {
            string error = null;

            SetValidationError("IsReadOnly", error);
        }
    }
}
