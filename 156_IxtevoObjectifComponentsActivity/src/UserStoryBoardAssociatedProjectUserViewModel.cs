/*
 * Describes one project user associated with a user story board: working time, the database user's
 * full name, login, initials and id, the project user and user ids, and the project groups the
 * member belongs to. All values arrive through CopyFromViewData. The working time, login, group
 * list, initials and the two non-database ids go back through CopyToViewData, while the full name
 * and database user id do not. Two computed properties build on this data: a short display label
 * taken from the initials or the full name, and a check whether the active user is this user.
 * Public setters revalidate, but every check passes a null error.
 */
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels {
  [Ixtevo.RiaFramework.RiaViewModel.ViewModel(typeof(Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.UserStoryBoardAssociatedProjectUserViewData))]
  public class UserStoryBoardAssociatedProjectUserViewModel : Ixtevo.RiaFramework.RiaViewModel.ValidatingViewModel {
    private long _workingTime;
    private string _databaseUserFullName;
    private Ixtevo.RiaFramework.RiaViewData.EntityId _databaseUserId;
    private Ixtevo.RiaFramework.RiaViewData.EntityId _projectUserId;
    private Ixtevo.RiaFramework.RiaViewData.EntityId _userId;
    private string _databaseUserLogin;
    /// <summary>
    /// Held by reference: CopyFromViewData and CopyToViewData hand the same list object across, so
    /// edits to its contents show on both sides.
    /// </summary>
    private System.Collections.Generic.List<System.Guid> _memberProjectGroupUuids;
    private string _databaseUserInitials;
    protected override void Validate() {
      ValidateWorkingTime();
      ValidateDatabaseUserFullName();
      ValidateDatabaseUserId();
      ValidateProjectUserId();
      ValidateUserId();
      ValidateDatabaseUserLogin();
      ValidateMemberProjectGroupUuids();
      ValidateDatabaseUserInitials();
    }
    /// <summary>
    /// Filled with data from Administration
    /// </summary>
    public long WorkingTime {
      get {
        return _workingTime;
      }
      // Like the other public setters, it revalidates before notifying, and only when the number
      // differs.
      set {
        if ((_workingTime != value)) {
          _workingTime = value;
          Validate();
          FirePropertyChanged("WorkingTime");
        }
      }
    }
    private void ValidateWorkingTime() {
      string validationError = null;
      SetValidationError("WorkingTime", validationError);
    }
    /// <summary>
    /// The UserFullName from Ixtevo.Objectif.Administration.DatabaseUser
    /// </summary>
    public string DatabaseUserFullName {
      get {
        return _databaseUserFullName;
      }
      internal set {
        if ((_databaseUserFullName != value)) {
          _databaseUserFullName = value;
          FirePropertyChanged("DatabaseUserFullName");
        }
      }
    }
    /// <summary>
    /// Initials win when non-empty and are returned as stored, without uppercasing. Otherwise a
    /// null or blank full name gives an empty string. Any other name is split on spaces; two or
    /// more words give the first letters of the first and last word, one word gives its first
    /// letter, uppercased with the current culture. For example "alpha beta gamma" gives "AG" and "
    /// delta " gives "D". The value is recomputed on every read.
    /// </summary>
    public string DataBaseUserTrimmedNamed {
      get {
        if (!string.IsNullOrEmpty(DatabaseUserInitials)) {
          return DatabaseUserInitials;
        }
        // This blank check guarantees at least one entry after the split, so First cannot fail
        // below.
        if (string.IsNullOrWhiteSpace(_databaseUserFullName)) {
          return string.Empty;
        }
        
        // Only the space character separates words, so "a\tb" stays one entry and yields "A".
        string[] names = _databaseUserFullName.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
        return (names.Length > 1 ? $"{names.First().First()}{names.Last().First()}" : names.First().First().ToString()).ToUpper();
      }
    }
    private void ValidateDatabaseUserFullName() {
      string validationError = null;
      SetValidationError("DatabaseUserFullName", validationError);
    }
    /// <summary>
    /// Evaluated on each read against the application service's active user. It is false when
    /// nobody is active or UserId is null, otherwise true only for the same entity regardless of
    /// version.
    /// </summary>
    public bool IsCurrentUserAssociated {
      get {
        var activeUser = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ApplicationService.ActiveUser;
        if (activeUser is null)
          return false;

        if (UserId == null)
          return false;

        return UserId.EqualsIgnoreVersion(activeUser.EntityId);
      }
    }
    /// <summary>
    /// The database user Id from
    /// Ixtevo.Objectif.Administration.DatabaseUser
    /// </summary>
    public Ixtevo.RiaFramework.RiaViewData.EntityId DatabaseUserId {
      get {
        return _databaseUserId;
      }
      internal set {
        // The stored id is always replaced, but the notification fires only when the entity
        // changes, not for a new version of the same one.
        Ixtevo.RiaFramework.RiaViewData.EntityId oldValue = _databaseUserId;
        _databaseUserId = value;
        
        if (((oldValue == null)
                    && (_databaseUserId != null))
              ||
              ((oldValue != null)
                    && !oldValue.EqualsIgnoreVersion(_databaseUserId))) {
          FirePropertyChanged("DatabaseUserId");
        }
        
      }
    }
    private void ValidateDatabaseUserId() {
      string validationError = null;
      SetValidationError("DatabaseUserId", validationError);
    }
    /// <summary>
    /// The related project user
    /// </summary>
    public Ixtevo.RiaFramework.RiaViewData.EntityId ProjectUserId {
      get {
        return _projectUserId;
      }
      // Private, so only CopyFromViewData sets it.
      private set {
        Ixtevo.RiaFramework.RiaViewData.EntityId oldValue = _projectUserId;
        _projectUserId = value;
        
        if (((oldValue == null)
                    && (_projectUserId != null))
              ||
              ((oldValue != null)
                    && !oldValue.EqualsIgnoreVersion(_projectUserId))) {
          FirePropertyChanged("ProjectUserId");
        }
        
      }
    }
    private void ValidateProjectUserId() {
      string validationError = null;
      SetValidationError("ProjectUserId", validationError);
    }
    /// <summary>
    /// The user Id
    /// </summary>
    public Ixtevo.RiaFramework.RiaViewData.EntityId UserId {
      get {
        return _userId;
      }
      // Private as well; CopyFromViewData is its only writer here.
      private set {
        Ixtevo.RiaFramework.RiaViewData.EntityId oldValue = _userId;
        _userId = value;
        
        if (((oldValue == null)
                    && (_userId != null))
              ||
              ((oldValue != null)
                    && !oldValue.EqualsIgnoreVersion(_userId))) {
          FirePropertyChanged("UserId");
        }
        
      }
    }
    private void ValidateUserId() {
      string validationError = null;
      SetValidationError("UserId", validationError);
    }
    protected override void CopyFromViewData(
                Ixtevo.RiaFramework.RiaViewData.ViewData viewData) {
      Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.UserStoryBoardAssociatedProjectUserViewData castedViewData = ((Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.UserStoryBoardAssociatedProjectUserViewData)(viewData));
      // WorkingTime, login, group list and initials go through setters that revalidate when their
      // value differs; the name and id setters do not validate.
      WorkingTime = castedViewData.WorkingTime;
      DatabaseUserFullName = castedViewData.DatabaseUserFullName;
      DatabaseUserId = castedViewData.DatabaseUserId;
      DatabaseUserLogin = castedViewData.DatabaseUserLogin;
      MemberProjectGroupUuids = castedViewData.MemberProjectGroupUuids;
      DatabaseUserInitials = castedViewData.DatabaseUserInitials;
      ProjectUserId = castedViewData.ProjectUserId;
      UserId = castedViewData.UserId;
    }
    protected override void CopyToViewData(
                Ixtevo.RiaFramework.RiaViewData.ViewData viewData) {
      // The full name and database user id are not written back.
      Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.UserStoryBoardAssociatedProjectUserViewData castedViewData = ((Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.UserStoryBoardAssociatedProjectUserViewData)(viewData));
      castedViewData.WorkingTime = WorkingTime;
      castedViewData.DatabaseUserLogin = DatabaseUserLogin;
      castedViewData.MemberProjectGroupUuids = MemberProjectGroupUuids;
      castedViewData.DatabaseUserInitials = DatabaseUserInitials;
      castedViewData.ProjectUserId = ProjectUserId;
      castedViewData.UserId = UserId;
    }
    /// <summary>
    /// Yields up to four ids, skipping each one that is null.
    /// </summary>
    protected override System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds() {
      if ((EntityId != null)) {
        yield return EntityId;
      }
      if ((DatabaseUserId != null)) {
        yield return DatabaseUserId;
      }
      if ((ProjectUserId != null)) {
        yield return ProjectUserId;
      }
      if ((UserId != null)) {
        yield return UserId;
      }
    }
    /// <summary>
    /// The database user login from
    /// Ixtevo.Objectif.Administration.DatabaseUser
    /// </summary>
    public string DatabaseUserLogin {
      get {
        return _databaseUserLogin;
      }
      set {
        if ((_databaseUserLogin != value)) {
          _databaseUserLogin = value;
          Validate();
          FirePropertyChanged("DatabaseUserLogin");
        }
      }
    }
    private void ValidateDatabaseUserLogin() {
      string validationError = null;
      SetValidationError("DatabaseUserLogin", validationError);
    }
    /// <summary>
    /// List of Guids of the project groups the attached Objectif member belongs to
    /// </summary>
    public System.Collections.Generic.List<System.Guid> MemberProjectGroupUuids {
      get {
        return _memberProjectGroupUuids;
      }
      set {
        // Compares list references, not contents: a different list with equal items still
        // revalidates and notifies, while assigning the same list again does nothing.
        if ((_memberProjectGroupUuids != value)) {
          _memberProjectGroupUuids = value;
          Validate();
          FirePropertyChanged("MemberProjectGroupUuids");
        }
      }
    }
    private void ValidateMemberProjectGroupUuids() {
      string validationError = null;
      SetValidationError("MemberProjectGroupUuids", validationError);
    }
    /// <summary>
    /// The user´s initials
    /// </summary>
    public string DatabaseUserInitials {
      get {
        return _databaseUserInitials;
      }
      set {
        // A change here also changes DataBaseUserTrimmedNamed, but only this property's name is
        // announced.
        if ((_databaseUserInitials != value)) {
          _databaseUserInitials = value;
          Validate();
          FirePropertyChanged("DatabaseUserInitials");
        }
      }
    }
    private void ValidateDatabaseUserInitials() {
      string validationError = null;
      SetValidationError("DatabaseUserInitials", validationError);
    }
  }
}
