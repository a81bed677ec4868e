/*
 * Holds the editable state of a link from a persona to a persona scenario: a name, a stereotype
 * with its display name, and a query-only flag. CopyFromViewData fills the properties through
 * their setters, so each assignment runs Validate and may raise a change notification.
 * CopyToViewData writes them back, except StereoTypeName, which only flows inward from the view
 * data. Every setter except StereoTypeName's re-runs the whole Validate chain.
 * GetObservedEntityIds hands the framework this entity's id plus the three referenced ids.
 */
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
    [ViewModel(typeof(PersonaScenarioLinkSemanticViewData))]
    public class PersonaScenarioLinkSemanticViewModel : ValidatingViewModel
    {
        string _name;
        string _stereoTypeName;
        EntityId _sourcePersonaId;
        EntityId _targetPersonaScenarioId;
        EntityId _stereoTypeId;
        bool _isQueryOnly;
        

        public string Name
        {
            get { return _name; }
            set
            {
                // String comparison is by value, so setting the same text again does nothing,
                // while null to empty string counts as a change and notifies.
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
            // Only code in the same assembly, such as CopyFromViewData, can set this. Unlike the
            // other setters it skips Validate, so a new stereotype name never changes the
            // validation state.
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

        public EntityId SourcePersonaId
        {
            get { return _sourcePersonaId; }
            set
            {
                // The new id is stored and validated even when no notification follows, so a value
                // that differs only in version is kept silently. Example: old null and new null
                // raises nothing; old null and new id raises; an old id raises only when
                // EqualsIgnoreVersion reports a difference.
                EntityId old = _sourcePersonaId;
                _sourcePersonaId = value;
                Validate();
                if ((old == null && _sourcePersonaId != null) ||
                    (old != null && !old.EqualsIgnoreVersion(_sourcePersonaId)))
                {
                    FirePropertyChanged("SourcePersonaId");
                }
            }
        }

        public EntityId TargetPersonaScenarioId
        {
            get { return _targetPersonaScenarioId; }
            set
            {
                // Same store, validate, then compare pattern as SourcePersonaId; the notification
                // depends on the identity check against the previous value, not on the assignment.
                EntityId old = _targetPersonaScenarioId;
                _targetPersonaScenarioId = value;
                Validate();
                if ((old == null && _targetPersonaScenarioId != null) ||
                    (old != null && !old.EqualsIgnoreVersion(_targetPersonaScenarioId)))
                {
                    FirePropertyChanged("TargetPersonaScenarioId");
                }
            }
        }

        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            set
            {
                // Same pattern as SourcePersonaId; a non-null old value is compared with
                // EqualsIgnoreVersion, which also receives a null new value.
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

        public bool IsQueryOnly
        {
            get { return _isQueryOnly; }
            set
            {
                // Validate and the notification run only on a real flip of the flag.
                if ( _isQueryOnly != value )
                {
                    _isQueryOnly = value;
                    Validate();
                    FirePropertyChanged("IsQueryOnly");
                }
            }
        }

        /// <summary>
        /// Runs one check per property in a fixed order; each check passes a null error to
        /// SetValidationError for its property name, so none of them reports a failure.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateStereoTypeName();
            ValidateSourcePersonaId();
            ValidateTargetPersonaScenarioId();
            ValidateStereoTypeId();
            ValidateIsQueryOnly();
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

        void ValidateSourcePersonaId()
        {
            string validationError = null;
            SetValidationError("SourcePersonaId", validationError);
        }

        void ValidateTargetPersonaScenarioId()
        {
            string validationError = null;
            SetValidationError("TargetPersonaScenarioId", validationError);
        }

        void ValidateStereoTypeId()
        {
            string validationError = null;
            SetValidationError("StereoTypeId", validationError);
        }

        void ValidateIsQueryOnly()
        {
            string validationError = null;
            SetValidationError("IsQueryOnly", validationError);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if the framework passes view data of another
            // type.
            PersonaScenarioLinkSemanticViewData d = (PersonaScenarioLinkSemanticViewData)viewData;
            // Assigning through the properties rather than the fields makes each value run its
            // setter's Validate and change notification, so loading can raise up to six events.
            this.Name = d.Name;
            this.StereoTypeName = d.StereoTypeName;
            this.SourcePersonaId = d.SourcePersonaId;
            this.TargetPersonaScenarioId = d.TargetPersonaScenarioId;
            this.StereoTypeId = d.StereoTypeId;
            this.IsQueryOnly = d.IsQueryOnly;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            // StereoTypeName is not copied back, so view data keeps whatever stereotype name it
            // already had.
            PersonaScenarioLinkSemanticViewData d = (PersonaScenarioLinkSemanticViewData)viewData;
            d.Name = this.Name;
            d.SourcePersonaId = this.SourcePersonaId;
            d.TargetPersonaScenarioId = this.TargetPersonaScenarioId;
            d.StereoTypeId = this.StereoTypeId;
            d.IsQueryOnly = this.IsQueryOnly;
        }        

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields lazily and skips nulls; for a link with all ids set the order is this entity,
            // source persona, target scenario, stereotype.
            if (EntityId != null)
                yield return EntityId;
            if (SourcePersonaId != null)
                yield return SourcePersonaId;
            if (TargetPersonaScenarioId != null)
                yield return TargetPersonaScenarioId;
            if (StereoTypeId != null)
                yield return StereoTypeId;
        }
    }
}
