/*
 * Backs a combo box form control with a selected value, the list it is picked from, a default, a
 * mandatory flag and an error text, all kept in sync with FormControlComboBoxViewData. Each setter
 * validates and notifies only on a real change, and Validate runs the base checks followed by one
 * check per property. Loading goes through the setters and, outside the designer, keeps the
 * control enabled only when it has bindings. As an IMandatoryModel, it names SelectedValue as the
 * required property and accepts it only when it holds an enum value other than the please-select
 * entry.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
    using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
    using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    /// <summary>
    /// ViewModel class for the ComboBox of the Objectif Forms.
    /// </summary>
    [ViewModel(typeof(FormControlComboBoxViewData))]
	[FormControl(UsabilityKind.Enabled, long.MaxValue, null, ToolboxGroupKind.Common, null, FormControlContextAvailabilityKind.All, FormControlSupportedUsageKind.All)]
    public class FormControlComboBoxViewModel : FormControlLabeledViewModel, IMandatoryModel
    {
        /// <summary>
        /// The value is held as object, so the change test in its setter compares references, not
        /// values.
        /// </summary>
        private object _selectedValue;

        private List<object> _availableValues;

        private string _sortingParameter;

        private string _defaultValue;

	    private bool _isMandatory;

	    private string _validationError;

	    /// <summary>
	    /// Its name is added to the list of properties ignored for the dirty flag, on top of
	    /// whatever the base already ignores.
	    /// </summary>
	    private bool _isControlLoaded;

        /// <inheritdoc />
        public override string GetMainPropertyName()
        {
	        // SelectedValue is both the main property and the one that MandatoryPropertyName names
	        // for the mandatory check.
	        return nameof(this.SelectedValue);
        }

        /// <inheritdoc />
        protected override string[] AdditionalIgnoredPropertiesForSettingDirtyFlag => new[]
        {
            nameof(this.IsControlLoaded),
        }.Concat(base.AdditionalIgnoredPropertiesForSettingDirtyFlag).ToArray();

        /// <summary>
        /// Gets the SelectedValue.
        /// </summary>
        [EditableCustomizableProperty(PropertyGroupKind.Common, null, ValueSourceKind.Property, new[] { "IState", "IStereoType", "PTT_ENUMPROPERTY", "Enum" })]
        public object SelectedValue
        {
            get => this._selectedValue;
	        set
            {
                // For object, != compares references. A boxed 5 replacing another boxed 5 counts
                // as a change and re-runs Validate and the notification, while assigning the same
                // instance again does nothing.
                if (this._selectedValue != value)
                {
                    this._selectedValue = value;
                    this.Validate();
                    this.FirePropertyChanged(nameof(this.SelectedValue));
                }
            }
        }

        /// <summary>
        /// Gets the AvailableValues.
        /// </summary>
        public List<object> AvailableValues
        {
            get => this._availableValues;
	        set
            {
                // This uses reference equality. A new list with identical items counts as a
                // change, while adding to or clearing the current list raises nothing.
                if (!ReferenceEquals(this._availableValues, value))
                {
                    this._availableValues = value;
                    this.Validate();
                    this.FirePropertyChanged(nameof(this.AvailableValues));
                }
            }
        }

        // This class constructor.
        /// <summary>
        /// Initializes new instance of the <see cref="FormControlComboBoxViewModel"/> class.
        /// </summary>
        public FormControlComboBoxViewModel()
        {
        }

        /// <inheritdoc />
        protected override void Validate()
        {
            // Seven per-property checks follow the base ones. All of them pass a null message, so
            // none of them adds an error.
            base.Validate();

            this.ValidateSelectedValue();
            this.ValidateAvailableValues();
            this.ValidateSortingParameter();
            this.ValidateDefaultValue();
            this.ValidateIsMandatory();
            this.ValidateValidationError();
            this.ValidateIsControlLoaded();
        }

        /// <summary>
        /// Checks the SelectedValue value.
        /// </summary>
        private void ValidateSelectedValue()
        {
            const string errorMessage = null;
            this.SetValidationError(nameof(this.SelectedValue), errorMessage);
        }

        /// <summary>
        /// Checks the AvailableValues value.
        /// </summary>
        private void ValidateAvailableValues()
        {
            const string errorMessage = null;
            this.SetValidationError(nameof(this.AvailableValues), errorMessage);
        }

        /// <inheritdoc />
        protected override void CopyFromViewData(ViewData viewData)
        {
            base.CopyFromViewData(viewData);

            var data = (FormControlComboBoxViewData)viewData;
            // Five setters run in this order, each validating and notifying on change, so a single
            // load can raise up to five notifications.
            this.SelectedValue = data.SelectedValue;
            this.AvailableValues = data.AvailableValues;
            this.DefaultValue = data.DefaultValue;
	        this.IsMandatory = data.IsMandatory;
	        this.ValidationError = data.ValidationError;

	        // At runtime, the control stays enabled only if it was already enabled and has at
	        // least one binding. For example, an enabled combo with zero bindings becomes
	        // disabled. In the designer, IsEnabled is left as loaded.
	        if (!this.IsDesignerContext)
	        {
		        this.IsEnabled = this.IsEnabled && this.Bindings.Count > 0;
	        }
        }

        /// <inheritdoc />
        protected override void CopyToViewData(ViewData viewData)
        {
            base.CopyToViewData(viewData);

            var data = (FormControlComboBoxViewData)viewData;
            // Writes back the same five properties that CopyFromViewData reads. SortingParameter
            // and IsControlLoaded are copied in neither direction.
            data.SelectedValue = this.SelectedValue;
            data.AvailableValues = this.AvailableValues;
            data.DefaultValue = this.DefaultValue;
	        data.IsMandatory = this.IsMandatory;
	        data.ValidationError = this.ValidationError;
        }

        /// <inheritdoc />
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields this control's id first when it is set, then the base ids. Nothing runs until
            // the sequence is enumerated.
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }

            foreach (var entityId in base.GetObservedEntityIds())
            {
                yield return entityId;
            }
        }

        #region SortingParameter

        /// <summary>
        /// The dictionary is created once and never replaced. The property below hands out this
        /// same instance, so any change one caller makes is seen by every other reader. Nothing in
        /// this class writes to it.
        /// </summary>
        private readonly Dictionary<string, List<object>> _availableValuesByStereoType =
            new Dictionary<string, List<object>>();

        public Dictionary<string, List<object>> AvailableValuesByStereoType =>
            this._availableValuesByStereoType;

        /// <summary>
        /// Gets the SortingParameter.
        /// </summary>
        public string SortingParameter
        {
            get => this._sortingParameter;
	        set
            {
                // Unlike the other setters, a change here only raises the notification without
                // re-running Validate. Validate still checks SortingParameter whenever something
                // else triggers it.
                if (this._sortingParameter != value)
                {
                    this._sortingParameter = value;
                    this.FirePropertyChanged(nameof(this.SortingParameter));
                }
            }
        }

        /// <summary>
        /// Checks the SortingParameter value.
        /// </summary>
        private void ValidateSortingParameter()
        {
            const string errorMessage = null;
            this.SetValidationError(nameof(this.SortingParameter), errorMessage);
        }

        #endregion

	    /// <summary>
	    /// Gets the DefaultValue.
	    /// </summary>
	    public string DefaultValue
	    {
		    get => this._defaultValue;
		    set
		    {
			    // Strings compare by value, so re-assigning an equal default value is a no-op.
			    if (this._defaultValue != value)
			    {
				    this._defaultValue = value;
				    this.Validate();
				    this.FirePropertyChanged(nameof(this.DefaultValue));
			    }
		    }
	    }

	    /// <summary>
	    /// Gets the IsMandatory.
	    /// Is the the individual field mandatory
	    /// </summary>
	    public bool IsMandatory
	    {
		    get => this._isMandatory;
		    set
		    {
			    if (this._isMandatory != value)
			    {
				    this._isMandatory = value;
				    this.Validate();
				    this.FirePropertyChanged(nameof(this.IsMandatory));
			    }
		    }
	    }

	    /// <summary>
	    /// Gets the ValidationError.
	    /// </summary>
	    public string ValidationError
	    {
		    get => this._validationError;
		    set
		    {
			    // A new error text re-runs Validate. The stored text is not passed to
			    // SetValidationError, because ValidateValidationError always passes null.
			    if (this._validationError != value)
			    {
				    this._validationError = value;
				    this.Validate();
				    this.FirePropertyChanged(nameof(this.ValidationError));
			    }
		    }
	    }

	    /// <summary>
	    /// Gets the IsControlLoaded.
	    /// </summary>
	    public bool IsControlLoaded
	    {
		    get => this._isControlLoaded;
		    set
		    {
			    // Changing the loaded flag still validates and notifies, but its name is on the
			    // dirty-flag ignore list.
			    if (this._isControlLoaded != value)
			    {
				    this._isControlLoaded = value;
				    this.Validate();
				    this.FirePropertyChanged(nameof(this.IsControlLoaded));
			    }
		    }
	    }

	    /// <summary>
	    /// Checks the DefaultValue value.
	    /// </summary>
	    private void ValidateDefaultValue()
	    {
		    const string errorMessage = null;
		    this.SetValidationError(nameof(this.DefaultValue), errorMessage);
	    }

	    /// <summary>
	    /// Checks the IsMandatory value.
	    /// </summary>
	    private void ValidateIsMandatory()
	    {
		    const string errorMessage = null;
		    this.SetValidationError(nameof(this.IsMandatory), errorMessage);
	    }

	    /// <summary>
	    /// Checks the ValidationError value.
	    /// </summary>
	    private void ValidateValidationError()
	    {
		    const string errorMessage = null;
		    this.SetValidationError(nameof(this.ValidationError), errorMessage);
	    }

	    /// <summary>
	    /// Checks the IsControlLoaded value.
	    /// </summary>
	    private void ValidateIsControlLoaded()
	    {
		    const string errorMessage = null;
		    this.SetValidationError(nameof(this.IsControlLoaded), errorMessage);
	    }
		/// <inheritdoc />
		public bool ValidateMandatoryProperty(PropertySourceValueViewModel valueSource)
		{
			// Returns true only when Value is a QueryEnumPropertyValueViewModel whose Key differs
			// from PleaseSelect. A null Value or any other type returns false, and a null
			// valueSource throws NullReferenceException.
			return valueSource.Value is QueryEnumPropertyValueViewModel enumValue && enumValue.Key != Objectif.Components.FormsComponent.FormsCommon.QueryPropertySpecialValues.PleaseSelect;
		}

		/// <inheritdoc />
		public override StretchingKind PreferedStretching => StretchingKind.Horizontal;



		/// <inheritdoc />
		public string MandatoryPropertyName => nameof(this.SelectedValue);

		/// <inheritdoc />
		public string ValidationErrorFallback => LocalizationService.Localize("GenericDialog_Validation_NoSelectedElement");
    }
}
