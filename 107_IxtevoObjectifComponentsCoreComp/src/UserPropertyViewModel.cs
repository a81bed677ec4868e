/*
 * Holds one user property value for editing. It has one typed slot per kind of value (string,
 * bool, long, double, date, byte array, enum value id, reference) plus metadata copied from its
 * property type. CopyFromViewData loads everything through the setters, and CopyToViewData writes
 * the editable values and the property type name, type and id back. Value setters call Validate,
 * which reruns every per-property check; only the string, bool, long, enum value id and double
 * checks can report an error, and each does so only for the PropertyTypetype it is tied to.
 * ReferenceContext derives a UserPropertyReferenceContext from the top-most view model and the
 * accepted stereotype hierarchy.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Linq;
using System;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// Links this view model to UserPropertyViewData, the type both copy methods cast their
    /// argument to.
    /// </summary>
    [ViewModel(typeof(UserPropertyViewData))]
    public class UserPropertyViewModel : ValidatingViewModel
    {
        private string _valueAsString;
        private bool? _valueAsBool;
        private long? _valueAsLong;
        private string _propertyTypeName;
        private EntityId _propertyTypeId;
        /// <summary>
        /// Its setter keeps the stored id when given null, so once set it can only be replaced by
        /// another non-null id.
        /// </summary>
        private EntityId _valueAsEnumValueId;
        /// <summary>
        /// Selects which value slot Validate requires to be filled; its own setter does not
        /// validate.
        /// </summary>
        private PropertyTypeType _propertyTypetype;
        private string _valueAsReferenceName;
        private EntityId _valueAsReferenceId;
        private bool _propertyTypeIsHidden;
        private byte[] _valueAsByteArray;
        private string _valueAsByteArrayName;
        private DateTime? _valueAsDateTime;
        private ByteArrayFormat _byteArrayFormat;
        private LargeTextFormat _largeTextFormat;
        private double? _valueAsDouble;
        private string _acceptedStereoTypeHierarchicalId;
        private string _acceptedStereoTypeName;
        private EntityId _acceptedStereoTypeId;
        private string _acceptedStereoTypeHierarchy;

        /// <summary>
        /// Fields keep their defaults until CopyFromViewData fills them; no validation runs here.
        /// </summary>
        public UserPropertyViewModel() { }

        public string ValueAsString
        {
            get { return _valueAsString; }
            // Validate runs before PropertyChanged, so handlers already see the updated validation
            // errors. Strings compare by value, so an equal string neither validates nor notifies.
            set
            {
                if (_valueAsString != value)
                {
                    string oldValueAsString = _valueAsString;
                    _valueAsString = value;
                    Validate();
                    FirePropertyChanged(nameof(ValueAsString));
                }
            }
        }

        public bool? ValueAsBool
        {
            get { return _valueAsBool; }
            // Nullable comparison treats null as distinct from both false and true, so moving from
            // null to false counts as a change and revalidates.
            set
            {
                if (_valueAsBool != value)
                {
                    bool? oldValueAsBool = _valueAsBool;
                    _valueAsBool = value;
                    Validate();
                    FirePropertyChanged(nameof(ValueAsBool));
                }
            }
        }

        public long? ValueAsLong
        {
            get { return _valueAsLong; }
            set
            {
                if (_valueAsLong != value)
                {
                    long? oldValueAsLong = _valueAsLong;
                    _valueAsLong = value;
                    Validate();
                    FirePropertyChanged(nameof(ValueAsLong));
                }
            }
        }

        /// <summary>
        /// Internal shortcut with the same effect as the internal setter, which raises the change
        /// but does not validate.
        /// </summary>
        internal void SetPropertyTypeName(string newPropertyTypeNameValue)
        {
            PropertyTypeName = newPropertyTypeNameValue;
        }

        public string PropertyTypeName
        {
            get
            {
                return _propertyTypeName;
            }
            // No Validate call here, since the name check never reports an error.
            internal set
            {
                if (_propertyTypeName != value)
                {
                    _propertyTypeName = value;
                    FirePropertyChanged(nameof(PropertyTypeName));
                }
            }
        }

        public EntityId PropertyTypeId
        {
            get { return _propertyTypeId; }
            // There is no equality guard, so every assignment reruns Validate, even with the same
            // id.
            set
            {
                EntityId oldPropertyTypeId = _propertyTypeId;
                _propertyTypeId = value;
                Validate();
                // The event only reflects a change ignoring version. Old null and new id raises
                // it, and so does old id A with new id B. If EqualsIgnoreVersion reports old and
                // new equal, the new id is stored without an event; null to null raises nothing.
                if(oldPropertyTypeId == null && _propertyTypeId != null || oldPropertyTypeId != null && !oldPropertyTypeId.EqualsIgnoreVersion(_propertyTypeId))
                {
                    FirePropertyChanged(nameof(PropertyTypeId));
                }
            }
        }

        /// <summary>
        /// Recomputes the errors of all properties on each call, not only the one that changed.
        /// Checks without a rule still pass null to SetValidationError, which clears any error
        /// stored earlier under that property name.
        /// </summary>
        protected override void Validate()
        {
            ValidateValueAsString();

            ValidateValueAsBool();

            ValidateValueAsLong();

            ValidatePropertyTypeName();

            ValidatePropertyTypeId();

            ValidateValueAsEnumValueId();

            ValidatePropertyTypetype();

            ValidateValueAsReferenceName();

            ValidateValueAsReferenceId();

            ValidatePropertyTypeIsHidden();

            ValidateValueAsByteArray();

            ValidateValueAsByteArrayName();

            ValidateValueAsDateTime();

            ValidateByteArrayFormat();

            ValidateLargeTextFormat();

            ValidateValueAsDouble();

            ValidateAcceptedStereoTypeName();

            ValidateAcceptedStereoTypeId();

            ValidateAcceptedStereoTypeHierarchicalId();

            ValidateAcceptedStereoTypeHierarchy();
        }

        private void ValidateValueAsString()
        {
            string errorMessage = null;
            // Applies only to the string type. Null and "" fail, while whitespace-only text
            // passes. The message, German for "this property must not be empty", is shared by
            // every check that can fail.
            if (_propertyTypetype == PropertyTypeType.PTT_STRINGPROPERTY && String.IsNullOrEmpty(ValueAsString))
            {
                errorMessage = "Diese Eigenschaft darf nicht leer sein";
            }
            SetValidationError(nameof(ValueAsString), errorMessage);
        }

        private void ValidateValueAsBool()
        {
            string errorMessage = null;
            // Only a missing value fails for the boolean type; false is accepted.
            if (_propertyTypetype == PropertyTypeType.PTT_BOOLEANPROPERTY)
            {
                if (!ValueAsBool.HasValue)
                {
                    errorMessage = "Diese Eigenschaft darf nicht leer sein";
                }
            }
            SetValidationError(nameof(ValueAsBool), errorMessage);
        }


        private void ValidateValueAsLong()
        {
            string errorMessage = null;
            // Only a missing value fails for the numeric type; zero and negative numbers pass.
            if (_propertyTypetype == PropertyTypeType.PTT_NUMERICPROPERTY)
            {
                if (!ValueAsLong.HasValue)
                {
                    errorMessage = "Diese Eigenschaft darf nicht leer sein";
                }
            }
            SetValidationError(nameof(ValueAsLong), errorMessage);
        }

        /// <summary>
        /// Order matters here. PropertyTypeId is assigned before PropertyTypetype, so its Validate
        /// runs against the previous type, and the PropertyTypetype setter does not validate.
        /// ValueAsEnumValueId comes next and always calls Validate, so from there on the errors
        /// follow the new type, even when later value setters see unchanged values and skip
        /// validation.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var specificViewData = (UserPropertyViewData)viewData;

            this.PropertyTypeName = specificViewData.PropertyTypeName;
            this.PropertyTypeId = specificViewData.PropertyTypeId;
            this.PropertyTypetype = specificViewData.PropertyTypetype;
            // A null enum value id in the view data keeps the id this view model already holds.
            this.ValueAsEnumValueId = specificViewData.ValueAsEnumValueId;
            this.ValueAsString = specificViewData.ValueAsString;
            this.ValueAsBool = specificViewData.ValueAsBool;
            this.ValueAsLong = specificViewData.ValueAsLong;
            this.ValueAsReferenceName = specificViewData.ValueAsReferenceName;
            this.ValueAsReferenceId = specificViewData.ValueAsReferenceId;
            this.PropertyTypeIsHidden = specificViewData.PropertyTypeIsHidden;
            this.ValueAsByteArray = specificViewData.ValueAsByteArray;
            this.ValueAsByteArrayName = specificViewData.ValueAsByteArrayName;
            this.ValueAsDateTime = specificViewData.ValueAsDateTime;
            this.ByteArrayFormat = specificViewData.ByteArrayFormat;
            this.LargeTextFormat = specificViewData.LargeTextFormat;
            this.ValueAsDouble = specificViewData.ValueAsDouble;
            this.AcceptedStereoTypeName = specificViewData.AcceptedStereoTypeName;
            this.AcceptedStereoTypeId = specificViewData.AcceptedStereoTypeId;
            this.AcceptedStereoTypeHierarchicalId = specificViewData.AcceptedStereoTypeHierarchicalId;
            this.AcceptedStereoTypeHierarchy = specificViewData.AcceptedStereoTypeHierarchy;
        }

        /// <summary>
        /// Casts like CopyFromViewData. It writes back the typed values, the enum value id, the
        /// reference id and the property type name, type and id. The reference name, hidden flag,
        /// both formats and the accepted stereotype data are not copied back.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var specificViewData = (UserPropertyViewData)viewData;

            // Die ViewData muss für alle Eigenschaften, die auf der ViewModel-Seite
            // vom Anwender geändert werden können, mit den Werten des ViewModel
            // gefüllt werden

            specificViewData.PropertyTypeId = this.PropertyTypeId;
            specificViewData.ValueAsEnumValueId = this.ValueAsEnumValueId;
            specificViewData.ValueAsString = this.ValueAsString;
            specificViewData.ValueAsBool = this.ValueAsBool;
            specificViewData.ValueAsLong = this.ValueAsLong;
            specificViewData.ValueAsByteArray = this.ValueAsByteArray;
            specificViewData.ValueAsByteArrayName = this.ValueAsByteArrayName;
            specificViewData.ValueAsDateTime = this.ValueAsDateTime;
            specificViewData.ValueAsDouble = this.ValueAsDouble;
            specificViewData.PropertyTypeName = this.PropertyTypeName;
            specificViewData.PropertyTypetype = this.PropertyTypetype;
            specificViewData.ValueAsReferenceId = this.ValueAsReferenceId;
        }
        /// <summary>
        /// Lazy iterator that yields up to five ids in a fixed order, starting with the own
        /// EntityId, and skips each one that is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (PropertyTypeId != null)
            {
                yield return PropertyTypeId;
            }
            if (ValueAsEnumValueId != null)
            {
                yield return ValueAsEnumValueId;
            }
            if (ValueAsReferenceId != null)
            {
                yield return ValueAsReferenceId;
            }
            if (AcceptedStereoTypeId != null)
            {
                yield return AcceptedStereoTypeId;
            }
        }

        /// <summary>
        /// Has no rule, so it only clears any error stored under PropertyTypeName.
        /// </summary>
        private void ValidatePropertyTypeName()
        {
            string errorMessage = null;
            SetValidationError(nameof(PropertyTypeName), errorMessage);
        }

        private void ValidatePropertyTypeId()
        {
            string errorMessage = null;
            SetValidationError(nameof(PropertyTypeId), errorMessage);
        }




        public EntityId ValueAsEnumValueId 
        {
            get { return _valueAsEnumValueId; }
            // Unlike the string and number setters there is no equality guard, so Validate runs on
            // every assignment.
            set
            {
                EntityId oldValueAsEnumValueId = _valueAsEnumValueId;
                _valueAsEnumValueId = value;


                // a null value never clears an already set value
                if (value == null && oldValueAsEnumValueId != null)
                {
                    _valueAsEnumValueId = oldValueAsEnumValueId;
                }

                Validate();
                // The test uses the stored value after a possible restore. Old A and new B raises
                // the event. Null to null raises nothing. A null assignment over A keeps A.
                if (oldValueAsEnumValueId == null && _valueAsEnumValueId != null || oldValueAsEnumValueId != null && !oldValueAsEnumValueId.EqualsIgnoreVersion(_valueAsEnumValueId))
                {
                    FirePropertyChanged(nameof(ValueAsEnumValueId));
                }
            }
        }


        private void ValidateValueAsEnumValueId()
        {
            string errorMessage = null;
            // The enum value id is required when the type is PTT_ELEMENTREFERENCEPROPERTY; for
            // every other type the error is cleared.
            if (_propertyTypetype == PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY)
            {
                if (_valueAsEnumValueId == null)
                {
                    errorMessage = "Diese Eigenschaft darf nicht leer sein";
                }
            }
            SetValidationError(nameof(ValueAsEnumValueId), errorMessage);            
        }

        /// <summary>
        /// Sets the id first and then the name, so two events can fire. The id assignment always
        /// revalidates, while the name assignment revalidates only when the name differs.
        /// </summary>
        public void UpdateValueAsReference(EntityId id, string name)
        {
            ValueAsReferenceId = id;
            ValueAsReferenceName = name;
        }

        internal void SetPropertyTypetype(PropertyTypeType newPropertyTypetypeValue)
        {
            PropertyTypetype = newPropertyTypetypeValue;
        }

        public PropertyTypeType PropertyTypetype
        {
            get
            {
                return _propertyTypetype;
            }
            // Changing the type raises the event but does not revalidate. Existing errors keep
            // their result for the old type until a setter that calls Validate runs.
            internal set
            {
                if (_propertyTypetype != value)
                {
                    _propertyTypetype = value;
                    FirePropertyChanged(nameof(PropertyTypetype));
                }
            }
        }





        private void ValidatePropertyTypetype()
        {
            string errorMessage = null;
            SetValidationError(nameof(PropertyTypetype), errorMessage);
        }




        public string ValueAsReferenceName
        {
            get { return _valueAsReferenceName; }
            set
            {
                if (_valueAsReferenceName != value)
                {
                    string oldValueAsReferenceName = _valueAsReferenceName;
                    _valueAsReferenceName = value;
                    Validate();
                    FirePropertyChanged(nameof(ValueAsReferenceName));
                }
            }
        }

        public EntityId ValueAsReferenceId
        {
            get { return _valueAsReferenceId; }
            // No equality guard, so Validate runs even when the same id is assigned again; the
            // event follows the same ignore-version rule as PropertyTypeId.
            set
            {
                EntityId oldValueAsReferenceId = _valueAsReferenceId;
                _valueAsReferenceId = value;
                Validate();
                if (oldValueAsReferenceId == null && _valueAsReferenceId != null || oldValueAsReferenceId != null && !oldValueAsReferenceId.EqualsIgnoreVersion(_valueAsReferenceId))
                {
                    FirePropertyChanged(nameof(ValueAsReferenceId));
                }
            }
        }


        private void ValidateValueAsReferenceName()
        {
            string errorMessage = null;
            SetValidationError(nameof(ValueAsReferenceName), errorMessage);
        }

        private void ValidateValueAsReferenceId()
        {
            string errorMessage = null;
            SetValidationError(nameof(ValueAsReferenceId), errorMessage);
        }



        public bool PropertyTypeIsHidden
        {
            get
            {
                return _propertyTypeIsHidden;
            }
            internal set
            {
                if (_propertyTypeIsHidden != value)
                {
                    _propertyTypeIsHidden = value;
                    FirePropertyChanged(nameof(PropertyTypeIsHidden));
                }
            }
        }

        private void ValidatePropertyTypeIsHidden()
        {
            string errorMessage = null;
            SetValidationError(nameof(PropertyTypeIsHidden), errorMessage);
        }

        public byte[] ValueAsByteArray
        {
            get { return _valueAsByteArray; }
            set
            {
                // Arrays compare by reference. A new array with identical bytes counts as a
                // change, while bytes edited in place in the held array raise nothing.
                if (_valueAsByteArray != value)
                {
                    byte[] oldValueAsByteArray = _valueAsByteArray;
                    _valueAsByteArray = value;
                    Validate();
                    FirePropertyChanged(nameof(ValueAsByteArray));
                }
            }
        }

        public string ValueAsByteArrayName
        {
            get { return _valueAsByteArrayName; }
            set
            {
                if (_valueAsByteArrayName != value)
                {
                    string oldValueAsByteArrayName = _valueAsByteArrayName;
                    _valueAsByteArrayName = value;
                    Validate();
                    FirePropertyChanged(nameof(ValueAsByteArrayName));
                }
            }
        }

        private void ValidateValueAsByteArray()
        {
            string errorMessage = null;
            SetValidationError(nameof(ValueAsByteArray), errorMessage);
        }

        private void ValidateValueAsByteArrayName()
        {
            string errorMessage = null;
            SetValidationError(nameof(ValueAsByteArrayName), errorMessage);
        }

        public DateTime? ValueAsDateTime
        {
            get { return _valueAsDateTime; }
            set
            {
                // DateTime equality compares ticks only, so a value that differs just in Kind is
                // treated as unchanged and neither validates nor notifies.
                if (_valueAsDateTime != value)
                {
                    DateTime? oldValueAsDateTime = _valueAsDateTime;
                    _valueAsDateTime = value;
                    Validate();
                    FirePropertyChanged(nameof(ValueAsDateTime));
                }
            }
        }

        private void ValidateValueAsDateTime()
        {
            string errorMessage = null;
            SetValidationError(nameof(ValueAsDateTime), errorMessage);
        }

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
                    FirePropertyChanged(nameof(ByteArrayFormat));
                }
            }
        }

        private void ValidateByteArrayFormat()
        {
            string errorMessage = null;
            SetValidationError(nameof(ByteArrayFormat), errorMessage);
        }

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
                    FirePropertyChanged(nameof(LargeTextFormat));
                }
            }
        }

        internal void SetPropertyTypeIsHidden(bool propertyTypeIsHidden)
        {
            PropertyTypeIsHidden = propertyTypeIsHidden;
        }

        internal void SetByteArrayFormat(ByteArrayFormat byteArrayFormat)
        {
            ByteArrayFormat = byteArrayFormat;
        }

        internal void SetLargeTextFormat(LargeTextFormat largeTextFormat)
        {
            LargeTextFormat = largeTextFormat;
        }

        private void ValidateLargeTextFormat()
        {
            string errorMessage = null;
            SetValidationError(nameof(LargeTextFormat), errorMessage);
        }

        public double? ValueAsDouble
        {
            get { return _valueAsDouble; }
            set
            {
                // Lifted != is true for NaN against NaN, so assigning NaN while NaN is stored
                // still validates and raises the event.
                if (_valueAsDouble != value)
                {
                    double? oldValueAsDouble = _valueAsDouble;
                    _valueAsDouble = value;
                    Validate();
                    FirePropertyChanged(nameof(ValueAsDouble));
                }
            }
        }

        private void ValidateValueAsDouble()
        {
            string errorMessage = null;
            // Only a missing value fails for the double type; NaN and zero are accepted.
            if (_propertyTypetype == PropertyTypeType.PTT_DOUBLEPROPERTY)
            {
                if (!ValueAsDouble.HasValue)
                {
                    errorMessage = "Diese Eigenschaft darf nicht leer sein";
                }
            }
            SetValidationError(nameof(ValueAsDouble), errorMessage);
        }

        private void ValidateAcceptedStereoTypeName()
        {
            string errorMessage = null;
            SetValidationError(nameof(AcceptedStereoTypeName), errorMessage);
        }

        private void ValidateAcceptedStereoTypeId()
        {
            string errorMessage = null;
            SetValidationError(nameof(AcceptedStereoTypeId), errorMessage);
        }

        public string AcceptedStereoTypeName
        {
            get
            {
                return _acceptedStereoTypeName;
            }
            internal set
            {
                if (_acceptedStereoTypeName != value)
                {
                    _acceptedStereoTypeName = value;
                    FirePropertyChanged(nameof(AcceptedStereoTypeName));
                }
            }
        }

        public string AcceptedStereoTypeHierarchicalId
        {
            get { return _acceptedStereoTypeHierarchicalId; }
            // Public and validating, unlike AcceptedStereoTypeName and AcceptedStereoTypeId, whose
            // setters are internal and skip Validate.
            set
            {
                if (_acceptedStereoTypeHierarchicalId != value)
                {
                    string oldAcceptedStereoTypeHierarchicalId = _acceptedStereoTypeHierarchicalId;
                    _acceptedStereoTypeHierarchicalId = value;
                    Validate();
                    FirePropertyChanged(nameof(AcceptedStereoTypeHierarchicalId));
                }
            }
        }

        public EntityId AcceptedStereoTypeId
        {
            get
            {
                return _acceptedStereoTypeId;
            }
            // Follows the same store-always, notify-on-real-change rule as PropertyTypeId, but
            // without calling Validate.
            internal set
            {
                EntityId oldAcceptedStereoTypeId = _acceptedStereoTypeId;
                _acceptedStereoTypeId = value;
                if (oldAcceptedStereoTypeId == null && _acceptedStereoTypeId != null || oldAcceptedStereoTypeId != null && !oldAcceptedStereoTypeId.EqualsIgnoreVersion(_acceptedStereoTypeId))
                {
                    FirePropertyChanged(nameof(AcceptedStereoTypeId));
                }
            }
        }

        private void ValidateAcceptedStereoTypeHierarchicalId()
        {
            string errorMessage = null;
            SetValidationError(nameof(AcceptedStereoTypeHierarchicalId), errorMessage);
        }

        public string AcceptedStereoTypeHierarchy
        {
            get { return _acceptedStereoTypeHierarchy; }
            // Public and validating, so changing the hierarchy can change the result of
            // ReferenceContext; this setter itself raises a change only for this property.
            set
            {
                if (_acceptedStereoTypeHierarchy != value)
                {
                    _acceptedStereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged(nameof(AcceptedStereoTypeHierarchy));
                }
            }
        }

        private void ValidateAcceptedStereoTypeHierarchy()
        {
            string errorMessage = null;
            SetValidationError(nameof(AcceptedStereoTypeHierarchy), errorMessage);
        }

        /// <summary>
        /// Computed on every read and not stored, so it reflects the current hierarchy and top-most
        /// view model.
        /// </summary>
        public UserPropertyReferenceContext ReferenceContext
        {
            get
            {
                var viewModel = TopMostViewModel;
                if (viewModel != null)
                {
                    // Uses the top-most view model's own EntityId and falls back to its
                    // OwnerEntityId when that is null.
                    var mainEntityId = viewModel.EntityId ?? viewModel.OwnerEntityId;
                    // An organization context wins over anything in the hierarchy string.
                    if (mainEntityId != null && mainEntityId.ContextKind == ContextKind.Organization)
                    {
                        return UserPropertyReferenceContext.ElementFromOrganization;
                    }
                }

                if (string.IsNullOrWhiteSpace(AcceptedStereoTypeHierarchy))
                {
                    return UserPropertyReferenceContext.ElementOrActivity;
                }

                // Takes the segment after the last '|'. "Element|ProjectUser" gives "ProjectUser".
                // "ProjectUser|Element" gives "Element". "Element|" gives an empty segment. A
                // hierarchy without '|' yields itself.
                var lastValueOfHierarchyString = AcceptedStereoTypeHierarchy.Split('|').LastOrDefault();

                // Needs an exact, case-sensitive match, so "projectuser" or " ProjectUser" falls
                // back to ElementOrActivity.
                if (string.IsNullOrWhiteSpace(lastValueOfHierarchyString) || lastValueOfHierarchyString != "ProjectUser")
                {
                    return UserPropertyReferenceContext.ElementOrActivity;
                }

                return UserPropertyReferenceContext.ProjectUser;
            }
        }
    }
}
