/*
 * Holds one existing organization user's database login and database user id, both filled from
 * ExistingOrganizationUserViewData. DomainUsersViewModel compares DatabaseUserLogin against the
 * logins it finds, to leave out users the organization already has.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
  [ViewModel(typeof(ExistingOrganizationUserViewData))]
  public class ExistingOrganizationUserViewModel : ViewModel
  {
    private string _databaseUserLogin;
    private EntityId _databaseUserId;

    public string DatabaseUserLogin
    {
      get => _databaseUserLogin;
      internal set
      {
        if (!(_databaseUserLogin != value))
          return;
        _databaseUserLogin = value;
        FirePropertyChanged(nameof (DatabaseUserLogin));
      }
    }

    public EntityId DatabaseUserId
    {
      get => _databaseUserId;
      internal set
      {
        // The new id is stored in every case, but a change event fires only when the id goes from
        // null to non-null, or when the old id differs from the new one ignoring version; a new
        // version of the same id raises nothing.
        EntityId databaseUserId = _databaseUserId;
        _databaseUserId = value;
        if (!((databaseUserId == null) && (_databaseUserId != null) || databaseUserId != null && !databaseUserId.EqualsIgnoreVersion(_databaseUserId)))
          return;
        FirePropertyChanged(nameof (DatabaseUserId));
      }
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
      ExistingOrganizationUserViewData organizationUserViewData = (ExistingOrganizationUserViewData) viewData;
      DatabaseUserLogin = organizationUserViewData.DatabaseUserLogin;
      DatabaseUserId = organizationUserViewData.DatabaseUserId;
    }

    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      // Observes both its own id and the linked database user, each only when it is set.
      if (this.EntityId != null)
        yield return this.EntityId;
      if (DatabaseUserId != null)
        yield return DatabaseUserId;
    }
  }
}
