/*
 * Represents one parameter of an extension run: a name, a type, several flags and a value kept in
 * typed slots (string, nullable bool, nullable double, SecureString), synchronized with
 * ExtensionExecutionParameterViewData. Only two checks can produce errors: a required String
 * parameter needs a non-empty ValueAsString, and a required Number parameter needs a
 * ValueAsDouble, each with a localized message. Secret values are never loaded from view data;
 * when copying out, a set secret on a Secret parameter is converted to plain text and written into
 * ValueAsString.
 */
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using System.Collections.Generic;
using System.Security;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(ExtensionExecutionParameterViewData))]
    public class ExtensionExecutionParameterViewModel : ValidatingViewModel
    {
	    private string _name;
	    private bool _isBuiltIn;
	    private string _valueAsString;
	    private bool? _valueAsBool;
	    private double? _valueAsDouble;
	    /// <summary>
	    /// Compared by reference in its setter, so assigning a different SecureString instance
	    /// always counts as a change, whatever its contents.
	    /// </summary>
	    private SecureString _valueAsSecret;
	    private ExtensionParameterType _type;
	    private string _semanticName;
	    private bool _isDynamic;
	    private bool _isRequired;

	    public string Name
	    {
		    get
		    {
			    return _name;
		    }
		    set
		    {
			    if (_name == value) return;
			    _name = value;
			    Validate();
			    FirePropertyChanged("Name");
		    }
	    }

	    public bool IsBuiltIn
	    {
		    get
		    {
			    return _isBuiltIn;
		    }
		    set
		    {
			    if (_isBuiltIn == value) return;
			    _isBuiltIn = value;
			    Validate();
			    FirePropertyChanged("IsBuiltIn");
		    }
	    }

	    public string ValueAsString
	    {
		    get
		    {
			    return _valueAsString;
		    }
		    set
		    {
			    if (_valueAsString == value) return;
			    _valueAsString = value;
			    Validate();
			    FirePropertyChanged("ValueAsString");
		    }
	    }

	    public bool? ValueAsBool
	    {
		    get
		    {
			    return _valueAsBool;
		    }
		    set
		    {
			    // Lifted nullable comparison: null to false is a change, and null to null is not.
			    if (_valueAsBool == value) return;
			    _valueAsBool = value;
			    Validate();
			    FirePropertyChanged("ValueAsBool");
		    }
	    }

	    public double? ValueAsDouble
	    {
		    get
		    {
			    return _valueAsDouble;
		    }
		    set
		    {
			    // Lifted double equality: NaN never equals NaN, so assigning NaN again reruns
			    // Validate and notifies every time.
			    if (_valueAsDouble == value) return;
			    _valueAsDouble = value;
			    Validate();
			    FirePropertyChanged("ValueAsDouble");
		    }
	    }

	    public SecureString ValueAsSecret
	    {
		    get
		    {
			    return _valueAsSecret;
		    }
		    set
		    {
			    if (_valueAsSecret == value) return;
			    _valueAsSecret = value;
			    Validate();
			    FirePropertyChanged("ValueAsSecret");
		    }
	    }

	    public ExtensionParameterType Type
	    {
		    get
		    {
			    return _type;
		    }
		    set
		    {
			    if (_type == value) return;
			    _type = value;
			    Validate();
			    FirePropertyChanged("Type");
		    }
	    }

	    public string SemanticName
	    {
		    get
		    {
			    return _semanticName;
		    }
		    set
		    {
			    if (_semanticName == value) return;
			    _semanticName = value;
			    Validate();
			    FirePropertyChanged("SemanticName");
		    }
	    }

	    public bool IsDynamic
	    {
		    get
		    {
			    return _isDynamic;
		    }
		    set
		    {
			    if (_isDynamic == value) return;
			    _isDynamic = value;
			    Validate();
			    FirePropertyChanged("IsDynamic");
		    }
	    }

	    public bool IsRequired
	    {
		    get
		    {
			    return _isRequired;
		    }
		    set
		    {
			    if (_isRequired == value) return;
			    _isRequired = value;
			    Validate();
			    FirePropertyChanged("IsRequired");
		    }
	    }


        public ExtensionExecutionParameterViewModel()
        {
	        // Runs Validate once so the validation state is filled in before any property is
	        // assigned.
	        Validate();
        }
	    

	    /// <summary>
	    /// Reads the base validity directly, without the PropagateDialogValidation step that
	    /// IsValid performs first.
	    /// </summary>
	    public bool SelfAndChildrenAreValid => base.IsValid;

	    public override bool IsValid
	    {
		    get
		    {
			    // Runs before every read of IsValid, so whatever it changes is already in place
			    // when base.IsValid is consulted.
			    PropagateDialogValidation();
			    return base.IsValid;
		    }
	    }

	    /// <summary>
	    /// The value checks depend on IsRequired and Type, and every setter calls Validate. For
	    /// example, setting IsRequired to true on a Number parameter whose ValueAsDouble is null
	    /// immediately adds an error under ValueAsDouble.
	    /// </summary>
	    protected override void Validate()
	    {
		    ValidateName();
		    ValidateIsBuiltIn();
		    ValidateValueAsString();
		    ValidateValueAsBool();
		    ValidateValueAsDouble();
		    ValidateType();
		    ValidateSemanticName();
		    ValidateIsDynamic();
		    ValidateIsRequired();
		    ValidateValueAsSecret();
		    ValidateHasValueAsSecret();
        }

        private void ValidateName()
	    {
		    const string validationError = null;
		    SetValidationError(nameof(Name), validationError);
        }

	    private void ValidateIsBuiltIn()
	    {
		    const string validationError = null;
		    SetValidationError(nameof(IsBuiltIn), validationError);
        }

	    private void ValidateValueAsString()
	    {
		    string validationError = null;
            // Only null or empty fails, so whitespace passes. A required parameter of any other
            // type is not checked here.
            if (IsRequired && Type == ExtensionParameterType.String && string.IsNullOrEmpty(_valueAsString))
            {
                validationError = LocalizationService.Localize("ExtensionExecutionDialog_Validation_ValueIsRequired");
            }

            SetValidationError(nameof(ValueAsString), validationError);
        }

        private void ValidateValueAsBool()
	    {
		    const string validationError = null;
		    SetValidationError(nameof(ValueAsBool), validationError);
        }

	    private void ValidateValueAsDouble()
	    {
		    string validationError = null;
		    // Only null fails, and 0.0 counts as a value.
		    if (IsRequired && Type == ExtensionParameterType.Number && _valueAsDouble == null)
		    {
                validationError =  LocalizationService.Localize("ExtensionExecutionDialog_Validation_ValueIsRequired");
            }

		    SetValidationError(nameof(ValueAsDouble), validationError);
        }

	    private void ValidateType()
	    {
		    const string validationError = null;
		    SetValidationError(nameof(Type), validationError);
        }

	    private void ValidateSemanticName()
	    {
		    const string validationError = null;
		    SetValidationError(nameof(SemanticName), validationError);
        }

	    private void ValidateIsDynamic()
	    {
		    const string validationError = null;
		    SetValidationError(nameof(IsDynamic), validationError);
        }

	    private void ValidateIsRequired()
	    {
		    const string validationError = null;
		    SetValidationError(nameof(IsRequired), validationError);
        }

	    protected override void CopyFromViewData(ViewData viewData)
	    {
		    var executionParameter = (ExtensionExecutionParameterViewData) viewData;

		    // The value slots are assigned before Type and IsRequired, so the required-value
		    // checks are finally evaluated against the loaded Type and IsRequired when those two
		    // setters run Validate, unless both already held the loaded values.
		    Name = executionParameter.Name;
		    IsBuiltIn = executionParameter.IsBuiltIn;
		    ValueAsString = executionParameter.ValueAsString;
		    ValueAsBool = executionParameter.ValueAsBool;
		    ValueAsDouble = executionParameter.ValueAsDouble;
		    Type = executionParameter.Type;
		    SemanticName = executionParameter.SemanticName;
		    IsDynamic = executionParameter.IsDynamic;
            IsRequired = executionParameter.IsRequired;

    // NOTE: ValueAsSecret will not be copied from view data. It is only for user input and will be set and used by dialogs.
    HasValueAsSecret = executionParameter.HasValueAsSecret;
	    ValueAsSecret = null;
	    }

	    /// <summary>
	    /// HasValueAsSecret and ValueAsSecret are not written back; only their effect on
	    /// ValueAsString is.
	    /// </summary>
	    protected override void CopyToViewData(ViewData viewData)
	    {
		    var executionParameter = (ExtensionExecutionParameterViewData) viewData;

		    executionParameter.Name = Name;
		    executionParameter.IsBuiltIn = IsBuiltIn;
		    executionParameter.ValueAsString = ValueAsString;
		    executionParameter.ValueAsBool = ValueAsBool;
		    executionParameter.ValueAsDouble = ValueAsDouble;
		    executionParameter.Type = Type;
		    executionParameter.SemanticName = SemanticName;
		    executionParameter.IsDynamic = IsDynamic;
            executionParameter.IsRequired = IsRequired;

            // Runs after ValueAsString has been copied, so for a Secret parameter with a secret
            // set, the plain-text conversion overwrites that string. With no secret set, the plain
            // ValueAsString is written as it stands.
            if (Type == ExtensionParameterType.Secret && ValueAsSecret != null)
		    {
			    executionParameter.ValueAsString = PasswordService.ConvertToUnsecureString(ValueAsSecret);
		    }
	    }

	    protected override IEnumerable<EntityId> GetObservedEntityIds()
	    {
		    if (EntityId != null)
		    {
			    yield return EntityId;
		    }
	    }

        private void ValidateValueAsSecret()
        {
            const string validationError = null;
            SetValidationError(nameof(ValueAsSecret), validationError);
        }

        /// <summary>
        /// Filled from view data on every load, while ValueAsSecret is cleared at the same time.
        /// </summary>
        private bool _hasValueAsSecret;
        public bool HasValueAsSecret
        {
            get
            {
                return _hasValueAsSecret;
            }
            set
            {
                if (_hasValueAsSecret == value) return;
                _hasValueAsSecret = value;
                Validate();
                FirePropertyChanged(nameof(HasValueAsSecret));
            }
        }

        private void ValidateHasValueAsSecret()
        {
            const string validationError = null;
            SetValidationError(nameof(HasValueAsSecret), validationError);
        }
    }
}
