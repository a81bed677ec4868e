/*
 * Holds display state for a persona (identifier, name, stereotype name and stereotype hierarchy)
 * together with its persona, stereotype and scenario ids, all filled from OwnedPersonaViewData by
 * CopyFromViewData. PersonaId and PersonaScenarioId have public setters that rerun Validate and
 * are the only values CopyToViewData sends back. The other setters are internal and only notify on
 * change. The id setters detect change with EqualsIgnoreVersion. GetObservedEntityIds lists the
 * non-null ids to observe, and GetDevianceCommandContextEntityIds names the persona as command
 * context.
 */
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
    /// <summary>
    /// ViewData: OwnedPersonaViewData
    /// </summary>
    [ViewModel(typeof(OwnedPersonaViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.None, SupportedExtendedViewModelCommandKind.Generic)]
    public class OwnedPersonaViewModel : ValidatingViewModel
    {
        /// <summary>
        /// The setter is internal and compares strings by value, so an equal assignment stays
        /// silent.
        /// </summary>
        private string _PersonaIdentifier;
        public string PersonaIdentifier
        {
            get { return _PersonaIdentifier; }
            internal set
            {
                if (_PersonaIdentifier != value)
                {
                    _PersonaIdentifier = value;

                    FirePropertyChanged("PersonaIdentifier");
                }
            }
        }

        private string _PersonaName;
        public string PersonaName
        {
            get { return _PersonaName; }
            internal set
            {
                if (_PersonaName != value)
                {
                    _PersonaName = value;

                    FirePropertyChanged("PersonaName");
                }
            }
        }

        private string _PersonaStereoTypeName;
        public string PersonaStereoTypeName
        {
            get { return _PersonaStereoTypeName; }
            internal set
            {
                if (_PersonaStereoTypeName != value)
                {
                    _PersonaStereoTypeName = value;

                    FirePropertyChanged("PersonaStereoTypeName");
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
                // Validation runs on every assignment, changed or not, and before the
                // notification.
                Validate();
                // Fires for null to non-null, or when the old id is not EqualsIgnoreVersion to the
                // new one. Null to null raises nothing.
                if (oldValue == null && _PersonaId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_PersonaId))
                {

                    FirePropertyChanged("PersonaId");
                }
            }
        }

        private EntityId _PersonaStereoTypeId;
        public EntityId PersonaStereoTypeId
        {
            get { return _PersonaStereoTypeId; }
            internal set
            {
                EntityId oldValue = _PersonaStereoTypeId;
                _PersonaStereoTypeId = value;
                // This uses the same change test as PersonaId but runs no validation.
                if (oldValue == null && _PersonaStereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_PersonaStereoTypeId))
                {

                    FirePropertyChanged("PersonaStereoTypeId");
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
                // Behaves exactly like PersonaId: it validates on each assignment, then notifies
                // only when the id differs.
                Validate();
                if (oldValue == null && _PersonaScenarioId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_PersonaScenarioId))
                {

                    FirePropertyChanged("PersonaScenarioId");
                }
            }
        }

        /// <summary>
        /// Runs seven helpers in order, ending with ValidateStereoTypeHierarchy, which is declared
        /// at the bottom of the class. Each records a null error under its property name.
        /// </summary>
        protected override void Validate()
        {
            ValidatePersonaIdentifier();
            ValidatePersonaName();
            ValidatePersonaStereoTypeName();
            ValidatePersonaId();
            ValidatePersonaStereoTypeId();
            ValidatePersonaScenarioId();
            ValidateStereoTypeHierarchy();
        }

        private void ValidatePersonaIdentifier()
        {
            string error = null;
            SetValidationError("PersonaIdentifier", error);
        }

        private void ValidatePersonaName()
        {
            string error = null;
            SetValidationError("PersonaName", error);
        }

        private void ValidatePersonaStereoTypeName()
        {
            string error = null;
            SetValidationError("PersonaStereoTypeName", error);
        }

        private void ValidatePersonaId()
        {
            string error = null;
            SetValidationError("PersonaId", error);
        }

        private void ValidatePersonaStereoTypeId()
        {
            string error = null;
            SetValidationError("PersonaStereoTypeId", error);
        }

        private void ValidatePersonaScenarioId()
        {
            string error = null;
            SetValidationError("PersonaScenarioId", error);
        }

        /// <summary>
        /// The cast throws for any other view data type. PersonaId, PersonaScenarioId and a changed
        /// StereoTypeHierarchy each trigger Validate, so a single copy can run it up to three
        /// times.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            OwnedPersonaViewData data = (OwnedPersonaViewData)viewData;
            PersonaIdentifier = data.PersonaIdentifier;
            PersonaName = data.PersonaName;
            PersonaStereoTypeName = data.PersonaStereoTypeName;
            PersonaId = data.PersonaId;
            PersonaStereoTypeId = data.PersonaStereoTypeId;
            PersonaScenarioId = data.PersonaScenarioId;
            StereoTypeHierarchy = data.StereoTypeHierarchy;
        }

        /// <summary>
        /// Writes back only the two ids whose setters are public; every other value flows one way,
        /// into this model.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            OwnedPersonaViewData data = (OwnedPersonaViewData)viewData;
            data.PersonaId = PersonaId;
            data.PersonaScenarioId = PersonaScenarioId;
        }

        /// <summary>
        /// Lazily yields the base EntityId, then the persona, persona stereotype and scenario ids,
        /// skipping nulls. Duplicates are not removed.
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

            if (PersonaStereoTypeId != null)
            {
                yield return PersonaStereoTypeId;
            }

            if (PersonaScenarioId != null)
            {
                yield return PersonaScenarioId;
            }
        }

        /// <summary>
        /// Yields exactly one element, PersonaId, which is null while no persona is set.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            yield return PersonaId;
        }

        private string _StereoTypeHierarchy;
        public string StereoTypeHierarchy
        {
            get { return _StereoTypeHierarchy; }
            set
            {
                // Unlike the id setters, this stores, validates and notifies only when the string
                // actually differs.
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
