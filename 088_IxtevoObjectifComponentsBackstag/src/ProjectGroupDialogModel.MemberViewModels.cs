/*
 * Defines three validating view models for the project group dialog: a project user, a project
 * group, and a member record that holds a relative availability plus optional references to one
 * group and one user. Each type loads its fields from its own view data type in CopyFromViewData
 * and writes them back in CopyToViewData. Each validating setter reruns the type's whole Validate
 * pass, and GetObservedEntityIds reports the entity ids the type watches. The member view model
 * owns the other two as children: its setters and AddChild attach them with SetParentViewModel,
 * CopyFromViewData obtains them through ViewModelFactory.GetOrCreate, and CopyToViewData turns
 * them back into view data. Only RelativeAvailability, which must stay within 0 to 1, can produce
 * a validation error in this file.
 */
using System.Collections.Generic;

using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
#region ProjectGroupProjectUserViewModel
    /// <summary>
    /// View model for a user referenced by a project group member, bound to
    /// ProjectGroupDialogProjectUserViewData; none of its validators currently reports an error.
    /// </summary>
    [ViewModel(typeof(ProjectGroupDialogProjectUserViewData))]
    public class ProjectGroupDialogProjectUserViewModel : ValidatingViewModel
    {

        private bool _isProjectAdministrator;
        public bool IsProjectAdministrator
        {
            get { return _isProjectAdministrator; }
            set 
            { 
                // Assigning the current value does nothing, so Validate and the change
                // notification run only on a real change.
                if (_isProjectAdministrator != value)
                {
                    var oldValue = _isProjectAdministrator;
                    _isProjectAdministrator = value;
                    // Validate runs before FirePropertyChanged, so a listener reacting to the
                    // change already finds this pass's validation state.
                    Validate();
                    FirePropertyChanged("IsProjectAdministrator");
                }
            }
        }

        private string _databaseUserFullName;
        public string DatabaseUserFullName
        {
            get { return _databaseUserFullName; }
            set 
            { 
                if (_databaseUserFullName != value)
                {
                    var oldValue = _databaseUserFullName;
                    _databaseUserFullName = value;
                    Validate();
                    FirePropertyChanged("DatabaseUserFullName");
                }
            }
        }

        private EntityId _databaseUserId;
        public EntityId DatabaseUserId
        {
            get { return _databaseUserId; }
            set 
            { 
                // Unlike the other setters there is no early equality check: every assignment
                // stores the value and reruns Validate. The notification fires only when the id
                // goes from null to non-null or changes ignoring version, so the same id with a
                // newer version is stored silently.
                var oldValue = _databaseUserId;
                _databaseUserId = value;
                Validate();
                if (oldValue == null && _databaseUserId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_databaseUserId))
                {
                    FirePropertyChanged("DatabaseUserId");
                }
            }
        }

        private EntityId _userId;
        public EntityId UserId
        {
            get { return _userId; }
            // Private setter, assigned only by CopyFromViewData; unlike the public setters it does
            // not rerun Validate, it only notifies on an id change that ignores version.
            private set 
            { 
                var oldValue = _userId;
                _userId = value;
                if (oldValue == null && _userId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_userId))
                {
                    FirePropertyChanged("UserId");
                }
            }
        }


        /// <summary>
        /// Runs all four per-property validators; each passes a null error, so a pass clears any
        /// earlier entry under these property names.
        /// </summary>
        protected override void Validate()
        {
            ValidateIsProjectAdministrator();
            ValidateDatabaseUserFullName();
            ValidateDatabaseUserId();
            ValidateUserId();
        }


        private void ValidateIsProjectAdministrator()
        {
            string error = null;

            SetValidationError("IsProjectAdministrator", error);
        }

        private void ValidateDatabaseUserFullName()
        {
            string error = null;

            SetValidationError("DatabaseUserFullName", error);
        }

        private void ValidateDatabaseUserId()
        {
            string error = null;

            SetValidationError("DatabaseUserId", error);
        }

        private void ValidateUserId()
        {
            string error = null;

            SetValidationError("UserId", error);
        }

        /// <summary>
        /// Each assignment goes through the property setter, so loading can rerun Validate several
        /// times and raise change notifications for the fields that differ.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (ProjectGroupDialogProjectUserViewData)viewData;
            IsProjectAdministrator = data.IsProjectAdministrator;
            DatabaseUserFullName = data.DatabaseUserFullName;
            DatabaseUserId = data.DatabaseUserId;
            UserId = data.UserId;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (ProjectGroupDialogProjectUserViewData)viewData;
            data.IsProjectAdministrator = IsProjectAdministrator;
            data.DatabaseUserFullName = DatabaseUserFullName;
            data.DatabaseUserId = DatabaseUserId;
            data.UserId = UserId;
        }

        /// <summary>
        /// Yields the non-null ids in the order EntityId, DatabaseUserId, UserId; unset ids are
        /// skipped, so the sequence can be empty.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (this.DatabaseUserId != null)
            {
                yield return this.DatabaseUserId;
            }
            if (this.UserId != null)
            {
                yield return this.UserId;
            }
        }
    }
#endregion
#region ProjectGroupProjectGroupViewModel
    /// <summary>
    /// View model for a group referenced by a project group member, bound to
    /// ProjectGroupDialogProjectGroupViewData; its Name is not checked for blanks, so it never
    /// carries a validation error.
    /// </summary>
    [ViewModel(typeof(ProjectGroupDialogProjectGroupViewData))]
    public class ProjectGroupDialogProjectGroupViewModel : ValidatingViewModel
    {

        private string _name;
        public string Name
        {
            get { return _name; }
            set 
            { 
                if (_name != value)
                {
                    var oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }


        protected override void Validate()
        {
            ValidateName();
        }


        private void ValidateName()
        {
            string error = null;

            SetValidationError("Name", error);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (ProjectGroupDialogProjectGroupViewData)viewData;
            Name = data.Name;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (ProjectGroupDialogProjectGroupViewData)viewData;
            data.Name = Name;
        }

        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
    }
#endregion
#region ProjectGroupProjectGroupMemberViewModel
    /// <summary>
    /// View model for one member entry: a relative availability plus optional project group and
    /// project user children, bound to ProjectGroupDialogProjectGroupMemberViewData.
    /// </summary>
    [ViewModel(typeof(ProjectGroupDialogProjectGroupMemberViewData))]
    public class ProjectGroupDialogProjectGroupMemberViewModel : ValidatingViewModel
    {
        private double _relativeAvailability;
        public double RelativeAvailability{
            get { return _relativeAvailability; }
            set 
            { 
                if (_relativeAvailability != value)
                {
                    var oldValue = _relativeAvailability;
                    _relativeAvailability = value;
                    Validate();
                    FirePropertyChanged("RelativeAvailability");
                }
            }
        }

        private ProjectGroupDialogProjectGroupViewModel _memberProjectGroup;
        public ProjectGroupDialogProjectGroupViewModel MemberProjectGroup
        {
            get { return _memberProjectGroup; }
            set 
            { 
                if (_memberProjectGroup != value)
                {
                    var oldValue = _memberProjectGroup;
                    _memberProjectGroup = value;
                    // A new non-null child is parented to this member before validation; assigning
                    // null just clears the reference.
                    if (_memberProjectGroup != null)
                    {
                        _memberProjectGroup.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("MemberProjectGroup");
                }
            }
        }

        private ProjectGroupDialogProjectUserViewModel _memberProjectUser;
        public ProjectGroupDialogProjectUserViewModel MemberProjectUser
        {
            get { return _memberProjectUser; }
            set 
            { 
                if (_memberProjectUser != value)
                {
                    var oldValue = _memberProjectUser;
                    _memberProjectUser = value;
                    if (_memberProjectUser != null)
                    {
                        _memberProjectUser.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("MemberProjectUser");
                }
            }
        }

        /// <summary>
        /// Reads base.IsValid directly, without the PropagateDialogValidation call that the IsValid
        /// override makes first; the dialog models use it when aggregating member validity.
        /// </summary>
        public bool SelfAndChildrenAreValid
        {
            get
            {
                return base.IsValid;
            }
        }

        public override bool IsValid
        {
            get
            {
                // PropagateDialogValidation runs on every read, before the base result is
                // returned.
                PropagateDialogValidation();

                return base.IsValid;
            }
        }


        protected override void Validate()
        {
            ValidateRelativeAvailability();
            ValidateMemberProjectGroup();
            ValidateMemberProjectUser();
        }


        private void ValidateRelativeAvailability()
        {
            string error = null;

            // The accepted range is inclusive: 0 and 1 pass, while -0.1 or 1.2 produce the
            // localized out-of-bounds error under the "RelativeAvailability" key.
            if (_relativeAvailability < 0 || _relativeAvailability > 1)
            {
                error = LocalizationService.Localize("ProjectGroupMember_Validation_RelativeAvailabilityOutOfBounds");
            }
            SetValidationError("RelativeAvailability", error);
        }

        private void ValidateMemberProjectGroup()
        {
            string error = null;

            SetValidationError("MemberProjectGroup", error);
        }

        private void ValidateMemberProjectUser()
        {
            string error = null;

            SetValidationError("MemberProjectUser", error);
        }

        /// <summary>
        /// Both child references are added even when unset, so the returned list holds a null entry
        /// for a member without a group or without a user.
        /// </summary>
        protected override System.Collections.Generic.List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.Add(_memberProjectGroup);
            children.Add(_memberProjectUser);

            return children;
        }

        /// <summary>
        /// Writes the backing fields directly instead of going through the setters, so attaching a
        /// child here triggers neither Validate nor a change notification; the parent link is then
        /// set for every child, including ones handled by the base class.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "MemberProjectGroup":
                    this._memberProjectGroup = (ProjectGroupDialogProjectGroupViewModel)childViewModel;
                    break;
                case "MemberProjectUser":
                    this._memberProjectUser = (ProjectGroupDialogProjectUserViewModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (ProjectGroupDialogProjectGroupMemberViewData)viewData;
            RelativeAvailability = data.RelativeAvailability;
            // A null child in the view data gives a null reference; otherwise GetOrCreate supplies
            // the child with this member as parent, and the setter attaches it through
            // SetParentViewModel.
            MemberProjectGroup = data.MemberProjectGroup == null ? null : ViewModelFactory.GetOrCreate<ProjectGroupDialogProjectGroupViewModel>(this,data.MemberProjectGroup);
            MemberProjectUser = data.MemberProjectUser == null ? null : ViewModelFactory.GetOrCreate<ProjectGroupDialogProjectUserViewModel>(this,data.MemberProjectUser);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (ProjectGroupDialogProjectGroupMemberViewData)viewData;
            data.RelativeAvailability = RelativeAvailability;
            // Each child is turned back into its own view data type through GetViewData; an unset
            // child yields null in the view data.
            data.MemberProjectGroup = MemberProjectGroup == null ? null : MemberProjectGroup.GetViewData<ProjectGroupDialogProjectGroupViewData>();
            data.MemberProjectUser = MemberProjectUser == null ? null : MemberProjectUser.GetViewData<ProjectGroupDialogProjectUserViewData>();
        }

        /// <summary>
        /// Reports only this member's own id; the group and user children report their ids through
        /// their own GetObservedEntityIds.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

    }
#endregion
}
