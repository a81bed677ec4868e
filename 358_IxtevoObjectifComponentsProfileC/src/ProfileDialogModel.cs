/*
 * Backs a dialog that edits a profile: its name, an element, a tab position setting, and three
 * scope flags where setting any one of them clears the other two. Values come in from
 * ProfileDialogData in CopyFromViewData and go back out in CopyToViewData. The group-or-user flag
 * is not stored in the data; it is derived on load from the other two flags. Each editable setter
 * runs Validate before raising its change event, and Validate runs every per-property check, of
 * which only the name check can report an error.
 */
using Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewModels
{
    [ViewModel(typeof(ProfileDialogData))]
    public class ProfileDialogModel : ValidatingViewModel
    {
        private string _name;
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    // Validation runs before the event, so listeners see the name error already
                    // set or cleared.
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        private ElementViewModel _element;
        public ElementViewModel Element
        {
            get
            {
                return _element;
            }
            set
            {
                if (_element != value)
                {
                    _element = value;
                    if (_element != null)
                    {
                        // The new element is parented to this dialog; a null element is stored
                        // without that step.
                        _element.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("Element");
                }
            }
        }

        protected override void Validate()
        {
            ValidateName();
            ValidateElement();
            ValidateOpenConfig();
            ValidateIsPrivate();
            ValidateIsGlobal();
            ValidateIsGroupOrUserProfile();
            ValidateTabPositionSettings();
            ValidateIsReadOnly();
        }

        private void ValidateName()
        {
            string _newName = null;
            if (string.IsNullOrEmpty(_name))
            {
                // A null or empty name gets a localized error. Any other name passes null, which
                // clears a previous Name error.
                _newName = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
            }
            SetValidationError("Name", _newName);
        }

        private void ValidateElement()
        {
            string _newElement = null;
            // Like every other check except the name check, this one always passes null.
            SetValidationError("Element", _newElement);
        }

        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> _result = base.GetChildren();
            // The element is appended as it is, so when no element is set the list holds a null
            // entry.
            _result.Add(_element);
            return _result;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "Element")
            {
                // Assigning the field skips the Element setter, so no validation runs and no
                // change event is raised; the parent is set below in every branch.
                _element = (ElementViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }


        protected override void CopyFromViewData(ViewData viewData)
        {
            ProfileDialogData _data = (ProfileDialogData)viewData;
            this.Name = _data.Name;
            this.IsPrivate = _data.IsPrivate;
            this.IsGlobal = _data.IsGlobal;
            this.TabPositionSettings = _data.TabPositionSettings;
            // The element view model comes from the factory for the data's element, or is null
            // when the data has none.
            this.Element = _data.Element != null ? ViewModelFactory.GetOrCreate<ElementViewModel>(this, _data.Element) : null;
            // This flag is derived after the other two are set and is true only when neither of
            // them is. If the data has both IsPrivate and IsGlobal true, setting IsGlobal clears
            // IsPrivate, so the model ends with only IsGlobal set.
            this.IsGroupOrUserProfile = !IsPrivate && !IsGlobal;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            ProfileDialogData _data = (ProfileDialogData)viewData;
            // Writes back the name, the two stored flags, the element's view data and the tab
            // settings. IsGroupOrUserProfile, OpenConfig and IsReadOnly are not written.
            _data.Name = this.Name;
            _data.IsPrivate = this.IsPrivate;
            _data.IsGlobal = this.IsGlobal;
            _data.Element = Element != null ? Element.GetViewData<ElementViewData>() : null;
            _data.TabPositionSettings = TabPositionSettings;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            yield break;
        }

        
        public bool OpenConfig { get; set; }
        private void ValidateOpenConfig()
        {
            string _newOpenConfig = null;
            SetValidationError("OpenConfig", _newOpenConfig);
        }
        private bool _isPrivate;
        public bool IsPrivate
        {
            get
            {
                return _isPrivate;
            }
            set
            {
                if (_isPrivate != value)
                {
                    // Setting the flag either way clears the other two, so switching IsPrivate
                    // from true to false leaves all three flags false.
                    _isPrivate = value;
                    // The other two flags are written through their fields, not their setters, so
                    // their change events are raised here to tell bindings to those flags of
                    // the change.
                    _isGlobal = false;
                    _isGroupOrUserProfile = false;
                    Validate();
                    FirePropertyChanged("IsPrivate");
                    FirePropertyChanged("IsGlobal");
                    FirePropertyChanged("IsGroupOrUserProfile");
                }
            }
        }
        private void ValidateIsPrivate()
        {
            string _newIsPrivate = null;
            SetValidationError("IsPrivate", _newIsPrivate);
        }
        private bool _isGroupOrUserProfile;
        public bool IsGroupOrUserProfile
        {
            get
            {
                return _isGroupOrUserProfile;
            }
            set
            {
                if(_isGroupOrUserProfile != value)
                {
                    // Same rule as IsPrivate: this flag keeps its new value and the other two are
                    // cleared, with change events raised for all three.
                    _isGroupOrUserProfile = value;
                    _isGlobal = false;
                    _isPrivate = false;
                    Validate();
                    FirePropertyChanged("IsGroupOrUserProfile");
                    FirePropertyChanged("IsGlobal");
                    FirePropertyChanged("IsPrivate");
                }
            }
        }

        private bool _isGlobal;
        public bool IsGlobal
        {
            get
            {
                return _isGlobal;
            }
            set
            {
                if (_isGlobal != value)
                {
                    // Selecting global scope clears the private and group flags, and clearing it
                    // leaves no flag set.
                    _isGlobal = value;
                    _isPrivate = false;
                    _isGroupOrUserProfile = false;
                    Validate();
                    FirePropertyChanged("IsGlobal");
                    FirePropertyChanged("IsPrivate");
                    FirePropertyChanged("IsGroupOrUserProfile");
                }
            }
        }
        private void ValidateIsGlobal()
        {
            string _newIsGlobal = null;
            SetValidationError("IsGlobal", _newIsGlobal);
        }
        private void ValidateIsGroupOrUserProfile()
        {
            string _newIsGroupOrUserProfile = null;
            SetValidationError("IsGroupOrUserProfile", _newIsGroupOrUserProfile);
        }

        private string _tabPositionSettings;
        public string TabPositionSettings
        {
            get
            {
                return _tabPositionSettings;
            }
            set
            {
                if (_tabPositionSettings != value)
                {
                    _tabPositionSettings = value;
                    Validate();
                    FirePropertyChanged("TabPositionSettings");
                }
            }
        }
        private void ValidateTabPositionSettings()
        {
            string _newTabPositionSettings = null;
            SetValidationError("TabPositionSettings", _newTabPositionSettings);
        }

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
                    // Unlike the other setters, this one does not run Validate before raising its
                    // event.
                    _isReadOnly = value;
                    FirePropertyChanged("IsReadOnly");
                }
            }

        }
        private void ValidateIsReadOnly()
        {
            string _newValue = null;
            SetValidationError("IsReadOnly", _newValue);
        }
    }
}
