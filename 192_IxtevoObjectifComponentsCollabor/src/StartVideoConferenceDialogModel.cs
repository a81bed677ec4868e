/*
 * Backs a dialog for starting or joining a video conference, with three flags: join versus start,
 * camera on and microphone on. The title is not stored; it is looked up through
 * LocalizationManager on each read, using a join or a start key chosen by the join flag. Camera
 * and microphone flags round-trip through StartVideoConferenceDialogData, while the join flag
 * stays local to the view model.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDatas;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels
{
    /// <summary>
    /// The attribute pairs this view model with StartVideoConferenceDialogData, the type both copy
    /// overrides cast to.
    /// </summary>
    [ViewModel(typeof(StartVideoConferenceDialogData))]
    public class StartVideoConferenceDialogModel : ValidatingViewModel
    {
        #region definitions
        #region instance variables

        private bool _isJoinConference;
        private bool _isCameraEnabled;
        private bool _isMicrophoneEnabled;

        #endregion
        #endregion

        #region properties
        #region scalars

        public string Title
        {
            get
            {
                // Computed on every read from the join flag, so bindings refresh only when a Title
                // change event is raised.
                return _isJoinConference
                    ? LocalizationManager.Instance.LocalizeString("StartVideoConferenceDialog_Title_Join", true, false, false)
                    : LocalizationManager.Instance.LocalizeString("StartVideoConferenceDialog_Title_Start", true, false, false);
            }
        }
        public bool IsJoinConference
        {
            get { return _isJoinConference; }
            set
            {
                // Unlike the camera and microphone setters, this setter skips Validate.
                if (_isJoinConference != value)
                {
                    _isJoinConference = value;
                    FirePropertyChanged(nameof(IsJoinConference));
                    // Title has no field or setter of its own, so this second event is the only
                    // signal that its text changed.
                    FirePropertyChanged(nameof(Title));
                }
            }
        }
        public bool IsCameraEnabled
        {
            get { return _isCameraEnabled; }
            set
            {
                if (_isCameraEnabled != value)
                {
                    _isCameraEnabled = value;
                    Validate();
                    FirePropertyChanged("IsCameraEnabled");
                }
            }
        }
        public bool IsMicrophoneEnabled
        {
            get { return _isMicrophoneEnabled; }
            set
            {
                if (_isMicrophoneEnabled != value)
                {
                    _isMicrophoneEnabled = value;
                    Validate();
                    FirePropertyChanged("IsMicrophoneEnabled");
                }
            }
        }
        #endregion
        #endregion

        #region public methodes

        public StartVideoConferenceDialogModel()
        {
            
        }

        /// <summary>
        /// The fields are set directly, bypassing the setters, so construction raises no change
        /// events and runs no validation. The microphone flag comes first in the parameter list.
        /// </summary>
        public StartVideoConferenceDialogModel(bool isMicrophoneEnabled,bool isCameraEnabled)
        {
            _isCameraEnabled = isCameraEnabled;
            _isMicrophoneEnabled = isMicrophoneEnabled;
        }
        #endregion

        #region validation

        /// <summary>
        /// The join check runs last even though its method is declared after the view-data
        /// overrides.
        /// </summary>
        protected override void Validate()
        {
            ValidateIsCameraEnabled();
            ValidateIsMicrophoneEnabled();
            ValidateIsJoinConference();
        }
        private void ValidateIsCameraEnabled()
        {
            string error = null;
            SetValidationError("IsCameraEnabled", error);
        }
        private void ValidateIsMicrophoneEnabled()
        {
            string error = null;
            SetValidationError("IsMicrophoneEnabled", error);
        }
        #endregion

        #region view data handler overrides

        /// <summary>
        /// Goes through the setters, so each flag that differs reruns Validate and raises its
        /// event. IsJoinConference is left untouched.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            StartVideoConferenceDialogData data = (StartVideoConferenceDialogData)viewData;

            IsCameraEnabled = data.IsCameraEnabled;
            IsMicrophoneEnabled = data.IsMicrophoneEnabled;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            StartVideoConferenceDialogData data = (StartVideoConferenceDialogData)viewData;

            data.IsCameraEnabled = IsCameraEnabled;
            data.IsMicrophoneEnabled = IsMicrophoneEnabled;
        }

        /// <summary>
        /// Only this view model's own id is yielded, and only when it is not null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null) yield return EntityId;
        }
        #endregion

        private void ValidateIsJoinConference()
        {
            string error = null;
            SetValidationError("IsJoinConference", error);
        }
    }
}
