/*
 * Backs a check box form control with a caption, a checked state and a default state, and keeps
 * them in sync with FormControlCheckBoxViewData. Each setter validates and notifies only on a real
 * change. Validate chains the base checks with one check per property. Loading from view data goes
 * through those setters and then, outside the designer, leaves the control enabled only if it has
 * bindings.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
    using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
    using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    /// <summary>
    /// ViewModel class for the CheckBox of the Objectif Forms.
    /// </summary>
    [ViewModel(typeof(FormControlCheckBoxViewData))]
	[FormControl(UsabilityKind.Enabled, long.MaxValue, null, ToolboxGroupKind.Common, null, FormControlContextAvailabilityKind.All, FormControlSupportedUsageKind.All)]
    public class FormControlCheckBoxViewModel : FormControlLabeledViewModel
    {
        private string _caption;

        private bool _isChecked;

        private bool _defaultValue;

        /// <inheritdoc />
        public override string GetMainPropertyName()
        {
	        // IsChecked is reported as the main property, and it is also the property marked below
	        // as editable and customizable.
	        return nameof(IsChecked);
        }

        /// <summary>
        /// Gets the Caption.
        /// </summary>
        public string Caption
        {
            get => this._caption;
	        set
            {
                if (this._caption != value)
                {
                    this._caption = value;
                    this.Validate();
                    this.FirePropertyChanged(nameof(this.Caption));
                }
            }
        }

        /// <summary>
        /// Gets the IsChecked.
        /// </summary>
        [EditableCustomizableProperty(PropertyGroupKind.Common, null, ValueSourceKind.Property, null)]
        public bool IsChecked
        {
            get => this._isChecked;
	        set
            {
                // Bools compare by value, so assigning the current state does nothing: no
                // validation and no notification.
                if (this._isChecked != value)
                {
                    this._isChecked = value;
                    this.Validate();
                    this.FirePropertyChanged(nameof(this.IsChecked));
                }
            }
        }

        // This class constructor.
        /// <summary>
        /// Initializes new instance of the <see cref="FormControlCheckBoxViewModel"/> class.
        /// </summary>
        public FormControlCheckBoxViewModel()
        {
            // The fields are set directly, so construction triggers no Validate or notification.
            // _defaultValue keeps the bool default of false.
            this._caption = "CheckBox";
            this._isChecked = false;
        }

        /// <inheritdoc />
        public override LabelLocationKind? GetInitialVisibleLabel => null;

        /// <inheritdoc />
        protected override void Validate()
        {
            base.Validate();

            // The three per-property checks run only after the base checks. Each of them passes a
            // null message, so none of them adds an error of its own.
            this.ValidateCaption();
            this.ValidateIsChecked();
            this.ValidateDefaultValue();
        }

        /// <summary>
        /// Checks the Caption value.
        /// </summary>
        private void ValidateCaption()
        {
            const string errorMessage = null;
            this.SetValidationError(nameof(this.Caption), errorMessage);
        }

        /// <summary>
        /// Checks the IsChecked value.
        /// </summary>
        private void ValidateIsChecked()
        {
            const string errorMessage = null;
            this.SetValidationError(nameof(this.IsChecked), errorMessage);
        }

        /// <inheritdoc />
        protected override void CopyFromViewData(ViewData viewData)
        {
            base.CopyFromViewData(viewData);

            var data = (FormControlCheckBoxViewData)viewData;
            // Assigning through the setters means each changed value runs Validate and raises its
            // own notification, so one load can fire up to three changes. IsChecked is set before
            // DefaultValue.
            this.Caption = data.Caption;
            this.IsChecked = data.IsChecked;
            this.DefaultValue = data.DefaultValue;

			// At runtime, a control ends up enabled only if it was enabled and has at least one
			// binding. For example, an enabled box with zero bindings becomes disabled, while a
			// disabled box stays disabled whatever its bindings. In the designer, IsEnabled is
			// left exactly as loaded.
			if (!this.IsDesignerContext)
			{
				this.IsEnabled = this.IsEnabled && this.Bindings.Count > 0;
			}
		}

        /// <inheritdoc />
        protected override void CopyToViewData(ViewData viewData)
        {
            base.CopyToViewData(viewData);

            var data = (FormControlCheckBoxViewData)viewData;
            data.Caption = this.Caption;
            data.IsChecked = this.IsChecked;
            data.DefaultValue = this.DefaultValue;
        }

        /// <inheritdoc />
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields this control's id first when it is set, then whatever the base observes, with
            // nothing filtered out.
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }

            foreach (var entityId in base.GetObservedEntityIds())
            {
                yield return entityId;
            }
        }

        /// <summary>
        /// Gets the DefaultValue.
        /// </summary>
        public bool DefaultValue
        {
            get => this._defaultValue;
            set
            {
                if (this._defaultValue != value)
                {
                    this._defaultValue = value;
                    // Validation runs before the notification, in the same order as the Caption
                    // and IsChecked setters.
                    this.Validate();
                    this.FirePropertyChanged(nameof(this.DefaultValue));
                }
            }
        }

        /// <summary>
        /// Checks the DefaultValue value.
        /// </summary>
        private void ValidateDefaultValue()
        {
            // A null message is passed, so this method never records an error for DefaultValue.
            const string errorMessage = null;
            this.SetValidationError(nameof(this.DefaultValue), errorMessage);
        }

        /// <inheritdoc />
        public override List<string> FrequentlyUsedCollectionProperties => new List<string>();

        /// <inheritdoc />
        public override string DefaultPropertyFromCollectionProperties => null;
    }
}
