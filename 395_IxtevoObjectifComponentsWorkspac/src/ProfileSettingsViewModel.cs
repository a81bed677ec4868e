/*
 * Holds one profile's layout settings: the profile's entity id, its current layout string and its
 * previous layout string. Values come from a ProfileSettingsViewData and go back to one through
 * the two copy methods. Each setter runs Validate, which records a null validation error for each
 * of the three property names. GetObservedEntityIds hands the base class this view model's own id
 * and the profile id, so both can be observed in the entity store.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels
{
    [ViewModel(typeof(ProfileSettingsViewData))]
    public class ProfileSettingsViewModel : ValidatingViewModel
    {
        #region Private instance variables

        private EntityId _profileId;
        private string _layout;
        private string _previousLayout;

        #endregion

        /// <summary>
        /// Set to true here and to false in ProjectSettingsViewModel; the base class decides what
        /// this flag changes for FirePropertyChanged.
        /// </summary>
        protected override bool DisableFirePropertyChanged => true;

        #region Constructors

        public ProfileSettingsViewModel()
        {
            
        }

        #endregion

        #region Public properties

        public string Layout
        {
            get { return _layout; }
            set
            {
                // Strings are compared by value, so assigning the same text again skips both
                // validation and the change notification.
                if (_layout != value)
                {
                    var oldValue = _layout;
                    _layout = value;
                    Validate();
                    FirePropertyChanged("Layout");
                }
            }
        }

        public EntityId ProfileId
        {
            get { return _profileId; }
            set
            {
                // Unlike Layout, the id is stored and validated on every assignment; only the
                // notification depends on a change. For example, null to an id fires ProfileId,
                // null to null does not, and an id that EqualsIgnoreVersion reports equal to the
                // old one does not either.
                var oldValue = _profileId;
                _profileId = value;
                Validate();
                if ((oldValue == null && _profileId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_profileId)))
                {
                    FirePropertyChanged("ProfileId");
                }
            }
        }        

        #endregion

        #region Validate methods

        /// <summary>
        /// Runs the three property checks in a fixed order; each passes a null error for its
        /// property name to SetValidationError.
        /// </summary>
        protected override void Validate()
        {
            ValidateLayout();
            ValidateProfileId();
            ValidatePreviousLayout();
        }

        private void ValidateLayout()
        {
            string validationError = null;
            SetValidationError("Layout", validationError);
        }

        private void ValidateProfileId()
        {
            string validationError = null;
            SetValidationError("ProfileId", validationError);
        }

        #endregion

        #region ViewData transfer

        protected override void CopyFromViewData(ViewData viewData)
        {
            // A view data of another type makes this cast throw InvalidCastException. Each
            // assignment below goes through its setter, so one copy can run Validate up to three
            // times.
            var typedViewData = (ProfileSettingsViewData)viewData;
            ProfileId = typedViewData.ProfileId;
            Layout = typedViewData.Layout;
            PreviousLayout = typedViewData.PreviousLayout;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var typedViewData = (ProfileSettingsViewData)viewData;
            typedViewData.ProfileId = ProfileId;
            typedViewData.Layout = Layout;
            typedViewData.PreviousLayout = PreviousLayout;
        }

        #endregion

        #region Entity store observation

        /// <summary>
        /// This is a lazy iterator, so the null checks run only when the caller enumerates; it
        /// yields at most two ids, with the view model's own id first.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (ProfileId != null)
            {
                yield return ProfileId;
            }
        }

        #endregion        

        public string PreviousLayout
        {
            get { return _previousLayout; }
            set
            {
                if (_previousLayout != value)
                {
                    var oldValue = _previousLayout;
                    _previousLayout = value;
                    Validate();
                    FirePropertyChanged("PreviousLayout");
                }
            }
        }

        private void ValidatePreviousLayout()
        {
            string validationError = null;
            SetValidationError("PreviousLayout", validationError);
        }
    }
}
