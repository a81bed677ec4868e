/*
 * Exposes one communicating actor to the UI: its name, actor id, stereotype id, stereotype name
 * and stereotype hierarchy string, each raising a property-changed notification when it changes.
 * CopyFromViewData fills all five properties through their setters, so each changed value can
 * trigger Validate and a notification. CopyToViewData writes back only the name and the two ids.
 * Every validator clears its property's error, so the model always reports itself valid. The actor
 * and stereotype ids are also listed as observed entities, and the actor id alone is handed out as
 * the deviance command context.
 */
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
    /// <summary>
    /// View model for a communicating actor.
    /// </summary>
    [ViewModel(typeof(CommunicatingActorViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.None, SupportedExtendedViewModelCommandKind.Generic)]
    public class CommunicatingActorViewModel
        : ValidatingViewModel
    { 
        #region Constructors

        /// <summary>Initializes a new instance.</summary>
        public CommunicatingActorViewModel()
        {
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Name of the actor.
        /// </summary>
        public string ActorName
        {
            get => this._actorName;
            set
            {
                // An unchanged name returns early, so neither Validate nor a notification runs; a
                // changed name is stored, revalidated and only then announced.
                if (_actorName != value)
                {
                    this._actorName = value;
                    Validate();
                    FirePropertyChanged(nameof(ActorName));
                }
            }
        }

        /// <summary>
        /// Unlike ActorName, this setter is internal and does not call Validate; it only stores a
        /// changed value and raises the notification.
        /// </summary>
        public string StereoTypeName
        {
            get => this._stereoTypeName;
            internal set
            {
                if (_stereoTypeName != value)
                {
                    this._stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }

        /// <summary>
        /// Sets the stereotype id and name.
        /// </summary>
        internal void SetStereoType(EntityId stereoTypeId, string stereoTypeName)
        {
            // Going through the StereoTypeId setter revalidates and may notify about the id; the
            // name is then written straight to the field, skipping the equality check, so a
            // StereoTypeName notification fires on every call even when the name is unchanged.
            this.StereoTypeId = stereoTypeId;
            this._stereoTypeName = stereoTypeName;
            FirePropertyChanged(nameof(StereoTypeName));
        }

        /// <summary>
        /// Actor id.
        /// </summary>
        public EntityId ActorId
        {
            get => this._actorId;
            set
            {
                // The new id is always stored and validated, even when it equals the old one; only
                // the notification depends on the comparison below.
                EntityId oldValue = this._actorId;
                this._actorId = value;
                Validate();
                // Notifies when the id goes from null to a value, or when EqualsIgnoreVersion
                // reports the old and new ids as different; null to null, or a value
                // EqualsIgnoreVersion treats as equal, is stored silently.
                if ((oldValue == null && this._actorId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(this._actorId)))
                    FirePropertyChanged(nameof(ActorId));
            }
        }

        /// <summary>
        /// Stereotype id.
        /// </summary>
        public EntityId StereoTypeId
        {
            get => this._stereoTypeId;
            set
            {
                // Same rule as ActorId: store and validate unconditionally, then notify only on a
                // null-to-value change or when EqualsIgnoreVersion reports a difference.
                EntityId oldValue = this._stereoTypeId;
                this._stereoTypeId = value;
                Validate();
                if ((oldValue == null && this._stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(this._stereoTypeId)))
                    FirePropertyChanged(nameof(StereoTypeId));
            }
        }

        #endregion Properties

        #region ValidatingViewModel Methods

        /// <summary>
        /// Validate the view model.
        /// </summary>
        protected override void Validate()
        {
            // Runs the five property validators in a fixed order; each only clears its property's
            // error, so this never records a failure.
            ValidateActorName();
            ValidateStereoTypeName();
            ValidateActorId();
            ValidateStereoTypeId();
            ValidateStereoTypeHierarchy();
        }

        /// <summary>
        /// Validate the actor name.
        /// </summary>
        private void ValidateActorName()
        {
            this.SetValidationError(nameof(ActorName), null);
        }

        /// <summary>
        /// Validate the stereotype name.
        /// </summary>
        private void ValidateStereoTypeName()
        {
            this.SetValidationError(nameof(StereoTypeName), null);
        }

        /// <summary>
        /// Validate the actor id.
        /// </summary>
        private void ValidateActorId()
        {
            this.SetValidationError(nameof(ActorId), null);
        }

        /// <summary>
        /// Validate the stereotype id.
        /// </summary>
        private void ValidateStereoTypeId()
        {
            this.SetValidationError(nameof(StereoTypeId), null);
        }

        /// <summary>
        /// Copy all information from the view data to the view model.
        /// </summary>
        /// <param name="viewData">View data.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if any other view data type is passed.
            // Assignments go through the setters, so each changed value can run Validate and fire
            // its own notification.
            CommunicatingActorViewData actorViewData = (CommunicatingActorViewData)viewData;
            this.ActorName = actorViewData.ActorName;
            this.StereoTypeName = actorViewData.StereoTypeName;
            this.ActorId = actorViewData.ActorId;
            this.StereoTypeId = actorViewData.StereoTypeId;
            this.StereoTypeHierarchy = actorViewData.StereoTypeHierarchy;
        }

        /// <summary>
        /// Copy all information from the view model to the view data.
        /// </summary>
        /// <param name="viewData">View data.</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            // Only ActorName, ActorId and StereoTypeId flow back; the stereotype name and
            // hierarchy are read from view data but not written to it here.
            CommunicatingActorViewData actorViewData = (CommunicatingActorViewData)viewData;
            actorViewData.ActorName = this.ActorName;
            actorViewData.ActorId = this.ActorId;
            actorViewData.StereoTypeId = this.StereoTypeId;
        }

        /// <summary>
        /// Returns an enumerable of <see cref="EntityId"/> that are observed by this <see cref="ViewModel"/>.
        /// </summary>
        /// <returns>A enumerable of observed EntityIds.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Null ids are skipped, so observers get at most three entries: the model's own id,
            // the actor id and the stereotype id, whichever are set.
            if (EntityId != null)
                yield return EntityId;

            if (ActorId != null)
                yield return ActorId;

            if (StereoTypeId != null)
                yield return StereoTypeId;
        }
        #endregion ValidatingViewModel Methods

        #region Fields
        private string _actorName;
        private string _stereoTypeName;
        private EntityId _actorId;
        private EntityId _stereoTypeId;
        /// <summary>
        /// Indicates the type of a UseCase-Diagram-Element.
        /// </summary>
        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            set
            {
                // Same early-return pattern as ActorName: a changed hierarchy string is stored,
                // revalidated, then announced.
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                }
            }
        }
        private void ValidateStereoTypeHierarchy()
        {
            SetValidationError(nameof(StereoTypeHierarchy), null);
        }

        private string _stereoTypeHierarchy;
        #endregion

        #region DevianceContextProvider
        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            // ActorId is yielded without a null check, so the sequence always has exactly one
            // element, which may be null.
            yield return ActorId;
        }
        #endregion
    }
}
