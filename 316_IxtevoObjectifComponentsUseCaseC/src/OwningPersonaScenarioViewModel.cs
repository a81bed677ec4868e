/*
 * Holds display state for a persona scenario (its name, stereotype name and stereotype hierarchy)
 * together with the persona, scenario and scenario-stereotype ids, all copied in from
 * OwningPersonaScenarioViewData. PersonaId and PersonaScenarioId have public setters that run
 * Validate on each assignment, and they are the only values CopyToViewData writes back.
 * StereoTypeHierarchy also validates, but only when it changes. The id setters notify when the new
 * id is not EqualsIgnoreVersion to the old one. GetObservedEntityIds reports the non-null ids, and
 * GetDevianceCommandContextEntityIds offers the scenario as command context.
 */
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
    /// <summary>
    /// ViewData: OwningPersonaScenarioViewData
    /// </summary>
    [ViewModel(typeof(OwningPersonaScenarioViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.None, SupportedExtendedViewModelCommandKind.Generic)]
    public class OwningPersonaScenarioViewModel : ValidatingViewModel
    {
        /// <summary>
        /// The setter is internal and compares strings by value, so reassigning the same name
        /// raises nothing.
        /// </summary>
        private string _PersonaScenarioName;
        public string PersonaScenarioName
        {
            get { return _PersonaScenarioName; }
            internal set
            {
                if (_PersonaScenarioName != value)
                {
                    _PersonaScenarioName = value;

                    FirePropertyChanged("PersonaScenarioName");
                }
            }
        }

        private string _PersonaScenarioStereoTypeName;
        public string PersonaScenarioStereoTypeName
        {
            get { return _PersonaScenarioStereoTypeName; }
            internal set
            {
                if (_PersonaScenarioStereoTypeName != value)
                {
                    _PersonaScenarioStereoTypeName = value;

                    FirePropertyChanged("PersonaScenarioStereoTypeName");
                }
            }
        }

        private EntityId _PersonaId;
        public EntityId PersonaId
        {
            get { return _PersonaId; }
            set
            {
                // The old id is kept so the change test can run after the new value is stored and
                // validated.
                EntityId oldValue = _PersonaId;
                _PersonaId = value;
                // Validation runs on every assignment, even an unchanged one, and always before
                // the notification.
                Validate();
                // Notifies for null to non-null, or when the old id is not EqualsIgnoreVersion to
                // the new one. Null to null is silent.
                if (oldValue == null && _PersonaId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_PersonaId))
                {

                    FirePropertyChanged("PersonaId");
                }
            }
        }

        private EntityId _PersonaScenarioId;
        public EntityId PersonaScenarioId
        {
            get { return _PersonaScenarioId; }
            set
            {
                EntityId oldValue = _PersonaScenarioId;
                _PersonaScenarioId = value;
                // Follows the same pattern as PersonaId: it validates on every assignment, then
                // notifies only on a real change.
                Validate();
                if (oldValue == null && _PersonaScenarioId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_PersonaScenarioId))
                {

                    FirePropertyChanged("PersonaScenarioId");
                }
            }
        }

        private EntityId _PersonaScenarioStereoTypeId;
        public EntityId PersonaScenarioStereoTypeId
        {
            get { return _PersonaScenarioStereoTypeId; }
            internal set
            {
                EntityId oldValue = _PersonaScenarioStereoTypeId;
                _PersonaScenarioStereoTypeId = value;
                // This uses the same change test but runs no validation, and the setter is
                // internal.
                if (oldValue == null && _PersonaScenarioStereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_PersonaScenarioStereoTypeId))
                {

                    FirePropertyChanged("PersonaScenarioStereoTypeId");
                }
            }
        }

        /// <summary>
        /// Runs six helpers in order. Each records a null error under its property name.
        /// </summary>
        protected override void Validate()
        {
            ValidatePersonaScenarioName();
            ValidatePersonaScenarioStereoTypeName();
            ValidatePersonaId();
            ValidatePersonaScenarioId();
            ValidatePersonaScenarioStereoTypeId();
            ValidateStereoTypeHierarchy();
        }

        private void ValidatePersonaScenarioName()
        {
            string error = null;
            SetValidationError("PersonaScenarioName", error);
        }

        private void ValidatePersonaScenarioStereoTypeName()
        {
            string error = null;
            SetValidationError("PersonaScenarioStereoTypeName", error);
        }

        private void ValidatePersonaId()
        {
            string error = null;
            SetValidationError("PersonaId", error);
        }

        private void ValidatePersonaScenarioId()
        {
            string error = null;
            SetValidationError("PersonaScenarioId", error);
        }

        private void ValidatePersonaScenarioStereoTypeId()
        {
            string error = null;
            SetValidationError("PersonaScenarioStereoTypeId", error);
        }

        /// <summary>
        /// The cast throws for any other view data type. PersonaId, PersonaScenarioId and a changed
        /// StereoTypeHierarchy each rerun Validate, up to three runs per copy.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            OwningPersonaScenarioViewData data = (OwningPersonaScenarioViewData)viewData;
            PersonaScenarioName = data.PersonaScenarioName;
            PersonaScenarioStereoTypeName = data.PersonaScenarioStereoTypeName;
            PersonaId = data.PersonaId;
            PersonaScenarioId = data.PersonaScenarioId;
            PersonaScenarioStereoTypeId = data.PersonaScenarioStereoTypeId;
            StereoTypeHierarchy = data.StereoTypeHierarchy;
        }

        /// <summary>
        /// Only the two public-setter ids go back to the view data. The names and the stereotype
        /// values are read-only from this side.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            OwningPersonaScenarioViewData data = (OwningPersonaScenarioViewData)viewData;
            data.PersonaId = PersonaId;
            data.PersonaScenarioId = PersonaScenarioId;
        }

        /// <summary>
        /// Lazily yields the base EntityId, then the persona, scenario and scenario-stereotype ids,
        /// skipping each null. Duplicates are kept.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (PersonaId != null)
            {
                yield return PersonaId;
            }

            if (PersonaScenarioId != null)
            {
                yield return PersonaScenarioId;
            }

            if (PersonaScenarioStereoTypeId != null)
            {
                yield return PersonaScenarioStereoTypeId;
            }
        }

        /// <summary>
        /// Yields exactly one element, PersonaScenarioId, with no null check.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            yield return PersonaScenarioId;
        }

        private string _StereoTypeHierarchy;
        public string StereoTypeHierarchy
        {
            get { return _StereoTypeHierarchy; }
            set
            {
                // Stores, validates and notifies only when the string differs, unlike the id
                // setters, which validate on every assignment.
                if (_StereoTypeHierarchy != value)
                {
                    var oldValue = _StereoTypeHierarchy;
                    _StereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }

        private void ValidateStereoTypeHierarchy()
        {
            string error = null;
            SetValidationError("StereoTypeHierarchy", error);
        }
    }
}
