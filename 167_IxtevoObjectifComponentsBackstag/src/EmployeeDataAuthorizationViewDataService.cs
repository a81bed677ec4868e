/*
 * Maps EmployeeDataAuthorization entities to and from EmployeeDataAuthorizationViewData. It uses
 * the same create and save path as the dialog service but reads out more fields: the ids of both
 * users and the full name of the user the authorization is for. CreateEntity attaches a new
 * authorization to a DatabaseUser parent, and CopyToEntity saves it. CopyFromEntity fills the view
 * data, using the parent only when no entity exists yet.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    /// <summary>
    /// Class that takes care of creating EmployeeDataAuthorizationViewData instances based on EmployeeDataAuthorization and creare EmployeeDataAuthorization and
    /// update EmployeeDataAuthorization based on EmployeeDataAuthorizationViewData instances.
    /// </summary>
    public class EmployeeDataAuthorizationViewDataService : EntityViewDataServiceBase<EmployeeDataAuthorizationViewData, EmployeeDataAuthorization>
    {
        /// <summary>
        /// Actual Create ViewData From Entity
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, EmployeeDataAuthorizationViewData resultViewData, object parentEntity, EmployeeDataAuthorization sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // With no source entity, only OwnerEntityId is set, taken from the parent. A null
            // parent as well leaves the view data untouched.
            if (sourceEntity != null)
            {
                resultViewData.CanAccessEmployeePresence = sourceEntity.CanAccessEmployeePresence;
                resultViewData.CanEditEmployeeCalendar = sourceEntity.CanEditEmployeeCalendar;
                // AuthorizedDatabaseUser feeds both AuthorizedDatabaseUserId here and
                // OwnerEntityId below, so the two hold the same id whenever that user is set. When
                // it is null, both keep whatever the view data already had.
                if (sourceEntity.AuthorizedDatabaseUser != null)
                {
                    resultViewData.AuthorizedDatabaseUserId = EntityService.GetEntityId(session, sourceEntity.AuthorizedDatabaseUser);
                }
                if (sourceEntity.AuthorizedForDatabaseUser != null)
                {
                    // The full name is read straight from the entity for display. CopyToEntity
                    // never writes it back.
                    resultViewData.AuthorizedForDatabaseUserFullName = sourceEntity.AuthorizedForDatabaseUser.FullName;
                    resultViewData.AuthorizedForDatabaseUserId = EntityService.GetEntityId(session, sourceEntity.AuthorizedForDatabaseUser);
                }
                if (sourceEntity.AuthorizedDatabaseUser != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.AuthorizedDatabaseUser);
                }
            }
            else if (parentEntity != null)
            {
                // For a new authorization the parent is the user who grants it, so its id becomes
                // the owner id.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Actual Create Entity From ViewData
        /// </summary>
        protected override void CopyToEntity(RiaSession session, EmployeeDataAuthorization targetEntity, EmployeeDataAuthorizationViewData sourceViewData)
        {
            // Only the flags and AuthorizedForDatabaseUser are applied. AuthorizedDatabaseUserId,
            // OwnerEntityId and the full name in the view data are ignored on write.
            targetEntity.CanAccessEmployeePresence = sourceViewData.CanAccessEmployeePresence;
            // The stored id is resolved back into a DatabaseUser on the same session before it is
            // assigned.
            targetEntity.AuthorizedForDatabaseUser = EntityService.QueryEntity<DatabaseUser>(session, sourceViewData.AuthorizedForDatabaseUserId);
            targetEntity.CanEditEmployeeCalendar = sourceViewData.CanEditEmployeeCalendar;

            // One SaveOrUpdate call covers both a newly created entity and an edited one.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Create a new Entity
        /// </summary>
        /// <param name="session">Active Session</param>
        /// <param name="parentEntity">Parent Entity</param>
        /// <returns>New or Existing Entity</returns>
        protected override EmployeeDataAuthorization CreateEntity(RiaSession session, object parentEntity)
        {
            EmployeeDataAuthorization resultEntity = null;

            // Example: a DatabaseUser parent gets a new authorization through
            // AddItemToGrantedEmployeeDataAuthorizations. A wrapper is unwrapped and retried. Any
            // other type returns null.
            if (parentEntity is DatabaseUser)
            {
                DatabaseUser parent = (DatabaseUser)parentEntity;
                resultEntity = new EmployeeDataAuthorization();

                parent.AddItemToGrantedEmployeeDataAuthorizations(resultEntity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                resultEntity = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return resultEntity;
        }
    }
}
