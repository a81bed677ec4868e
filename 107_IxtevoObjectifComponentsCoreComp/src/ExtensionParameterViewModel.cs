/*
 * Edits one extension parameter: a name, a type, and a value held in one of four type-specific
 * fields, plus built-in, dynamic, required and secret flags. Most setters run the full Validate
 * pass before raising their notification, and only the name rule can produce an error. Changing
 * Type wipes every value field, which is why CopyFromViewData assigns the plain values again after
 * Type. Secret values are held as SecureString and turned into a plain string only in
 * CopyToViewData; the secret-changed flag is set when ValueAsSecret changes and reset at the end
 * of each load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using System.Security;
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(ExtensionParameterViewData))]
    public class ExtensionParameterViewModel : ValidatingViewModel
    {
        #region Propertys

        /// <summary>
        /// Looked up again on every read; the SemanticName setter raises no change notification for
        /// this property.
        /// </summary>
        public string LocalizedSemanticName => LocalizationService.Localize(SemanticName);

        /// <summary>
        /// Set during load for parameters that already have an EntityId and are of Secret type; its
        /// setter skips Validate, and it is not written back to the view data.
        /// </summary>
        private bool _isExistingSecret;
        public bool IsExistingSecret
        {
            get => _isExistingSecret;
            set
            {
                if (_isExistingSecret != value)
                {
                    _isExistingSecret = value;
                    FirePropertyChanged(nameof(IsExistingSecret));
                }
            }
        }

        private string _name;
        public string Name
        {
            get => _name;
            set
            {
                // Unchanged values return early; otherwise Validate runs before the notification,
                // so the error state is already updated when listeners hear of the change.
                if (_name != value)
                {
                    var oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        private bool _isBuiltIn;
        public bool IsBuiltIn
        {
            get => _isBuiltIn;
            set
            {
                if (_isBuiltIn != value)
                {
                    var oldValue = _isBuiltIn;
                    _isBuiltIn = value;
                    Validate();
                    FirePropertyChanged(nameof(IsBuiltIn));
                }
            }
        }

        private string _valueAsString;
        public string ValueAsString
        {
            get => _valueAsString;
            set
            {
                if (_valueAsString != value)
                {
                    var oldValue = _valueAsString;
                    _valueAsString = value;
                    Validate();
                    FirePropertyChanged(nameof(ValueAsString));
                }
            }
        }

        private bool? _valueAsBool;
        public bool? ValueAsBool
        {
            get => _valueAsBool;
            set
            {
                bool? oldValue = _valueAsBool;
                bool? newValue = value;
                // Nullable comparison is lifted: null equals null and differs from any value.
                if (oldValue != newValue)
                {
                    oldValue = _valueAsBool;
                    _valueAsBool = value;
                    Validate();
                    FirePropertyChanged(nameof(ValueAsBool));
                }
            }
        }

        private double? _valueAsDouble;
        public double? ValueAsDouble
        {
            get => _valueAsDouble;
            set
            {
                double? oldValue = _valueAsDouble;
                double? newValue = value;
                // For double?, a stored NaN never equals a new NaN, so assigning NaN again counts
                // as a change every time.
                if (oldValue != newValue)
                {
                    oldValue = _valueAsDouble;
                    _valueAsDouble = value;
                    Validate();
                    FirePropertyChanged(nameof(ValueAsDouble));
                }
            }
        }

        private SecureString _valueAsSecret;
        public SecureString ValueAsSecret
        {
            get => _valueAsSecret;
            set
            {
                // SecureString is compared by reference here, so a new instance with the same
                // characters still counts as a change and marks the secret as changed.
                if (!ReferenceEquals(_valueAsSecret, value))
                {
                    _valueAsSecret = value;
                    _hasValueAsSecretChanged = true; //if this property is set, the user has changed the value
                    Validate();
                    FirePropertyChanged(nameof(ValueAsSecret));
                    // The flag was set through its field, which bypasses its own setter, so its
                    // notification is raised here by hand.
                    FirePropertyChanged(nameof(HasValueAsSecretChanged));
                }
            }
        }

        private ExtensionParameterType _type;
        public ExtensionParameterType Type
        {
            get => _type;
            set
            {
                if (_type != value)
                {
                    var oldValue = _type;
                    _type = value;
                    // Each value field is cleared through its setter, and each setter runs
                    // Validate and notifies; clearing a non-null ValueAsSecret also sets the
                    // secret-changed flag. Example: switching a Secret parameter that holds a
                    // value to another type leaves HasValueAsSecretChanged true.
                    ValueAsString = null;
                    ValueAsBool = null;
                    ValueAsDouble = null;
                    ValueAsSecret = null;
                    Validate();
                    FirePropertyChanged(nameof(Type));
                }
            }
        }
        #endregion Propertys

        #region Constructor

        public ExtensionParameterViewModel()
        {
            // Validating at construction puts the empty-name error in place before any property is
            // set, since Name starts as null.
            Validate();
        }

        /// <summary>
        /// Reads the base validity without the PropagateDialogValidation step that IsValid performs
        /// first.
        /// </summary>
        public bool SelfAndChildrenAreValid
        {
            get
            {
                return base.IsValid;
            }
        }

        public override bool IsValid
        {
            get
            {
                // Runs PropagateDialogValidation on every read, before the base result is
                // returned.
                PropagateDialogValidation();
                return base.IsValid;
            }
        }
        #endregion Constructor

        #region Validate

        /// <summary>
        /// Runs every validator on each property change; all but ValidateName set a null error,
        /// which clears any earlier message for that property.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateIsBuiltIn();
            ValidateValueAsString();
            ValidateValueAsBool();
            ValidateValueAsDouble();
            ValidateType();
            ValidateValueAsSecret();
            ValidateIsExistingSecret();
            ValidateSemanticName();
            ValidateIsDynamic();
            ValidateIsRequired();
            ValidateHasValueAsSecretChanged();
            ValidateHasValueAsSecret();
        }

        private void ValidateName()
        {
            string errorMessage = null;

            if (string.IsNullOrWhiteSpace(_name))
            {
                errorMessage = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
            }

            // This check runs after the empty check and overwrites its message. Example: "  "
            // fails both checks, so the whitespace message wins; "my param" fails only this one;
            // null gets only the empty-name message.
            if (_name != null && _name.Any(char.IsWhiteSpace))
            {
                errorMessage = LocalizationService.Localize("ExtensionDialog_Validation_ParameterNameContainsWhiteSpace");
            }

            SetValidationError(nameof(Name), errorMessage);
        }

        private void ValidateIsBuiltIn()
        {
            string errorMessage = null;
            SetValidationError(nameof(IsBuiltIn), errorMessage);
        }

        private void ValidateValueAsString()
        {
            string errorMessage = null;
            SetValidationError(nameof(ValueAsString), errorMessage);
        }

        private void ValidateValueAsBool()
        {
            string errorMessage = null;
            SetValidationError(nameof(ValueAsBool), errorMessage);
        }

        private void ValidateValueAsDouble()
        {
            string errorMessage = null;
            SetValidationError(nameof(ValueAsDouble), errorMessage);
        }

        private void ValidateType()
        {
            string errorMessage = null;
            SetValidationError(nameof(Type), errorMessage);
        }
        #endregion Validate

        #region CopyFromViewData()

        protected override void CopyFromViewData(ViewData viewData)
        {
            ExtensionParameterViewData extensionParameterViewData = (ExtensionParameterViewData)viewData;
            // Each assignment goes through a setter, so Validate runs after every changed field
            // and a notification fires for each change.
            Name = extensionParameterViewData.Name;
            IsBuiltIn = extensionParameterViewData.IsBuiltIn;
            ValueAsString = extensionParameterViewData.ValueAsString;
            ValueAsBool = extensionParameterViewData.ValueAsBool;
            ValueAsDouble = extensionParameterViewData.ValueAsDouble;
            // When the type differs from the current one, its setter clears the value fields
            // assigned just above, so they are assigned again below.
            Type = extensionParameterViewData.Type;
            SemanticName = extensionParameterViewData.SemanticName;
            IsDynamic = extensionParameterViewData.IsDynamic;
            IsRequired = extensionParameterViewData.IsRequired;
            HasValueAsSecretChanged = extensionParameterViewData.HasValueAsSecretChanged;
            HasValueAsSecret = extensionParameterViewData.HasValueAsSecret;

            ValueAsString = extensionParameterViewData.ValueAsString;
            ValueAsBool = extensionParameterViewData.ValueAsBool;
            ValueAsDouble = extensionParameterViewData.ValueAsDouble;

            // Example: a loaded parameter with an EntityId and Type Secret gets true; one with no
            // id, or of any other type, gets false.
            IsExistingSecret = EntityId != null && Type == ExtensionParameterType.Secret;
            // Written to the field last and without a notification, so the loaded model reads as
            // unchanged even if the view data flag or the Type setter had set it.
            _hasValueAsSecretChanged = false;
        }
        #endregion CopyFromViewData()

        #region CopyToViewData()

        /// <summary>
        /// Copies every editable field out first and then lets the secret overwrite ValueAsString,
        /// so the order of these assignments matters.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            ExtensionParameterViewData extensionParameterViewData = (ExtensionParameterViewData)viewData;
            extensionParameterViewData.Name = Name;
            extensionParameterViewData.IsBuiltIn = IsBuiltIn;
            extensionParameterViewData.ValueAsString = ValueAsString;
            extensionParameterViewData.ValueAsBool = ValueAsBool;
            extensionParameterViewData.ValueAsDouble = ValueAsDouble;
            extensionParameterViewData.Type = Type;
            extensionParameterViewData.SemanticName = SemanticName;
            extensionParameterViewData.IsDynamic = IsDynamic;
            extensionParameterViewData.IsRequired = IsRequired;

            //map the unsecured string from our secure string field
            if (Type == ExtensionParameterType.Secret && ValueAsSecret != null)
            {
                // For a Secret with a value, the plain string replaces whatever ValueAsString
                // held; a Secret with no SecureString sends ValueAsString as it stands.
                extensionParameterViewData.ValueAsString = PasswordService.ConvertToUnsecureString(ValueAsSecret);
            }

            // IsExistingSecret is not copied; the view data receives only these two secret flags.
            extensionParameterViewData.HasValueAsSecret = HasValueAsSecret;
            extensionParameterViewData.HasValueAsSecretChanged = HasValueAsSecretChanged;
        }
        #endregion CopyToViewData()

        #region GetObservedEntityIds()

        /// <summary>
        /// Observes only this parameter's own entity, and only when it has one.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        #endregion GetObservedEntityIds()

        #region SemanticName

        private string _semanticName;
        public string SemanticName
        {
            get => _semanticName;
            set
            {
                if (_semanticName != value)
                {
                    var oldValue = _semanticName;
                    _semanticName = value;
                    Validate();
                    FirePropertyChanged(nameof(SemanticName));
                }
            }
        }

        private void ValidateSemanticName()
        {
            string errorMessage = null;
            SetValidationError(nameof(SemanticName), errorMessage);
        }
        #endregion SemanticName

        #region IsDynamic

        private bool _isDynamic;
        public bool IsDynamic
        {
            get => _isDynamic;
            set
            {
                if (_isDynamic != value)
                {
                    var oldValue = _isDynamic;
                    _isDynamic = value;
                    Validate();
                    FirePropertyChanged(nameof(IsDynamic));
                }
            }
        }

        private void ValidateIsDynamic()
        {
            string errorMessage = null;
            SetValidationError(nameof(IsDynamic), errorMessage);
        }
        #endregion IsDynamic

        #region IsRequired

        private bool _isRequired;
        public bool IsRequired
        {
            get => _isRequired;
            set
            {
                if (_isRequired != value)
                {
                    var oldValue = _isRequired;
                    _isRequired = value;
                    Validate();
                    FirePropertyChanged(nameof(IsRequired));
                }
            }
        }

        private void ValidateIsRequired()
        {
            string errorMessage = null;
            SetValidationError(nameof(IsRequired), errorMessage);
        }
        #endregion IsRequired

        #region ValidateSecret()

        private void ValidateValueAsSecret()
        {
            string errorMessage = null;
            SetValidationError(nameof(ValueAsSecret), errorMessage);
        }

        private void ValidateIsExistingSecret()
        {
            string errorMessage = null;
            SetValidationError(nameof(IsExistingSecret), errorMessage);
        }
        #endregion ValidateSecret()

        #region Is Value Changed

        private bool _hasValueAsSecretChanged;
        /// <summary>
        /// Set to true by the ValueAsSecret setter and cleared at the end of each load; assigning
        /// it directly also runs Validate.
        /// </summary>
        public bool HasValueAsSecretChanged
        {
            get => _hasValueAsSecretChanged;
            set
            {
                if (_hasValueAsSecretChanged != value)
                {
                    var oldValue = _hasValueAsSecretChanged;
                    _hasValueAsSecretChanged = value;
                    Validate();
                    FirePropertyChanged(nameof(HasValueAsSecretChanged));
                }
            }
        }

        private void ValidateHasValueAsSecretChanged()
        {
            string errorMessage = null;
            SetValidationError(nameof(HasValueAsSecretChanged), errorMessage);
        }
        #endregion

        #region Has Value

        private bool _hasValueAsSecret;
        /// <summary>
        /// Copied both ways with the view data; nothing in this class derives it from
        /// ValueAsSecret.
        /// </summary>
        public bool HasValueAsSecret
        {
            get => _hasValueAsSecret;
            set
            {
                if (_hasValueAsSecret != value)
                {
                    var oldValue = _hasValueAsSecret;
                    _hasValueAsSecret = value;
                    Validate();
                    FirePropertyChanged(nameof(HasValueAsSecret));
                }
            }
        }

        private void ValidateHasValueAsSecret()
        {
            string errorMessage = null;
            SetValidationError(nameof(HasValueAsSecret), errorMessage);
        }
        #endregion Has Value
    }
}
