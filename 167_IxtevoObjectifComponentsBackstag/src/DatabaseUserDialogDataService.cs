/*
 * Serves the database-user edit dialog, turning one DatabaseUser into view data and back. Reading
 * fills account fields, password settings and history, element state, the license count and the
 * granted employee data authorizations. For a new user it falls back to owner and element values
 * taken from the parent. Writing prunes old password histories, copies the fields, updates element
 * state, saves the user and then syncs its owned authorizations; AfterCopyToEntity then schedules
 * an automatic revision for commit. CreateEntity adds a new user to an element parent's owned
 * elements.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Extensions;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Interfaces;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
  /// <summary>
  /// The EntityViewDataService service class of the DatabaseUserDialogData ViewData class 
  /// </summary>
  public class DatabaseUserDialogDataService : EntityViewDataServiceBase<DatabaseUserDialogData, DatabaseUser>
  {
    /// <inheritdoc/>
    protected override void CopyFromEntity(RiaSession session, DatabaseUserDialogData resultViewData, Object parentEntity, DatabaseUser sourceEntity, System.Type entityType, Int32 depth, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
    {
      // Depth minus one, floored at zero; for example, depth 1 gives 0.
      Int32 processingDepth = Math.Max(0, depth - 1);
      
      GrandChildCounts grandChildCounts = null;
      
      // Grandchild counts are looked up only for a top-level request at depth 1 for an existing
      // user; otherwise null is passed on.
      if (depth == 1 && sourceEntity != null)
      {
        EntityId id = EntityService.GetEntityId(session, sourceEntity);
  
        grandChildCounts = base.GetGrandChildCounts(session, id);
        
      }

      // The out argument below replaces this value, since the callee must assign it, so the
      // history collection built at the end uses what the password settings service returns.
      IEnumerable<PasswordHistory> PasswordHistories = new List<PasswordHistory>();
      if (sourceEntity != null)
      {
        // True when the edited user is the user logged into this session.
        DatabaseUser currentUser = SessionExtension.GetDatabaseUser(session);
        resultViewData.IsCurrentUserEdit = (sourceEntity == currentUser);
        // A user with no stored password hash is reported as using Windows authentication, and the
        // password field is sent empty.
        resultViewData.IsWindowsAuthenticationMode = sourceEntity.PasswordHash == null;
        resultViewData.Password = string.Empty;
      }
			
      if (sourceEntity != null)
      {
        resultViewData.ExportImportRights = sourceEntity.ExportImportRights;
      }
      // Set for new and existing users alike, because the value comes from the server rather than
      // from the user.
      resultViewData.CountOfLocalNamedUserLicensesOnServer = RiaService.CountOfLocalNamedUserLicenses;
			// Runs for a null source too, so a new user's dialog also gets password settings. It
			// also outputs the history entities used at the end.
			PasswordSettingsService.InitPasswordSettingsViewWithPasswordHistoryView(resultViewData, session, sourceEntity, out PasswordHistories);


      if (sourceEntity != null)
      {
				resultViewData.Login = sourceEntity.Login;
				resultViewData.FullName = sourceEntity.FullName;
				resultViewData.IsDisabled = sourceEntity.IsDisabled;
				resultViewData.IsAdministrator = sourceEntity.IsAdministrator;
				resultViewData.Photo = sourceEntity.Photo;
				resultViewData.CanLogin = sourceEntity.CanLogin;
				resultViewData.EMail = sourceEntity.EMail;
				resultViewData.Initials = sourceEntity.Initials;
				resultViewData.Phone = sourceEntity.Phone;
				resultViewData.Mobile = sourceEntity.Mobile;
				resultViewData.IsNamedUserLicenseAssigned = sourceEntity.IsNamedUserLicenseAssigned;
				// The authorizations pass through GetItems with their property name and the filter
				// before they are converted. grandChildCounts, which is null except at depth 1,
				// goes along to the collection query.
				IEnumerable<EmployeeDataAuthorization> GrantedEmployeeDataAuthorizationsItems = EntityViewDataServiceBase<DatabaseUserDialogData, DatabaseUser>.GetItems<EmployeeDataAuthorization>(session, sourceEntity.GrantedEmployeeDataAuthorizations, "GrantedEmployeeDataAuthorizations", filter);
				resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity, entityType, depth, filter);
				resultViewData.GrantedEmployeeDataAuthorizations = ViewDataServiceFactory.QueryViewDataCollection<EmployeeDataAuthorizationViewData>(session, GrantedEmployeeDataAuthorizationsItems, depth, filter, grandChildCounts);
 
        if (sourceEntity.Owner != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
        }
      }
      else
      {
 
        if (parentEntity != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
        }
				// A new user's element state is initialized from the parent instead of being
				// queried from an entity.
				resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementStateViewData>(session, parentEntity, entityType, depth, filter);
      }
			resultViewData.PasswordHistories = ViewDataServiceFactory.QueryViewDataCollection<PasswordHistoryViewData>(session, PasswordHistories, depth, filter);
    }
    
    /// <inheritdoc/>
    protected override void CopyToEntity(RiaSession session, DatabaseUser targetEntity, DatabaseUserDialogData sourceViewData)
    {		
      targetEntity.ExportImportRights = sourceViewData.ExportImportRights;
      
      // Old histories are pruned first, using the validation period from the view data cast to an
      // int number of days.
      targetEntity.DeleteOldPasswordHistories(session, (int)sourceViewData.ValidationPeriodOfStoredPasswordHistoryInDays);
			
      targetEntity.Login = sourceViewData.Login;
      targetEntity.FullName = sourceViewData.FullName;
      targetEntity.IsDisabled = sourceViewData.IsDisabled;
      targetEntity.IsAdministrator = sourceViewData.IsAdministrator;
      targetEntity.Photo = sourceViewData.Photo;
      targetEntity.CanLogin = sourceViewData.CanLogin;
      targetEntity.EMail = sourceViewData.EMail;
      targetEntity.Initials = sourceViewData.Initials;
      targetEntity.Phone = sourceViewData.Phone;
      targetEntity.Mobile = sourceViewData.Mobile;
      targetEntity.IsNamedUserLicenseAssigned = sourceViewData.IsNamedUserLicenseAssigned;


      // Element state is applied only when the client sent it; a null Element leaves the entity's
      // element state as it was.
      if (sourceViewData.Element != null)
      {
        ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);

      }
      
      session.SaveOrUpdate(targetEntity);


      // Brings the user's owned authorization list in line with the view data's list, after the
      // user itself has been given to the session.
      ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.GrantedEmployeeDataAuthorizations, sourceViewData.GrantedEmployeeDataAuthorizations);
      
    }

    /// <inheritdoc/>
    protected override void AfterCopyToEntity(RiaSession session, DatabaseUser targetEntity, DatabaseUserDialogData sourceViewData)
    {
      // Registers an automatic revision of the user, to be created when the transaction commits,
      // which comes after CopyToEntity has run.
      CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, targetEntity, true, true);
    }

    /// <inheritdoc/>
    protected override DatabaseUser CreateEntity(RiaSession session, Object parentEntity)
    {
      DatabaseUser item = null;
          // A parent that is not an element is unwrapped and retried. It must not be null, since
          // GetType is then called on it, and any other parent yields null.
          if (parentEntity is IElement)
      {
        IElement parentEntity_DomainEntity = (IElement)parentEntity;
        item = new DatabaseUser();
 
        parentEntity_DomainEntity.AddItemToOwnedElements(item);
      }
      else if (typeof(RiaFramework.RiaServices.IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
        item = CreateEntity(session, ((RiaFramework.RiaServices.IDomainEntityWrapper)parentEntity).GetInstance());
      }

      return item;
    }
		
  }
}
