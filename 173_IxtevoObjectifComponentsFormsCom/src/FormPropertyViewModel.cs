using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
    /// <summary>
    /// An element of the FormPropertyNavigationModel tree, representing a property of the type in the context.
    /// </summary>
    [ViewModel(typeof (FormPropertyViewData))]
    [System.Diagnostics.DebuggerDisplay(@"\{FormPropertyViewModel, PropertyName={PropertyName}, ContextIsSource={ContextIsSource}\}")]
    public class FormPropertyViewModel
    : ValidatingViewModel, IFormProperty
    {
        private string _propertyName;
        private string _propertyType;
        private string _relationshipType;
        private bool? _contextIsSource;
        private string _relationshipStereoType;
        private ByteArrayFormat _byteArrayFormat;
        private LargeTextFormat _largeTextFormat;
        private string _localizationKey;
        private bool _isArtifactRelationship;
        private string _displayName;
        private bool _isOrderedRelationship;
        private bool _isReadOnly;
        private string _suggestedControlTypeFullName;
        private string _suggestedControlLocalizedName;
        private QueryEnumPropertyViewModel _enumProperty;
        private string _propertyDescription;
        private Dictionary<string, string> _relationshipTargetTypes;
        private bool _canRelationshipBeSourceOrTarget;
        private bool _isCollectionProperty;

        #region IsCopy

        public bool IsCopy
        {
            get;
            set;
        }

        #endregion IsCopy

        #region PropertyName

        /// <summary>
        /// The PropertyName of the property.
        /// This value cannot be set in the UI.
        /// </summary>
        public string PropertyName
        {
            get
            {
                return _propertyName;
            }
            internal set
            {
                if (_propertyName != value)
                {
                    _propertyName = value;
                    FirePropertyChanged(@"PropertyName");
                }
            }
        }

        /// <summary>
        /// Validate PropertyName.
        /// </summary>
        private void ValidatePropertyName()
        {
            string errorMessage = null;

            SetValidationError(@"PropertyName", errorMessage);
        }

        #endregion PropertyName

        #region PropertyType

        /// <summary>
        /// The PropertyType of the property.
        /// This value cannot be set in the UI.
        /// </summary>
        public string PropertyType
        {
            get
            {
                return _propertyType;
            }
            internal set
            {
                if (_propertyType != value)
                {
                    _propertyType = value;
                    FirePropertyChanged(@"PropertyType");
                }
            }
        }

        /// <summary>
        /// Validate PropertyType.
        /// </summary>
        private void ValidatePropertyType()
        {
            string errorMessage = null;

            SetValidationError(@"PropertyType", errorMessage);
        }

        #endregion PropertyType

        #region Copy Methods

        /// <summary>
        /// Copy values from view data.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if the base hands in any other ViewData type;
            // the ViewModel attribute ties this class to FormPropertyViewData.
            var data = (FormPropertyViewData) viewData;

            // LocalizationKey, PropertyName and IsArtifactRelationship must all be assigned before
            // Localize and SetPropertyDescription run below, because both read them.
            PropertyName = data.PropertyName;
            PropertyType = data.PropertyType;
            ContextIsSource = data.ContextIsSource;
            RelationshipType = data.RelationshipType;
            RelationshipStereoType = data.RelationshipStereoType;
            ByteArrayFormat = data.ByteArrayFormat;
            LargeTextFormat = data.LargeTextFormat;
            LocalizationKey = data.LocalizationKey;
            IsArtifactRelationship = data.IsArtifactRelationship;
            IsOrderedRelationship = data.IsOrderedRelationship;
            IsReadOnly = data.IsReadOnly;
            PropertyDescription = data.PropertyDescription;
            IsCollectionProperty = data.IsCollectionProperty;
            RelationshipTargetTypes = data.RelationshipTargetTypes;
            CanRelationshipBeSourceOrTarget = data.CanRelationshipBeSourceOrTarget;
            // A null EnumProperty in the data clears any existing child rather than keeping the
            // previous one.
            EnumProperty = data.EnumProperty != null
              ? ViewModelFactory.GetOrCreate<QueryEnumPropertyViewModel>(this, data.EnumProperty)
              : null;

            // DisplayName is not carried in the view data, so it is recomputed on every copy from
            // view data.
            Localize();

            // A description supplied by the view data wins; the localized lookup only fills the
            // gap when none was sent.
            if (PropertyDescription == null)
            {
                SetPropertyDescription();
            }
        }

        /// <summary>
        /// Gets the EntityIds of the ViewModel that are observed in addition to the ones hosted and the ones
        /// returned by GetObservedEntityIdsFromChildren.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // A view model not yet bound to an entity observes nothing, so the sequence is empty
            // rather than holding a null.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        #endregion Copy Methods

        #region Construction, Initialization and Disposal

        /// <summary>
        /// Default constructor.
        /// </summary>
        public FormPropertyViewModel()
        {
        }

        #endregion Construction, Initialization and Disposal

        #region RelationshipType

        /// <summary>
        /// The RelationshipType of the property.
        /// This value cannot be set in the UI.
        /// </summary>
        public string RelationshipType
        {
            get
            {
                return _relationshipType;
            }
            internal set
            {
                if (_relationshipType != value)
                {
                    _relationshipType = value;
                    FirePropertyChanged(@"RelationshipType");
                }
            }
        }

        #endregion RelationshipType

        #region ContextIsSource

        /// <summary>
        /// The ContextIsSource of the property.
        /// This value cannot be set in the UI.
        /// </summary>
        public bool? ContextIsSource
        {
            get
            {
                return _contextIsSource;
            }
            internal set
            {
                if (_contextIsSource != value)
                {
                    _contextIsSource = value;
                    FirePropertyChanged(@"ContextIsSource");
                }
            }
        }

        #endregion ContextIsSource

        #region RelationshipStereoType

        /// <summary>
        /// The RelationshipStereoType of the property.
        /// This value cannot be set in the UI.
        /// </summary>
        public string RelationshipStereoType
        {
            get
            {
                return _relationshipStereoType;
            }
            internal set
            {
                if (_relationshipStereoType != value)
                {
                    _relationshipStereoType = value;
                    FirePropertyChanged(@"RelationshipStereoType");
                }
            }
        }

        #endregion RelationshipStereoType

        #region ByteArrayFormat

        /// <summary>
        /// The ByteArrayFormat of the property.
        /// This value cannot be set in the UI.
        /// </summary>
        public ByteArrayFormat ByteArrayFormat
        {
            get
            {
                return _byteArrayFormat;
            }
            internal set
            {
                if (_byteArrayFormat != value)
                {
                    _byteArrayFormat = value;
                    FirePropertyChanged(@"ByteArrayFormat");
                }
            }
        }

        #endregion ByteArrayFormat

        #region LargeTextFormat

        /// <summary>
        /// The LargeTextFormat of the property.
        /// This value cannot be set in the UI.
        /// </summary>
        public LargeTextFormat LargeTextFormat
        {
            get
            {
                return _largeTextFormat;
            }
            internal set
            {
                if (_largeTextFormat != value)
                {
                    _largeTextFormat = value;
                    FirePropertyChanged(@"LargeTextFormat");
                }
            }
        }

        #endregion LargeTextFormat

        #region LocalizationKey

        /// <summary>
        /// The LocalizationKey of the property.
        /// This value cannot be set in the UI.
        /// </summary>
        public string LocalizationKey
        {
            get
            {
                return _localizationKey;
            }
            internal set
            {
                if (_localizationKey != value)
                {
                    _localizationKey = value;
                    FirePropertyChanged(@"LocalizationKey");
                }
            }
        }

        #endregion LocalizationKey

        #region IsArtifactRelationship

        /// <summary>
        /// True if the property is an Artifact navigation property.
        /// This value cannot be set in the UI.
        /// </summary>
        public bool IsArtifactRelationship
        {
            get
            {
                return _isArtifactRelationship;
            }
            internal set
            {
                if (_isArtifactRelationship != value)
                {
                    _isArtifactRelationship = value;
                    FirePropertyChanged(@"IsArtifactRelationship");
                }
            }
        }

        #endregion IsArtifactRelationship

        #region DisplayName

        /// <summary>
        /// The property name to be displayed.
        /// This value cannot be set in the UI.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return _displayName;
            }
            internal set
            {
                if (_displayName != value)
                {
                    _displayName = value;
                    FirePropertyChanged(@"DisplayName");
                }
            }
        }

        /// <summary>
        /// Localize values using language resources.
        /// </summary>
        public void Localize()
        {
            // Artifact navigation properties are shown under their raw PropertyName and never go
            // through the resource lookup. Other properties pass PropertyName to
            // GetLocalizedString together with LocalizationKey.
            var displayName = IsArtifactRelationship
              ? PropertyName
              : LocalizationKey.GetLocalizedString(PropertyName);
            DisplayName = displayName;
        }

        #endregion DisplayName

        #region IsOrderedRelationship

        /// <summary>
        /// True if the property is an ordered relationship.
        /// This value cannot be set in the UI.
        /// </summary>
        public bool IsOrderedRelationship
        {
            get
            {
                return _isOrderedRelationship;
            }
            internal set
            {
                if (_isOrderedRelationship != value)
                {
                    _isOrderedRelationship = value;
                    FirePropertyChanged(@"IsOrderedRelationship");
                }
            }
        }

        #endregion IsOrderedRelationship

        #region IsReadOnly

        /// <summary>
        /// True if the property has been suggested to be read only.
        /// This value cannot be set in the UI.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }
            internal set
            {
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged(@"IsReadOnly");
                }
            }
        }

        #endregion IsReadOnly

        #region SuggestedControlTypeFullName

        /// <summary>
        /// The suggested control's type name (full).
        /// </summary>
        public string SuggestedControlTypeFullName
        {
            get
            {
                return _suggestedControlTypeFullName;
            }
            set
            {
                if (_suggestedControlTypeFullName != value)
                {
                    _suggestedControlTypeFullName = value;
                    // Setting the full name always recomputes the localized name, so
                    // SuggestedControlLocalizedName stays in step with it. Its setter is
                    // protected, so outside code cannot make the two disagree.
                    FirePropertyChanged(@"SuggestedControlTypeFullName");

                    //Calculate the localized name.
                    SuggestedControlLocalizedName = FormControlViewModel.GetLocalizedControlName(_suggestedControlTypeFullName);
                }
            }
        }

        #endregion SuggestedControlTypeFullName

        /// <summary>
        /// True if the property is pseudo.
        /// </summary>
        public bool IsPseudoProperty
        {
            get;
            set;
        }

        #region SuggestedControlLocalizedName

        public string SuggestedControlLocalizedName
        {
            get
            {
                return _suggestedControlLocalizedName;
            }
            protected set
            {
                if (_suggestedControlLocalizedName != value)
                {
                    _suggestedControlLocalizedName = value;
                    FirePropertyChanged(@"SuggestedControlLocalizedName");
                }
            }
        }

        #endregion SuggestedControlLocalizedName

        /// <summary>
        /// A value indicating whether the property has been bound in the designer inline editor.
        /// </summary>
        public bool IsBoundInDesigner
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the name of the frame viewmodel property this PropertyName is bound to.
        /// </summary>
        public string GetBoundPropertyName()
        {
            // Builds a dotted path from the outermost join down to this property. For example, a
            // property "Name" under join "Customer", which is itself under join "Order", gives
            // "Order.Customer.Name".
            var stringBuilder = new System.Text.StringBuilder();
            stringBuilder.Append(PropertyName);

            // The walk stops at the first parent that is not a FormJoinViewModel. A property whose
            // direct parent is something else yields just PropertyName.
            for (var parent = this.ParentViewModel as FormJoinViewModel;
              parent != null;
              parent = parent.ParentViewModel as FormJoinViewModel
            )
            {
                // Each step prepends, so the outermost join ends up first in the path.
                stringBuilder.Insert(0, parent.GetJoinNavigationName() + @".");
            }

            return stringBuilder.ToString();
        }

        #region IFormProperty implementation

        string IFormProperty.NavigationPart => PropertyName;

        string IFormProperty.LocalizedNavigationPart => DisplayName;

        bool? IFormProperty.ContextIsSource => ContextIsSource;

        bool IFormProperty.IsPseudo => IsPseudoProperty;

        #endregion IFormProperty implementation

        /// <summary>
        /// True if the property is atomic (simple) and it has been at some point bound by 
        /// the auto property generator (as opposed to a bindings the designer inline editor).
        /// </summary>
        public bool HandledByAutoGenerator
        {
            get;
            set;
        }

        #region NameForSelectionDialog

        /// <summary>
        /// Preferred name to be displayed in the Select Property dialog.
        /// </summary>
        public string NameForSelectionDialog
        {
            get
            {
                // Technical names are shown only when the topmost view model is a
                // FormDesignerWindowModel with settings that ask for them. With no such model or
                // no settings, DisplayName is used.
                var model = this.TopMostViewModel as FormDesignerWindowModel;
                if (model?.FormDesignerSettings != null && model.FormDesignerSettings.ShowTechnicalPropertyNames)
                {
                    return PropertyName;
                }

                return DisplayName;
            }
        }

        #endregion NameForSelectionDialog

        #region EnumProperty

        /// <summary>
        /// The property of a QueryEnumProperty pseudo property.
        /// </summary>
        public QueryEnumPropertyViewModel EnumProperty
        {
            get
            {
                return _enumProperty;
            }
            set
            {
                if (_enumProperty != value)
                {
                    _enumProperty = value;
                    // The new child is re-parented to this view model; a null value simply clears
                    // the reference.
                    _enumProperty?.SetParentViewModel(this);
                    // Validation runs before the change notification, so listeners already see the
                    // updated errors.
                    Validate();
                    FirePropertyChanged(@"EnumProperty");
                }
            }
        }

        #endregion EnumProperty

        /// <summary>
        /// Returns all children.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            // EnumProperty is added even when it is null, so callers of GetChildren must allow
            // null entries.
            children.Add(EnumProperty);
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(EnumProperty))
            {
                // The field is written directly instead of through the setter, which avoids
                // running Validate and raising a change notification while children are attached.
                _enumProperty = (QueryEnumPropertyViewModel) childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // Every child is parented here, including those passed on to the base class.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Validates all properties.
        /// </summary>
        protected override void Validate()
        {
            // Every validator currently sets a null message, so running Validate clears any
            // earlier error on these properties.
            ValidatePropertyName();
            ValidatePropertyType();
            ValidateContextIsSource();
            ValidateRelationshipType();
            ValidateRelationshipStereoType();
            ValidateByteArrayFormat();
            ValidateLargeTextFormat();
            ValidateLocalizationKey();
            ValidateIsArtifactRelationship();
            ValidateDisplayName();
            ValidateIsOrderedRelationship();
            ValidateIsReadOnly();
            ValidateHandledByAutoGenerator();
            ValidateSuggestedControlTypeFullName();
            ValidateSuggestedControlLocalizedName();
            ValidateIsBoundInDesigner();
            ValidateEnumProperty();
            ValidateIsPseudoProperty();
            ValidateIsCopy();
            ValidatePropertyDescription();
            ValidateIsCollectionProperty();
            ValidateRelationshipTargetTypes();
            ValidateCanRelationshipBeSourceOrTarget();
        }

        /// <summary>
        /// Validate ContextIsSource.
        /// </summary>
        private void ValidateContextIsSource()
        {
            string errorMessage = null;

            SetValidationError(@"ContextIsSource", errorMessage);
        }

        /// <summary>
        /// Validate RelationshipType.
        /// </summary>
        private void ValidateRelationshipType()
        {
            string errorMessage = null;

            SetValidationError(@"RelationshipType", errorMessage);
        }

        /// <summary>
        /// Validate RelationshipStereoType.
        /// </summary>
        private void ValidateRelationshipStereoType()
        {
            string errorMessage = null;

            SetValidationError(@"RelationshipStereoType", errorMessage);
        }

        /// <summary>
        /// Validate ByteArrayFormat.
        /// </summary>
        private void ValidateByteArrayFormat()
        {
            string errorMessage = null;

            SetValidationError(@"ByteArrayFormat", errorMessage);
        }

        /// <summary>
        /// Validate LargeTextFormat.
        /// </summary>
        private void ValidateLargeTextFormat()
        {
            string errorMessage = null;

            SetValidationError(@"LargeTextFormat", errorMessage);
        }

        /// <summary>
        /// Validate LocalizationKey.
        /// </summary>
        private void ValidateLocalizationKey()
        {
            string errorMessage = null;

            SetValidationError(@"LocalizationKey", errorMessage);
        }

        /// <summary>
        /// Validate IsArtifactRelationship.
        /// </summary>
        private void ValidateIsArtifactRelationship()
        {
            string errorMessage = null;

            SetValidationError(@"IsArtifactRelationship", errorMessage);
        }

        /// <summary>
        /// Validate DisplayName.
        /// </summary>
        private void ValidateDisplayName()
        {
            string errorMessage = null;

            SetValidationError(@"DisplayName", errorMessage);
        }

        /// <summary>
        /// Validate IsOrderedRelationship.
        /// </summary>
        private void ValidateIsOrderedRelationship()
        {
            string errorMessage = null;

            SetValidationError(@"IsOrderedRelationship", errorMessage);
        }

        /// <summary>
        /// Validate IsReadOnly.
        /// </summary>
        private void ValidateIsReadOnly()
        {
            string errorMessage = null;

            SetValidationError(@"IsReadOnly", errorMessage);
        }

        /// <summary>
        /// Validate HandledByAutoGenerator.
        /// </summary>
        private void ValidateHandledByAutoGenerator()
        {
            string errorMessage = null;

            SetValidationError(@"HandledByAutoGenerator", errorMessage);
        }

        /// <summary>
        /// Validate SuggestedControlTypeFullName.
        /// </summary>
        private void ValidateSuggestedControlTypeFullName()
        {
            string errorMessage = null;

            SetValidationError(@"SuggestedControlTypeFullName", errorMessage);
        }

        /// <summary>
        /// Validate SuggestedControlLocalizedName.
        /// </summary>
        private void ValidateSuggestedControlLocalizedName()
        {
            string errorMessage = null;

            SetValidationError(@"SuggestedControlLocalizedName", errorMessage);
        }

        /// <summary>
        /// Validate IsBoundInDesigner.
        /// </summary>
        private void ValidateIsBoundInDesigner()
        {
            string errorMessage = null;

            SetValidationError(@"IsBoundInDesigner", errorMessage);
        }

        /// <summary>
        /// Validate EnumProperty.
        /// </summary>
        private void ValidateEnumProperty()
        {
            string errorMessage = null;

            SetValidationError(@"EnumProperty", errorMessage);
        }

        /// <summary>
        /// Validate IsPseudoProperty.
        /// </summary>
        private void ValidateIsPseudoProperty()
        {
            string errorMessage = null;

            SetValidationError(@"IsPseudoProperty", errorMessage);
        }

        /// <summary>
        /// Copy values to view data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            // The cast throws if the target is not a FormPropertyViewData. DisplayName,
            // SuggestedControl names, IsCopy, IsPseudoProperty, IsBoundInDesigner and
            // HandledByAutoGenerator are not written back to the data.
            var data = (FormPropertyViewData) viewData;

            data.PropertyName = PropertyName;
            data.PropertyType = PropertyType;
            data.ContextIsSource = ContextIsSource;
            data.RelationshipType = RelationshipType;
            data.RelationshipStereoType = RelationshipStereoType;
            data.ByteArrayFormat = ByteArrayFormat;
            data.LargeTextFormat = LargeTextFormat;
            data.LocalizationKey = LocalizationKey;
            data.IsArtifactRelationship = IsArtifactRelationship;
            data.IsOrderedRelationship = IsOrderedRelationship;
            data.IsReadOnly = IsReadOnly;
            data.PropertyDescription = PropertyDescription;
            data.IsCollectionProperty = IsCollectionProperty;
            data.RelationshipTargetTypes = RelationshipTargetTypes;
            data.CanRelationshipBeSourceOrTarget = CanRelationshipBeSourceOrTarget;
            // A null EnumProperty becomes null in the data.
            data.EnumProperty = EnumProperty?.GetViewData<QueryEnumPropertyViewData>();
        }

        /// <summary>
        /// Validate IsCopy.
        /// </summary>
        private void ValidateIsCopy()
        {
            string errorMessage = null;

            SetValidationError(@"IsCopy", errorMessage);
        }

        /// <summary>
        /// The description of the property.
        /// This value cannot be set in the UI.
        /// </summary>
        public string PropertyDescription
        {
            get => _propertyDescription;
            set
            {
                if (_propertyDescription != value)
                {
                    _propertyDescription = value;

                    Validate();
                    FirePropertyChanged(@"PropertyDescription");
                }
            }
        }

        /// <summary>
        /// Validate PropertyDescription.
        /// </summary>
        private void ValidatePropertyDescription()
        {
            string errorMessage = null;

            SetValidationError(@"PropertyDescription", errorMessage);
        }

        /// <summary>
        /// Sets the description of the property.
        /// </summary>
        private void SetPropertyDescription()
        {
            // Both the key and the name are required to build the description key; if either is
            // blank the description is cleared.
            if (!string.IsNullOrWhiteSpace(LocalizationKey) && !string.IsNullOrWhiteSpace(PropertyName))
            {
                // The description resource key is the property key with "|Description" appended;
                // for example, key "Order" gives "Order|Description".
                var descriptionKey = LocalizationKey + @"|Description";

                PropertyDescription = descriptionKey.GetLocalizedString(PropertyName);

                // A lookup that returns PropertyName is treated as "no description found" and
                // stored as null.
                if (PropertyDescription == PropertyName)
                {
                    PropertyDescription = null;
                }
            }
            else
            {
                PropertyDescription = null;
            }
        }

        /// <summary>
        /// The target types of the selected property.
        /// This value cannot be set in the UI.
        /// </summary>
        public Dictionary<string, string> RelationshipTargetTypes
        {
            get => _relationshipTargetTypes;
            set
            {
                // This is a reference comparison, so mutating the same dictionary in place raises
                // no notification.
                if (_relationshipTargetTypes != value)
                {
                    _relationshipTargetTypes = value;

                    Validate();
                    FirePropertyChanged(@"RelationshipTargetTypes");
                }
            }
        }

        /// <summary>
        /// Validate RelationshipTargetTypes.
        /// </summary>
        private void ValidateRelationshipTargetTypes()
        {
            string errorMessage = null;

            SetValidationError(@"RelationshipTargetTypes", errorMessage);
        }

        /// <summary>
        /// True if the property contains a collection.
        /// This value cannot be set in the UI.
        /// </summary>
        public bool IsCollectionProperty
        {
            get => _isCollectionProperty;
            set
            {
                if (_isCollectionProperty != value)
                {
                    _isCollectionProperty = value;

                    Validate();
                    FirePropertyChanged(@"IsCollectionProperty");
                }
            }
        }

        /// <summary>
        /// True if a relationship can be source and/or target.
        /// </summary>
        public bool CanRelationshipBeSourceOrTarget
        {
            get => _canRelationshipBeSourceOrTarget;
            set
            {
                if (_canRelationshipBeSourceOrTarget != value)
                {
                    _canRelationshipBeSourceOrTarget = value;

                    Validate();
                    FirePropertyChanged(@"CanRelationshipBeSourceOrTarget");
                }
            }
        }

        /// <summary>
        /// Validate IsCollectionProperty.
        /// </summary>
        private void ValidateIsCollectionProperty()
        {
            string errorMessage = null;

            SetValidationError(@"IsCollectionProperty", errorMessage);
        }

        private void ValidateCanRelationshipBeSourceOrTarget()
        {
            string errorMessage = null;

            SetValidationError(@"CanRelationshipBeSourceOrTarget", errorMessage);
        }

    }
}
