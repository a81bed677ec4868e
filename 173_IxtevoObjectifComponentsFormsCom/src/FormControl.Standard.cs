/*
 * Provides the view models for five standard form controls: a date/time box, an image, a link, a
 * text block and a separator. The first four keep their settings in backing fields whose setters
 * return early on an equal value and otherwise store it, rerun the whole Validate chain and raise
 * a change notification under the property's name. CopyFromViewData loads a control from its
 * matching view-data type and CopyToViewData writes it back; both call the base version first and
 * cast the argument directly. GetObservedEntityIds yields the control's own EntityId, when set,
 * before the base class's ids. Outside designer context, the date box and the link change
 * IsEnabled or IsReadOnly after loading, depending on their bindings.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
    #region Controls
    #region FormControlDateTimeBoxViewModel
    /// <summary>
    /// View model for a nullable date/time entry with a default, lower and upper bounds, a
    /// check-box flag and a mandatory flag. It implements IMandatoryModel, so "Value" is the
    /// property that the mandatory check looks at.
    /// </summary>
    [ViewModel(typeof(FormControlDateTimeBoxViewData))]
    [FormControl(UsabilityKind.Enabled, FormControlContextAvailabilityKind.All, ToolboxGroupKind.Common, 9223372036854775807L, FormControlSupportedUsageKind.All)]
    public class FormControlDateTimeBoxViewModel : FormControlLabeledViewModel, IMandatoryModel
    {
        #region Public Methods

        /// <summary>
        /// Returns the same literal as MandatoryPropertyName, so both point at the Value property.
        /// </summary>
        public override string GetMainPropertyName()
		{
            return "Value";
		}
        #endregion

        #region Public Properties

        private bool _showCheckBox;
        [DisabledCustomizableProperty]
        public bool ShowCheckBox
        {
            get { return _showCheckBox; }
            set
            {
                // An equal value returns early, so assigning the current value neither revalidates
                // nor raises a notification; every setter below follows this pattern.
                if (_showCheckBox != value)
                {
                    var oldValue = _showCheckBox;
                    _showCheckBox = value;
                    Validate();
                    FirePropertyChanged("ShowCheckBox");
                }
            }
        }
        private bool _isMandatory;
        public bool IsMandatory
        {
            get { return _isMandatory; }
            set
            {
                if (_isMandatory != value)
                {
                    var oldValue = _isMandatory;
                    _isMandatory = value;
                    Validate();
                    FirePropertyChanged("IsMandatory");
                }
            }
        }
        private DateTime? _defaultValue;
        public DateTime? DefaultValue
        {
            get { return _defaultValue; }
            set
            {
                if (_defaultValue != value)
                {
                    var oldValue = _defaultValue;
                    _defaultValue = value;
                    Validate();
                    FirePropertyChanged("DefaultValue");
                }
            }
        }
        private DateTime? _maxValue;
        public DateTime? MaxValue
        {
            get { return _maxValue; }
            set
            {
                if (_maxValue != value)
                {
                    var oldValue = _maxValue;
                    _maxValue = value;
                    // The lifted comparison on DateTime? is false when either side is null, so a
                    // null maximum, or any maximum while no minimum is set, is kept. Example: with
                    // minimum 1970-01-01, setting 1960-01-01 restores the previous maximum, yet
                    // Validate and the "MaxValue" notification still run.
                    if (_minValue > _maxValue)
                        _maxValue = oldValue;
                    Validate();
                    FirePropertyChanged("MaxValue");
                }
            }
        }
        private DateTime? _minValue;
        public DateTime? MinValue
        {
            get { return _minValue; }
            set
            {
                if (_minValue != value)
                {
                    var oldValue = _minValue;
                    _minValue = value;
                    // Mirrors the MaxValue check: a minimum later than the stored maximum is
                    // undone. Example: with maximum 2100-12-31 23:59:59, setting 2101-01-01 keeps
                    // the old minimum, while setting null is always kept.
                    if (_minValue > _maxValue)
                        _minValue = oldValue;
                    Validate();
                    FirePropertyChanged("MinValue");
                }
            }
        }
        private string _validationError;
        [DisabledCustomizableProperty]
        public string ValidationError
        {
            get { return _validationError; }
            set
            {
                if (_validationError != value)
                {
                    var oldValue = _validationError;
                    _validationError = value;
                    Validate();
                    FirePropertyChanged("ValidationError");
                }
            }
        }
        private FormControlDateTimeBoxType _type;
        public FormControlDateTimeBoxType Type
        {
            get { return _type; }
            set
            {
                if (_type != value)
                {
                    var oldValue = _type;
                    _type = value;
                    // Time is refused and the previous type comes back, but Validate and the
                    // "Type" notification still follow, so listeners re-read an unchanged value.
                    if (_type == FormControlDateTimeBoxType.Time)
                        _type = oldValue;
                    Validate();
                    FirePropertyChanged("Type");
                }
            }
        }
        #endregion

        #region Constructors

        public FormControlDateTimeBoxViewModel() : base()
        {
            // _isReadOnly and _type are written straight to their fields, so neither Validate nor
            // change notifications run for those two here.
            _isReadOnly = false;
            _type = FormControlDateTimeBoxType.DateTime;
            // MinValue is assigned while _maxValue is still null, so its bound check passes;
            // MaxValue is then compared with the 1970 minimum and kept. Both go through their
            // setters, so Validate and notifications already run during construction.
            MinValue = new DateTime(1970, 1, 1, 0, 0, 0);
            MaxValue = new DateTime(2100, 12, 31, 23, 59, 59);
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Base validation runs first, then one step per property; since every setter calls this, a
        /// change to any single property re-reports all of them. Each step in this class passes a
        /// null message for its property name.
        /// </summary>
        protected override void Validate()
        {
            base.Validate();

            ValidateShowCheckBox();
            ValidateIsMandatory();
            ValidateDefaultValue();
            ValidateMaxValue();
            ValidateMinValue();
            ValidateValidationError();
            ValidateType();
            ValidateValue();
            ValidateIsReadOnly();
        }

        private void ValidateShowCheckBox()
        {
            string errorMessage = null;
            SetValidationError("ShowCheckBox", errorMessage);
        }

        private void ValidateIsMandatory()
        {
            string errorMessage = null;
            SetValidationError("IsMandatory", errorMessage);
        }

        private void ValidateDefaultValue()
        {
            string errorMessage = null;
            SetValidationError("DefaultValue", errorMessage);
        }

        private void ValidateMaxValue()
        {
            string errorMessage = null;
            SetValidationError("MaxValue", errorMessage);
        }

        private void ValidateMinValue()
        {
            string errorMessage = null;
            SetValidationError("MinValue", errorMessage);
        }

        private void ValidateValidationError()
        {
            string errorMessage = null;
            SetValidationError("ValidationError", errorMessage);
        }

        private void ValidateType()
        {
            string errorMessage = null;
            SetValidationError("Type", errorMessage);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            base.CopyFromViewData(viewData);

            // A direct cast: a view data of another type throws InvalidCastException instead of
            // being skipped.
            var fcdbvd = (FormControlDateTimeBoxViewData)viewData;
            // Each assignment goes through its setter, so every value that differs triggers its
            // own Validate run and notification.
            ShowCheckBox = fcdbvd.ShowCheckBox;
            IsMandatory = fcdbvd.IsMandatory;
            DefaultValue = fcdbvd.DefaultValue;
            // Each setter checks against the other's current value, so MinValue is cleared first;
            // MaxValue is then copied without being checked against the old minimum, and MinValue
            // is checked against the stored maximum. For example, loading 2000–2050 while the
            // current minimum is 2060 keeps the stored range.
            MinValue = null;
            MaxValue = fcdbvd.MaxValue;
            MinValue = fcdbvd.MinValue;
            ValidationError = fcdbvd.ValidationError;
            // Copied through the setter, so a stored Time type is refused and the current type
            // stays.
            Type = fcdbvd.Type;
            Value = fcdbvd.Value;
            IsReadOnly = fcdbvd.IsReadOnly;

            // At runtime a box without bindings is forced disabled, and one already disabled stays
            // so whatever its bindings. Example: IsEnabled true with zero bindings becomes false;
            // in the designer the loaded value is left as is.
            if (!IsDesignerContext)
            {
                IsEnabled = IsEnabled && (Bindings.Count > 0);
            }
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            base.CopyToViewData(viewData);

            // Writes back the bounds as the setters accepted them, which may differ from what
            // CopyFromViewData was given.
            var fcdbvd = (FormControlDateTimeBoxViewData)viewData;
            fcdbvd.ShowCheckBox = ShowCheckBox;
            fcdbvd.IsMandatory = IsMandatory;
            fcdbvd.DefaultValue = DefaultValue;
            fcdbvd.MaxValue = MaxValue;
            fcdbvd.MinValue = MinValue;
            fcdbvd.ValidationError = ValidationError;
            fcdbvd.Type = Type;
            fcdbvd.Value = Value;
            fcdbvd.IsReadOnly = IsReadOnly;
        }

        /// <summary>
        /// An iterator, so nothing runs until the result is enumerated; this control's EntityId
        /// comes first when set, then whatever the base yields.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            foreach (var id in base.GetObservedEntityIds())
                yield return id;
        }
        #endregion
        private DateTime? _value;
        /// <summary>
        /// The main edited value. Its setter does not compare it with MinValue or MaxValue, so the
        /// value is stored as given.
        /// </summary>
        [EditableCustomizableProperty(PropertyGroupKind.Common, PreferedControlKind.None, ValueSourceKind.Property)]
        public DateTime? Value
        {
            get { return _value; }
            set
            {
                if (_value != value)
                {
                    var oldValue = _value;
                    _value = value;
                    Validate();
                    FirePropertyChanged("Value");
                }
            }
        }

        /// <summary>
        /// Backing field for IsReadOnly; the constructor sets it to false directly.
        /// </summary>
        private bool _isReadOnly;
		private void ValidateValue()
		{
            string errorMessage = null;
            SetValidationError("Value", errorMessage);
		}

		public bool IsReadOnly
		{
			get
			{
				return _isReadOnly;
			}
			set
			{
				if (_isReadOnly != value)
				{
					var oldValue = _isReadOnly;
					_isReadOnly = value;
					Validate();
                    FirePropertyChanged("IsReadOnly");
				}
			}
		}

		private void ValidateIsReadOnly()
		{
			string errorMessage = null;
			SetValidationError("IsReadOnly", errorMessage);
		}

		public override StretchingKind PreferedStretching
		{
			get
			{
				return StretchingKind.Horizontal;
			}
		}
		/// <summary>
		/// Name that IMandatoryModel checks, matching GetMainPropertyName.
		/// </summary>
		public string MandatoryPropertyName
		{
			get
			{
				return "Value";
			}
		}

		/// <summary>
		/// Looked up through LocalizationService from a fixed resource key on every read; nothing
		/// is cached here.
		/// </summary>
		public string ValidationErrorFallback
		{
			get { return LocalizationService.Localize("GenericDialog_Validation_IsEmpty"); }
		}
		/// <summary>
		/// Turns the source value into text: a null value or one whose ToString is empty gives
		/// false, anything else gives true. Example: any DateTime formats to a non-empty string, so
		/// a set date counts as filled.
		/// </summary>
		public bool ValidateMandatoryProperty(PropertySourceValueViewModel valueSource)
		{
			var value = valueSource.Value != null ? valueSource.Value.ToString() : null;
			return value != null && !string.IsNullOrEmpty(value);
		}

        /// <summary>
        /// Query-filter forms start the box as Date, every other usage as DateTime. The setter is
        /// used, so a change runs Validate and raises "Type".
        /// </summary>
        public override void InitDefaults(FormUsageKind formUsageKind)
        {
            Type = (formUsageKind == FormUsageKind.EditQueryFilter) ? FormControlDateTimeBoxType.Date : FormControlDateTimeBoxType.DateTime;
        }
    }
    #endregion

    #region FormControlImageViewModel
    /// <summary>
    /// View model for an image given as raw bytes, with foreground, scaling and border flags; it
    /// starts at 64 by 64 with scaling on.
    /// </summary>
    [ViewModel(typeof(FormControlImageViewData))]
    [FormControl(UsabilityKind.Enabled, FormControlContextAvailabilityKind.All, ToolboxGroupKind.Common, 9223372036854775807L, FormControlSupportedUsageKind.All)]
    public class FormControlImageViewModel : FormControlLabeledViewModel
    {

        #region Public Properties


        private byte[] _data;
        [EditableCustomizableProperty(PropertyGroupKind.Common, PreferedControlKind.None, ValueSourceKind.Property | ValueSourceKind.Manual | ValueSourceKind.Localization)]
        public byte[] Data
        {
            get { return _data; }
            set
            {
                // Arrays compare by reference: changing bytes inside the current array raises
                // nothing, while assigning a new array with identical bytes revalidates and
                // notifies.
                if (_data != value)
                {
                    var oldValue = _data;
                    _data = value;
                    Validate();
                    FirePropertyChanged("Data");
                }
            }
        }

        private bool _showInForeground;
        [DisabledCustomizableProperty]
        public bool ShowInForeground
        {
            get { return _showInForeground; }
            set
            {
                if (_showInForeground != value)
                {
                    var oldValue = _showInForeground;
                    _showInForeground = value;
                    Validate();
                    FirePropertyChanged("ShowInForeground");
                }
            }
        }

        private bool _scaleImage;
        public bool ScaleImage
        {
            get { return _scaleImage; }
            set
            {
                if (_scaleImage != value)
                {
                    var oldValue = _scaleImage;
                    _scaleImage = value;
                    Validate();
                    FirePropertyChanged("ScaleImage");
                }
            }
        }

        private bool _showBorder;
        public bool ShowBorder
        {
            get { return _showBorder; }
            set
            {
                if (_showBorder != value)
                {
                    var oldValue = _showBorder;
                    _showBorder = value;
                    Validate();
                    FirePropertyChanged("ShowBorder");
                }
            }
        }
        #endregion

        #region Constructors

        public FormControlImageViewModel() : base()
        {
            // Width and Height are set through the base class. ScaleImage changes from false to
            // true and notifies; ShowBorder false equals the field default, so that assignment
            // returns early.
            Width = 64;
            Height = 64;
            ScaleImage = true;
            ShowBorder = false;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns null in place of the base class's initial label location for this control.
        /// </summary>
        public override LabelLocationKind? GetInitialVisibleLabel
        {
            get
            {
                return null;
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Base validation first, then a null message for each of the four image properties.
        /// </summary>
        protected override void Validate()
        {
            base.Validate();

            ValidateData();
            ValidateShowInForeground();
            ValidateScaleImage();
            ValidateShowBorder();
        }

        private void ValidateData()
        {
            string errorMessage = null;
            SetValidationError("Data", errorMessage);
        }

        private void ValidateShowInForeground()
        {
            string errorMessage = null;
            SetValidationError("ShowInForeground", errorMessage);
        }

        private void ValidateScaleImage()
        {
            string errorMessage = null;
            SetValidationError("ScaleImage", errorMessage);
        }

        private void ValidateShowBorder()
        {
            string errorMessage = null;
            SetValidationError("ShowBorder", errorMessage);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            base.CopyFromViewData(viewData);

            // Direct cast: a view data of another type throws InvalidCastException.
            var fciv = (FormControlImageViewData)viewData;
            Data = fciv.Data;
            ShowInForeground = fciv.ShowInForeground;
            ScaleImage = fciv.ScaleImage;
            ShowBorder = fciv.ShowBorder;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            base.CopyToViewData(viewData);

            var fciv = (FormControlImageViewData)viewData;
            fciv.Data = Data;
            fciv.ShowInForeground = ShowInForeground;
            fciv.ScaleImage = ScaleImage;
            fciv.ShowBorder = ShowBorder;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            foreach (var id in base.GetObservedEntityIds())
                yield return id;
        }
        #endregion

        #region Protected Properties

        /// <summary>
        /// Returns null, so this control names no default property from its collection properties.
        /// </summary>
        public override string DefaultPropertyFromCollectionProperties
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// A new empty list is built on each read, so changes a caller makes to it are not kept.
        /// </summary>
        public override List<string> FrequentlyUsedCollectionProperties
        {
            get
            {
                return new List<string>() { };
            }
        }

        #endregion
    }
    #endregion

    #region FormControlLinkViewModel
    /// <summary>
    /// View model for a link with a LinkType and a string Value. It also holds its own read-only,
    /// mandatory and validation-error fields, which take part in validation and view-data copying.
    /// </summary>
    [ViewModel(typeof(FormControlLinkViewData))]
    [FormControl(UsabilityKind.Enabled, FormControlContextAvailabilityKind.All, ToolboxGroupKind.Common, 9223372036854775807L, FormControlSupportedUsageKind.All)]
    public class FormControlLinkViewModel : FormControlLabeledViewModel
    {
        #region Public Properties

        private LinkType _type;
        [DisabledCustomizableProperty]
        public LinkType Type
        {
            get { return _type; }
            set
            {
                if (_type != value)
                {
                    var oldValue = _type;
                    _type = value;
                    Validate();
                    FirePropertyChanged("Type");
                }
            }
        }

        private string _value;
        [EditableCustomizableProperty(PropertyGroupKind.Common, PreferedControlKind.LinkControl, ValueSourceKind.Property | ValueSourceKind.Manual, acceptedTypes: new string[] { "PTT_LINKPROPERTY" })]
        public string Value
        {
            get { return _value; }
            set
            {
                if (_value != value)
                {
                    var oldValue = _value;
                    _value = value;
                    Validate();
                    FirePropertyChanged("Value");
                }
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Besides Type and Value, the three extra properties declared further down are validated
        /// too, each with a null message.
        /// </summary>
        protected override void Validate()
        {
            base.Validate();

            ValidateType();
            ValidateValue();
            ValidateIsReadOnly();
            ValidateIsMandatory();
            ValidateValidationError();
        }

        private void ValidateType()
        {
            string errorMessage = null;
            SetValidationError("Type", errorMessage);
        }

        private void ValidateValue()
        {
            string errorMessage = null;
            SetValidationError("Value", errorMessage);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            base.CopyFromViewData(viewData);

            // Direct cast: a view data of another type throws InvalidCastException.
            var fcbvd = (FormControlLinkViewData)viewData;
            Type = fcbvd.Type;
            Value = fcbvd.Value;
            // IsReadOnly is loaded before the binding rule below, which can only turn it on, never
            // off.
            IsReadOnly = fcbvd.IsReadOnly;
            IsMandatory = fcbvd.IsMandatory;
            ValidationError = fcbvd.ValidationError;
            // At runtime a link without bindings becomes read-only when Value has non-blank text,
            // and disabled when Value is null, empty or whitespace. Example: Value "  " sets
            // IsEnabled false and leaves IsReadOnly as loaded. Links with bindings, and any link
            // in the designer, keep the loaded flags.
            if (!IsDesignerContext)
            {
                if (!Bindings.Any())
                {
                    if (!string.IsNullOrWhiteSpace(Value))
                    {
                        IsReadOnly = true;
                    }
                    else
                    {
                        IsEnabled = false;
                    }
                }
            }
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            base.CopyToViewData(viewData);

            // Writes the flags as they stand, including any read-only state the runtime rule in
            // CopyFromViewData applied.
            var fcbvd = (FormControlLinkViewData)viewData;
            fcbvd.Type = Type;
            fcbvd.Value = Value;
            fcbvd.IsReadOnly = IsReadOnly;
            fcbvd.IsMandatory = IsMandatory;
            fcbvd.ValidationError = ValidationError;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            foreach (var id in base.GetObservedEntityIds())
                yield return id;
        }

        #endregion

        /// <summary>
        /// Type goes through its setter, so if Link differs from the field's current value,
        /// Validate and a "Type" notification run during construction.
        /// </summary>
        public FormControlLinkViewModel() : base()
        {
            Type = LinkType.Link;
        }

        /// <summary>
        /// Backing field for IsReadOnly; it is set from view data and may be turned on by the
        /// runtime rule for unbound links.
        /// </summary>
        private bool _isReadOnly;
		public bool IsReadOnly
		{
			get
			{
				return _isReadOnly;
			}
			set
			{
				if (_isReadOnly != value)
				{
					var oldValue = _isReadOnly;
					_isReadOnly = value;
					Validate();
                    FirePropertyChanged("IsReadOnly");
				}
			}
		}

		private void ValidateIsReadOnly()
		{
			string errorMessage = null;
			SetValidationError("IsReadOnly", errorMessage);
		}

		public override StretchingKind PreferedStretching
		{
			get
			{
				return StretchingKind.Horizontal;
			}
		}

        private bool _isMandatory;
		[DisabledCustomizableProperty]
		public bool IsMandatory
		{
			get
			{
				return _isMandatory;
			}
			set
			{
				if (_isMandatory != value)
				{
					var oldValue = _isMandatory;
					_isMandatory = value;
					Validate();
                    FirePropertyChanged("IsMandatory");
				}
			}
		}

		private void ValidateIsMandatory()
		{
			string errorMessage = null;
			SetValidationError("IsMandatory", errorMessage);
		}

        private string _validationError;
		[DisabledCustomizableProperty]
		public string ValidationError
		{
			get
			{
				return _validationError;
			}
			set
			{
				if (_validationError != value)
				{
					var oldValue = _validationError;
					_validationError = value;
					Validate();
                    FirePropertyChanged("ValidationError");
				}
			}
		}

		private void ValidateValidationError()
		{
			string errorMessage = null;
			SetValidationError("ValidationError", errorMessage);
		}
    }
    #endregion

    #region FormControlTextBlockViewModel
    /// <summary>
    /// View model for a caption text with border and multi-line flags. It derives from
    /// FormControlViewModel rather than the labeled base used by the other value controls.
    /// </summary>
    [ViewModel(typeof(FormControlTextBlockViewData))]
    [FormControl(UsabilityKind.Enabled, FormControlContextAvailabilityKind.All, ToolboxGroupKind.Common, 9223372036854775807L, FormControlSupportedUsageKind.All)]
    public class FormControlTextBlockViewModel : FormControlViewModel
    {
        #region Public Properties

        private string _caption;
        [DefaultCustomizableProperty(PropertyGroupKind.Common, PreferedControlKind.MultiLineTextBox, ValueSourceKind.Localization | ValueSourceKind.Manual)]
        public string Caption
        {
            get { return _caption; }
            set
            {
                if (_caption != value)
                {
                    var oldValue = _caption;
                    _caption = value;
                    Validate();
                    FirePropertyChanged("Caption");
                }
            }
        }

        private bool _showBorder;
        public bool ShowBorder
        {
            get { return _showBorder; }
            set
            {
                if (_showBorder != value)
                {
                    var oldValue = _showBorder;
                    _showBorder = value;
                    Validate();
                    FirePropertyChanged("ShowBorder");
                }
            }
        }

        private bool _isMultiLine;
        public bool IsMultiLine
        {
            get { return _isMultiLine; }
            set
            {
                if (_isMultiLine != value)
                {
                    var oldValue = _isMultiLine;
                    _isMultiLine = value;
                    Validate();
                    FirePropertyChanged("IsMultiLine");
                }
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Caption "Text" differs from the null field, so its setter validates and notifies; the
        /// two false assignments equal the field defaults and return early.
        /// </summary>
        public FormControlTextBlockViewModel() : base()
        {
            Caption = "Text";
            IsMultiLine = false;
            ShowBorder = false;
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Base validation first, then a null message for caption, border and multi-line.
        /// </summary>
        protected override void Validate()
        {
            base.Validate();

            ValidateCaption();
            ValidateShowBorder();
            ValidateIsMultiLine();
        }

        private void ValidateCaption()
        {
            string errorMessage = null;
            SetValidationError("Caption", errorMessage);
        }

        private void ValidateShowBorder()
        {
            string errorMessage = null;
            SetValidationError("ShowBorder", errorMessage);
        }

        private void ValidateIsMultiLine()
        {
            string errorMessage = null;
            SetValidationError("IsMultiLine", errorMessage);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            base.CopyFromViewData(viewData);

            // Direct cast: a view data of another type throws InvalidCastException.
            var fctvd = (FormControlTextBlockViewData)viewData;
            Caption = fctvd.Caption;
            ShowBorder = fctvd.ShowBorder;
            IsMultiLine = fctvd.IsMultiLine;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            base.CopyToViewData(viewData);

            var fctvd = (FormControlTextBlockViewData)viewData;
            fctvd.Caption = Caption;
            fctvd.ShowBorder = ShowBorder;
            fctvd.IsMultiLine = IsMultiLine;
        }

        /// <summary>
        /// Yields this control's EntityId, when set, before the base class's ids; evaluated lazily
        /// on enumeration.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            foreach (var id in base.GetObservedEntityIds())
                yield return id;
        }

        #endregion

        #region Protected Properties

        /// <summary>
        /// Horizontal, like the date box and the link.
        /// </summary>
        public override StretchingKind PreferedStretching
        {
            get
            {
                return StretchingKind.Horizontal;
            }
        }
        #endregion

    }
    #endregion

    #region FormControlSeparatorViewModel
    /// <summary>
    /// View model for a separator with no settings of its own; it hides a fixed set of base
    /// properties and reports IsVisible as its default property.
    /// </summary>
    [ViewModel(typeof(FormControlSeparatorViewData))]
    [FormControl(UsabilityKind.Enabled, FormControlContextAvailabilityKind.All, ToolboxGroupKind.Arrangement, 9223372036854775807L, FormControlSupportedUsageKind.All)]
    public class FormControlSeparatorViewModel : FormControlViewModel
    {
        #region Public Properties
        /// <summary>
        /// One list per instance, and HiddenProperties hands out this same object, so a caller that
        /// adds or removes names changes what this instance reports from then on.
        /// </summary>
        private readonly List<string> _hiddenProperties = new List<string> { "IsEnabled", "ToolTip", "Width", "Height", "HorizontalAlignment", "VerticalAlignment", "HorizontalSizing", "VerticalSizing" };
        #endregion

        #region Constructors

        public FormControlSeparatorViewModel() : base()
        {
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Only base validation runs, since the separator adds no properties.
        /// </summary>
        protected override void Validate()
        {
            base.Validate();
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            base.CopyFromViewData(viewData);

            // No fields are copied, but the cast still throws InvalidCastException for a view data
            // of another type.
            var fcsvd = (FormControlSeparatorViewData)viewData;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            base.CopyToViewData(viewData);

            // As in CopyFromViewData, only the type check happens here; the base call does all the
            // copying.
            var fcsvd = (FormControlSeparatorViewData)viewData;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            foreach (var id in base.GetObservedEntityIds())
                yield return id;
        }

        #endregion

        #region Protected Properties

        /// <summary>
        /// Returns the shared instance list rather than a copy.
        /// </summary>
        internal override List<string> HiddenProperties
        {
            get
            {
                return _hiddenProperties;
            }
        }

        /// <summary>
        /// Reports "IsVisible", a base-class property, as the separator's default property.
        /// </summary>
        internal override string DefaultPropertyFromBaseClass
        {
            get
            {
                return "IsVisible";
            }
        }
        #endregion

    }
    #endregion
    #endregion
}
