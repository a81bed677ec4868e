/*
 * Backs a requirement reference dialog. It holds the reference's name, note and tab settings, the
 * id and name of the referenced requirement, a flag for updating that name, and the child view
 * models Element and DialogSettings. Data comes in through CopyFromViewData, which assigns each
 * property through its setter so that every step revalidates and notifies, and goes out through
 * CopyToViewData. Two setters differ from the rest: Name sets NameChanged when it replaces an
 * existing non-empty name, and RequirementId compares ids ignoring version before it notifies.
 * GetObservedEntityIds adds the referenced requirement's id to the model's own id, so both
 * entities are observed.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    [ViewModel(typeof(RequirementReferenceDialogData))]
    public class RequirementReferenceDialogModel : ValidatingViewModel
    {
        private string _name;
        private ElementViewModel _element;
        private string _requirementName;
        private EntityId _requirementId;
        private bool _updateRequirementName;
        private string _note;
        private string _tabPositionSettings;
        private DialogSettingsViewModel _dialogSettings;
        /// <summary>
        /// Only the Name setter sets this, and it only ever sets it to true. Nothing in this class
        /// resets it, so once true it stays true for the life of the instance.
        /// </summary>
        public bool NameChanged { get; private set; }

        /// <summary>
        /// Creates an instance of RequirementReferenceDialogModel.
        /// </summary>
        public RequirementReferenceDialogModel() : base()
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
				if (_name != value)
				{
					// The previous value decides NameChanged. Loading "Spec A" into a model whose
					// name is null leaves the flag false, while a later change from "Spec A" to
					// "Spec B" sets it. CopyFromViewData also goes through this setter, so
					// reloading data that carries a different name sets the flag as well.
					string oldValue = _name;
                    _name = value;
                    if (!string.IsNullOrEmpty(oldValue))
                    {
                        NameChanged = true;
                    }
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
            // Runs all nine checks. These include one for NameChanged, whose private setter never
            // calls Validate. Each check records a null error under its property name.
            ValidateName();
            ValidateElement();
            ValidateRequirementName();
            ValidateRequirementId();
            ValidateUpdateRequirementName();
            ValidateNameChanged();
            ValidateNote();
            ValidateTabPositionSettings();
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
        /// Adds the two child view models held in fields to the base list, so Element and
        /// DialogSettings appear among this model's children.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.Add(_element);
            children.Add(_dialogSettings);
            return children;
        }

        /// <summary>
        /// Assigns the field directly, so attaching a child skips Validate and FirePropertyChanged.
        /// Every child, including those handled by the base class, is then given this model as
        /// parent.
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
            var data = (RequirementReferenceDialogData)viewData;
            // Name is assigned first. A fresh model starts with a null name, so its first load
            // never sets NameChanged.
            Name = data.Name;
            RequirementName = data.RequirementName;
            // The RequirementId setter always stores the value and revalidates, even when the id
            // equals the current one.
            RequirementId = data.RequirementId;
            UpdateRequirementName = data.UpdateRequirementName;
            Note = data.Note;
            TabPositionSettings = data.TabPositionSettings;
            // Child view data becomes a view model through ViewModelFactory.GetOrCreate, owned by
            // this model. Null data clears the property.
            Element = data.Element != null ? ViewModelFactory.GetOrCreate<ElementViewModel>(this, data.Element) : null;
            DialogSettings = data.DialogSettings != null ? ViewModelFactory.GetOrCreate<DialogSettingsViewModel>(this, data.DialogSettings) : null;
        }

        /// <summary>
        /// Copies the contents of this dialog model to a view data object.
        /// </summary>
        /// <param name="viewData">Data object to copy to.</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (RequirementReferenceDialogData)viewData;
            data.Name = Name;
            data.RequirementName = RequirementName;
            data.RequirementId = RequirementId;
            data.Note = Note;
            // Children are turned back into view data of their matching types, and a null child
            // becomes null data.
            data.Element = Element != null ? Element.GetViewData<ElementViewData>() : null;
            data.DialogSettings = DialogSettings != null ? DialogSettings.GetViewData<DialogSettingsViewData>() : null;
            data.TabPositionSettings = TabPositionSettings;
            data.UpdateRequirementName = UpdateRequirementName;
        }

        /// <summary>
        /// Returns the collection of entity ids of the entities that this dialog model observes.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields the model's own id first and then the referenced requirement's id, skipping
            // either one when it is null. A model with both ids observes two entities; a model
            // with neither observes none.
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (RequirementId != null)
            {
                yield return RequirementId;
            }
        }
		public string RequirementName
		{
			get
			{
                return _requirementName;
			}
			set
			{
				// A change of name revalidates and raises RequirementName. Nothing here ties this
				// name to RequirementId.
				if (_requirementName != value)
				{
                    _requirementName = value;
					Validate();
					FirePropertyChanged("RequirementName");
				}
			}
		}

		public EntityId RequirementId
		{
			get
			{
                return _requirementId;
			}
			set
			{
                // This setter has no equality guard. The new id is always stored and Validate
                // always runs, and only the notification depends on a comparison.
                var oldValue = _requirementId;
                _requirementId = value;
                Validate();
                // Notifies when an id appears where there was none, or when the old id is not
                // equal to the new one ignoring version. Replacing an id with the same entity at
                // another version stores the new value but raises nothing, and null replaced by
                // null raises nothing either. Replacing it with a different entity raises
                // RequirementId.
                if ((oldValue == null && _requirementId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_requirementId)))
                {
                    FirePropertyChanged("RequirementId");
                }
             }
		}

        private void ValidateRequirementName()
        {
            string validationError = null;

            SetValidationError("RequirementName", validationError);
        }

        private void ValidateRequirementId()
        {
            string validationError = null;

            SetValidationError("RequirementId", validationError);
        }

		public bool UpdateRequirementName
		{
			get
			{
                return _updateRequirementName;
			}
			set
			{
				// A plain flag, copied in both directions. Only a change revalidates and notifies.
				if (_updateRequirementName != value)
				{
                    _updateRequirementName = value;
					Validate();
					FirePropertyChanged("UpdateRequirementName");
				}
			}
		}

        private void ValidateUpdateRequirementName()
        {
            string validationError = null;

            SetValidationError("UpdateRequirementName", validationError);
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

        private void ValidateNameChanged()
        {
            string validationError = null;

            SetValidationError("NameChanged", validationError);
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

		public DialogSettingsViewModel DialogSettings
		{
			get
			{
                return _dialogSettings;
			}
			set
			{
				// Non-null settings are reparented to this model, and then the model revalidates
				// and raises DialogSettings.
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
