/*
 * Holds a persona scenario's name and stereotype for editing, including the stereotype's display
 * name and hierarchy text. CopyFromViewData loads all four values through the setters, so each can
 * validate and notify. CopyToViewData writes back only Name and StereoTypeId; the other two values
 * only flow inward. GetObservedEntityIds gives the framework this entity's id and the stereotype
 * id.
 */
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
    [ViewModel(typeof(PersonaScenarioViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class PersonaScenarioViewModel : ValidatingViewModel
    {
        string _name;
        string _stereoTypeName;
        EntityId _stereoTypeId;
        string _stereoTypeHierarchy;

        public string Name
        {
            get { return _name; }
            set
            {
                // Value comparison of strings; unchanged text triggers neither Validate nor a
                // notification.
                if (_name != value)
                {
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            // Settable only within the assembly and never validated, so it only carries a display
            // value and does not affect the validation state.
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            set
            {
                // Stored and validated unconditionally; the notification fires only when the
                // identity differs, so an id that differs only in version is kept without one.
                EntityId old = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if ((old == null && _stereoTypeId != null) ||
                    (old != null && !old.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            set
            {
                // Validated on change like Name, yet CopyToViewData never writes it back, so edits
                // made here stay in the view model.
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }

        /// <summary>
        /// Each of the four checks passes a null error under its property name, so none of them
        /// reports a failure.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateStereoTypeHierarchy();
        }

        void ValidateName()
        {
            string validationError = null;
            SetValidationError("Name", validationError);
        }

        void ValidateStereoTypeName()
        {
            string validationError = null;
            SetValidationError("StereoTypeName", validationError);
        }

        void ValidateStereoTypeId()
        {
            string validationError = null;
            SetValidationError("StereoTypeId", validationError);
        }

        void ValidateStereoTypeHierarchy()
        {
            string validationError = null;
            SetValidationError("StereoTypeHierarchy", validationError);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if the view data is of another type; values are
            // then applied through the setters in declaration order.
            PersonaScenarioViewData d = (PersonaScenarioViewData)viewData;
            this.Name = d.Name;
            this.StereoTypeName = d.StereoTypeName;
            this.StereoTypeId = d.StereoTypeId;
            this.StereoTypeHierarchy = d.StereoTypeHierarchy;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            PersonaScenarioViewData d = (PersonaScenarioViewData)viewData;
            // StereoTypeName and StereoTypeHierarchy are left as they were in the view data.
            d.Name = this.Name;
            d.StereoTypeId = this.StereoTypeId;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields nothing for a new entity whose id and stereotype are both null; otherwise the
            // own id comes first.
            if (EntityId != null)
                yield return EntityId;
            if (StereoTypeId != null)
                yield return StereoTypeId;
        }
    }
}
