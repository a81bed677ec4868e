/*
 * Holds one project user shown on a kanban element tile: full name, login, initials, project group
 * ids, a current-user flag and the user's entity id. Values come from the matching view data
 * through CopyFromViewData and go back through CopyToViewData. Each public setter reruns every
 * validator and raises a change notification only when the value actually changes. Two computed
 * values serve the parent element view model in this document. IsCurrentUserAssociated matches the
 * user's entity id against the application's active user, and TrimmedName builds a short label
 * from the initials or the full name; the parent sorts and caps its displayed users with them.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementKanbanBoardPaneElementProjectUserViewData))]
    public class ElementKanbanBoardPaneElementProjectUserViewModel : ValidatingViewModel
    {
        private string _fullName;
        public string FullName 
        {
            get
            {
                return _fullName;
            }
            set
            {
                // String inequality compares text, so assigning equal text is a no-op and neither
                // Validate nor the event runs.
                if (_fullName != value) 
                {
                    var oldElement__ = _fullName;
                    _fullName = value;

                    // Validate reruns the checks for all six properties, not only this one, before
                    // listeners hear of the change.
                    Validate();
                    FirePropertyChanged("FullName");
                }
            }
        }
        
        private bool _isCurrentUser;
        public bool IsCurrentUser 
        {
            get
            {
                return _isCurrentUser;
            }
            set
            {
                if (_isCurrentUser != value) 
                {
                    var oldElement__ = _isCurrentUser;
                    _isCurrentUser = value;

                    Validate();
                    FirePropertyChanged("IsCurrentUser");
                }
            }
        }
        
        private EntityId _projectUserEntityId;
        public EntityId ProjectUserEntityId 
        {
            get
            {
                return _projectUserEntityId;
            }
            set
            {
                // The new id is always stored and validated, even when no notification follows.
                var oldProjectUserEntityId = _projectUserEntityId;
                _projectUserEntityId = value;
                Validate();
                // Notifies on null to non-null, or when the old id differs from the new one
                // ignoring version. Null to null is silent, and so is a change of version only,
                // although the new value is kept.
                if ((oldProjectUserEntityId == null && _projectUserEntityId != null) || 
                    (oldProjectUserEntityId != null && !oldProjectUserEntityId.EqualsIgnoreVersion(_projectUserEntityId)))
                {
                    FirePropertyChanged("ProjectUserEntityId");
                }
            }
        }

        /// <summary>
        /// Each validator passes a null message to SetValidationError for its property name.
        /// </summary>
        protected override void Validate()
        {
            ValidateFullName();
            ValidateIsCurrentUser();
            ValidateProjectUserEntityId();
            ValidateLogin();
            ValidateMemberProjectGroupUuids();
            ValidateInitials();
        }

        ///<summary>Validates the FullName property.</summary>
        private void ValidateFullName()
		{
            string errorMessage = null;
            SetValidationError("FullName", errorMessage);
		}
        
        ///<summary>Validates the IsCurrentUser property.</summary>
        private void ValidateIsCurrentUser()
		{
            string errorMessage = null;
            SetValidationError("IsCurrentUser", errorMessage);
		}
        
        ///<summary>Validates the ProjectUserEntityId property.</summary>
        private void ValidateProjectUserEntityId()
		{
            string errorMessage = null;
            SetValidationError("ProjectUserEntityId", errorMessage);
		}


        /// <summary>
        /// The cast throws if the view data is of another type. Every assignment goes through its
        /// setter, so each changed value triggers Validate and its own event.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var castedViewData = (CoreViewDatas.ElementKanbanBoardPaneElementProjectUserViewData) viewData;
            FullName = castedViewData.FullName;
            IsCurrentUser = castedViewData.IsCurrentUser;
            ProjectUserEntityId = castedViewData.ProjectUserEntityId;
            Login = castedViewData.Login;
            MemberProjectGroupUuids = castedViewData.MemberProjectGroupUuids;
            Initials = castedViewData.Initials;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var castedViewData = (CoreViewDatas.ElementKanbanBoardPaneElementProjectUserViewData) viewData;
            castedViewData.FullName = FullName;
            castedViewData.IsCurrentUser = IsCurrentUser;
            castedViewData.ProjectUserEntityId = ProjectUserEntityId;
            castedViewData.Login = Login;
            castedViewData.MemberProjectGroupUuids = MemberProjectGroupUuids;
            castedViewData.Initials = Initials;
        }

        /// <summary>
        /// Only non-null ids are yielded, so this returns zero, one or two ids.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
               
            if (ProjectUserEntityId != null)
            {
                yield return ProjectUserEntityId;
            }
        }

        #region Additional fields

        public bool IsCurrentUserAssociated
        {
            get
            {
                // Returns false when no user is active or this user has no id. Otherwise the ids
                // are compared ignoring version, so another version of the same entity still
                // matches.
                var activeUser = ApplicationService.ActiveUser;
                if (activeUser == null || ProjectUserEntityId == null)
                {
                    return false;
                }
                return ProjectUserEntityId.EqualsIgnoreVersion(activeUser.EntityId);
            }
        }

        public string TrimmedName
        {
            get
            {
                // Non-empty Initials always win over anything derived from the full name.
                if (!String.IsNullOrEmpty(Initials))
                {
                    return this.Initials;
                }
                // Splitting on spaces with empty entries removed means a null, empty or all-space
                // name yields no parts and an empty label.
                var nameParts = (_fullName ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (nameParts.Length == 0)
                {
                    return string.Empty;
                }
                // The label takes the first letter of the first and last words, so "x y z" gives
                // "XZ". A single word gives one letter, so "x" gives "X".
                string name = (nameParts.Length > 1) ? $"{nameParts.First().First()}{nameParts.Last().First()}" : nameParts.First().First().ToString();
                return name.ToUpper();
            }
        }

        private string _login;
        public string Login
        {
            get
            {
                return _login;
            }
            set
            {
                if (_login != value)
                {
                    var oldElement__ = _login;
                    _login = value;

                    Validate();
                    FirePropertyChanged("Login");
                }
            }
        }

        /// <summary>
        /// The list is compared by reference in the setter, so adding or removing Guids in the same
        /// list raises no notification; only assigning another list does.
        /// </summary>
        private List<Guid> _memberProjectGroupUuids;
        public List<Guid> MemberProjectGroupUuids
        {
            get
            {
                return _memberProjectGroupUuids;
            }
            set
            {
                if (_memberProjectGroupUuids != value)
                {
                    var oldElement__ = _memberProjectGroupUuids;
                    _memberProjectGroupUuids = value;

                    Validate();
                    FirePropertyChanged("MemberProjectGroupUuids");
                }
            }
        }

        ///<summary>Validates the Login property.</summary>
        private void ValidateLogin()
        {
            string errorMessage = null;
            SetValidationError("Login", errorMessage);
        }

        ///<summary>Validates the MemberProjectGroupUuids property.</summary>
        private void ValidateMemberProjectGroupUuids()
        {
            string errorMessage = null;
            SetValidationError("MemberProjectGroupUuids", errorMessage);
        }

        private string _initials;
        public string Initials
        {
            get
            {
                return _initials;
            }
            set
            {
                if (_initials != value)
                {
                    var oldElement__ = _initials;
                    _initials = value;

                    Validate();
                    FirePropertyChanged("Initials");
                }
            }
        }

        ///<summary>Validates the Initials property.</summary>
        private void ValidateInitials()
        {
            string errorMessage = null;
            SetValidationError("Initials", errorMessage);
        }

        #endregion
    }
}
