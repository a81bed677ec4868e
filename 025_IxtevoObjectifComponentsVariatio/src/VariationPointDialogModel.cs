/*
 * Holds the editable state of a variation point dialog: a name, an optional element, tab position
 * settings and a read-only flag. Values move in from VariationPointDialogData through the property
 * setters, which rerun the whole Validate on each real change, and out again through
 * CopyToViewData, which does not write IsReadOnly. The element becomes a child of this dialog both
 * through the Element setter and through AddChild.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.VariationComponent.VariationViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

namespace Ixtevo.Objectif.Components.VariationComponent.VariationViewModels
{
    /// <summary>
    /// The attribute pairs the model with VariationPointDialogData, which the casts in both copy
    /// methods depend on.
    /// </summary>
    [ViewModelAttribute(typeof(VariationPointDialogData))]
    public class VariationPointDialogModel : ValidatingViewModel
    {
        string _name;
        ElementViewModel _element;
        string _tabPositionSettings;
        bool _isReadOnly;
        public VariationPointDialogModel() { }

        public string Name
        {
            get { return _name; }
            set
            {
                // An unchanged name skips the work. Otherwise Validate runs before the
                // notification, so bound errors are current when Name changes.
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
                if (_element != value)
                {
                    _element = value;
                    // Only a non-null element is parented to this dialog; the replaced element
                    // keeps its old parent link.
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
        /// Name, Element and TabPositionSettings call this full pass, so one change rechecks all
        /// four properties.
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

            // For example, a name of "" or "  " gets the localized empty-name message, while
            // "Point A" clears the Name error.
            if (string.IsNullOrWhiteSpace(_name))
            {
                errorMessage = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
            }

            SetValidationError("Name", errorMessage);
        }
        void ValidateElement()
        {
            string errorMessage = null;
            // element can be empty....

            SetValidationError("Element", errorMessage);
        }

        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            // The element goes after the base children and is added even when it is null.
            children.Add(_element);

            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "Element":
                    // The field is set without Validate or a property-changed event, in contrast
                    // to the Element setter.
                    _element = (ElementViewModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            // Every child, whatever its property name, ends up parented to this dialog.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            VariationPointDialogData d = (VariationPointDialogData)viewData;

            // Setting Name first triggers Validate before the settings and element are loaded; the
            // later setters revalidate only if their values change.
            Name = d.Name;
            TabPositionSettings = d.TabPositionSettings;
            // Element view data is turned into a view model through ViewModelFactory.GetOrCreate
            // with this dialog as parent; null view data leaves Element null.
            Element = d.Element != null ? ViewModelFactory.GetOrCreate<ElementViewModel>(this, d.Element) : null;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            VariationPointDialogData d = (VariationPointDialogData)viewData;

            d.Name = Name;
            // The element is turned back into ElementViewData, and a null element stays null;
            // IsReadOnly is not copied.
            d.Element = Element == null ? null : Element.GetViewData<Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementViewData>();
            d.TabPositionSettings = TabPositionSettings;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // A dialog without an EntityId observes nothing; otherwise it observes only its own
            // entity.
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
                // An unchanged value skips both Validate and the notification.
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

            // The settings string has no rule, so even null passes.
            SetValidationError("TabPositionSettings", errorMessage);
        }

        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set
            {
                // This setter raises the change event without calling Validate.
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged("IsReadOnly");
                }
            }
        }
        void ValidateIsReadOnly()
        {
            string errorMessage = null;

            // The read-only flag never produces a validation error.
            SetValidationError("IsReadOnly", errorMessage);
        }
    }
}
