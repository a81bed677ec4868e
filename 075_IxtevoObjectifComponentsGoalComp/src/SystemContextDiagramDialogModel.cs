/*
 * Holds the editable state of a dialog bound to SystemContextDiagramDialogData. That state is a
 * name, a diagram description, the diagram context name and id, a tab layout string, flags for
 * read-only and for opening the diagram, and child view models for dialog settings and element
 * state. CopyFromViewData pushes incoming values through the setters, which re-run Validate and
 * notify listeners, and CopyToViewData writes the edited values back. A non-empty Name is the only
 * rule that can produce a validation message. GetObservedEntityIds reports the context id
 * alongside the model's own id.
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
    [ViewModel(typeof(SystemContextDiagramDialogData))]
    public class SystemContextDiagramDialogModel : ValidatingViewModel
    {
        private string _name;
        private bool _openDiagram;

        private string _diagramDescription;
        private string _tabPositionSettings;
        private bool _isReadOnly;
        private DialogSettingsViewModel _dialogSettings;
        private string _diagramContextName;
        private EntityId _diagramContextId;
        private ElementStateViewModel _element;

        public SystemContextDiagramDialogModel() { }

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
        /// A non-null element is given this dialog as parent before validation; assigning null
        /// stores null with no parent call.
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
        /// This setter has no equality check, so every assignment raises the OpenDiagram
        /// notification, even with an unchanged value, and no validation runs. The flag is not
        /// copied from or to the view data; CopyFromViewData only sets it to true when Version is
        /// 0.
        /// </summary>
        public bool OpenDiagram
        {
            get => _openDiagram;
            set
            {
                _openDiagram = value;
                FirePropertyChanged("OpenDiagram");
            }
        }

        /// <summary>
        /// Calls each validator in turn; every one except ValidateName always passes null to
        /// SetValidationError.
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
            ValidateDiagramContextName();
            ValidateDiagramContextId();
        }

        /// <summary>
        /// A null or "" name yields the localized NameIsEmpty message; whitespace-only text passes
        /// because only IsNullOrEmpty is tested.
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
        /// Adds dialog settings before the element, after whatever the base class returns.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.Add(_dialogSettings);
            children.Add(_element);
            return children;
        }

        /// <summary>
        /// Writes the child into its backing field by property name, bypassing the setters, so no
        /// validation or notification fires; other names go to the base. Every child is then
        /// parented to this model.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "DialogSettings":
                    this._dialogSettings = (DialogSettingsViewModel)childViewModel;
                    break;
                case "Element":
                    this._element = (ElementStateViewModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Values are assigned through the setters in this order, each changed one re-running
        /// Validate. DiagramContextId raises its notification only when the referenced entity
        /// changes. Present child data becomes a view model through ViewModelFactory.GetOrCreate,
        /// and absent child data clears the property.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
           

            var viewDataCast = (SystemContextDiagramDialogData)viewData;
            Name = viewDataCast.Name;
            DiagramDescription = viewDataCast.DiagramDescription;
            TabPositionSettings = viewDataCast.TabPositionSettings;
            DiagramContextName = viewDataCast.DiagramContextName;
            DiagramContextId = viewDataCast.DiagramContextId;
            DialogSettings = viewDataCast.DialogSettings != null ? ViewModelFactory.GetOrCreate<DialogSettingsViewModel>(this, viewDataCast.DialogSettings) : null;
            Element = viewDataCast.Element != null ? ViewModelFactory.GetOrCreate<ElementStateViewModel>(this, viewDataCast.Element) : null;

            // When the base Version is 0, OpenDiagram is set to true. Any other Version leaves the
            // flag as it was, which on a fresh instance is false.
            if (this.Version == 0)
            {
                OpenDiagram = true;
            }
        }

        /// <summary>
        /// Writes the plain values directly and converts the child view models with GetViewData,
        /// writing null for an absent child.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var viewDataCast = (SystemContextDiagramDialogData)viewData;
            viewDataCast.Name = Name;
            viewDataCast.DiagramDescription = DiagramDescription;
            viewDataCast.DiagramContextName = DiagramContextName;
            viewDataCast.DiagramContextId = DiagramContextId;
            viewDataCast.DialogSettings = DialogSettings != null ? DialogSettings.GetViewData<DialogSettingsViewData>() : null;
            viewDataCast.Element = Element != null ? Element.GetViewData<ElementStateViewData>() : null;
            viewDataCast.TabPositionSettings = TabPositionSettings;
        }

        /// <summary>
        /// Yields up to two ids, the model's own EntityId first and then DiagramContextId, skipping
        /// whichever is null. For example, a model with an id but no context yields exactly one id.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (DiagramContextId != null )
            {
                yield return DiagramContextId;
            }
        }

        private void ValidateOpenDiagram()
        {
            string errorMessage = null;
            SetValidationError("OpenDiagram", errorMessage);
        }

        public string DiagramDescription
        {
            get => _diagramDescription;
            set
            {
                if (_diagramDescription == value)
                {
                    return;
                }
                _diagramDescription = value;
                Validate();
                FirePropertyChanged("DiagramDescription");
            }
        }

        private void ValidateDiagramDescription()
        {
            string errorMessage = null;
            SetValidationError("DiagramDescription", errorMessage);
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
        /// Like OpenDiagram, this flag skips Validate; it only raises a notification when the value
        /// actually changes.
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
        public string DiagramContextName
        {
            get => _diagramContextName;
            set
            {
                if (_diagramContextName == value)
                {
                    return;
                }
                _diagramContextName = value;
                Validate();
                FirePropertyChanged("DiagramContextName");
            }
        }

        /// <summary>
        /// The new value is always stored and validated, but the notification fires only when the
        /// referenced entity changes as judged by EqualsIgnoreVersion. For example, null to an id
        /// fires, while an id replaced by the same entity at another version updates the field
        /// silently.
        /// </summary>
        public EntityId DiagramContextId
        {
            get => _diagramContextId;
            set
            {
                var oldValue = _diagramContextId;
                _diagramContextId = value;
                Validate();
                // && binds tighter than ||, so this reads as (old null and new non-null) or (old
                // non-null and not equal to new ignoring version).
                if (oldValue == null && _diagramContextId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_diagramContextId))
                {
                    FirePropertyChanged("DiagramContextId");
                }
            }
        }

        private void ValidateDiagramContextName()
        {
            string errorMessage = null;

            SetValidationError("DiagramContextName", errorMessage);
        }

        private void ValidateDiagramContextId()
        {
            string errorMessage = null;

            SetValidationError("DiagramContextId", errorMessage);
        }

    }
}
