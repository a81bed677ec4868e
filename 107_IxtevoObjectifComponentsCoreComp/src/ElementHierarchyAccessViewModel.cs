/*
 * Backs one row of an element-hierarchy access-rights dialog. It holds who a right applies to (a
 * project group, a project user or a user), a stereotype hierarchy and an AccessKind flags value,
 * and it exchanges these with an ElementHierarchyAccessViewData through CopyFromViewData and
 * CopyToViewData. The checkbox properties read single flags from the current AccessKind. Their
 * setters run through SetAccessValue, which derives a whole new flags value, so checking a right
 * such as Write also sets Read and List. Property setters call Validate and raise change
 * notifications. A handler installed in the constructor turns changes of the name and stereotype
 * properties into notifications for DisplayName and ContextStereoTypeHierarchy.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// Klasse zur Anzeige von Berechtigungen auf Elementhierarchie-Ebene.
    /// </summary>
    [ViewModel(typeof(ElementHierarchyAccessViewData))]
    public class ElementHierarchyAccessViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Standard StereoTypeHierarchy der Elementhierarchie,
        /// wenn kein StereoType geliefert wird
        /// </summary>
        internal const string DefaultAllUsersStereoTypeHierarchy = "DefaultAllUsers";

        #region interne Variablen

        /// <summary>
        /// Backing fields for the properties below. The setters compare against these before
        /// notifying, so writing a field directly skips both validation and change notifications.
        /// </summary>
        private AccessKind _elementHierarchyAccessKind;
        private string _projectGroupName;
        private EntityId _projectGroupId;
        private EntityId _projectUserId;
        private string _stereoTypeHierarchy;
        private string _projectUserFullName;
        private EntityId _userId;
        private string _userFullName;
        private bool _isInherited;

        #endregion interne Variablen

        /// <summary>
        /// Flags value behind every checkbox property. When the value is unchanged the setter does
        /// nothing. Otherwise it validates before notifying, so listeners see the error state
        /// already updated.
        /// </summary>
        public AccessKind ElementHierarchyAccessKind
        {

            get { return _elementHierarchyAccessKind; }
            set
            {
                if (_elementHierarchyAccessKind != value)
                {

                    _elementHierarchyAccessKind = value;
                    Validate();
                    FirePropertyChanged("ElementHierarchyAccessKind");
                }
            }
        }

        public string ProjectGroupName
        {

            get { return _projectGroupName; }
            // Unlike the other setters this one is internal and does not call Validate. Its
            // notification is relayed as DisplayName by the constructor handler.
            internal set
            {
                if (_projectGroupName != value)
                {

                    _projectGroupName = value;
                    FirePropertyChanged("ProjectGroupName");
                }
            }
        }

        public EntityId ProjectGroupId
        {
            get { return _projectGroupId; }
            set
            {
                // The id is stored and validated on every call, but a notification is raised only
                // when the id differs ignoring version. Example: assigning the same id with a
                // newer version stores the new object silently, and assigning null over null
                // raises nothing.
                var anOldValue = _projectGroupId;
                _projectGroupId = value;
                Validate();
                if ((anOldValue == null && _projectGroupId != null) || (anOldValue != null && !anOldValue.EqualsIgnoreVersion(_projectGroupId)))
                {
                    FirePropertyChanged("ProjectGroupId");
                }
            }
        }

        public EntityId ProjectUserId
        {

            get { return _projectUserId; }
            set
            {
                // Follows the same version-insensitive notification rule as ProjectGroupId.
                var anOldValue = _projectUserId;
                _projectUserId = value;
                Validate();
                if ((anOldValue == null && _projectUserId != null) || (anOldValue != null && !anOldValue.EqualsIgnoreVersion(_projectUserId)))
                {
                    FirePropertyChanged("ProjectUserId");
                }
            }
        }

        public string StereoTypeHierarchy
        {

            get { return _stereoTypeHierarchy; }
            // A change here is also announced as ContextStereoTypeHierarchy through the
            // constructor handler.
            set
            {
                if (_stereoTypeHierarchy != value)
                {

                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }

        public string ProjectUserFullName
        {

            get { return _projectUserFullName; }
            set
            {
                // Second name in DisplayName's fallback order, so a change here is relayed as
                // DisplayName.
                if (_projectUserFullName != value)
                {

                    _projectUserFullName = value;
                    Validate();
                    FirePropertyChanged("ProjectUserFullName");
                }
            }
        }

        /// <summary>
        /// Konstruktor.
        /// </summary>
        public ElementHierarchyAccessViewModel()
        {
            // The view model listens to its own notifications so that computed properties are
            // announced whenever one of their inputs changes. Without this handler, listeners to
            // DisplayName and ContextStereoTypeHierarchy would keep stale text.
            this.PropertyChanged += (sender, e) =>
            {
                // ProjectGroupName, ProjectUserFullName and UserFullName feed DisplayName.
                if (e.PropertyName == "ProjectGroupName" || e.PropertyName == "ProjectUserFullName" || e.PropertyName == "UserFullName")
                {
                    FirePropertyChanged("DisplayName");
                }
                if (e.PropertyName == "StereoTypeHierarchy")
                {
                    FirePropertyChanged("ContextStereoTypeHierarchy");
                }
            };

            // Seven choices in this order; All is not in the list.
            AvailableAccessKinds = new List<AccessKind>() {AccessKind.None, AccessKind.List, AccessKind.Read, AccessKind.Write, AccessKind.Create, AccessKind.Delete, AccessKind.ChangeState};
        }
        
        #region validate

        /// <summary>
        /// Runs every per-property check in a fixed order on each setter call. Each check records
        /// its error text under the property name passed to SetValidationError.
        /// </summary>
        protected override void Validate()
        {
            ValidateElementHierarchyAccessKind();
            ValidateProjectGroupName();
            ValidateProjectGroupId();
            ValidateProjectUserId();
            ValidateStereoTypeHierarchy();
            ValidateProjectUserFullName();

            ValidateAvailableAccessKinds();
            ValidateNone();
            ValidateList();
            ValidateRead();
            ValidateWrite();
            ValidateCreate();
            ValidateDelete();
            ValidateChangeState();
            ValidateAll();

            ValidateUserId();
            ValidateUserFullName();
            ValidateIsInherited();
        }

        /// <summary>
        /// Each of these checks passes a null error text for its own property name.
        /// </summary>
        private void ValidateElementHierarchyAccessKind()
        {
            String errorText = null;
            SetValidationError("ElementHierarchyAccessKind", errorText);
        }

        private void ValidateProjectGroupName()
        {
            String errorText = null;
            SetValidationError("ProjectGroupName", errorText);
        }

        private void ValidateProjectGroupId()
        {
            String errorText = null;
            SetValidationError("ProjectGroupId", errorText);
        }

        private void ValidateProjectUserId()
        {
            String errorText = null;
            SetValidationError("ProjectUserId", errorText);
        }

        private void ValidateStereoTypeHierarchy()
        {
            String errorText = null;
            SetValidationError("StereoTypeHierarchy", errorText);
        }

        private void ValidateProjectUserFullName()
        {
            String errorText = null;
            SetValidationError("ProjectUserFullName", errorText);
        }

        #endregion validate

        /// <summary>
        /// Assigns through the public setters rather than the fields, so each changed value is
        /// validated and raises its notification, and name changes reach DisplayName. The explicit
        /// cast throws InvalidCastException if a different ViewData type is passed.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var viewDataTyped = (ElementHierarchyAccessViewData)viewData;
            ElementHierarchyAccessKind = viewDataTyped.ElementHierarchyAccessKind;
            ProjectGroupName = viewDataTyped.ProjectGroupName;
            ProjectGroupId = viewDataTyped.ProjectGroupId;
            ProjectUserId = viewDataTyped.ProjectUserId;
            StereoTypeHierarchy = viewDataTyped.StereoTypeHierarchy;
            ProjectUserFullName = viewDataTyped.ProjectUserFullName;
            UserId = viewDataTyped.UserId;
            UserFullName = viewDataTyped.UserFullName;
            IsInherited = viewDataTyped.IsInherited;
        }

        /// <summary>
        /// Writes back only the access kind and the three ids. Names, StereoTypeHierarchy and
        /// IsInherited are not copied, so edits to them stay in the view model.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var viewDataTyped = (ElementHierarchyAccessViewData)viewData;
            viewDataTyped.ElementHierarchyAccessKind = ElementHierarchyAccessKind;
            viewDataTyped.ProjectGroupId = ProjectGroupId;
            viewDataTyped.ProjectUserId = ProjectUserId;
            viewDataTyped.UserId = UserId;
        }

        /// <summary>
        /// Lazily yields the view model's own EntityId, then the group, project user and user ids,
        /// skipping any that are null. With all four null the sequence is empty.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {

                yield return EntityId; //Eigene Projektberechtigung
            }

            if (ProjectGroupId != null)
            {
                yield return ProjectGroupId;
            }

            if (ProjectUserId != null)
            {
                yield return ProjectUserId;
            }

            if (UserId != null)
            {
                yield return UserId;
            }
        }

        /// <summary>
        /// Takes the first of ProjectGroupName, ProjectUserFullName and UserFullName that holds
        /// non-whitespace text, otherwise the localized all-users label. Example: a group name of "
        /// " and a project user full name of "A" give "A".
        /// </summary>
        public string DisplayName
        {
            get
            {
                if (string.IsNullOrWhiteSpace(ProjectGroupName))
                {
                    if (string.IsNullOrWhiteSpace(ProjectUserFullName))
                    {
                        if (string.IsNullOrWhiteSpace(UserFullName))
                        {
                            return LocalizationService.Localize("ElementAccessRightDialog_AllUsers_Label"); // Standard-Berechtigung Label
                        }

                        return UserFullName;
                    }

                    return ProjectUserFullName;
                }

                return ProjectGroupName;
            }
        }

        /// <summary>
        /// A null or whitespace StereoTypeHierarchy maps to DefaultAllUsers, so this property
        /// always returns a non-empty name.
        /// </summary>
        public string ContextStereoTypeHierarchy
        {
            get
            {
                if (string.IsNullOrWhiteSpace(StereoTypeHierarchy))
                {
                    return DefaultAllUsersStereoTypeHierarchy;
                }

                return StereoTypeHierarchy;
            }
        }
        #region Properties für die Darstellung im Dialog

        /// <summary>
        /// Liste der möglichen SecurityKinds.
        /// </summary>
        public List<AccessKind> AvailableAccessKinds
        { get; private set; }

        /// <summary>
        /// Records a null error text under AvailableAccessKinds.
        /// </summary>
        private void ValidateAvailableAccessKinds()
        {
            String errorText = null;
            SetValidationError("AvailableAccessKinds", errorText);
        }

        #region interne Methoden

        /// <summary>
        /// Bit test: returns true when the current value shares any bit with expectedAccess. A
        /// combined argument such as Read | Write therefore matches when either flag is set.
        /// </summary>
        private bool IncludesValue(AccessKind expectedAccess)
        {
            return (ElementHierarchyAccessKind & expectedAccess) > 0;
        }

        /// <summary>
        /// When resetNone is true and the current value equals None, returns the argument alone
        /// instead of OR-ing it into None; otherwise merges it into the current bits. The property
        /// is not changed here; the caller assigns the result.
        /// </summary>
        private AccessKind AddValue(AccessKind accessKindToAdd, bool resetNone = true)
        {
            if (resetNone && ElementHierarchyAccessKind == AccessKind.None)
            {
                return accessKindToAdd;
            }
            else
            {
                return ElementHierarchyAccessKind | accessKindToAdd;
            }
        }

        /// <summary>
        /// Clears only the bits of accessKindToRemove and keeps all others. Example: List | Read |
        /// Write minus Write gives List | Read.
        /// </summary>
        private AccessKind RemoveValue(AccessKind accessKindToRemove)
        {
            return ElementHierarchyAccessKind & ~accessKindToRemove;
        }

        /// <summary>
        /// Entry point for every checkbox setter. One click can change several flags, so every
        /// checkbox property is announced afterwards. When the value actually changed,
        /// ElementHierarchyAccessKind is announced twice, once by its setter and once below.
        /// </summary>
        public void SetAccessValue(Boolean isAccesKindChecked, AccessKind contextAccessKind)
        {

            AccessKind xlAccessKind = InternallyCalculateAccessKind(isAccesKindChecked, contextAccessKind);

            ElementHierarchyAccessKind = xlAccessKind;

            //korrekte Anzeige durch individuelles Feuern sicherstellen
            FirePropertyChanged("ElementHierarchyAccessKind");
            // Raised unconditionally because the property setter stays silent when the computed
            // value equals the old one, for example when a box that is already set is checked
            // again. This makes each checkbox reread its state.
            FirePropertyChanged("None");
            FirePropertyChanged("All");
            FirePropertyChanged("List");
            FirePropertyChanged("Read");
            FirePropertyChanged("Write");
            FirePropertyChanged("Create");
            FirePropertyChanged("Delete");
            FirePropertyChanged("ChangeState");

        }

        /// <summary>
        /// Maps one checkbox change to a complete new flags value without assigning it. List and
        /// All replace the whole value, and unchecking Read falls back to List alone. Write,
        /// Create, Delete and ChangeState add or remove their own bit, and also add Read and List
        /// when checked.
        /// </summary>
        private AccessKind InternallyCalculateAccessKind(Boolean isAccesKindChecked, AccessKind contextAccessKind)
        {
            switch (contextAccessKind)
            {
                // Unchecking List clears everything to None. Checking it leaves List alone and
                // drops any other bits that were set before.
                case AccessKind.List:
                    if (isAccesKindChecked == false)
                    {
                        return AccessKind.None;
                    }

                    return AccessKind.List;
                // Example: from List | Read | ChangeState, unchecking Read gives List, which drops
                // ChangeState too. Checking Read from None gives Read | List, because AddValue
                // replaces None.
                case AccessKind.Read:
                    if (isAccesKindChecked == false)
                    {
                        return AccessKind.List;
                    }
                    else
                    {
                        return AddValue(AccessKind.Read | AccessKind.List);
                    }
                // Example: from the default List | Read | ChangeState, checking Write gives List |
                // Read | ChangeState | Write. Unchecking it returns to the default, since
                // RemoveValue leaves Read and List in place.
                case AccessKind.Write:
                    if (isAccesKindChecked == false)
                    {
                        return RemoveValue(AccessKind.Write);
                    }
                    else
                    {
                        return AddValue(AccessKind.Write | AccessKind.Read | AccessKind.List);
                    }
                case AccessKind.Create:
                    if (isAccesKindChecked == false)
                    {
                        return RemoveValue(AccessKind.Create);
                    }
                    else
                    {
                        return AddValue(AccessKind.Create | AccessKind.Read | AccessKind.List);
                    }
                case AccessKind.Delete:
                    if (isAccesKindChecked == false)
                    {
                        return RemoveValue(AccessKind.Delete);
                    }
                    else
                    {
                        return AddValue(AccessKind.Delete | AccessKind.Read | AccessKind.List);
                    }
                case AccessKind.ChangeState:
                    if (isAccesKindChecked == false)
                    {
                        return RemoveValue(AccessKind.ChangeState);
                    }
                    else
                    {
                        return AddValue(AccessKind.ChangeState | AccessKind.Read | AccessKind.List);
                    }
                // Checking All yields exactly All. Unchecking it yields None rather than removing
                // any single bit.
                case AccessKind.All: //ALL
                    if (isAccesKindChecked == false)
                    {
                        return AccessKind.None;
                    }

                    return AccessKind.All;
                // Reached for None and for any value without its own case. Checking gives None and
                // unchecking gives List, so clearing the None box leaves List.
                default:
                    if (isAccesKindChecked == false)
                    {
                        return AccessKind.List;
                    }

                    return AccessKind.None;
            }
        }
        #endregion
        #region Checkbox-Werte für die Darstellung

        /// <summary>
        /// The getter uses the same bit test as the other checkboxes, so its result depends on the
        /// bit pattern of AccessKind.None. The setter goes through the default branch of
        /// InternallyCalculateAccessKind.
        /// </summary>
        public Boolean None
        {
            get
            {
                return IncludesValue(AccessKind.None);
            }
            set
            {
                SetAccessValue(value, AccessKind.None);
            }
        }
        public Boolean List
        {
            get
            {
                return IncludesValue(AccessKind.List);
            }
            set
            {
                SetAccessValue(value, AccessKind.List);
            }
        }
        public Boolean Read
        {
            get
            {
                return IncludesValue(AccessKind.Read);
            }
            set
            {
                SetAccessValue(value, AccessKind.Read);
            }
        }
        public Boolean Write
        {
            get
            {
                return IncludesValue(AccessKind.Write);
            }
            set
            {
                SetAccessValue(value, AccessKind.Write);
            }
        }
        public Boolean Create
        {
            get
            {
                return IncludesValue(AccessKind.Create);
            }
            set
            {
                SetAccessValue(value, AccessKind.Create);
            }
        }
        public Boolean Delete
        {
            get
            {
                return IncludesValue(AccessKind.Delete);
            }
            set
            {
                SetAccessValue(value, AccessKind.Delete);
            }
        }
        public Boolean ChangeState
        {
            get
            {
                return IncludesValue(AccessKind.ChangeState);
            }
            set
            {
                SetAccessValue(value, AccessKind.ChangeState);
            }
        }
        /// <summary>
        /// Unlike the other getters this one tests for equality, so it reads true only when the
        /// value equals All exactly, not when it merely shares bits with All.
        /// </summary>
        public Boolean All
        {
            get
            {
                return ElementHierarchyAccessKind == AccessKind.All;
            }
            set
            {
                SetAccessValue(value, AccessKind.All);
            }
        }
        #endregion

        #endregion

        #region DefaultWerte

        /// <summary>
        /// Entry-Point zum Setzen der Defaultberechtigung
        /// </summary>
        public void SetDefaultAccess()
        {
            // Goes through the property setter, so validation and the ElementHierarchyAccessKind
            // notification run. Unlike SetAccessValue, it does not announce the individual
            // checkbox properties.
            ElementHierarchyAccessKind = GetDefaultAccess();
        }

        public AccessKind GetDefaultAccess()
        {
            // The default is List | Read | ChangeState, without Write, Create or Delete.
            return AccessKind.List | AccessKind.Read | AccessKind.ChangeState;
        }

        #endregion
        #region CheckboxValidate

        /// <summary>
        /// Each checkbox property gets its own entry, so errors are keyed by the checkbox property
        /// name; each entry records null.
        /// </summary>
        private void ValidateNone()
        {
            String errorText = null;
            SetValidationError("None", errorText);
        }
        private void ValidateList()
        {
            String errorText = null;
            SetValidationError("List", errorText);
        }
        private void ValidateRead()
        {
            String errorText = null;
            SetValidationError("Read", errorText);
        }
        private void ValidateWrite()
        {
            String errorText = null;
            SetValidationError("Write", errorText);
        }
        private void ValidateCreate()
        {
            String errorText = null;
            SetValidationError("Create", errorText);
        }
        private void ValidateDelete()
        {
            String errorText = null;
            SetValidationError("Delete", errorText);
        }
        private void ValidateChangeState()
        {
            String errorText = null;
            SetValidationError("ChangeState", errorText);
        }
        private void ValidateAll()
        {
            String errorText = null;
            SetValidationError("All", errorText);
        }

        #endregion

        public EntityId UserId
        {

            get { return _userId; }
            set
            {
                // Follows the same version-insensitive rule as the other ids. UserId is also sent
                // back in CopyToViewData and is checked last in GetRightElementId.
                var anOldValue = _userId;
                _userId = value;
                Validate();
                if ((anOldValue == null && _userId != null) || (anOldValue != null && !anOldValue.EqualsIgnoreVersion(_userId)))
                {
                    FirePropertyChanged("UserId");
                }
            }
        }

        public string UserFullName
        {

            get { return _userFullName; }
            set
            {
                // Last name in DisplayName's fallback order; its notification is relayed as
                // DisplayName by the constructor handler.
                if (_userFullName != value)
                {

                    _userFullName = value;
                    Validate();
                    FirePropertyChanged("UserFullName");
                }
            }
        }

        private void ValidateUserId()
        {
            String errorText = null;
            SetValidationError("UserId", errorText);
        }

        private void ValidateUserFullName()
        {
            String errorText = null;
            SetValidationError("UserFullName", errorText);
        }

        public bool IsInherited
        {

            get { return _isInherited; }
            set
            {
                // Loaded in CopyFromViewData but not written back by CopyToViewData.
                if (_isInherited != value)
                {

                    _isInherited = value;
                    Validate();
                    FirePropertyChanged("IsInherited");
                }
            }
        }

        private void ValidateIsInherited()
        {
            String errorText = null;
            SetValidationError("IsInherited", errorText);
        }
        /// <summary>
        /// Liefert die Element-ID für den Element-AccessRight-Dialog als String.
        /// </summary>
        public string GetRightElementId()
        {
            // Picks the id string of the first non-null of ProjectGroupId, ProjectUserId and
            // UserId. This is the same order DisplayName uses for names. With all three null it
            // returns an empty string, and the view model's own EntityId is never considered.
            string rightElementId = string.Empty;

            if (this.ProjectGroupId != null)
            {

                rightElementId = this.ProjectGroupId.Id;
            }
            else if (this.ProjectUserId != null)
            {
                rightElementId = this.ProjectUserId.Id;
            }
            else if (this.UserId != null)
            {
                rightElementId = this.UserId.Id;
            }

            return rightElementId;
        }
    }
}
