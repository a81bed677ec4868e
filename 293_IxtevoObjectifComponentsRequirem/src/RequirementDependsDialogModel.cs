/*
 * Holds the editable state of a requirement depends dialog as a view model that is filled from,
 * and written back to, a RequirementDependsDialogData object. CopyFromViewData pushes each data
 * value through its property setter, so every assignment revalidates the model and raises a change
 * notification; CopyToViewData reads the properties back and turns child view models into their
 * view data. Element and DialogSettings are child view models that take this instance as parent,
 * either through their setters or through AddChild, and GetChildren reports them to the base
 * class. RequirementDependsLinkDialogModel holds an instance of this class as its SemanticElement
 * and takes its own IsReadOnly from this one.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    [ViewModel(typeof(RequirementDependsDialogData))]
    public class RequirementDependsDialogModel : ValidatingViewModel
    {
        /// <summary>
        /// Backing fields for the properties below. The setters write them, and AddChild also
        /// writes _element and _dialogSettings directly.
        /// </summary>
        private string _name;
        private ElementViewModel _element;
        private string _note;
        private string _tabPositionSettings;
        private bool _isReadOnly;
        private DialogSettingsViewModel _dialogSettings;

        /// <summary>
        /// Creates an instance of RequirementDependsDialogModel.
        /// </summary>
        public RequirementDependsDialogModel() : base()
        {
        }

		public string Name
		{
			get
			{
                return _name;
			}
			set
			{
				// A value is stored only when it differs, so assigning the same string again
				// neither revalidates nor raises Name.
				if (_name != value)
				{
                    _name = value;
					Validate();
					FirePropertyChanged("Name");
				}
			}
		}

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
					// A non-null element is reparented to this model. A null element is stored as
					// is, with no parent to set.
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
        /// Validates all properties in the dialog model.
        /// </summary>
        protected override void Validate()
        {
            // Runs every per-property check in turn. Each check records a null error under its
            // property name, so after any call no property of this model holds a validation error.
            ValidateName();
            ValidateElement();
            ValidateNote();
            ValidateTabPositionSettings();
            ValidateIsReadOnly();
            ValidateDialogSettings();
        }

        private void ValidateName()
        {
            string validationError = null;

            SetValidationError("Name", validationError);
        }

        private void ValidateElement()
        {
            string validationError = null;

            SetValidationError("Element", validationError);
        }

        /// <summary>
        /// Extends the base list with the two child view models held in fields, so callers of
        /// GetChildren see Element and DialogSettings along with the base children.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.Add(_element);
            children.Add(_dialogSettings);
            return children;
        }

        /// <summary>
        /// Writes the backing field directly instead of going through the property, so attaching a
        /// child here triggers no Validate call and no change notification. Unknown property names
        /// go to the base class, and in every branch the child gets this model as parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "Element":
                    _element = (ElementViewModel)childViewModel;
                    break;
                case "DialogSettings":
                    _dialogSettings = (DialogSettingsViewModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Copies the contents of a view data object to this dialog model.
        /// </summary>
        /// <param name="viewData">Data object to copy.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // A plain cast, so a view data object of another type throws InvalidCastException
            // here.
            var data = (RequirementDependsDialogData)viewData;
            Name = data.Name;
            Note = data.Note;
            TabPositionSettings = data.TabPositionSettings;
            // Child view data is turned into a view model through ViewModelFactory.GetOrCreate,
            // with this model as owner. A null entry sets the property to null instead.
            Element = data.Element != null ? ViewModelFactory.GetOrCreate<ElementViewModel>(this, data.Element) : null;
            DialogSettings = data.DialogSettings != null ? ViewModelFactory.GetOrCreate<DialogSettingsViewModel>(this, data.DialogSettings) : null;
        }

        /// <summary>
        /// Copies the contents of this dialog model to a view data object.
        /// </summary>
        /// <param name="viewData">Data object to copy to.</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (RequirementDependsDialogData)viewData;
            data.Name = Name;
            data.Note = Note;
            // Each child is converted back with GetViewData for its matching data type, and a null
            // child becomes null data.
            data.Element = Element != null ? Element.GetViewData<ElementViewData>() : null;
            data.DialogSettings = DialogSettings != null ? DialogSettings.GetViewData<DialogSettingsViewData>() : null;
            data.TabPositionSettings = TabPositionSettings;
        }

        /// <summary>
        /// Returns the collection of entity ids of the entities that this dialog model observes.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields nothing when EntityId is null. Otherwise the model observes only its own
            // entity.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
		public string Note
		{
			get
			{
                return _note;
			}
			set
			{
				if (_note != value)
				{
                    _note = value;
					Validate();
					FirePropertyChanged("Note");
				}
			}
		}

        private void ValidateNote()
        {
            string validationError = null;

            SetValidationError("Note", validationError);
        }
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
            string validationError = null;

            SetValidationError("TabPositionSettings", validationError);
        }

		public bool IsReadOnly
		{
			get
			{
                return _isReadOnly;
			}
			set
			{
				// Unlike the other setters, this one does not call Validate; a change only raises
				// IsReadOnly.
				if (_isReadOnly != value)
				{
                    _isReadOnly = value;
					FirePropertyChanged("IsReadOnly");
				}
			}
		}

        private void ValidateIsReadOnly()
        {
            string validationError = null;

            SetValidationError("IsReadOnly", validationError);
        }

		public DialogSettingsViewModel DialogSettings
		{
			get
			{
                return _dialogSettings;
			}
			set
			{
				// Follows the same pattern as Element: non-null settings are reparented to this
				// model, then the model revalidates and notifies.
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
            string validationError = null;

            SetValidationError("DialogSettings", validationError);
        }
    }
}
