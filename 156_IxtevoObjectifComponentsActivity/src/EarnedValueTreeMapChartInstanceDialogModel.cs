/*
 * Holds the editable state of a dialog for an earned value tree map chart instance: a name, an
 * earned value kind, a color indicator kind and a read-only flag. Each kind is stored once as a
 * long and shown through two properties, the raw long and an enum-typed view, both reading and
 * writing the same field. A change through either view raises change notifications for both and
 * re-runs the whole Validate pass. Validate only produces a real error for an empty name.
 * CopyFromViewData loads the three persisted values and CopyToViewData writes them back;
 * IsReadOnly is never copied either way.
 */
using System.Collections.Generic;

using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Enums;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    /// <summary>
    /// Dialog model for EarnedValueTreeMapChartInstance.
    /// </summary>
    [ViewModel(typeof (EarnedValueTreeMapChartInstanceDialogData))]
    public class EarnedValueTreeMapChartInstanceDialogModel :
        ValidatingViewModel
    {
        /// <summary>
        /// Backing value for both EarnedValueKind and EarnedValueKindAsEnum, so a write through one
        /// is seen by the other.
        /// </summary>
        private long _earnedValueKind;
        /// <summary>
        /// Shared by ColorIndicatorValueKind and ColorIndicatorValueKindAsEnum in the same way.
        /// </summary>
        private long _colorIndicatorValueKind;
        private string _name;
        /// <summary>
        /// Only ever set through the property; it is neither loaded from nor saved to the view
        /// data.
        /// </summary>
        private bool _isReadOnly;

        /// <summary>
        /// Gets or sets the EarnedValueKind.
        /// </summary>
        public long EarnedValueKind
        {
            get { return _earnedValueKind; }
            set
            {
                if (_earnedValueKind != value)
                {
                    var _earnedValueKindBeforeChange = _earnedValueKind;
                    _earnedValueKind = value;
                    // The enum view reads this same field, so its bindings must refresh too.
                    FirePropertyChanged("EarnedValueKindAsEnum");
                    // Re-runs every property check, not just this one, so errors stay consistent
                    // after any edit.
                    Validate();
                    FirePropertyChanged(nameof(EarnedValueKind));
                }
            }
        }

        /// <summary>
        /// Gets or sets the ColorIndicatorValueKind.
        /// </summary>
        public long ColorIndicatorValueKind
        {
            get { return _colorIndicatorValueKind; }
            set
            {
                if (_colorIndicatorValueKind != value)
                {
                    var _colorIndicatorValueKindBeforeChange = _colorIndicatorValueKind;
                    _colorIndicatorValueKind = value;
                    FirePropertyChanged("ColorIndicatorValueKindAsEnum");
                    Validate();
                    FirePropertyChanged(nameof(ColorIndicatorValueKind));
                }
            }
        }

        /// <summary>
        /// Gets or sets the Name.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    var _nameBeforeChange = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        /// <summary>
        /// Gets or sets the IsReadOnly.
        /// </summary>
        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set
            {
                if (_isReadOnly != value)
                {
                    // Unlike the other setters this does not re-validate; the read-only flag has
                    // no rule of its own.
                    _isReadOnly = value;
                    FirePropertyChanged(nameof(IsReadOnly));
                }
            }
        }

        /// <summary>
        /// Initializes the members of the <see cref="EarnedValueTreeMapChartInstanceDialogModel"/> class.
        /// </summary>
        public EarnedValueTreeMapChartInstanceDialogModel()
        {
        }

        /// <summary>
        /// Validates the member values.
        /// </summary>
        protected override void Validate()
        {
            // Every property's error is set on each pass, so a property that became valid loses
            // its earlier error.
            ValidateEarnedValueKind();
            ValidateColorIndicatorValueKind();
            ValidateName();
            ValidateEarnedValueKindAsEnum();
            ValidateIsReadOnly();
            ValidateColorIndicatorValueKindAsEnum();
        }

        private void ValidateEarnedValueKind()
        {

            // No rule applies, so null is passed and no error is reported for this property.
            string validationError = null;

            SetValidationError("EarnedValueKind", validationError);
        }

        private void ValidateColorIndicatorValueKind()
        {

            string validationError = null;

            SetValidationError("ColorIndicatorValueKind", validationError);
        }

        private void ValidateName()
        {
            string validationError = null;

            // Both null and "" fail, but a name of only spaces such as " " passes.
            if (string.IsNullOrEmpty(_name))
            {
                validationError = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
            }

            SetValidationError("Name", validationError);
        }

        /// <summary>
        /// Copies properties from view data.
        /// </summary>
        /// <param name="viewData">The view data.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if a different view data type is passed in.
            var typedViewData = (EarnedValueTreeMapChartInstanceDialogData)viewData;
            EarnedValueKind = typedViewData.EarnedValueKind;
            ColorIndicatorValueKind = typedViewData.ColorIndicatorValueKind;
            // The setters only fire when a value differs, so loading unchanged values raises no
            // notifications or validation.
            Name = typedViewData.Name;
            // Raised unconditionally so enum bindings refresh even when the setters skipped their
            // notifications.
            FirePropertyChanged("EarnedValueKindAsEnum");
            FirePropertyChanged("ColorIndicatorValueKindAsEnum");
            // Needed because a setter may not have run: loading a null name over a null field
            // skips the Name setter, and only this call reports the empty-name error.
            Validate();
        }

        /// <summary>
        /// Copies properties to view data.
        /// </summary>
        /// <param name="viewData">The view data.</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            // IsReadOnly is left out; the view data receives only the two kinds and the name.
            var typedViewData = (EarnedValueTreeMapChartInstanceDialogData)viewData;
            typedViewData.EarnedValueKind = EarnedValueKind;
            typedViewData.ColorIndicatorValueKind = ColorIndicatorValueKind;
            typedViewData.Name = Name;
        }

        /// <summary>
        /// Returns an enumeration of entities to observe for data view updates.
        /// </summary>
        /// <returns>Enumeration of entities to observe.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {

            // A model with no entity id yet yields nothing, so nothing is observed.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        public EarnedValueKind EarnedValueKindAsEnum
        {
            get
            {
                // C# allows casting any long to the enum, so a stored value without a named member
                // still comes back as that number.
                return (EarnedValueKind)_earnedValueKind;
            }

            set
            {
                // Converts back to the long representation so both views compare against the same
                // field.
                var intValue = (long)value;
                if (_earnedValueKind != intValue)
                {
                    _earnedValueKind = intValue;
                    FirePropertyChanged("EarnedValueKind");
                    FirePropertyChanged("EarnedValueKindAsEnum");
                    // Here validation runs after the notifications, the reverse of the long-typed
                    // setter.
                    Validate();
                }
            }
        }

        public EarnedValueTreeMapChartColorProperty ColorIndicatorValueKindAsEnum
        {
            get
            {
                return (EarnedValueTreeMapChartColorProperty)_colorIndicatorValueKind;
            }

            set
            {
                var intValue = (long)value;
                if (_colorIndicatorValueKind != intValue)
                {
                    _colorIndicatorValueKind = intValue;
                    FirePropertyChanged("ColorIndicatorValueKind");
                    FirePropertyChanged("ColorIndicatorValueKindAsEnum");
                    Validate();
                }
            }
        }

        private void ValidateEarnedValueKindAsEnum()
        {

            string validationError = null;

            SetValidationError("EarnedValueKindAsEnum", validationError);
        }

        private void ValidateIsReadOnly()
        {

            string validationError = null;

            SetValidationError("IsReadOnly", validationError);
        }

        private void ValidateColorIndicatorValueKindAsEnum()
        {

            string validationError = null;

            SetValidationError("ColorIndicatorValueKindAsEnum", validationError);
        }
    }
}
