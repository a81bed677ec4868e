/*
 * Holds the editable fields of a link from a persona scenario to a use case, as a validating view
 * model that its attribute pairs with PersonaScenSpecializeUseCaseLinkSemanticViewData.
 * CopyFromViewData pushes each view-data value through the property setters, so loading runs
 * validation and raises change notifications the same way a user edit does. CopyToViewData writes
 * the values back. Every setter except StereoTypeName calls Validate, which re-checks all six
 * properties together. GetObservedEntityIds reports the entity ids this model refers to.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
    [Ixtevo.RiaFramework.RiaViewModel.ViewModel(typeof(PersonaScenSpecializeUseCaseLinkSemanticViewData))]
    public class PersonaScenSpecializeUseCaseLinkSemanticViewModel : Ixtevo.RiaFramework.RiaViewModel.ValidatingViewModel
    {
        private string _name;
        private string _stereoTypeName;
        /// <summary>
        /// The three id fields are compared with EqualsIgnoreVersion in their setters, so a change
        /// that only touches the version is stored without a notification.
        /// </summary>
        private EntityId _sourcePersonaScenarioId;
        private EntityId _targetUseCaseId;
        private EntityId _stereoTypeId;
        private bool _isQueryOnly;

        public PersonaScenSpecializeUseCaseLinkSemanticViewModel()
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
                // Equal values are skipped, so assigning the same string again, including null to
                // null, neither validates nor raises PropertyChanged.
                if (_name != value)
                {
                    string oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }
        /// <summary>
        /// caches the name of the stereo-type
        /// </summary>
        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            // This setter is internal and, unlike the others, does not call Validate; it only
            // raises the notification when the text changes.
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }
        public EntityId SourcePersonaScenarioId
        {
            get
            {
                return _sourcePersonaScenarioId;
            }
            set
            {
                // The field is always overwritten and validated, but the event fires only for null
                // to non-null, or when a non-null old id is not EqualsIgnoreVersion to the new
                // one; replacing an id with the same entity at another version updates silently,
                // and null to null fires nothing.
                var oldValue = _sourcePersonaScenarioId;
                _sourcePersonaScenarioId = value;
                Validate();
                if ((oldValue == null && _sourcePersonaScenarioId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_sourcePersonaScenarioId)))
                {
                    FirePropertyChanged(nameof(SourcePersonaScenarioId));
                }
            }
        }
        public
            EntityId TargetUseCaseId
        {
            get
            {
                return _targetUseCaseId;
            }
            set
            {
                var oldValue = _targetUseCaseId;
                _targetUseCaseId = value;
                Validate();
                if ((oldValue == null && _targetUseCaseId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_targetUseCaseId)))
                {
                    FirePropertyChanged(nameof(TargetUseCaseId));
                }
            }
        }
        /// <summary>
        /// Gets or sets the ID of the stereo-type
        /// </summary>
        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }
            set
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if ((oldValue == null && _stereoTypeId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }
        public bool IsQueryOnly
        {
            get
            {
                return _isQueryOnly;
            }
            set
            {
                if (_isQueryOnly != value)
                {
                    bool oldValue = _isQueryOnly;
                    _isQueryOnly = value;
                    Validate();
                    FirePropertyChanged(nameof(IsQueryOnly));
                }
            }
        }

        /// <summary>
        /// All six checks run on every call, whichever property changed; each one passes a null
        /// message to SetValidationError under its property name, so none of them supplies an error
        /// text.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateStereoTypeName();
            ValidateSourcePersonaScenarioId();
            ValidateTargetUseCaseId();
            ValidateStereoTypeId();
            ValidateIsQueryOnly();
        }

        private void ValidateName()
        {
            string errorMessage = null;
            SetValidationError("Name", errorMessage);
        }
        private void ValidateStereoTypeName()
        {
            string errorMessage = null;
            SetValidationError("StereoTypeName", errorMessage);
        }
        private void ValidateSourcePersonaScenarioId()
        {
            string errorMessage = null;
            SetValidationError("SourcePersonaScenarioId", errorMessage);
        }
        private void ValidateTargetUseCaseId()
        {
            string errorMessage = null;
            SetValidationError("TargetUseCaseId", errorMessage);
        }
        private void ValidateStereoTypeId()
        {
            string errorMessage = null;
            SetValidationError("StereoTypeId", errorMessage);
        }
        private void ValidateIsQueryOnly()
        {
            string errorMessage = null;
            SetValidationError("IsQueryOnly", errorMessage);
        }
        #region VIEWDATA_LOADING_METHOD
        /// <summary>
        /// The cast throws InvalidCastException for any other view data type; because values go
        /// through the setters, each field that differs validates and notifies during loading.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var typedViewData = (PersonaScenSpecializeUseCaseLinkSemanticViewData)viewData;
            Name = typedViewData.Name;
            StereoTypeName = typedViewData.StereoTypeName;
            SourcePersonaScenarioId = typedViewData.SourcePersonaScenarioId;
            TargetUseCaseId = typedViewData.TargetUseCaseId;
            StereoTypeId = typedViewData.StereoTypeId;
            IsQueryOnly = typedViewData.IsQueryOnly;
        }
        #endregion
        #region VIEWDATA_SAVING_METHOD
        /// <summary>
        /// Every field is written back except StereoTypeName, so that value only flows from view
        /// data into this model.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var typedViewData = (PersonaScenSpecializeUseCaseLinkSemanticViewData)viewData;
            typedViewData.Name = Name;
            typedViewData.SourcePersonaScenarioId = SourcePersonaScenarioId;
            typedViewData.TargetUseCaseId = TargetUseCaseId;
            typedViewData.StereoTypeId = StereoTypeId;
            typedViewData.IsQueryOnly = IsQueryOnly;
        }
        #endregion
        #region OBSERVED_ENTITY_IDS_METHOD
        /// <summary>
        /// Lazy iterator that yields the inherited EntityId, then the source, target and
        /// stereo-type ids, skipping nulls; with all four null the sequence is empty.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null) { yield return EntityId; }
            if (SourcePersonaScenarioId != null) { yield return SourcePersonaScenarioId; }
            if (TargetUseCaseId != null) { yield return TargetUseCaseId; }
            if (StereoTypeId != null) { yield return StereoTypeId; }
        }
        #endregion
    }
}
