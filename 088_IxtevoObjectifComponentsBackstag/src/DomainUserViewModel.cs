/*
 * Holds one directory user that can be picked for import: login, contact fields, administrator
 * flag and two localized tooltip texts. Each setter ignores an unchanged value, stores the new
 * one, reruns Validate for the user data fields and then raises a change notification; the tooltip
 * texts and the list visibility flag skip Validate. CopyFromViewData and CopyToViewData move the
 * eight user fields to and from DomainUserViewData, while visibility and localization stay local
 * to the model. Two instances are equal when their UserLogin values match ignoring case, and the
 * user search relies on this when it merges results.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Enums;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
  [ViewModel(typeof(DomainUserViewData))]
  public class DomainUserViewModel : ValidatingViewModel
  {
    private string _eMail;
    private string _initials;
    private bool _isAdministrator;
    private bool _isVisibleInList;
    private string _localizationAdmin;
    private string _localizationNotAdmin;
    private string _mobile;
    private string _name;
    private string _phone;
    private string _samAccountName;
    private string _userLogin;

    /// <summary>
    /// New instances start visible in lists; without this assignment the flag would default to
    /// false.
    /// </summary>
    public DomainUserViewModel()
    {
      IsVisibleInList = true;
    }

    public string EMail
    {
      get => _eMail;
      set
      {
        // Returning early on an equal value avoids both a needless validation pass and a change
        // event that would make bound views refresh.
        if (_eMail == value)
          return;
        _eMail = value;
        Validate();
        FirePropertyChanged(nameof (EMail));
      }
    }

    public string Initials
    {
      get => _initials;
      set
      {
        if (_initials == value)
          return;
        _initials = value;
        Validate();
        FirePropertyChanged(nameof (Initials));
      }
    }

    public bool IsAdministrator
    {
      get => _isAdministrator;
      set
      {
        if (_isAdministrator == value)
          return;
        _isAdministrator = value;
        Validate();
        FirePropertyChanged(nameof (IsAdministrator));
      }
    }

    public string LocalizationAdmin
    {
      get => _localizationAdmin;
      set
      {
        if (_localizationAdmin == value)
          return;
        _localizationAdmin = value;
        // Unlike the user data setters, this one does not call Validate, so changing the tooltip
        // text never reruns the validation pass.
        FirePropertyChanged(nameof (LocalizationAdmin));
      }
    }

    public string LocalizationNotAdmin
    {
      get => _localizationNotAdmin;
      set
      {
        if (_localizationNotAdmin == value)
          return;
        _localizationNotAdmin = value;
        FirePropertyChanged(nameof (LocalizationNotAdmin));
      }
    }

    public string Mobile
    {
      get => _mobile;
      set
      {
        if (_mobile == value)
          return;
        _mobile = value;
        Validate();
        FirePropertyChanged(nameof (Mobile));
      }
    }

    public string Name
    {
      get => _name;
      set
      {
        if (_name == value)
          return;
        _name = value;
        Validate();
        FirePropertyChanged(nameof (Name));
      }
    }

    public string Phone
    {
      get => _phone;
      set
      {
        if (_phone == value)
          return;
        _phone = value;
        Validate();
        FirePropertyChanged(nameof (Phone));
      }
    }

    public string SamAccountName
    {
      get => _samAccountName;
      set
      {
        if (_samAccountName == value)
          return;
        _samAccountName = value;
        Validate();
        FirePropertyChanged(nameof (SamAccountName));
      }
    }

    public string UserLogin
    {
      get => _userLogin;
      set
      {
        if (_userLogin == value)
          return;
        _userLogin = value;
        Validate();
        FirePropertyChanged(nameof (UserLogin));
      }
    }

    public bool IsVisibleInList
    {
      get => _isVisibleInList;
      set
      {
        if (_isVisibleInList == value)
          return;
        _isVisibleInList = value;
        FirePropertyChanged(nameof (IsVisibleInList));
      }
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
      // The cast assumes the framework pairs this model with DomainUserViewData, as the ViewModel
      // attribute declares; any other ViewData type throws InvalidCastException. Each assignment
      // goes through its property setter, so every changed field triggers a full Validate pass and
      // a notification.
      DomainUserViewData domainUserViewData = (DomainUserViewData) viewData;
      IsAdministrator = domainUserViewData.IsAdministrator;
      SamAccountName = domainUserViewData.SamAccountName;
      Name = domainUserViewData.Name;
      UserLogin = domainUserViewData.UserLogin;
      EMail = domainUserViewData.EMail;
      Phone = domainUserViewData.Phone;
      Mobile = domainUserViewData.Mobile;
      Initials = domainUserViewData.Initials;
    }

    protected override void CopyToViewData(ViewData viewData)
    {
      DomainUserViewData domainUserViewData = (DomainUserViewData) viewData;
      // IsVisibleInList, LocalizationAdmin and LocalizationNotAdmin are not written back, so they
      // never travel with the view data.
      domainUserViewData.IsAdministrator = IsAdministrator;
      domainUserViewData.SamAccountName = SamAccountName;
      domainUserViewData.Name = Name;
      domainUserViewData.UserLogin = UserLogin;
      domainUserViewData.EMail = EMail;
      domainUserViewData.Phone = Phone;
      domainUserViewData.Mobile = Mobile;
      domainUserViewData.Initials = Initials;
    }

    public override bool Equals(object obj)
    {
      if (obj == null)
        return false;
      // Equality rests on the login alone, ignoring case: "DOM\abc" and "dom\ABC" are equal
      // whatever their other fields hold. A model whose UserLogin is null is equal to no instance,
      // itself included.
      return obj is DomainUserViewModel domainUserViewModel && UserLogin != null && UserLogin.Equals(domainUserViewModel.UserLogin, StringComparison.InvariantCultureIgnoreCase);
    }

    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      // Yields the model's own id only when one is assigned; a model without an id observes no
      // entities.
      if (this.EntityId != null)
        yield return this.EntityId;
    }

    public override string ToString()
    {
      // Phone, Mobile, Initials and the flags are left out of this text.
      return string.Format("Name={0}, SamAccountName={1}, UserLogin={2}, EMail={3}", Name, SamAccountName, UserLogin, EMail);
    }

    protected override void Validate()
    {
      // Runs every per-property check in a fixed order on each call, whichever property changed.
      ValidateName();
      ValidateSamAccountName();
      ValidateIsAdministrator();
      ValidateUserLogin();
      ValidateEMail();
      ValidatePhone();
      ValidateMobile();
      ValidateInitials();
      ValidateIsVisibleInList();
      ValidateLocalizationAdmin();
      ValidateLocalizationNotAdmin();
    }

    /// <summary>
    /// Each Validate helper has the same shape: it computes a message for one property and passes
    /// it to SetValidationError under that property's name; here the message is null.
    /// </summary>
    private void ValidateEMail()
    {
      string message = null;
      SetValidationError(nameof (EMail), message);
    }

    private void ValidateInitials()
    {
      string message = null;
      SetValidationError(nameof (Initials), message);
    }

    private void ValidateIsAdministrator()
    {
      string message = null;
      SetValidationError(nameof (IsAdministrator), message);
    }

    private void ValidateMobile()
    {
      string message = null;
      SetValidationError(nameof (Mobile), message);
    }

    private void ValidateName()
    {
      string message = null;
      SetValidationError(nameof (Name), message);
    }

    private void ValidatePhone()
    {
      string message = null;
      SetValidationError(nameof (Phone), message);
    }

    private void ValidateSamAccountName()
    {
      string message = null;
      SetValidationError(nameof (SamAccountName), message);
    }

    private void ValidateUserLogin()
    {
      string message = null;
      SetValidationError(nameof (UserLogin), message);
    }

    private void ValidateIsVisibleInList()
    {
      string message = null;
      SetValidationError(nameof (IsVisibleInList), message);
    }

    public void SetLocalization(UserCreationContext userCreationContext)
    {
      // Both texts are resolved up front for the given context, one for the admin case and one for
      // the non-admin case; the current IsAdministrator value does not affect which is computed.
      LocalizationAdmin = (string) LocalizationManager.Instance.Localize(GetLocalizationKey(userCreationContext, true), true, false, false);
      LocalizationNotAdmin = (string) LocalizationManager.Instance.Localize(GetLocalizationKey(userCreationContext, false), true, false, false);
    }

    private string GetLocalizationKey(UserCreationContext userCreationContext, bool isAdmin)
    {
      // Organization and Project get their own keys, and any other context value falls to the
      // database keys. Example: Project with isAdmin false yields
      // "UsersView_ProjectUserView_ToolTip_IsNotProjectAdministrator".
      switch (userCreationContext)
      {
        case UserCreationContext.Organization:
          return !isAdmin ? "UsersView_ProjectUserView_ToolTip_IsNotOrganizationAdministrator" : "UsersView_ProjectUserView_ToolTip_IsOrganizationAdministrator";
        case UserCreationContext.Project:
          return !isAdmin ? "UsersView_ProjectUserView_ToolTip_IsNotProjectAdministrator" : "UsersView_ProjectUserView_ToolTip_IsProjectAdministrator";
        default:
          return !isAdmin ? "UsersView_ProjectUserView_ToolTip_IsNotDatabaseAdministrator" : "UsersView_ProjectUserView_ToolTip_IsDatabaseAdministrator";
      }
    }

    private void ValidateLocalizationAdmin()
    {
      string message = null;
      SetValidationError(nameof (LocalizationAdmin), message);
    }

    private void ValidateLocalizationNotAdmin()
    {
      string message = null;
      SetValidationError(nameof (LocalizationNotAdmin), message);
    }
  }
}
