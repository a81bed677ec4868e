/*
 * Loads a project user into a dialog's view data and writes the edited dialog back, including
 * rights, access rights, hourly-rate defaults, group memberships, profile relationships and the
 * linked user. Reading pulls in the "HourlyRates" extending entities and nested view data through
 * ViewDataServiceFactory, passing the depth along. Writing checks the session user's edit rights,
 * restores protected fields for users who may not edit, links or creates access rights, saves the
 * entity and then its owned lists. AfterCopyToEntity runs last and saves the hourly rates.
 * CreateEntity attaches a new project user to its parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    [LoggedInServiceRequirement]
    public class ProjectUserDialogDataService : EntityViewDataServiceBase<ProjectUserDialogData, ProjectUser>
    {
        protected override void CopyFromEntity(RiaSession session, ProjectUserDialogData resultViewData, object parentEntity, ProjectUser sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The linked user is loaded one level shallower than the dialog. Depth 2 gives 1, and
            // depth 1 or 0 gives 0, never negative.
            int userDepth = Math.Max(0, depth - 1);
            var oldParentEntity = parentEntity;
            IEnumerable<KeyValuePair<object, Type>> extendingEntities = new List<KeyValuePair<object, Type>>();
            if (sourceEntity != null)
            {
                // Extending entities are loaded only for an existing project user. Otherwise the
                // empty list stays, and the HourlyRates collection is not filled on the new-entity
                // path.
                extendingEntities = ViewDataServiceFactory.LoadExtendingEntities<ProjectUserDialogData>(session, "HourlyRates", sourceEntity, filter);
            }
            DatabaseUser currentDatabaseUser = session.GetDatabaseUser();
            // A disabled session user is rejected before any view data is filled. The extending
            // entities above have already been queried at that point.
            if (currentDatabaseUser.IsDisabled)
                throw new Exception("DatabaseUser is disabled.");

            if (sourceEntity != null)
            {
                // Administrative mode reflects whether the session user may edit users of this
                // project user's project.
                resultViewData.IsAdministrativeMode = session.GetDatabaseUser().CanEditProjectUsers(sourceEntity.Project);
                if (sourceEntity.ProjectUserAccessRights != null && resultViewData.AccessRightsId == null)
                {
                    resultViewData.AccessRightsId = EntityService.GetEntityId(session, sourceEntity.ProjectUserAccessRights);
                }
            }

            resultViewData.TabPositionSettings = SettingsServices.GetTabPositionSettings(session, currentDatabaseUser, resultViewData.GetType());

            if (sourceEntity != null)
            {
                var inheritedUserRights = sourceEntity.User.GetExportImportRights();
                resultViewData.OverrideExportImportRights = sourceEntity.OverrideExportImportRights;
                // Example: with OverrideExportImportRights false, the dialog shows the rights
                // inherited from the User rather than the stored ones. InheritedRights keeps the
                // inherited value so a later save can fall back to it.
                resultViewData.ExportImportRights = sourceEntity.OverrideExportImportRights ? sourceEntity.ExportImportRights : inheritedUserRights;
                resultViewData.InheritedRights = inheritedUserRights;
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                IEnumerable<ProjectGroupMember> items;
                IEnumerable<ProjectUserProfileRshp> items2;

                // Grandchild counts are computed only for a top-level load at depth 1. At other
                // depths null is passed to the collection queries.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.IsDisabled = sourceEntity.IsDisabled;
                resultViewData.Rights = sourceEntity.Rights;
                resultViewData.IsActive = sourceEntity.IsActive;
                resultViewData.IsProjectAdministrator = sourceEntity.IsProjectAdministrator;
                resultViewData.RootPath = sourceEntity.RootPath;
                resultViewData.Note = sourceEntity.Note;
                resultViewData.InternalHourlyRateDefault = sourceEntity.InternalHourlyRateDefault;
                resultViewData.ExternalHourlyRateDefault = sourceEntity.ExternalHourlyRateDefault;
                if (sourceEntity.ProjectUserAccessRights != null)
                {
                    // This assignment runs whenever access rights exist, so it also sets
                    // AccessRightsId when the earlier conditional one did not.
                    resultViewData.AccessRightsId = EntityService.GetEntityId(session, sourceEntity.ProjectUserAccessRights);
                    resultViewData.CanViewTimeRecordingReporting = sourceEntity.ProjectUserAccessRights.CanViewTimeRecordingReporting;
                }

                if (sourceEntity.Project != null)
                {
                    resultViewData.ProjectCurrencyUnit = sourceEntity.Project.CurrencyUnit;
                    resultViewData.ProjectId = EntityService.GetEntityId(session, sourceEntity.Project);
                }
                items = GetItems(session, sourceEntity.MemberOfGroup, "MemberOfGroup", filter);
                items2 = GetItems(session, sourceEntity.ChildProjectUserProfileRshps, "ChildProjectUserProfileRshps", filter);

                // Both child collections and the element state get the full depth, while the User
                // uses userDepth.
                resultViewData.ProjectGroupMembers = ViewDataServiceFactory.QueryViewDataCollection<ProjectUserDialogProjectGroupMemberViewData>(session, items, depth, filter, grandChildCounts);
                resultViewData.ProfileRshps = ViewDataServiceFactory.QueryViewDataCollection<ProjectUserDialogProfileViewData>(session, items2, depth, filter, grandChildCounts);
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity, entityType, depth, filter);
                if (sourceEntity.User != null)
                    resultViewData.User = ViewDataServiceFactory.QueryViewData<ProjectUserDialogUserViewData>(session, sourceEntity.User, userDepth, filter, grandChildCounts);
                // Hourly rates come from the extending entities as generic ViewData.
                // AfterCopyToEntity later narrows them to HourlyRateViewData.
                resultViewData.HourlyRates = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, extendingEntities, depth, filter, grandChildCounts);
                if (sourceEntity.Owner != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
            }
            else
            {
                // For a new project user, the owner, element state and user view data are all
                // initialised from the parent entity.
                if (parentEntity != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);

                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementStateViewData>(session, parentEntity, entityType, depth, filter);
                resultViewData.User = ViewDataServiceFactory.InitViewData<ProjectUserDialogUserViewData>(session, oldParentEntity, userDepth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, ProjectUser targetEntity, ProjectUserDialogData sourceViewData)
        {
            var currentDatabaseUser = session.GetDatabaseUser();
            // Editing counts as changing another user when the project user has no User or its
            // database user is not the session's.
            var isChangeOtherUser = targetEntity.User == null || targetEntity.User.DatabaseUser != currentDatabaseUser;

            var canEdit = currentDatabaseUser.CanEditProjectUsers(targetEntity.Project);
            // A session user without edit rights may still save their own project user, but any
            // other one raises an insufficient-rights message.
            if (!canEdit && isChangeOtherUser)
                throw new Exception(String.Format("_MESSAGE_|CoreComponent_Exceptions_UserHasInsufficientRightsForOperation|{0}", currentDatabaseUser.Login));

            targetEntity.Touch();

            // Without edit rights, the protected fields in the incoming view data are overwritten
            // with the stored values. The write-back below then leaves them unchanged, and only
            // the note, root path, rates and the like take effect.
            if (!canEdit)
            {
                sourceViewData.IsProjectAdministrator = targetEntity.IsProjectAdministrator;
                sourceViewData.Rights = targetEntity.Rights;
                sourceViewData.IsDisabled = targetEntity.IsDisabled;
                sourceViewData.IsActive = targetEntity.IsActive;
                sourceViewData.OverrideExportImportRights = targetEntity.OverrideExportImportRights;
                sourceViewData.ExportImportRights = targetEntity.ExportImportRights;
                sourceViewData.InheritedRights = targetEntity.User.GetExportImportRights();
                if (targetEntity.ProjectUserAccessRights != null)
                {
                    sourceViewData.AccessRightsId = EntityService.GetEntityId(session, targetEntity.ProjectUserAccessRights);
                    sourceViewData.CanViewTimeRecordingReporting = targetEntity.ProjectUserAccessRights.CanViewTimeRecordingReporting;
                }
            }

            // Tab-position settings are saved for the session user on every save, whether or not
            // the user has edit rights.
            SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());

            // A project user without access rights gets a new record, saved at once. Storing its
            // id in the view data keeps the access-rights block below from clearing the link.
            if (targetEntity.ProjectUserAccessRights == null)
            {
                var accessRights = new ProjectUserAccessRights {ProjectUser = targetEntity};
                session.SaveOrUpdate(accessRights);
                sourceViewData.AccessRightsId = EntityService.GetEntityId(session, accessRights);
            }

            // This mirrors the read side: without the override flag, the stored rights are taken
            // from InheritedRights.
            targetEntity.ExportImportRights = sourceViewData.OverrideExportImportRights ? sourceViewData.ExportImportRights : sourceViewData.InheritedRights;
            targetEntity.OverrideExportImportRights = sourceViewData.OverrideExportImportRights;
            targetEntity.IsDisabled = sourceViewData.IsDisabled;
            targetEntity.Rights = sourceViewData.Rights;
            targetEntity.IsActive = sourceViewData.IsActive;
            targetEntity.IsProjectAdministrator = sourceViewData.IsProjectAdministrator;
            targetEntity.RootPath = sourceViewData.RootPath;
            targetEntity.Note = sourceViewData.Note;
            targetEntity.InternalHourlyRateDefault = sourceViewData.InternalHourlyRateDefault;
            targetEntity.ExternalHourlyRateDefault = sourceViewData.ExternalHourlyRateDefault;

            // The id of the currently linked access rights is read after the possible creation
            // above, so it reflects whatever link the entity holds now.
            var oldEntityId = targetEntity.ProjectUserAccessRights == null
                ? null : EntityService.GetEntityId(session, targetEntity.ProjectUserAccessRights);
            
            // A null AccessRightsId unlinks the access rights. An id that differs from the current
            // one, ignoring version, relinks to the queried record.
            if (sourceViewData.AccessRightsId == null)
            {
                targetEntity.ProjectUserAccessRights = null;
            }
            else
            {
                if (!sourceViewData.AccessRightsId.EqualsIgnoreVersion(oldEntityId))
                {
                    var accessRights = EntityService.QueryEntity<ProjectUserAccessRights>(session, sourceViewData.AccessRightsId);

                    targetEntity.ProjectUserAccessRights = accessRights;
                }
                else if( oldEntityId == sourceViewData.AccessRightsId )
                {
                    targetEntity.ProjectUserAccessRights.CanViewTimeRecordingReporting = sourceViewData.CanViewTimeRecordingReporting;
                    session.SaveOrUpdate(targetEntity.ProjectUserAccessRights);
                }
                else
                {
                    throw new RiaFramework.RiaServiceInterface.MultiUserException(RiaFramework.RiaServiceInterface.MultiUserExceptionKind.EntityVersionConflict);
                }
            }

            if (sourceViewData.Element != null)
            {
                // The element state is updated against the project user itself, not a separate
                // entity.
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);
            }

            if (sourceViewData.User == null)
            {
                targetEntity.User = null;
            }
            else
            {
                // A new user is inserted first, and the returned id is then loaded as a User
                // entity so that the link points to a persisted record.
                if (sourceViewData.User.IsTransient)
                {
                    var entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.User);
                    targetEntity.User = EntityService.QueryEntity<User>(session, entityId);
                }
                else
                {
                    // The link is replaced only when the project user has no User yet or the
                    // dialog names a different one. In both cases the user's own view data is then
                    // updated.
                    if (targetEntity.User == null || sourceViewData.User.EntityId != EntityService.GetEntityId(session, targetEntity.User))
                    {
                        targetEntity.User = EntityService.QueryEntity<User>(session, sourceViewData.User.EntityId);
                    }

                    ViewDataServiceFactory.UpdateViewData(session, sourceViewData.User);
                }
            }

            // The project user is saved before its group memberships and profile relationships,
            // which are saved with it as their owner.
            session.SaveOrUpdate(targetEntity);

            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.MemberOfGroup, sourceViewData.ProjectGroupMembers);
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ChildProjectUserProfileRshps, sourceViewData.ProfileRshps);
        }

        protected override void AfterCopyToEntity(RiaSession session, ProjectUser targetEntity, ProjectUserDialogData sourceViewData)
        {
            // Only items that are HourlyRateViewData are kept. Other extending view data in the
            // collection is left out of the save.
            ViewDataCollection<HourlyRateViewData> filteredHourlyRateViewDatas = new ViewDataCollection<HourlyRateViewData>(sourceViewData.HourlyRates.Items.OfType<HourlyRateViewData>().ToList());
            // Hourly rates are saved in this after-step, once CopyToEntity has stored the project
            // user they belong to.
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.HourlyRates, filteredHourlyRateViewDatas);
        }

        protected override ProjectUser CreateEntity(RiaSession session, object parentEntity)
        {
            ProjectUser result = null;
            // Parents are tested in order: project, then element, then wrapper. A wrapper is
            // unwrapped and run through the same tests.
            if (parentEntity is Project)
            {
                Project project = (Project) parentEntity;
                result = new ProjectUser();
                result.Project = project;
            }
            else if (parentEntity is IElement)
            {
                IElement projectElement = (IElement) parentEntity;
                result = new ProjectUser();
                projectElement.AddItemToOwnedElements(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance()); 
            }

            // A parent that matches none of the cases returns null.
            return result;
        }
    }
}
