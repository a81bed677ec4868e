/*
 * Holds one working type's name, priority, description, colour, default flag and working kind, and
 * copies them to and from WorkingTypeViewData. Each setter acts only when the value differs: it
 * stores it, re-runs Validate and raises a change. Every validator passes null, so Validate
 * records no errors. A lazily built static instance flagged IsUndefinedWorkingType serves as the
 * shared placeholder for working days without a type. Equals compares Name, Color and WorkingKind
 * instead of identity.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    [ViewModel(typeof(WorkingTypeViewData))]
    public class WorkingTypeViewModel : ValidatingViewModel
    {
        private string _name;
        private long _priority;
        private string _description;
        private long _color;
        private bool _isDefault;
        private WorkingKind _workingKind;
        /// <summary>
        /// One instance shared by all callers, created on first access to
        /// UndefinedWorkingTypeViewModelInstance.
        /// </summary>
        private static WorkingTypeViewModel _undefinedWorkingTypeViewModelInstance = null;

        public WorkingTypeViewModel()
        {
            // Only the placeholder getter sets this flag to true.
            IsUndefinedWorkingType = false;
        }

        #region Properties

        public string Name
        {
            get => _name;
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

        public long Priority
        {
            get => _priority;
            set
            {
                if (_priority != value)
                {
                    var oldValue = _priority;
                    _priority = value;
                    Validate();
                    FirePropertyChanged(nameof(Priority));
                }
            }
        }

        public string Description
        {
            get => _description;
            set
            {
                if (_description != value)
                {
                    var oldValue = _description;
                    _description = value;
                    Validate();
                    FirePropertyChanged(nameof(Description));
                }
            }
        }

        /// <summary>
        /// Held as a long and copied to and from view data unchanged.
        /// </summary>
        public long Color
        {
            get => _color;
            set
            {
                if (_color != value)
                {
                    var oldValue = _color;
                    _color = value;
                    Validate();
                    FirePropertyChanged(nameof(Color));
                }
            }
        }

        public bool IsDefault
        {
            get => _isDefault;
            set
            {
                if (_isDefault != value)
                {
                    var oldValue = _isDefault;
                    _isDefault = value;
                    Validate();
                    FirePropertyChanged(nameof(IsDefault));
                }
            }
        }

        public WorkingKind WorkingKind
        {
            get => _workingKind;
            set
            {
                if (_workingKind != value)
                {
                    var oldValue = _workingKind;
                    _workingKind = value;
                    Validate();
                    FirePropertyChanged(nameof(WorkingKind));
                }
            }
        }

        #endregion

        #region Validations

        /// <summary>
        /// Runs all seven validators after any property change; each one clears its property's
        /// error.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidatePriority();
            ValidateDescription();
            ValidateColor();
            ValidateIsDefault();
            ValidateWorkingKind();
            ValidateIsUndefinedWorkingType();
        }

        private void ValidateName()
        {
            string newValidationError = null;
            SetValidationError(nameof(Name), newValidationError);
        }

        private void ValidatePriority()
        {
            string newValidationError = null;
            SetValidationError(nameof(Priority), newValidationError);
        }

        private void ValidateDescription()
        {
            string newValidationError = null;
            SetValidationError(nameof(Description), newValidationError);
        }

        private void ValidateColor()
        {
            string newValidationError = null;
            SetValidationError(nameof(Color), newValidationError);
        }

        private void ValidateIsDefault()
        {
            string newValidationError = null;
            SetValidationError(nameof(IsDefault), newValidationError);
        }

        private void ValidateWorkingKind()
        {
            string newValidationError = null;
            SetValidationError(nameof(WorkingKind), newValidationError);
        }

        #endregion

        /// <summary>
        /// Each assignment goes through its setter, so every field that differs triggers Validate
        /// and a change event. IsUndefinedWorkingType is not part of view data and keeps its value.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (WorkingTypeViewData)viewData;
            Name = data.Name;
            Priority = data.Priority;
            Description = data.Description;
            Color = data.Color;
            IsDefault = data.IsDefault;
            WorkingKind = data.WorkingKind;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (WorkingTypeViewData)viewData;
            data.Name = Name;
            data.Priority = Priority;
            data.Description = Description;
            data.Color = Color;
            data.IsDefault = IsDefault;
            data.WorkingKind = WorkingKind;
        }

        /// <summary>
        /// Yields only this type's own EntityId, and nothing while EntityId is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        #region WorkingTypeViewData differing Properties

        /// <summary>
        /// Lives only on the view model, not in WorkingTypeViewData; working days check it to
        /// recognise the placeholder.
        /// </summary>
        public bool IsUndefinedWorkingType { get; set; }

        #endregion

        public static WorkingTypeViewModel UndefinedWorkingTypeViewModelInstance
        {
            get
            {
                // Built on first read and reused afterwards. The Name is localized once, at
                // creation, so later reads return the same text.
                if (_undefinedWorkingTypeViewModelInstance == null)
                {
                    _undefinedWorkingTypeViewModelInstance = new WorkingTypeViewModel()
                    {
                        Name = $"{LocalizationService.Localize("WorkingTypeViewModel_Undefined")}",
                        IsUndefinedWorkingType = true
                    };
                    // Initialized with neither an entity id nor a parent.
                    _undefinedWorkingTypeViewModelInstance.InitNew(null, null);
                }

                return _undefinedWorkingTypeViewModelInstance;
            }
        }

        public override bool Equals(object obj)
        {
            if (obj is WorkingTypeViewModel)
            {
                var wtVM = (WorkingTypeViewModel)obj;
                // Two instances with the same Name, Color and WorkingKind count as equal even if
                // their Priority, Description or IsDefault differ; any other object type falls
                // back to the base comparison.
                return Name == wtVM.Name && Color == wtVM.Color && WorkingKind == wtVM.WorkingKind;
            }
            else
            {
                return base.Equals(obj);
            }
        }

        private void ValidateIsUndefinedWorkingType()
        {
            // Clears any error on IsUndefinedWorkingType, in line with the other validators.
            string newValidationError = null;
            SetValidationError(nameof(IsUndefinedWorkingType), newValidationError);
        }
    }
}
