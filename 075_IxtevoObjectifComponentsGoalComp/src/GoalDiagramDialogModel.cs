/*
 * Binds a goal diagram dialog to a GoalDiagramDialogData record, with values loaded by
 * CopyFromViewData and written back by CopyToViewData. Most setters store the new value, rerun
 * Validate across every property, and raise a change notification. Validate checks only that the
 * name is non-empty; every other check clears its error. DialogSettings and Element are child view
 * models obtained from ViewModelFactory, parented to this model and returned by GetChildren.
 * OpenDiagram is switched on when loading at Version 0 and is never written back.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
	/// <summary>
	/// The attribute pairs this model with GoalDiagramDialogData, and both copy methods cast their
	/// ViewData argument to that type, so passing any other ViewData type throws
	/// InvalidCastException.
	/// </summary>
	[ViewModel(typeof(GoalDiagramDialogData))]
	public class GoalDiagramDialogModel : ValidatingViewModel
	{
        private string _name;
        private bool _openDiagram;
        private string _diagramDescription;
        private string _tabPositionSettings;
        private bool _isReadOnly;
        private DialogSettingsViewModel _dialogSettings;
        /// <summary>
        /// Compared with EqualsIgnoreVersion in its setter, so two ids that differ only in version
        /// count as the same context.
        /// </summary>
        private EntityId _diagramContextId;
        private string _diagramContextName;
        private ElementStateViewModel _element;

        public GoalDiagramDialogModel()
        {
        }

        /// <summary>
        /// String != compares by value, so assigning an equal string does nothing. A real change
        /// revalidates first, so the empty-name error is already set or cleared when listeners get
        /// the notification.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    var oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        /// <summary>
        /// Unlike the other setters, this one has no equality check and no Validate call. Every
        /// assignment raises a notification, even when the value is unchanged.
        /// </summary>
        public bool OpenDiagram
        {
            get { return _openDiagram; }
            set 
            {
                _openDiagram = value; 
                FirePropertyChanged(nameof(OpenDiagram));
            }
        }

        /// <summary>
        /// A new non-null element is re-parented to this model before validation. Assigning null
        /// skips the parent call but still revalidates and notifies.
        /// </summary>
        public ElementStateViewModel Element
        {
            get { return _element; }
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
                    FirePropertyChanged(nameof(Element));
                }
            }
        }

        /// <summary>
        /// Each check writes either an error or null for its own property. A full pass therefore
        /// clears stale errors as well as setting new ones. Only ValidateName can produce a
        /// non-null error.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateElement();
            ValidateOpenDiagram();
            ValidateDiagramDescription();
            ValidateTabPositionSettings();
            ValidateIsReadOnly();
            ValidateDialogSettings();
            ValidateDiagramContextId();
            ValidateDiagramContextName();
            
        }

        /// <summary>
        /// Only null and "" fail, so a name of " " passes. The message comes from the localization
        /// key, not from a literal.
        /// </summary>
        private void ValidateName()
        {
            string error = null;
            if (string.IsNullOrEmpty(_name))
            {
                error = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
            }
            SetValidationError(nameof(Name), error);

        }

        /// <summary>
        /// Always clears the Element error. DiagramDescription, TabPositionSettings, DialogSettings
        /// and the context checks below do the same.
        /// </summary>
        private void ValidateElement()
        {
            string error = null;
            SetValidationError(nameof(Element), error);

        }

        /// <summary>
        /// Both backing fields are added even when null, so the returned list can hold null
        /// entries.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> list = base.GetChildren();
            list.Add(_dialogSettings);
            list.Add(_element);
            return list;
        }

        /// <summary>
        /// Writes the backing field directly instead of going through the setter, so no Validate or
        /// change notification runs. SetParentViewModel is still called for every child, including
        /// those handled by the base class.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case nameof(DialogSettings):
                    _dialogSettings = (DialogSettingsViewModel) childViewModel;
                    break;
                case nameof(Element):
                    _element = (ElementStateViewModel) childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Each assignment goes through its public setter, so every changed value revalidates and
        /// notifies on its own. Children are reused or created through
        /// ViewModelFactory.GetOrCreate, and a null view-data child sets the property to null.
        /// IsReadOnly is not read here.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (GoalDiagramDialogData)viewData;

            Name = data.Name;

            DiagramDescription = data.DiagramDescription;

            TabPositionSettings = data.TabPositionSettings;

            DiagramContextName = data.DiagramContextName;

            DiagramContextId = data.DiagramContextId;

            DialogSettings = data.DialogSettings != null
                ? ViewModelFactory.GetOrCreate<DialogSettingsViewModel>(this, data.DialogSettings)
                : null;

            Element = data.Element != null
                ? ViewModelFactory.GetOrCreate<ElementStateViewModel>(this, data.Element)
                : null;

            // Only a load at Version 0 turns OpenDiagram on. Because OpenDiagram is not stored, a
            // later load at a non-zero version leaves it as it was.
            if (Version == 0)
            {
                OpenDiagram = true;
            }
        }

        /// <summary>
        /// Children are written back as their own view data through GetViewData, and a null child
        /// becomes null. IsReadOnly is not copied in either direction.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (GoalDiagramDialogData)viewData;
            data.Name = Name;
                data.DiagramDescription = DiagramDescription;
                data.DiagramContextName = DiagramContextName;
                data.DiagramContextId = DiagramContextId;
                data.DialogSettings = DialogSettings != null ? DialogSettings.GetViewData<DialogSettingsViewData>() : null;
                data.Element = Element != null ? Element.GetViewData<ElementStateViewData>() : null;
                data.TabPositionSettings = TabPositionSettings;
                // OpenDiagram is not persisted!
        }

        /// <summary>
        /// Yields zero, one or two ids, skipping each that is null. The model's own EntityId comes
        /// first and DiagramContextId second.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
		{ 
			if (EntityId != null)
			{
				yield return EntityId; 
			}

            if (DiagramContextId != null)
            {
                yield return DiagramContextId;
            }

        }

        
        private void ValidateOpenDiagram()
        {
            string error = null;
            SetValidationError(nameof(OpenDiagram), error);

        }

        public string DiagramDescription
        {
            get { return _diagramDescription; }
            set
            {
                if (_diagramDescription != value)
                {
                    var oldValue = _diagramDescription;
                    _diagramDescription = value;
                    Validate();
                    FirePropertyChanged(nameof(DiagramDescription));
                }
            }
        }

        
        private void ValidateDiagramDescription()
        {
            string error = null;
            SetValidationError(nameof(DiagramDescription), error);

        }

        public string TabPositionSettings
        {
            get { return _tabPositionSettings; }
            set
            {
                if (_tabPositionSettings != value)
                {
                    var oldValue = _tabPositionSettings;
                    _tabPositionSettings = value;
                    Validate();
                    FirePropertyChanged(nameof(TabPositionSettings));
                }
            }
        }

        private void ValidateTabPositionSettings()
        {
            string error = null;
            SetValidationError(nameof(TabPositionSettings), error);

        }

        /// <summary>
        /// The only setter here that changes state without calling Validate.
        /// </summary>
        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set
            {
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged(nameof(IsReadOnly));
                }
            }
        }

        
        private void ValidateIsReadOnly()
        {
            string error = null;
            SetValidationError(nameof(IsReadOnly), error);

        }

        /// <summary>
        /// Handled the same way as Element: a non-null value is re-parented, then the model
        /// revalidates and notifies.
        /// </summary>
        public DialogSettingsViewModel DialogSettings
        {
            get { return _dialogSettings; }
            set
            {
                if (_dialogSettings != value)
                {
                    _dialogSettings = value;
                    if (_dialogSettings != null)
                    {
                        _dialogSettings.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged(nameof(DialogSettings));
                }
            }
        }

        private void ValidateDialogSettings()
        {
            string error = null;
            SetValidationError(nameof(DialogSettings), error);

        }

        /// <summary>
        /// Always stores and revalidates, but notifies only on a real change, ignoring version.
        /// Going from null to an id fires. Replacing an id with the same id at a newer version
        /// stores the new version silently.
        /// </summary>
        public EntityId DiagramContextId
        {
            get { return _diagramContextId; }
            set 
            { 
                var oldValue = _diagramContextId;
                _diagramContextId = value; 
                Validate();
                if ((oldValue == null && _diagramContextId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_diagramContextId)))
                {
                    FirePropertyChanged(nameof(DiagramContextId));
                }
            }
        }

        public string DiagramContextName
        {
            get { return _diagramContextName; }
            set
            {
                if (_diagramContextName != value)
                {
                    var oldValue = _diagramContextName;
                    _diagramContextName = value;
                    Validate();
                    FirePropertyChanged(nameof(DiagramContextName));
                }
            }
        }

        private void ValidateDiagramContextId()
        {
            string error = null;
            SetValidationError(nameof(DiagramContextId), error);

        }

        private void ValidateDiagramContextName()
        {
            string error = null;
            SetValidationError(nameof(DiagramContextName), error);

        }
    }
}
