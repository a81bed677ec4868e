/*
 * Holds the editable settings of a text box form control, such as its text, read-only and
 * multi-line flags, value limits, appearance flags and a custom validation message. Every setter
 * stores a changed value, reruns Validate over all properties and then raises a change
 * notification, and IsMultiLine also resets the control's alignment and sizing. CopyFromViewData
 * and CopyToViewData move these values between the view-model and its view data, with the load
 * restoring stored layout for multi-line boxes and disabling unbound boxes outside the designer.
 * As a mandatory and validating control it checks values bound to Text for being non-empty and,
 * when MaxLength is positive, for their length.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Helpers;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
    /// <summary>
    /// Wraps all logic for a control which shows a <see cref="System.Windows.Controls.TextBox"/>
    /// </summary>
    [ViewModel(typeof(FormControlTextBoxViewData))]
    [FormControl(UsabilityKind.Enabled,
        toolboxGroup: ToolboxGroupKind.Common)]
    public class FormControlTextBoxViewModel : FormControlLabeledViewModel, IMandatoryModel, IValidatingControl
    {
        /// <summary>
        /// Text is the main property; ValidateProperty lets through every value source whose key
        /// differs from this name.
        /// </summary>
        public override string GetMainPropertyName()
        {
            return nameof(Text);
        }

        private string _text;
        /// <summary>
        /// The attribute lists the data types a bound source for Text may have and a type format
        /// that is rejected.
        /// </summary>
        [EditableCustomizableProperty(PropertyGroupKind.Common, valueSource: ValueSourceKind.Property
            , acceptedTypes: new[] { DataTypeId.String, DataTypeId.Int32, DataTypeId.Int64, DataTypeId.Double
                                      , DataTypeId.PTT_STRINGPROPERTY, DataTypeId.PTT_NUMERICPROPERTY
                                      , DataTypeId.PTT_LARGESTRINGPROPERTY, DataTypeId.PTT_DOUBLEPROPERTY, DataTypeId.PTT_XHTMLPROPERTY
                                      , DataTypeId.PTT_FORMULAPROPERTY }
            , rejectedTypeFormats: new[] { "LargeTextFormat.RTF" })]
        public string Text
        {
            get => _text;
            set
            {
                // String != compares by value, so assigning the same text again triggers neither
                // Validate nor a notification; the same holds for every setter in this class.
                if (_text != value)
                {
                    var oldValue = _text;
                    _text = value;
                    Validate();
                    FirePropertyChanged(nameof(Text));
                }
            }
        }

        private bool _isReadOnly;
        public bool IsReadOnly
        {
            get => _isReadOnly;
            set
            {
                if (_isReadOnly != value)
                {
                    var oldValue = _isReadOnly;
                    _isReadOnly = value;
                    Validate();
                    FirePropertyChanged(nameof(IsReadOnly));
                }
            }
        }

        private bool _isMultiLine;
        public bool IsMultiLine
        {
            get => _isMultiLine;
            set
            {
                if (_isMultiLine != value)
                {
                    var oldValue = _isMultiLine;
                    _isMultiLine = value;

                    // Both branches stretch horizontally with fixed width; multi-line boxes also
                    // stretch vertically with fixed height, while single-line ones sit at the top
                    // with automatic height. These layout assignments run before Validate and
                    // before the notification for IsMultiLine.
                    if (_isMultiLine)
                    {
                        HorizontalAlignment = HorizontalAlignmentKind.Stretch;
                        HorizontalSizing = CellSizingKind.Fixed;
                        VerticalAlignment = VerticalAlignmentKind.Stretch;
                        VerticalSizing = CellSizingKind.Fixed;
                    }
                    else
                    {
                        HorizontalAlignment = HorizontalAlignmentKind.Stretch;
                        HorizontalSizing = CellSizingKind.Fixed;
                        VerticalAlignment = VerticalAlignmentKind.Top;
                        VerticalSizing = CellSizingKind.Auto;
                    }

                    Validate();
                    FirePropertyChanged(nameof(IsMultiLine));
                }
            }
        }

        /// <summary>
        /// Returns true, if this text box shows only the Name property of a workspace object.
        /// </summary>
        public bool IsNameTextBox
        {
            get
            {
                // NOTE: Alternatively we could make a Converter for this property and do the logic
                // with the help of the Binding. However, this would even require a full Binding or MultiBinding
                // just to evaluate this property. Therefore we do it directly in here.
                if (Bindings == null || Bindings.Any(b => b == null))
                {
                    // A missing list or any null entry makes the answer false before any name is
                    // read.
                    return false;
                }

                // This text box has exactly one binding with the name "Name".
                if (Bindings.Count == 1)
                {
                    // The name comparison is exact and case-sensitive, so a single binding named
                    // name does not match.
                    return Bindings.Any(b => b.Name == "Name"); // note: in workspace objects the Name property of the entity is called "Name" too!
                }

                // Any other count gives false, including two bindings where one of them is named
                // Name.
                return false;
            }
        }

        public FormControlTextBoxViewModel()
        {
            // Text starts as an empty string rather than null, and the fields are set directly so
            // no validation or notification runs during construction.
            _text = string.Empty;
            _isReadOnly = false;
            _isMultiLine = false;
        }

        protected override void Validate()
        {
            // Base checks run first, then one entry per property of this control in a fixed order.
            base.Validate();
            ValidateText();
            ValidateIsReadOnly();
            ValidateIsMultiLine();
            ValidateIsMandatory();
            ValidateCalculatedColumnProgID();
            ValidateDefaultValue();
            ValidateMaxValue();
            ValidateMinValue();
            ValidateShowBorder();
            ValidateTransparentBackground();
            ValidateValidationError();
            ValidateMaxLength();
        }

        /// <summary>
        /// This and every other Validate method of this class passes a null message for its own
        /// property name.
        /// </summary>
        private void ValidateText()
        {
            string message = null;
            SetValidationError(nameof(Text), message);
        }

        private void ValidateIsReadOnly()
        {
            string message = null;
            SetValidationError(nameof(IsReadOnly), message);
        }

        private void ValidateIsMultiLine()
        {
            string message = null;
            SetValidationError(nameof(IsMultiLine), message);
        }

        /// <summary>
        /// Copies data from viewData to the view-model.
        /// </summary>
        /// <remarks>The argument is type casted to the appropriate view-data type</remarks>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // Every assignment below goes through its setter, so each value that differs from the
            // current one reruns Validate and raises its own notification.
            base.CopyFromViewData(viewData);
            var viewDataTyped = (FormControlTextBoxViewData)viewData;
            Text = viewDataTyped.Text;
            IsReadOnly = viewDataTyped.IsReadOnly;
            // Setting IsMultiLine here can overwrite alignment and sizing with the setter's
            // defaults, which is why the block below reapplies the stored layout afterwards.
            IsMultiLine = viewDataTyped.IsMultiLine;
            IsMandatory = viewDataTyped.IsMandatory;
            CalculatedColumnProgID = viewDataTyped.CalculatedColumnProgID;
            DefaultValue = viewDataTyped.DefaultValue;
            MaxValue = viewDataTyped.MaxValue;
            MinValue = viewDataTyped.MinValue;
            ShowBorder = viewDataTyped.ShowBorder;
            TransparentBackground = viewDataTyped.TransparentBackground;
            ValidationError = viewDataTyped.ValidationError;
            MaxLength = viewDataTyped.MaxLength;

            // Loading a multi-line box into a fresh view-model flips IsMultiLine from false to
            // true, its setter stretches both ways, and these lines then put back the saved
            // alignment, sizing, width and height. A box whose flag just went from true to false
            // keeps the single-line defaults instead.
            if (IsMultiLine)
            {
                HorizontalAlignment = viewDataTyped.HorizontalAlignment;
                HorizontalSizing = viewDataTyped.HorizontalSizing;
                VerticalAlignment = viewDataTyped.VerticalAlignment;
                VerticalSizing = viewDataTyped.VerticalSizing;
                Width = viewDataTyped.Width;
                Height = viewDataTyped.Height;
            }

            // At runtime a text box without bindings is disabled: IsEnabled true with zero
            // bindings becomes false, true with one binding stays true, and false stays false.
            if (!IsDesignerContext)
            {
                // Check whether the enabled must be updated.
                IsEnabled = IsEnabled && Bindings.Count > 0;
            }
        }

        /// <summary>
        /// Copies data from the view-model to viewData.
        /// </summary>
        /// <remarks>The argument is type casted to the appropriate view-data type</remarks>
        protected override void CopyToViewData(ViewData viewData)
        {
            base.CopyToViewData(viewData);
            var viewDataTyped = (FormControlTextBoxViewData)viewData;
            viewDataTyped.Text = Text;
            viewDataTyped.IsReadOnly = IsReadOnly;
            viewDataTyped.IsMultiLine = IsMultiLine;
            viewDataTyped.IsMandatory = IsMandatory;
            viewDataTyped.CalculatedColumnProgID = CalculatedColumnProgID;
            viewDataTyped.DefaultValue = DefaultValue;
            viewDataTyped.MaxValue = MaxValue;
            viewDataTyped.MinValue = MinValue;
            viewDataTyped.ShowBorder = ShowBorder;
            viewDataTyped.TransparentBackground = TransparentBackground;
            viewDataTyped.ValidationError = ValidationError;
            viewDataTyped.MaxLength = MaxLength;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // This control's own id comes first and only when set, then the base ids; nothing runs
            // until the sequence is enumerated.
            if (EntityId != null)
            {
                yield return EntityId;
            }

            foreach (var entityId in base.GetObservedEntityIds())
            {
                yield return entityId;
            }
        }

        #region Additional Properties

        private bool _isMandatory;
        public bool IsMandatory
        {
            get => _isMandatory;
            set
            {
                if (_isMandatory != value)
                {
                    var oldValue = _isMandatory;
                    _isMandatory = value;
                    Validate();
                    FirePropertyChanged(nameof(IsMandatory));
                }
            }
        }

        private string _calculatedColumnProgID;
        public string CalculatedColumnProgID
        {
            get => _calculatedColumnProgID;
            set
            {
                if (_calculatedColumnProgID != value)
                {
                    var oldValue = _calculatedColumnProgID;
                    _calculatedColumnProgID = value;
                    Validate();
                    FirePropertyChanged(nameof(CalculatedColumnProgID));
                }
            }
        }

        /// <summary>
        /// Default, maximum and minimum values are held as strings; they are copied to and from
        /// view data as they are and not parsed in this class.
        /// </summary>
        private string _defaultValue;
        public string DefaultValue
        {
            get => _defaultValue;
            set
            {
                if (_defaultValue != value)
                {
                    var oldValue = _defaultValue;
                    _defaultValue = value;
                    Validate();
                    FirePropertyChanged(nameof(DefaultValue));
                }
            }
        }

        private string _maxValue;
        public string MaxValue
        {
            get => _maxValue;
            set
            {
                if (_maxValue != value)
                {
                    var oldValue = _maxValue;
                    _maxValue = value;
                    Validate();
                    FirePropertyChanged(nameof(MaxValue));
                }
            }
        }

        private string _minValue;
        public string MinValue
        {
            get => _minValue;
            set
            {
                if (_minValue != value)
                {
                    var oldValue = _minValue;
                    _minValue = value;
                    Validate();
                    FirePropertyChanged(nameof(MinValue));
                }
            }
        }

        private bool _showBorder;
        public bool ShowBorder
        {
            get => _showBorder;
            set
            {
                if (_showBorder != value)
                {
                    var oldValue = _showBorder;
                    _showBorder = value;
                    Validate();
                    FirePropertyChanged(nameof(ShowBorder));
                }
            }
        }

        private bool _transparentBackground;
        public bool TransparentBackground
        {
            get => _transparentBackground;
            set
            {
                if (_transparentBackground != value)
                {
                    var oldValue = _transparentBackground;
                    _transparentBackground = value;
                    Validate();
                    FirePropertyChanged(nameof(TransparentBackground));
                }
            }
        }

        /// <summary>
        /// This stored message is a property in its own right, separate from the entries
        /// SetValidationError records; setting it reruns Validate like any other property.
        /// </summary>
        private string _validationError;
        public string ValidationError
        {
            get => _validationError;
            set
            {
                if (_validationError != value)
                {
                    var oldValue = _validationError;
                    _validationError = value;
                    Validate();
                    FirePropertyChanged(nameof(ValidationError));
                }
            }
        }

        private void ValidateIsMandatory()
        {
            string message = null;
            SetValidationError(nameof(IsMandatory), message);
        }

        private void ValidateCalculatedColumnProgID()
        {
            string message = null;
            SetValidationError(nameof(CalculatedColumnProgID), message);
        }

        private void ValidateDefaultValue()
        {
            string message = null;
            SetValidationError(nameof(DefaultValue), message);
        }

        private void ValidateMaxValue()
        {
            string message = null;
            SetValidationError(nameof(MaxValue), message);
        }

        private void ValidateMinValue()
        {
            string message = null;
            SetValidationError(nameof(MinValue), message);
        }

        private void ValidateShowBorder()
        {
            string message = null;
            SetValidationError(nameof(ShowBorder), message);
        }

        private void ValidateTransparentBackground()
        {
            string message = null;
            SetValidationError(nameof(TransparentBackground), message);
        }

        private void ValidateValidationError()
        {
            string message = null;
            SetValidationError(nameof(ValidationError), message);
        }

        #endregion

        #region IMandatoryModel Members

        /// <summary>
        /// Text is the property whose value ValidateMandatoryProperty checks.
        /// </summary>
        public string MandatoryPropertyName => nameof(Text);

        public bool ValidateMandatoryProperty(PropertySourceValueViewModel valueSource)
        {
            // A null Value gives null and fails; otherwise its string form is tested, so 0 becomes
            // "0" and passes, while an empty string fails.
            var textValue = valueSource.Value?.ToString();
            return textValue != null && !string.IsNullOrEmpty(textValue);
        }

        #endregion

        /// <summary>
        /// Horizontal only, unlike the tab control, which prefers both directions.
        /// </summary>
        public override StretchingKind PreferedStretching => StretchingKind.Horizontal;

        #region IValidatingControl Members

        /// <summary>
        /// Localized text for the key GenericDialog_Validation_IsEmpty, looked up again on every
        /// read.
        /// </summary>
        public string ValidationErrorFallback => LocalizationService.Localize("GenericDialog_Validation_IsEmpty");

        #endregion

        #region IFormControlTextBoxView Members

        private long _maxLength;
        /// <summary>
        /// Held as a long and compared only against zero here; the length check itself is done by
        /// FormControlPropertyHelper.
        /// </summary>
        public long MaxLength
        {
            get => _maxLength;
            set
            {
                if (_maxLength != value)
                {
                    var oldValue = _maxLength;
                    _maxLength = value;
                    Validate();
                    FirePropertyChanged(nameof(MaxLength));
                }
            }
        }

        private void ValidateMaxLength()
        {
            string message = null;
            SetValidationError(nameof(MaxLength), message);
        }

        #endregion

        #region IValidatingControl Memebers

        public bool ValidateProperty(PropertySourceValueViewModel valueSource, out string validationError)
        {
            // The out value starts as null, so every true result returned before the helper call
            // carries no message.
            validationError = null;
            // Only sources for Text are checked; a source for any other key passes at once.
            if (valueSource.PropertyKey != GetMainPropertyName())
            {
                return true;
            }

            // Check textbox-specific constraints.

            if (MaxLength > 0)
            {
                // A MaxLength of zero or less means no limit. With MaxLength 10, the helper gets
                // the value's string form, or null when Value is null, and returns its own result
                // and message.
                return FormControlPropertyHelper.ValidateTextLength(valueSource.Value?.ToString(), MaxLength, out validationError);
            }

            // Reached only when MaxLength is zero or negative, so no length limit applies.
            return true;
        }

        #endregion
    }
}
