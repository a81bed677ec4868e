/*
 * Holds the editable state of a variation dialog: a name, an optional element, tab position
 * settings and a read-only flag. CopyFromViewData fills it from VariationDialogData through the
 * property setters, so each changed value reruns the full Validate. CopyToViewData writes the
 * name, element and settings back, and IsReadOnly is carried in neither direction. The element is
 * kept as a child view model parented to this dialog, whether it arrives through the Element
 * setter or through AddChild.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.VariationComponent.VariationViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.VariationComponent.VariationViewModels
{
    /// <summary>
    /// Ties this model to VariationDialogData; the casts in CopyFromViewData and CopyToViewData
    /// rely on that pairing.
    /// </summary>
    [ViewModelAttribute(typeof(VariationDialogData))]
    public class VariationDialogModel : ValidatingViewModel
    {
        string _name;
        ElementViewModel _element;
        bool _isReadOnly;
        string _tabPositionSettings;

        public VariationDialogModel() { }

        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set
            {
                // Unlike the other setters, changes to IsReadOnly do not call Validate.
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged("IsReadOnly");
                }
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                // Validate runs before the change notification, so listeners see errors already
                // updated for the new name. Assigning the same value does nothing.
                if (_name != value)
                {
                    string oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        public ElementViewModel Element
        {
            get { return _element; }
            set
            {
                // The parent is set only for a non-null element; assigning null leaves the
                // previous element's parent link as it was.
                if (_element != value)
                {
                    _element = value;
                    if (_element != null)
                    {
                        _element.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("Element");

                }
            }
        }

        /// <summary>
        /// Every setter except IsReadOnly calls this full pass, so changing one property refreshes
        /// the errors of all four.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateElement();
            ValidateTabPositionSettings();
            ValidateIsReadOnly();
        }

        void ValidateName()
        {
            string errorMessage = null;

            // Null, empty or whitespace-only names such as "   " get the localized empty-name
            // message; any other name clears the error by passing null.
            if (string.IsNullOrWhiteSpace(_name))
            {
                errorMessage = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
            }

            SetValidationError("Name", errorMessage);
        }
        void ValidateElement()
        {
            // No rule is applied here, so the Element error is always set to null.
            string errorMessage = null;

            SetValidationError("Element", errorMessage);
        }

        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            // The element is appended after the base children even when it is null.
            children.Add(_element);

            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "Element":
                    // The field is assigned directly, so neither Validate nor a change
                    // notification runs, unlike the Element setter.
                    _element = (ElementViewModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            // Every child, including ones handled by the base, is parented to this dialog
            // afterwards.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            VariationDialogData d = (VariationDialogData)viewData;

            // Name is set first, so the Validate it triggers still sees the previous settings and
            // element. The last setter that changes a value produces the final validation state.
            Name = d.Name;
            TabPositionSettings = d.TabPositionSettings;
            // Element view data is resolved through ViewModelFactory.GetOrCreate with this dialog
            // as parent; null view data clears Element.
            Element = d.Element != null ? ViewModelFactory.GetOrCreate<ElementViewModel>(this, d.Element) : null;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            VariationDialogData d = (VariationDialogData)viewData;

            d.Name = Name;
            // The element is converted back to an ElementViewData, and a null element stays null;
            // IsReadOnly has no counterpart in the view data.
            d.Element = Element == null ? null : Element.GetViewData<Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementViewData>();
            d.TabPositionSettings = TabPositionSettings;
        }
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Only the dialog's own entity is observed; a new dialog with no EntityId yields
            // nothing.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        public string TabPositionSettings
        {
            get { return _tabPositionSettings; }
            set
            {
                // As with Name, an unchanged value skips both Validate and the notification.
                if (_tabPositionSettings != value)
                {
                    string oldValue = _tabPositionSettings;
                    _tabPositionSettings = value;
                    Validate();
                    FirePropertyChanged("TabPositionSettings");
                }
            }
        }

        void ValidateTabPositionSettings()
        {
            string errorMessage = null;

            // No rule exists for the settings string, so any value, including null, is accepted.
            SetValidationError("TabPositionSettings", errorMessage);
        }

        void ValidateIsReadOnly()
        {
            string errorMessage = null;

            // IsReadOnly never carries a validation error.
            SetValidationError("IsReadOnly", errorMessage);
        }

    }
}
