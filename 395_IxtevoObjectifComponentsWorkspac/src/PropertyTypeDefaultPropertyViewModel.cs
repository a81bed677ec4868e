/*
 * Edits the default value of a property type, kept in typed slots (string, bool, long, double,
 * enum value id) next to the selected enumeration value and its name. The constructor subscribes
 * to its own PropertyChanged so that value and selection edits set IsDirty on the grandparent view
 * model. CopyFromViewData loads every slot and then resolves the enum selection from a parent
 * StereoTypePropertyTypeViewModel. CopyToViewData writes the slots back and lets the selection
 * override the stored enum id and name. Each setter reruns the full Validate before or along with
 * its notification.
 */
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels
{
    #region Using

    using System.Collections.Generic;
    using System.Linq;

    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    #endregion Using

    [ViewModel(typeof(PropertyTypeDefaultPropertyViewData))]
    public class PropertyTypeDefaultPropertyViewModel : ValidatingViewModel
    {
        #region Fields

        private string _valueAsString;
        private bool? _valueAsBool;
        private long? _valueAsLong;
        private EntityId _valueAsEnumValueId;
        private EnumPropertyTypeValueViewModel _selectedEnumPropertyValueViewModel;
        private EntityId _propertyTypeId;
        private string _defaultEnumPropertyValueName;
        private double? _valueAsDouble;

        #endregion Fields

        #region Construction and Destruction

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyTypeDefaultPropertyViewModel" /> class.
        /// </summary>
        public PropertyTypeDefaultPropertyViewModel()
            : base()
        {
            // ValueAsString starts as an empty string rather than null, so loading a null value
            // later counts as a change and notifies.
            _valueAsString = string.Empty;

            // This handler sees every PropertyChanged raised by this instance, including the ones
            // fired from the setters during CopyFromViewData.
            this.PropertyChanged += (sender, e) =>
                {
                    // No change made while IsRefreshing is true marks anything dirty.
                    if (this.IsRefreshing)
                    {
                        return;
                    }

                    // Only ValueAsString, ValueAsBool, ValueAsLong, ValueAsDouble,
                    // ValueAsEnumValueId and SelectedEnumPropertyValueViewModel count. Changes to
                    // PropertyTypeId or DefaultEnumPropertyValueName never set the dirty flag.
                    if (!(e.PropertyName.StartsWith("ValueAs") || e.PropertyName == "SelectedEnumPropertyValueViewModel"))
                    {
                        return;
                    }

                    // The dirty flag belongs to the grandparent, so both parent levels must exist;
                    // if either is missing the change is dropped.
                    if (ParentViewModel == null || ParentViewModel.ParentViewModel == null)
                    {
                        return;
                    }

                    ParentViewModel.ParentViewModel.IsDirty = true;
                };
        }

        #endregion Construction and Destruction

        public EnumPropertyTypeValueViewModel SelectedEnumPropertyValueViewModel
        {
            get
            {
                return _selectedEnumPropertyValueViewModel;
            }

            // Unlike the value setters, this one only notifies on a change and never calls
            // Validate.
            set
            {
                if (_selectedEnumPropertyValueViewModel != value)
                {
                    _selectedEnumPropertyValueViewModel = value;
                    FirePropertyChanged("SelectedEnumPropertyValueViewModel");
                }
            }
        }

        /// <summary>
        /// Property ValueAsString (string) of PropertyTypeDefaultPropertyViewModel.
        /// </summary>
        /// <value>The ValueAsString.</value>
        public string ValueAsString
        {
            get
            {
                return _valueAsString;
            }

            set
            {
                // Equal strings skip both validation and notification.
                if (_valueAsString != value)
                {
                    string oldValue = _valueAsString;
                    _valueAsString = value;
                    Validate();
                    FirePropertyChanged("ValueAsString");
                }
            }
        }

        /// <summary>
        /// Property ValueAsBool (bool?) of PropertyTypeDefaultPropertyViewModel.
        /// </summary>
        /// <value>The ValueAsBool.</value>
        public bool? ValueAsBool
        {
            get
            {
                return _valueAsBool;
            }

            set
            {
                // The lifted != on bool? treats null and false as different, so going from null to
                // false validates and notifies.
                if (_valueAsBool != value)
                {
                    bool? oldValue = _valueAsBool;
                    _valueAsBool = value;
                    Validate();
                    FirePropertyChanged("ValueAsBool");
                }
            }
        }

        /// <summary>
        /// Property ValueAsLong (long?) of PropertyTypeDefaultPropertyViewModel.
        /// </summary>
        /// <value>The ValueAsLong.</value>
        public long? ValueAsLong
        {
            get
            {
                return _valueAsLong;
            }

            set
            {
                // Going from null to 0 counts as a change, because nullable comparison treats null
                // as different from every number.
                if (_valueAsLong != value)
                {
                    long? oldValue = _valueAsLong;
                    _valueAsLong = value;
                    Validate();
                    FirePropertyChanged("ValueAsLong");
                }
            }
        }

        /// <summary>
        /// Property ValueAsEnumValueId (EntityId) of PropertyTypeDefaultPropertyViewModel.
        /// </summary>
        /// <value>The ValueAsEnumValueId.</value>
        public EntityId ValueAsEnumValueId
        {
            get
            {
                return _valueAsEnumValueId;
            }

            // This setter always stores the new id and validates, even when the id is the same;
            // only the notification is conditional.
            set
            {
                EntityId oldValue = _valueAsEnumValueId;
                _valueAsEnumValueId = value;
                Validate();
                // Notifies when going from null to an id, or when the old id is not
                // EqualsIgnoreVersion-equal to the new one. Reassigning the same id with a
                // different version therefore raises nothing, and neither does null to null.
                if ((oldValue == null && _valueAsEnumValueId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_valueAsEnumValueId)))
                {
                    FirePropertyChanged("ValueAsEnumValueId");
                }
            }
        }

        /// <summary>
        /// Every setter except the selection calls this, so any single change reruns all eight
        /// checks.
        /// </summary>
        protected override void Validate()
        {
            ValidateValueAsString();
            ValidateValueAsBool();
            ValidateValueAsLong();
            ValidateValueAsEnumValueId();

            ValidatePropertyTypeId();
            ValidateSelectedEnumPropertyValueViewModel();
            ValidateDefaultEnumPropertyValueName();
            ValidateValueAsDouble();
        }

        #region Internal Validation

        /// <summary>
        /// Like the other Validate* helpers, this passes a null error under the property's own
        /// name.
        /// </summary>
        private void ValidateValueAsString()
        {
            string validationError = null;

            SetValidationError("ValueAsString", validationError);
        }

        private void ValidateValueAsBool()
        {
            string validationError = null;

            SetValidationError("ValueAsBool", validationError);
        }

        private void ValidateValueAsLong()
        {
            string validationError = null;

            SetValidationError("ValueAsLong", validationError);
        }

        private void ValidateValueAsEnumValueId()
        {
            string validationError = null;

            SetValidationError("ValueAsEnumValueId", validationError);
        }

        #endregion Internal Validation


        #region Copying

        /// <summary>
        /// The typed slots are assigned through their setters, so each load revalidates, and each
        /// change raises PropertyChanged and may set the grandparent dirty unless IsRefreshing is
        /// true. The selection is resolved last because it reads the ValueAsEnumValueId that was
        /// just loaded.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var localViewData = (PropertyTypeDefaultPropertyViewData)viewData;
            ValueAsEnumValueId = localViewData.ValueAsEnumValueId;
            ValueAsString = localViewData.ValueAsString;
            ValueAsBool = localViewData.ValueAsBool;
            ValueAsLong = localViewData.ValueAsLong;
            PropertyTypeId = localViewData.PropertyTypeId;
            DefaultEnumPropertyValueName = localViewData.DefaultEnumPropertyValueName;
            ValueAsDouble = localViewData.ValueAsDouble;

            // The selection can only be resolved when the parent is a stereotype property type of
            // enumeration type with a loaded enumeration view; otherwise
            // SelectedEnumPropertyValueViewModel keeps its previous value, unless the id is null,
            // which clears it.
            if (ValueAsEnumValueId == null)
            {
                SelectedEnumPropertyValueViewModel = null;
            }

            if (ParentViewModel is StereoTypePropertyTypeViewModel)
            {
                var stpvm = (StereoTypePropertyTypeViewModel)ParentViewModel;
                if (stpvm.Type == PropertyTypeType.PTT_ENUMPROPERTY && stpvm.EnumPropertyTypeView != null && ValueAsEnumValueId != null)
                {
                    // When all three conditions hold but no value in the enumeration view matches
                    // ignoring version, FirstOrDefault returns null and the selection is cleared.
                    SelectedEnumPropertyValueViewModel = stpvm.EnumPropertyTypeView.Values.Where(v => v.EntityId.EqualsIgnoreVersion(ValueAsEnumValueId)).FirstOrDefault();
                }
            }
        }

        /// <summary>
        /// The typed slots are copied as they stand. DefaultEnumPropertyValueName is written only
        /// when there is a selection; otherwise the view data keeps its own value for it.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var localViewData = (PropertyTypeDefaultPropertyViewData)viewData;
            localViewData.ValueAsEnumValueId = ValueAsEnumValueId;
            localViewData.ValueAsString = ValueAsString;
            localViewData.ValueAsBool = ValueAsBool;
            localViewData.ValueAsLong = ValueAsLong;
            localViewData.ValueAsDouble = ValueAsDouble;
            localViewData.PropertyTypeId = PropertyTypeId;

            // The selection wins over the stored id: if ValueAsEnumValueId is A and the selection
            // has id B and name "Red", the view data ends up with B and "Red".
            if (SelectedEnumPropertyValueViewModel != null)
            {
                localViewData.DefaultEnumPropertyValueName = SelectedEnumPropertyValueViewModel.Name;
                localViewData.ValueAsEnumValueId = SelectedEnumPropertyValueViewModel.EntityId;
            }
        }

        /// <summary>
        /// Yields up to three ids in a fixed order (own id, enum value id, property type id) and
        /// skips each one that is null.
        /// </summary>
        protected override IEnumerable<RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (ValueAsEnumValueId != null)
            {
                yield return ValueAsEnumValueId;
            }

            if (PropertyTypeId != null)
            {
                yield return PropertyTypeId;
            }
        }
        #endregion

        /// <summary>
        /// Property PropertyTypeId (EntityId) of PropertyTypeDefaultPropertyViewModel.
        /// </summary>
        /// <value>The PropertyTypeId.</value>
        public EntityId PropertyTypeId
        {
            get
            {
                return _propertyTypeId;
            }

            set
            {
                // As with ValueAsEnumValueId, the value is always stored and validated, and
                // PropertyChanged is raised only for a null-to-id change or an id that differs
                // ignoring version.
                EntityId oldValue = _propertyTypeId;
                _propertyTypeId = value;
                Validate();
                if ((oldValue == null && _propertyTypeId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_propertyTypeId)))
                {
                    FirePropertyChanged("PropertyTypeId");
                }
            }
        }

        #region Internal Validation

        private void ValidatePropertyTypeId()
        {
            string validationError = null;

            SetValidationError("PropertyTypeId", validationError);
        }
        #endregion

        /// <summary>
        /// Property DefaultEnumPropertyValueName (string) of PropertyTypeDefaultPropertyViewModel.
        /// </summary>
        /// <value>The DefaultEnumPropertyValueName.</value>
        public string DefaultEnumPropertyValueName
        {
            get
            {
                return _defaultEnumPropertyValueName;
            }

            set
            {
                // The value is set by CopyFromViewData, and the selection feeds it back to the
                // view data in CopyToViewData; the setter itself never touches the selection.
                if (_defaultEnumPropertyValueName != value)
                {
                    string oldValue = _defaultEnumPropertyValueName;
                    _defaultEnumPropertyValueName = value;
                    Validate();
                    FirePropertyChanged("DefaultEnumPropertyValueName");
                }
            }
        }

        #region Internal Validation

        private void ValidateSelectedEnumPropertyValueViewModel()
        {
            string validationError = null;

            SetValidationError("SelectedEnumPropertyValueViewModel", validationError);
        }

        private void ValidateDefaultEnumPropertyValueName()
        {
            string validationError = null;

            SetValidationError("DefaultEnumPropertyValueName", validationError);
        }
        #endregion

        /// <summary>
        /// Property ValueAsDouble (double?) of PropertyTypeDefaultPropertyViewModel.
        /// </summary>
        /// <value>The ValueAsDouble.</value>
        public double? ValueAsDouble
        {
            get
            {
                return _valueAsDouble;
            }

            set
            {
                // With the lifted != on double?, assigning NaN over NaN still counts as a change
                // and notifies again, while null over null does not.
                if (_valueAsDouble != value)
                {
                    double? oldValue = _valueAsDouble;
                    _valueAsDouble = value;
                    Validate();
                    FirePropertyChanged("ValueAsDouble");
                }
            }
        }

        #region Internal Validation

        private void ValidateValueAsDouble()
        {
            string validationError = null;

            SetValidationError("ValueAsDouble", validationError);
        }
        #endregion
    }
}
