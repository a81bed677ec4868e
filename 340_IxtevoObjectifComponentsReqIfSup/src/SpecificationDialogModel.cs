/*
 * Holds the state behind a specification dialog: name, description, tab positions, an element
 * state child and the dialog settings. CopyFromViewData fills it from a SpecificationDialogData
 * and CopyToViewData writes the same values back, with the two child view models converted to and
 * from their own view data. A setter that changes a value reruns Validate, which refreshes every
 * property's error at once; only an empty name and a missing element or stereotype produce a
 * message. Children added by the framework through AddChild are parented to this model and listed
 * again by GetChildren.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels
{
    /// <summary>
    /// SpecificationDialog View's view model class.
    /// </summary>
    [ViewModel(typeof(SpecificationDialogData))]
	public class SpecificationDialogModel : ValidatingViewModel, IResizableDialogModel
    {

        #region Fields/Properties

        private bool _isReadOnly;
        /// <summary>
        /// Sets the Specification editability.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return this._isReadOnly;
            }
            set
            {
                // No Validate here: the flag only raises IsReadOnly when it actually changes.
                if ((this._isReadOnly != value))
                {
                    this._isReadOnly = value;
                    this.FirePropertyChanged("IsReadOnly");
                }
            }
        }

        private string _description;
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                if (_description != value)
                {
                    string oldValue = _description;
                    _description = value;
                    // Validation runs before the notification, so the errors already match the new
                    // description when it is raised.
                    Validate();
                    FirePropertyChanged("Description");
                }
            }
        }
        
        private string _name;
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // Equal text is ignored; a null or empty result makes ValidateName record the
                // name-is-empty message.
                if (_name != value)
                {
                    string oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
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
                    string oldValue = _tabPositionSettings;
                    _tabPositionSettings = value;
                    Validate();
                    FirePropertyChanged("TabPositionSettings");
                }
            }
        }

        private ElementStateViewModel _element;
        public ElementStateViewModel Element
        {
            get
            {
                return _element;
            }
            set
            {
                // Reference comparison; a new element gets this model as parent, and assigning
                // null leaves Validate to flag the missing stereotype.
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

        #endregion

        #region Methods
        //BEGIN_EXCLUDE_CODE
        protected override void Validate()
        {
            // Runs all six validators on every call; four of them always pass a null message, so
            // only Name and Element can carry errors.
            ValidateDescription();
            ValidateName();
            ValidateTabPositionSettings();
            ValidateElement();
            ValidateIsReadOnly();
            ValidateDialogSettings();
        }
        
        private void ValidateDescription()
        {
            string validationMessage = null;
    
            string propertyName= "Description";
            SetValidationError(propertyName, validationMessage);
         }

        private void ValidateName()
        {
            string validationMessage = null;
            // A whitespace-only name such as " " passes this check; only null or "" fail.
            if (string.IsNullOrEmpty(_name))
            {
                validationMessage = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
            }
            
            string propertyName= "Name";
            SetValidationError(propertyName, validationMessage);
        }

        private void ValidateTabPositionSettings()
        {
            string validationMessage = null;
    
            string propertyName= "TabPositionSettings";
            SetValidationError(propertyName, validationMessage);
         }

        private void ValidateElement()
        {
            string validationMessage = null;
            // The null test short-circuits, so a missing element and one whose StereoTypeId is
            // null give the same message.
            if (_element == null || _element.StereoTypeId == null)
            {
                validationMessage = LocalizationService.Localize("GenericDialog_Validation_StereotypeIsMissing");
            }
    
            string propertyName= "Element";
            SetValidationError(propertyName, validationMessage);
        }
        //END_EXCLUDE_CODE

        protected override List<ViewModel> GetChildren()
        {
            // Both children are added as they are, so an unset Element or DialogSettings shows up
            // as a null entry.
            var children = base.GetChildren();
            children.Add(_element);
            children.Add(_dialogSettings);
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Sets the field directly, so a child arriving this way causes neither Validate nor a
            // property change; a child of the wrong type makes the cast throw.
            if (propertyName == "Element")
            {
                _element = (ElementStateViewModel)childViewModel;
            }
            else if(propertyName == "DialogSettings")
            {
                 _dialogSettings = (DialogSettingsViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            // Every child, including those handled by the base class, is parented to this model.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // Assigning through the setters runs Validate after each property, so the errors are
            // only complete once DialogSettings has been set.
            var viewDataTyped = (SpecificationDialogData)viewData;

            Description = viewDataTyped.Description;
            Name = viewDataTyped.Name;
            TabPositionSettings = viewDataTyped.TabPositionSettings;
            Element = viewDataTyped.Element != null ? ViewModelFactory.GetOrCreate<Objectif.Components.CoreComponent.CoreViewModels.ElementStateViewModel>(this, viewDataTyped.Element) : null;
            DialogSettings = viewDataTyped.DialogSettings != null ? ViewModelFactory.GetOrCreate<Objectif.Components.CoreComponent.CoreViewModels.DialogSettingsViewModel>(this, viewDataTyped.DialogSettings) : null;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var viewDataTyped = (SpecificationDialogData)viewData;

            viewDataTyped.Description = Description;
            viewDataTyped.Name = Name;
            // A null child is written as null in the view data instead of being converted.
            viewDataTyped.Element = Element != null ? Element.GetViewData<Objectif.Components.CoreComponent.CoreViewDatas.ElementStateViewData>() : null ;
            viewDataTyped.DialogSettings = DialogSettings != null ? DialogSettings.GetViewData<Objectif.Components.CoreComponent.CoreViewDatas.DialogSettingsViewData>() : null;
            viewDataTyped.TabPositionSettings = TabPositionSettings;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Only the model's own entity is observed, and only when it has an id.
            if(EntityId != null)
            {
                yield return EntityId;
            }
        }
        
        private void ValidateIsReadOnly()
        {
            string validationMessage = null;
    
            string propertyName= "IsReadOnly";
            this.SetValidationError(propertyName, validationMessage);
         }

        private DialogSettingsViewModel _dialogSettings;
        public DialogSettingsViewModel DialogSettings
        {
            get
            {
                return _dialogSettings;
            }
            set
            {
                // Same pattern as Element: reference comparison, parenting of a non-null value,
                // then Validate and the notification.
                if (_dialogSettings != value)
                {
                    _dialogSettings = value;
                    if (_dialogSettings != null)
                    {
                        _dialogSettings.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("DialogSettings");
                }
            }
        }

        private void ValidateDialogSettings()
        {
            string validationMessage = null;
    
            string propertyName= "DialogSettings";
            SetValidationError(propertyName, validationMessage);
         }

        public long GetCustomWidth()
        {
            // Falls back to 0 when DialogSettings is null.
            return DialogSettings?.Width ?? default(long);
        }

        public long GetCustomHeight()
        {
            // Falls back to 0 when DialogSettings is null.
            return DialogSettings?.Height ?? default(long);
        }

        #endregion

    }

}
