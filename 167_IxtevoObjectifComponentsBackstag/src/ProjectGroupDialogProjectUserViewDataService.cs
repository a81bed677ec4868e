/*
 * Maps ProjectUser entities to and from the user view data of the project group dialog. The view
 * carries the administrator flag, the linked user's id and, through that user, the database user's
 * id and full name. Writing compares the ids in the view with the entity's current ids to decide
 * whether to clear, re-point or edit each reference. When an id matches ignoring version but fails
 * the == check, a multi-user version conflict is raised. Creation attaches the new record to a
 * Project or IElement parent.
 */
using System; using System.Collections.Generic; using System.Linq; using System.Text; using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas; using Ixtevo.Objectif.Components.EntityComponent.Entities; using System.Collections; using Ixtevo.RiaFramework.RiaFilter;  using Ixtevo.RiaFramework.RiaServiceInterface; using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices {
    
    
    public class ProjectGroupDialogProjectUserViewDataService : Ixtevo.RiaFramework.RiaServices.EntityViewDataServiceBase<Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.ProjectGroupDialogProjectUserViewData, Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser> {
        
        /// <summary>
        /// Each nested value is copied only when its parent link exists. Without a User, no user or
        /// database-user fields are set; without a DatabaseUser, only UserId is set.
        /// </summary>
        protected override void CopyFromEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.ProjectGroupDialogProjectUserViewData resultViewData, object parentEntity, Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser sourceEntity, System.Type entityType, int depth, System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter) {
            if ((sourceEntity != null)) {
                resultViewData.IsProjectAdministrator = sourceEntity.IsProjectAdministrator;
                if ((sourceEntity.User != null)) {
                    if ((sourceEntity.User.DatabaseUser != null)) {
                        resultViewData.DatabaseUserFullName = sourceEntity.User.DatabaseUser.FullName;
                        resultViewData.DatabaseUserId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.User.DatabaseUser);
                    }
                    resultViewData.UserId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.User);
                }
                if ((sourceEntity.Owner != null)) {
                    resultViewData.OwnerEntityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.Owner);
                }
                return;
            }
            // With no source entity, only the owner id is set, taken from parentEntity when one is
            // given.
            if ((parentEntity != null)) {
                resultViewData.OwnerEntityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, parentEntity);
            }
        }
        
        protected override void CopyToEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser targetEntity, Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.ProjectGroupDialogProjectUserViewData sourceViewData) {
			
			
            targetEntity.IsProjectAdministrator = sourceViewData.IsProjectAdministrator;
            // The current user id, or null when no user is linked, is the baseline for the checks
            // below.
            Ixtevo.RiaFramework.RiaViewData.EntityId userId = targetEntity.User == null ? null : EntityService.GetEntityId(session, targetEntity.User);
            // A null UserId in the view unlinks the user, and any database-user values in the view
            // are then ignored.
            if (sourceViewData.UserId == null)
            {
                targetEntity.User = null;
            }
            else if (!sourceViewData.UserId.EqualsIgnoreVersion(userId))
            {
                // A different user entity is loaded by id, and its DatabaseUser is left unchanged
                // by the view.
                targetEntity.User = EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.User>(session, sourceViewData.UserId);
            }
            else if (userId == sourceViewData.UserId)
            {
                // When the user is the same ignoring version and also passes ==, the database user
                // goes through the same clear, re-point or edit steps one level down.
                Ixtevo.RiaFramework.RiaViewData.EntityId databaseUserId = targetEntity.User.DatabaseUser == null ? null : EntityService.GetEntityId(session, targetEntity.User.DatabaseUser);
                if (sourceViewData.DatabaseUserId == null)
                {
                    targetEntity.User.DatabaseUser = null;
                }
                else if (!sourceViewData.DatabaseUserId.EqualsIgnoreVersion(databaseUserId))
                {
                    targetEntity.User.DatabaseUser = EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser>(session, sourceViewData.DatabaseUserId);
                }
                else if (databaseUserId == sourceViewData.DatabaseUserId)
                {
                    // The full name is written back, and the database user saved, only in this
                    // branch.
                    targetEntity.User.DatabaseUser.FullName = sourceViewData.DatabaseUserFullName;
                    session.SaveOrUpdate(targetEntity.User.DatabaseUser);
                }
                else
                {
                    // The same entity ignoring version but not == raises EntityVersionConflict.
                    // The throw happens before any SaveOrUpdate call in this method, although
                    // IsProjectAdministrator has already been set on the entity.
                    throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
                }
                // The user is saved after any change to its database-user link.
                session.SaveOrUpdate(targetEntity.User);
            }
            else
            {
                // Applies the same conflict rule at the user level.
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }
            // Reached only when no conflict was thrown.
            session.SaveOrUpdate(targetEntity);
        }
        
        /// <summary>
        /// A Project parent sets Project and an IElement parent receives the new record as an owned
        /// element. A wrapper is unwrapped and retried, and any other parent yields null.
        /// </summary>
        protected override Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser CreateEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, object parentEntity) {
			Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser result = null;
			if ((parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.Project)) {
				Ixtevo.Objectif.Components.EntityComponent.Entities.Project parentProject = ((Ixtevo.Objectif.Components.EntityComponent.Entities.Project)(parentEntity));
				result = new Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser();
				result.Project = parentProject;
			}
			else if ((parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)) {
				Ixtevo.Objectif.Components.EntityComponent.Entities.IElement parentIElement = ((Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)(parentEntity));
				result = new Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser();
				parentIElement.AddItemToOwnedElements(result);
			}
			else if (typeof(Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
				result = CreateEntity(session, ((Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper)(parentEntity)).GetInstance());
			}
			return result;
        }
    }
}
