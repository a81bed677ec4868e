/*
 * Holds the editable state of a dialog bound to PlannedSystemDialogData. That state is a name, a
 * description, a tab layout string, a read-only flag, and three child view models: element state,
 * dialog settings and element history. CopyFromViewData fills the properties through their
 * setters, so each changed assignment re-runs Validate and raises a change notification.
 * CopyToViewData writes the edited values back into the same data type. Child view models come
 * from ViewModelFactory.GetOrCreate or from AddChild and are given this model as parent. The only
 * rule that can produce a validation message is that Name must not be null or empty.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
    [ViewModel(typeof(PlannedSystemDialogData))]
    public class PlannedSystemDialogModel : ValidatingViewModel, IDialogModel, IResizableDialogModel
    {
        private string _description;
        private string _name;
        private string _tabPositionSettings;
        private bool _isReadOnly;
        private ElementStateViewModel _element;
        private DialogSettingsViewModel _dialogSettings;
        private ElementDialogHistoryViewModel _elementDialogHistoryView;

        public Action<ViewModel> ProcessResultAction { get; set; }

        public string Description
        {
            get => _description;
            set
            {
                // The equality check stops a repeated assignment of the same text from re-running
                // validation and raising a notification; the other setters here follow the same
                // pattern.
                if (_description != value)
                {
                    _description = value;
                    Validate();
                    FirePropertyChanged("Description");
                }
            }
        }
        public string Name
        {
            get => _name;
            set
            {
                if (_name == value)
                {
                    return;
                }

                _name = value;
                Validate();
                FirePropertyChanged("Name");
            }
        }

        /// <summary>
        /// A non-null element is given this dialog as parent before validation runs; assigning null
        /// just stores null without any parent call.
        /// </summary>
        public ElementStateViewModel Element
        {
            get => _element;
            set
            {
                if (_element == value)
                {
                    return;
                }

                _element = value;
                if (_element != null)
                {
                    _element.SetParentViewModel(this);
                }
                Validate();
                FirePropertyChanged("Element");
            }
        }

        /// <summary>
        /// Runs every field validator in turn; each one writes its entry with SetValidationError
        /// and passes null when the value is acceptable, and only ValidateName can pass a message.
        /// </summary>
        protected override void Validate()
        {
            ValidateDescription();
            ValidateName();
            ValidateElement();
            ValidateTabPositionSettings();
            ValidateIsReadOnly();
            ValidateProcessResultAction();
            ValidateDialogSettings();
            ValidateElementDialogHistoryView();
        }

        private void ValidateDescription()
        {
            string errorMessage = null;
            SetValidationError("Description", errorMessage);
        }

        /// <summary>
        /// Name is required: null and "" both yield the localized NameIsEmpty message, while " "
        /// passes because only IsNullOrEmpty is checked.
        /// </summary>
        private void ValidateName()
        {
            string errorMessage = null;
            if (string.IsNullOrEmpty(this._name))
            {
                errorMessage = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
            }

            SetValidationError("Name", errorMessage);
        }
        private void ValidateElement()
        {
            string errorMessage = null;

            SetValidationError("Element", errorMessage);
        }

        /// <summary>
        /// Appends the three child view models after the base children in a fixed order (element,
        /// dialog settings, history), adding each field as it stands.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.Add(_element);
            children.Add(_dialogSettings);
            children.Add(_elementDialogHistoryView);
            return children;
        }

        /// <summary>
        /// Stores the child straight into its backing field by property name, bypassing the
        /// setters, so no validation or change notification fires here; unknown names are passed to
        /// the base class. Every child, including those the base handles, is then given this model
        /// as parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "Element":
                    this._element = (ElementStateViewModel)childViewModel;
                    break;
                case "DialogSettings":
                    this._dialogSettings = (DialogSettingsViewModel)childViewModel;
                    break;
                case "ElementDialogHistoryView":
                    this._elementDialogHistoryView = (ElementDialogHistoryViewModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;

            }
            childViewModel.SetParentViewModel(this);
        }
        /// <summary>
        /// Each assignment goes through a setter, so Validate runs once per changed property and
        /// the last run reflects the complete copy; a null Name leaves the Name error set when the
        /// copy finishes. Child data present in the view data is turned into a view model by
        /// ViewModelFactory.GetOrCreate with this model as owner, and absent child data sets the
        /// property to null.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var viewDataCast = (PlannedSystemDialogData)viewData;
            Description = viewDataCast.Description;
            Name = viewDataCast.Name;
            TabPositionSettings = viewDataCast.TabPositionSettings;
            Element = viewDataCast.Element != null ? ViewModelFactory.GetOrCreate<ElementStateViewModel>(this, viewDataCast.Element) : null;
            DialogSettings = viewDataCast.DialogSettings != null ? ViewModelFactory.GetOrCreate<DialogSettingsViewModel>(this, viewDataCast.DialogSettings) : null;
            ElementDialogHistoryView = viewDataCast.ElementDialogHistoryView != null ? ViewModelFactory.GetOrCreate<ElementDialogHistoryViewModel>(this, viewDataCast.ElementDialogHistoryView) : null;
        }

        /// <summary>
        /// Child view models are converted back with GetViewData; a null Element or DialogSettings
        /// writes null into the view data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var viewDataCast = (PlannedSystemDialogData)viewData;
            viewDataCast.Description = Description;
            viewDataCast.Name = Name;
            viewDataCast.Element = Element != null ? Element.GetViewData<ElementStateViewData>() : null;
            viewDataCast.DialogSettings = DialogSettings != null ? DialogSettings.GetViewData<DialogSettingsViewData>() : null;
            viewDataCast.TabPositionSettings = TabPositionSettings;
        }

        /// <summary>
        /// Yields this model's own EntityId when it has one, so the sequence holds zero or one id.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        public PlannedSystemDialogModel()
        {
        }

        public string TabPositionSettings
        {
            get => _tabPositionSettings;
            set
            {
                if (_tabPositionSettings == value)
                {
                    return;
                }

                _tabPositionSettings = value;
                Validate();
                FirePropertyChanged("TabPositionSettings");
            }
        }

        private void ValidateTabPositionSettings()
        {
            string errorMessage = null;
            SetValidationError("TabPositionSettings", errorMessage);
        }

        /// <summary>
        /// Unlike the data setters, this one skips Validate and only raises the change
        /// notification.
        /// </summary>
        public bool IsReadOnly
        {
            get => _isReadOnly;
            set
            {
                if (_isReadOnly == value)
                {
                    return;
                }

                _isReadOnly = value;
                FirePropertyChanged("IsReadOnly");
            }
        }

        private void ValidateIsReadOnly()
        {
            string errorMessage = null;
            SetValidationError("IsReadOnly", errorMessage);
        }
        private void ValidateProcessResultAction()
        {
            string errorMessage = null;
            SetValidationError("ProcessResultAction", errorMessage);
        }

        public DialogSettingsViewModel DialogSettings
        {
            get => _dialogSettings;
            set
            {
                if (_dialogSettings == value)
                {
                    return;
                }

                _dialogSettings = value;
                if (_dialogSettings != null)
                {
                    _dialogSettings.SetParentViewModel(this);
                }
                Validate();
                FirePropertyChanged("DialogSettings");
            }
        }

        private void ValidateDialogSettings()
        {
            string errorMessage = null;
            SetValidationError("DialogSettings", errorMessage);
        }
        /// <summary>
        /// The null-conditional plus ?? returns 0 whenever no dialog settings are attached; for
        /// example, settings with Width 800 give 800, and no settings give 0. The height getter
        /// below works the same way.
        /// </summary>
        public long GetCustomWidth()
        {
            return this._dialogSettings?.Width ?? 0;
        }

        public long GetCustomHeight()
        {
            return this._dialogSettings?.Height ?? 0;
        }

        /// <summary>
        /// The setter is private: inside this class it changes through CopyFromViewData, while
        /// AddChild writes the backing field directly.
        /// </summary>
        public ElementDialogHistoryViewModel ElementDialogHistoryView
        {
            get => _elementDialogHistoryView;
            private set
            {
                if (_elementDialogHistoryView == value)
                {
                    return;
                }

                _elementDialogHistoryView = value;
                if (_elementDialogHistoryView != null)
                {
                    _elementDialogHistoryView.SetParentViewModel(this);
                }

                Validate();
                FirePropertyChanged("ElementDialogHistoryView");
            }
        }

        private void ValidateElementDialogHistoryView()
        {
            string errorMessage = null;
            SetValidationError("ElementDialogHistoryView", errorMessage);
        }
    }
}
