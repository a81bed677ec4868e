/*
 * Holds the editable state of one link between an actor and a use case, loaded from and saved to a
 * UseCaseCommunicatesLinkSingleSemanticViewData through CopyFromViewData and CopyToViewData. Each
 * public setter stores its value. The validated setters then rerun Validate over all ten
 * properties before raising a property-changed notification. The identifier setters notify only
 * when EqualsIgnoreVersion reports a different entity, and GetObservedEntityIds lists the ids the
 * model depends on. The actor, use case and stereotype names have internal setters, skip
 * validation, and are read from view data but not written back by CopyToViewData.
 */
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
    /// <summary>
    /// The attribute names the view data type that both copy methods cast to, so passing any other
    /// ViewData to them throws InvalidCastException.
    /// </summary>
    [ViewModel(typeof(UseCaseCommunicatesLinkSingleSemanticViewData))]
    public class UseCaseCommunicatesLinkSingleSemanticViewModel : ValidatingViewModel
    {
        public UseCaseCommunicatesLinkSingleSemanticViewModel()
        {
        }

        #region Properties

        private string _name;
        public string Name
        {
            get { return _name; }
            set
            {
                // Validate runs before FirePropertyChanged, so handlers already see the updated
                // validation errors; assigning an equal string does neither.
                if (_name != value)
                {
                    string oldValue = _name;
                    _name = value;
                    Validate();

                    FirePropertyChanged("Name");
                }
            }
        }

        private EntityId _actorId;
        public EntityId ActorId
        {
            get { return _actorId; }
            // The value is stored and validated on every assignment, but the notification depends
            // on identity. Example: null to id A fires; A version 1 to A version 2 stores version
            // 2 silently when EqualsIgnoreVersion treats them as equal; null to null validates and
            // fires nothing.
            set
            {
                EntityId oldValue = _actorId;
                _actorId = value;
                Validate();

                if ((oldValue == null && _actorId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_actorId)))
                {
                    FirePropertyChanged("ActorId");
                }
            }
        }

        private EntityId _useCaseId;
        public EntityId UseCaseId
        {
            get { return _useCaseId; }
            set
            {
                EntityId oldValue = _useCaseId;
                _useCaseId = value;

                // Keeps the base OwnerEntityId equal to UseCaseId on every assignment, including
                // unchanged ones, before validation and notification run.
                OwnerEntityId = value;

                Validate();

                if ((oldValue == null && _useCaseId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_useCaseId)))
                {
                    FirePropertyChanged("UseCaseId");
                }
            }
        }

        private string _actorName;
        public string ActorName
        {
            get { return _actorName; }
            // Internal setter with no Validate call; it only raises the notification, and only on
            // a real change.
            internal set
            {
                if (_actorName != value)
                {
                    _actorName = value;
                    FirePropertyChanged("ActorName");
                }
            }
        }

        private string _useCaseName;
        public string UseCaseName
        {
            get { return _useCaseName; }
            internal set
            {
                if (_useCaseName != value)
                {
                    _useCaseName = value;
                    FirePropertyChanged("UseCaseName");
                }
            }
        }

        private string _stereoTypeName;
        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

        private EntityId _stereoTypeId;
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            // Same store, validate, then identity-checked notification as ActorId, so a
            // version-only change is stored without an event.
            set
            {
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();

                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        #region validation

        /// <summary>
        /// Runs every per-property check in a fixed order whenever any validated property is set;
        /// each check passes a null message to SetValidationError under its own property name.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();

            ValidateActorId();

            ValidateUseCaseId();

            ValidateActorName();

            ValidateUseCaseName();

            ValidateStereoTypeName();

            ValidateStereoTypeId();

            ValidateActorCardinality();

            ValidateUseCaseCardinality();

            ValidateIsQueryOnly();
        }

        private void ValidateName()
        {
            string errorMessage = null;

            SetValidationError("Name", errorMessage);
        }

        private void ValidateActorId()
        {
            string errorMessage = null;

            SetValidationError("ActorId", errorMessage);
        }

        private void ValidateUseCaseId()
        {
            string errorMessage = null;

            SetValidationError("UseCaseId", errorMessage);
        }

        private void ValidateActorName()
        {
            string errorMessage = null;

            SetValidationError("ActorName", errorMessage);
        }

        private void ValidateUseCaseName()
        {
            string errorMessage = null;

            SetValidationError("UseCaseName", errorMessage);
        }

        private void ValidateStereoTypeName()
        {
            string errorMessage = null;

            SetValidationError("StereoTypeName", errorMessage);
        }

        private void ValidateStereoTypeId()
        {
            string errorMessage = null;

            SetValidationError("StereoTypeId", errorMessage);
        }

        #endregion

        #endregion

        #region CopyFrom/To ViewData

        /// <summary>
        /// Every value goes through its public setter, so each change validates and notifies on its
        /// own and the UseCaseId step also resets OwnerEntityId; copying all ten fields can run
        /// Validate up to seven times.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var realViewData = (UseCaseCommunicatesLinkSingleSemanticViewData)viewData;

            this.Name = realViewData.Name;

            this.ActorId = realViewData.ActorId;

            this.UseCaseId = realViewData.UseCaseId;

            this.ActorName = realViewData.ActorName;

            this.UseCaseName = realViewData.UseCaseName;

            this.StereoTypeName = realViewData.StereoTypeName;

            this.StereoTypeId = realViewData.StereoTypeId;

            this.ActorCardinality = realViewData.ActorCardinality;

            this.UseCaseCardinality = realViewData.UseCaseCardinality;

            this.IsQueryOnly = realViewData.IsQueryOnly;
        }

        /// <summary>
        /// Writes back seven values; ActorName, UseCaseName and StereoTypeName are left in viewData
        /// as they were.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var realViewData = (UseCaseCommunicatesLinkSingleSemanticViewData)viewData;

            realViewData.Name = this.Name;

            realViewData.ActorId = this.ActorId;

            realViewData.UseCaseId = this.UseCaseId;

            realViewData.StereoTypeId = this.StereoTypeId;

            realViewData.ActorCardinality = this.ActorCardinality;

            realViewData.UseCaseCardinality = this.UseCaseCardinality;

            realViewData.IsQueryOnly = this.IsQueryOnly;
        }

        /// <summary>
        /// Lazy iterator yielding EntityId, ActorId, UseCaseId and StereoTypeId in that order,
        /// skipping nulls and reading the values at enumeration time; with only an actor set it
        /// yields at most EntityId and ActorId.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (ActorId != null)
            {
                yield return ActorId;
            }

            if (UseCaseId != null)
            {
                yield return UseCaseId;
            }

            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }

        private string _actorCardinality;
        /// <summary>
        /// Held as a plain string; no format is checked here, and any different string, null
        /// included, validates and notifies.
        /// </summary>
        public string ActorCardinality
        {
            get { return _actorCardinality; }
            set
            {
                if (_actorCardinality != value)
                {
                    string oldValue = _actorCardinality;
                    _actorCardinality = value;
                    Validate();

                    FirePropertyChanged("ActorCardinality");
                }
            }
        }

        private string _useCaseCardinality;
        public string UseCaseCardinality
        {
            get { return _useCaseCardinality; }
            set
            {
                if (_useCaseCardinality != value)
                {
                    string oldValue = _useCaseCardinality;
                    _useCaseCardinality = value;
                    Validate();

                    FirePropertyChanged("UseCaseCardinality");
                }
            }
        }

        private void ValidateActorCardinality()
        {
            string errorMessage = null;

            SetValidationError("ActorCardinality", errorMessage);
        }

        private void ValidateUseCaseCardinality()
        {
            string errorMessage = null;

            SetValidationError("UseCaseCardinality", errorMessage);
        }

        private bool _isQueryOnly;
        /// <summary>
        /// Bool flag following the compare, store, validate, notify pattern, copied both ways by
        /// the view data methods.
        /// </summary>
        public bool IsQueryOnly
        {
            get { return _isQueryOnly; }
            set
            {
                if (_isQueryOnly != value)
                {
                    bool oldValue = _isQueryOnly;
                    _isQueryOnly = value;
                    Validate();

                    FirePropertyChanged("IsQueryOnly");
                }
            }
        }

        private void ValidateIsQueryOnly()
        {
            string errorMessage = null;

            SetValidationError("IsQueryOnly", errorMessage);
        }
        #endregion
    }
}
