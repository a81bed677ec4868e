/*
 * A view model for one form control that holds a single value, Property, and copies it to and from
 * FormControlCheckedListBoxViewData alongside the state the labeled base class copies. Assigning
 * Property runs validation and then raises the change notification, so listeners see validation
 * results that already match the new value. The remaining overrides hand the form designer fixed
 * defaults: Property as the main property, a top label, two frequently used label collections with
 * Labels.Top as the default, and vertical stretching.
 */
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
    [ViewModel(typeof(FormControlCheckedListBoxViewData))]
    [FormControl(UsabilityKind.Enabled, controlContextAvailability: FormControlContextAvailabilityKind.All, controlSupportedUsageKind: FormsCommon.Enums.FormControlSupportedUsageKind.EditElementProperties)]
    public class FormControlCheckedListBoxViewModel : FormControlLabeledViewModel
    {
        /// <summary>
        /// Typed as object because the editing attribute below lets this hold values of several
        /// accepted type names.
        /// </summary>
        private object _property;
        /// <summary>
        /// Gets or sets the 'Property' property value.
        /// </summary>
        [EditableCustomizableProperty(PropertyGroupKind.Common, valueSource: ValueSourceKind.Property, acceptedTypes: new[] { "IState", "IStereoType", "PTT_ENUMPROPERTY" })]
        public object Property
        {

            get { return _property; }
            set
            {
                // Both sides are object, so this is a reference comparison: two separately boxed
                // values such as 5 and 5 count as different and still trigger validation and
                // notification.
                if (_property != value)
                {

                    var oldValue = _property;
                    _property = value;
                    // Validation runs before the notification so that handlers reacting to the
                    // change read errors for the new value, not the old one.
                    Validate();
                    FirePropertyChanged("Property");
                }
            }
        }

        public FormControlCheckedListBoxViewModel()
        {
        }

        /// <summary>
        /// The base labeled-control checks run first, then the check for Property.
        /// </summary>
        protected override void Validate()
        {
            base.Validate();
            ValidateProperty();
        }

        #region Validation

        private void ValidateProperty()
        {
            string errorMessage = null;

            SetValidationError("Property", errorMessage);
        }

        #endregion

        protected override void CopyFromViewData(ViewData viewData)
        {
            // Base state is copied first; the cast below throws InvalidCastException if the view
            // data is of another type.
            base.CopyFromViewData(viewData);

            var @this = (FormControlCheckedListBoxViewData)viewData;

            // Assigned through the property rather than the field, so loading also validates and
            // raises the notification when the value changes.
            Property = @this.Property;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            base.CopyToViewData(viewData);

            var @this = (FormControlCheckedListBoxViewData)viewData;

            @this.Property = Property;
        }

        /// <summary>
        /// A lazy iterator: this control's own id comes first, when set, followed by whatever the
        /// base class observes.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {

            if (EntityId != null)
            {
                yield return EntityId;
            }
            foreach (var item in base.GetObservedEntityIds())
            {
                yield return item;
            }
        }


        /// <summary>
        /// Must match the name used in FirePropertyChanged and SetValidationError for Property.
        /// </summary>
        public override string GetMainPropertyName()
        {
            return "Property";
        }

        public override FormsCommon.Enums.LabelLocationKind? GetInitialVisibleLabel
        {
            get { return FormsCommon.Enums.LabelLocationKind.Top; }
        }

        public override List<string> FrequentlyUsedCollectionProperties
        {
            get
            {
                // A new list is built on every read, so a caller that changes it affects no other
                // caller.
                return new List<string>(2)
                {
                    "Labels.Left",
                    "Labels.Top"
                };
            }
        }

        public override string DefaultPropertyFromCollectionProperties
        {
            // One of the two entries listed in FrequentlyUsedCollectionProperties.
            get { return "Labels.Top"; }
        }
        public override FormsCommon.Enums.StretchingKind PreferedStretching
        {
            get { return FormsCommon.Enums.StretchingKind.Vertical; }
        }
    }
}
