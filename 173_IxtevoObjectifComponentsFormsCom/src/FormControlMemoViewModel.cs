/*
 * Models a text form control whose Text may hold RTF. It adds read-only, formatting, default
 * value, style, mandatory and maximum-length settings to the labeled-control base and copies them
 * to and from FormControlMemoViewData. Mandatory and length checks measure plain text:
 * ValidateProperty and ValidateMandatoryProperty call GetPlainText on the incoming value. Validate
 * instead reads UnformattedText, which is set from outside and whose setter asks the Text property
 * entry to revalidate. RequestsValidation gates this work and is true only for a mandatory control
 * or a positive MaxLength. Outside the designer, loading from view data disables a control that
 * has no bindings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoRtf;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Helpers;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
    [ViewModel(typeof(FormControlMemoViewData))]
    [FormControl(UsabilityKind.Enabled, long.MaxValue, null, ToolboxGroupKind.Common, null, FormControlContextAvailabilityKind.All, FormControlSupportedUsageKind.All)]
    public class FormControlMemoViewModel : FormControlLabeledViewModel, IFormMemoValidatingControl, IMandatoryModel, IValidatingControl
    {
        private string mText;
        private bool mIsReadOnly;
        private bool mIsFormatted;
        private bool mIsMandatory;
        private string mDefaultValue;
        private bool mUseFormattings;
        private string mDefaultStyle;
        private bool mWordConnection;
        private string mValidationError;
        /// <summary>
        /// Starts at 0, which RequestsMaxLengthValidation treats as no length limit.
        /// </summary>
        private long mMaxLength;
        /// <summary>
        /// Plain-text form of Text, supplied through UnformattedText; it is neither copied to nor
        /// copied from view data.
        /// </summary>
        private string mUnformattedText;

        /// <summary>
        /// The key that the validation methods below compare value sources against; only a source
        /// keyed Text is checked.
        /// </summary>
        public override string GetMainPropertyName() => "Text";

        [EditableCustomizableProperty(PropertyGroupKind.Common,
                                      null,
                                      ValueSourceKind.Property,
                                      new[] { "String", "PTT_STRINGPROPERTY", "PTT_LARGESTRINGPROPERTY" },
                                      new[] { "LargeTextFormat.Undefined", "LargeTextFormat.XML" },
                                      RelationshipPropertyKind.None,
                                      RelationshipPropertyDirectionKind.Child,
                                      PreferedControlKind.None)]
        
        public string Text
        {
            get
            {
                return this.mText;
            }
            set
            {
                if (this.mText != value)
                {
                    string oldValue = this.mText;
                    this.mText = value;
                    Validate();
                    FirePropertyChanged("Text");
                }
            }
        }
        public bool IsReadOnly
        {
            get
            {
                return this.mIsReadOnly;
            }
            set
            {
                if (this.mIsReadOnly != value)
                {
                    bool oldValue = this.mIsReadOnly;
                    this.mIsReadOnly = value;
                    Validate();
                    FirePropertyChanged("IsReadOnly");
                }
            }
        }

        [DisabledCustomizableProperty]
        public bool IsFormatted
        {
            get
            {
                return this.mIsFormatted;
            }
            set
            {
                if (this.mIsFormatted != value)
                {
                    bool oldValue = this.mIsFormatted;
                    this.mIsFormatted = value;
                    Validate();
                    FirePropertyChanged("IsFormatted");
                }
            }
        }

        public FormControlMemoViewModel()
        {
            // Text starts empty rather than null and IsFormatted starts true. The other fields
            // keep their type defaults, so with IsMandatory false and MaxLength 0 no validation is
            // requested.
            this.mText = string.Empty;
            this.mIsReadOnly = false;
            this.mIsFormatted = true;
        }

        /// <summary>
        /// Left instead of the base class's Right, so GetOrCreateLabel makes a newly created left
        /// label visible.
        /// </summary>
        public override LabelLocationKind? GetInitialVisibleLabel => LabelLocationKind.Left;

        /// <summary>
        /// Runs the base checks first, then one helper per memo property, each passing a null error
        /// for its key.
        /// </summary>
        protected override void Validate()
        {
            base.Validate();

            ValidateText();
            ValidateIsReadOnly();
            ValidateIsFormatted();
            ValidateIsMandatory();
            ValidateDefaultValue();
            ValidateUseFormattings();
            ValidateDefaultStyle();
            ValidateWordConnection();
            ValidateValidationError();
            ValidateMaxLength();
            ValidateUnformattedText();
        }

        private void ValidateText()
        {
            String strError = null;
            SetValidationError("Text", strError);
        }

        private void ValidateIsReadOnly()
        {
            String strError = null;
            SetValidationError("IsReadOnly", strError);
        }

        private void ValidateIsFormatted()
        {
            String strError = null;
            SetValidationError("IsFormatted", strError);
        }
        
        protected override void CopyFromViewData(ViewData viewData)
        {
            base.CopyFromViewData(viewData);
            // The cast throws InvalidCastException for any other ViewData type.
            var source = (FormControlMemoViewData)viewData;
            // UnformattedText is not read from the view data; it keeps its current value until
            // something sets it.
            this.Text = source.Text;
            this.IsReadOnly = source.IsReadOnly;
            this.IsFormatted = source.IsFormatted;
            this.IsMandatory = source.IsMandatory;
            this.DefaultValue = source.DefaultValue;
            this.UseFormattings = source.UseFormattings;
            this.DefaultStyle = source.DefaultStyle;
            this.WordConnection = source.WordConnection;
            this.ValidationError = source.ValidationError;
            this.MaxLength = source.MaxLength;

            // At runtime the control stays enabled only if it was already enabled and has at least
            // one binding. For example, an enabled control with zero bindings becomes disabled. In
            // the designer, IsEnabled is left as loaded.
            if ( !IsDesignerContext )
                this.IsEnabled = this.IsEnabled && this.Bindings.Count > 0;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            base.CopyToViewData(viewData);
            var dest = (FormControlMemoViewData)viewData;
            dest.Text = this.Text;
            dest.IsReadOnly = this.IsReadOnly;
            dest.IsFormatted = this.IsFormatted;
            dest.IsMandatory = this.IsMandatory;
            dest.DefaultValue = this.DefaultValue;
            dest.UseFormattings = this.UseFormattings;
            dest.DefaultStyle = this.DefaultStyle;
            dest.WordConnection = this.WordConnection;
            dest.ValidationError = this.ValidationError;
            dest.MaxLength = this.MaxLength;
        }

        /// <summary>
        /// Same order as in the base class: this control's own EntityId first when it is non-null,
        /// then the base's ids.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;

            foreach (EntityId entityId in base.GetObservedEntityIds())
                yield return entityId;
        }

        [CustomizableProperty(PropertyGroupKind.Common, acceptedTypes: new[] { "Boolean", "PTT_BOOLEANPROPERTY" })]
        public bool IsMandatory
        {
            get
            {
                return this.mIsMandatory;
            }
            set
            {
                if (this.mIsMandatory != value)
                {
                    bool oldValue = this.mIsMandatory;
                    this.mIsMandatory = value;
                    Validate();
                    FirePropertyChanged("IsMandatory");
                }
            }
        }

        /// <summary>
        /// True for a mandatory control, or when MaxLength is positive; a MaxLength of zero or
        /// below requests no length check.
        /// </summary>
        public bool RequestsValidation => IsMandatory || RequestsMaxLengthValidation;

        public bool RequestsMaxLengthValidation => MaxLength > 0;

        public string DefaultValue
        {
            get
            {
                return this.mDefaultValue;
            }
            set {
                if (this.mDefaultValue != value)
                {
                    string oldValue = this.mDefaultValue;
                    this.mDefaultValue = value;
                    Validate();
                    FirePropertyChanged("DefaultValue");
                }
            }
        }

        public bool UseFormattings
        {
            get
            {
                return this.mUseFormattings;
            }
            set
            {
                if (this.mUseFormattings != value)
                {
                    bool oldValue = this.mUseFormattings;
                    this.mUseFormattings = value;
                    Validate();
                    FirePropertyChanged("UseFormattings");
                }
            }
        }

        public string DefaultStyle
        {
            get
            {
                return this.mDefaultStyle;
            }
            set
            {
                if (this.mDefaultStyle != value)
                {
                    string oldValue = this.mDefaultStyle;
                    this.mDefaultStyle = value;
                    Validate();
                    FirePropertyChanged("DefaultStyle");
                }
            }
        }

        public bool WordConnection
        {
            get
            {
                return this.mWordConnection;
            }
            set
            {
                if (this.mWordConnection != value)
                {
                    bool oldValue = this.mWordConnection;
                    this.mWordConnection = value;
                    Validate();
                    FirePropertyChanged("WordConnection");
                }
            }
        }

        [DisabledCustomizableProperty]
        public string ValidationError
        {
            get
            {
                return this.mValidationError;
            }
            set
            {
                if (this.mValidationError != value)
                {
                    string oldValue = this.mValidationError;
                    this.mValidationError = value;
                    Validate();
                    FirePropertyChanged("ValidationError");
                }
            }
        }

        private void ValidateIsMandatory()
        {
            String strError = null;
            SetValidationError("IsMandatory", strError);
        }

        private void ValidateDefaultValue()
        {
            String strError = null;
            SetValidationError("DefaultValue", strError);
        }

        private void ValidateUseFormattings()
        {
            String strError = null;
            SetValidationError("UseFormattings", strError);
        }

        private void ValidateDefaultStyle()
        {
            String strError = null;
            SetValidationError("DefaultStyle", strError);
        }

        private void ValidateWordConnection()
        {
            String strError = null;
            SetValidationError("WordConnection", strError);
        }

        private void ValidateValidationError()
        {
            String strError = null;
            SetValidationError("ValidationError", strError);
        }

        /// <summary>
        /// Offers top labels alongside left ones and makes Labels.Top the default, where the
        /// labeled base offers only Labels.Left.
        /// </summary>
        public override List<string> FrequentlyUsedCollectionProperties => new List<string>() { "Labels.Left", "Labels.Top" };

        public override string DefaultPropertyFromCollectionProperties => "Labels.Top";

        /// <summary>
        /// Asks to stretch in both directions.
        /// </summary>
        public override StretchingKind PreferedStretching => StretchingKind.Both; 

        [CustomizableProperty(PropertyGroupKind.Common)]
        public long MaxLength 
        { 
            get
            {
                return this.mMaxLength;
            }
            set
            {
                if (this.mMaxLength != value)
                {
                    long oldValue = this.mMaxLength;
                    this.mMaxLength = value;
                    Validate();
                    FirePropertyChanged("MaxLength");
                }
            }
        }

        /// <summary>
        /// Localized message that Validate uses when the value source carries no error text of its
        /// own.
        /// </summary>
        public string ValidationErrorFallback => LocalizationService.Localize("GenericDialog_Validation_IsEmpty");
        /// <summary>
        /// The same key that GetMainPropertyName returns.
        /// </summary>
        public string MandatoryPropertyName => "Text";

        private void ValidateMaxLength()
        {
            String strError = null;
            SetValidationError("MaxLength", strError);
        }

        /// <summary>
        /// Only the value source keyed Text is checked; every other key passes. With a positive
        /// MaxLength, a non-null value is turned into a string with ToString and then into plain
        /// text, so RTF markup does not count toward the length. A null value, or a MaxLength of
        /// zero or below, passes with a null error.
        /// </summary>
        public bool ValidateProperty(PropertySourceValueViewModel valueSource, out string validationError)
        {
            validationError = null;
            if (valueSource.PropertyKey != GetMainPropertyName())
            {
                return true;
            }
            if (MaxLength > 0)
            {
                var text = valueSource.Value != null ? valueSource.Value.ToString() : null;
                if (text != null)
                {
                    text = GetPlainText(text);
                    return FormControlPropertyHelper.ValidateTextLength(text, this.MaxLength, out validationError);
                }
            }
            return true;
        }

        /// <summary>
        /// Passes at once when the control is not mandatory. Otherwise the value must be a string,
        /// so null or any other type fails, and its plain text must be non-empty. A whitespace-only
        /// string such as "   " also fails, because GetPlainText trims it to empty.
        /// </summary>
        public bool ValidateMandatoryProperty(PropertySourceValueViewModel valueSource)
        {
            if (!this.IsMandatory)
            {
                return true;
            }
            var text = valueSource.Value as string;
            if (text == null)
            {
                return false;
            }
            if (string.IsNullOrEmpty(GetPlainText(text)))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Unlike ValidateProperty, this method judges length and emptiness on the UnformattedText
        /// property rather than on the value source. The source's value is used only to look for
        /// non-text RTF content. Example: with MaxLength 5 and UnformattedText "abcdef", it fails
        /// on length with the helper's error. If the control is mandatory, MaxLength is 0,
        /// UnformattedText is empty and there is no non-text content, it fails with the source's
        /// ValidationError, or with the fallback message when that is empty.
        /// </summary>
        public bool Validate(PropertySourceValueViewModel valueSource, out string validationError)
        {
            validationError = null;
            if (valueSource.PropertyKey != GetMainPropertyName())
            {
                return true;
            }
            // With neither a mandatory setting nor a positive MaxLength, nothing is checked and
            // the error stays null.
            if (!RequestsValidation)
            {
                return true;
            }
            var text = valueSource.Value != null ? valueSource.Value.ToString() : null;
            var unformattedText = UnformattedText; //For the second condition, evaluate always.
            //Calculate length with plain text, so RTF tags are not taken into account
            if (RequestsMaxLengthValidation && !FormControlPropertyHelper.ValidateTextLength(unformattedText, MaxLength, out validationError))
            {
                return false;
            }
            //Check for mandatory after length, since when text is too long but not empty,
            //validation error for length should appear (error about length is more restrictive)
            if (!IsMandatory)
            {
                return true;
            }
            
            // A mandatory value counts as filled when its plain text is non-empty or when
            // RtfContainsNonTextualContent finds something other than text in the RTF.
            if (unformattedText?.Length > 0 || text.RtfContainsNonTextualContent())
            {
                return true;
            }
            validationError = !string.IsNullOrEmpty(valueSource.ValidationError) ? valueSource.ValidationError : ValidationErrorFallback;
            return false;
        }

        /// <summary>
        /// Only strings that start with {\rtf1 are converted; any other string is just trimmed. If
        /// conversion throws, the exception is swallowed and the original string is trimmed and
        /// returned. Examples: "  abc " gives "abc", "   " gives an empty string and null gives
        /// null.
        /// </summary>
        public string GetPlainText(string formattedValue)
        {
            var text = formattedValue;
            try
            {
                if (!string.IsNullOrWhiteSpace(text))
                {
                    if (text.StartsWith(@"{\rtf1"))
                    {
                        text = RtfConverter.ConvertToText(text);
                    }
                }
            }
            catch
            {
            }
            return text?.Trim();
        }

        //Property needed for length validation, 
        //since Text is formatted text and length must be validated on its plaintext
        public string UnformattedText
        {
            get { return this.mUnformattedText; }
            // Unlike the other setters this one does not call Validate. It raises PropertyChanged,
            // then, only when validation is requested, asks the Text entry in Properties to
            // revalidate its value. A null entry for Text is skipped.
            set
            {
                if (this.mUnformattedText == value)
                    return;

                this.mUnformattedText = value;
                FirePropertyChanged("UnformattedText");
                if (!RequestsValidation)
                    return;
                Properties[GetMainPropertyName()]?.ReValidatePropertyValue();
            }
        }

        /// <summary>
        /// Adds UnformattedText to the list inherited from the labeled control; the concat keeps
        /// the shared-size-group names in the list as well.
        /// </summary>
        protected override string[] AdditionalIgnoredPropertiesForSettingDirtyFlag
        {
            get
            {
                return new[]
                    {
                        "UnformattedText"
                    }.Concat(base.AdditionalIgnoredPropertiesForSettingDirtyFlag)
                    .ToArray();
            }
        }

        private void ValidateUnformattedText()
        {
            String strError = null;
            SetValidationError("UnformattedText", strError);
        }
    }
}
