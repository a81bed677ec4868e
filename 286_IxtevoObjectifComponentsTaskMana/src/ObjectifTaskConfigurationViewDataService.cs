/*
 * Maps a task configuration entity to and from its view data for the entity view-data service
 * base. CopyFromEntity fills the view data from an existing entity, including whether the
 * session's database user may open the owning organization or project. When there is no entity, it
 * only records the parent's id as owner. CopyToEntity writes back a small set of fields and the
 * executed extension, then saves through the session. Creation from view data is refused, while
 * the parent-only CreateEntity builds an empty configuration inside an organization or project,
 * unwrapping domain entity wrappers first.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewDataServices
{
    public class ObjectifTaskConfigurationViewDataService : EntityViewDataServiceBase<ObjectifTaskConfigurationViewData, ObjectifTaskConfiguration>
    {
        /// <summary>
        /// Fills a non-null entity's view data in two passes, first the access and interval
        /// settings, then the copied fields and related ids; with no entity it only records the
        /// parent as owner.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ObjectifTaskConfigurationViewData resultViewData, object parentEntity, ObjectifTaskConfiguration sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                // The access check below needs the user tied to this session.
                DatabaseUser user = session.GetDatabaseUser();

                // Organization takes precedence: if both are set, only the organization is
                // checked, and if neither is set, CurrentUserCanAccessContext keeps whatever value
                // the view data already had.
                if (sourceEntity.Organization != null)
                {
                    resultViewData.CurrentUserCanAccessContext = user.CanOpenOrganization(sourceEntity.Organization);
                }
                else if (sourceEntity.Project != null)
                {
                    resultViewData.CurrentUserCanAccessContext = user.CanOpenProject(sourceEntity.Project);
                }

                // Delegates to the static check on the dialog data service rather than deciding
                // the interval rule here.
                resultViewData.IsOneMinuteIntervalAllowed = ObjectifTaskConfigurationDialogDataService.IsOneMinuteIntervalAllowed();
            }

            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                resultViewData.Start = sourceEntity.Start;
                resultViewData.End = sourceEntity.End;
                resultViewData.Interval = sourceEntity.Interval;
                resultViewData.TaskTypeFullName = sourceEntity.TaskTypeFullName;
                resultViewData.ExtendedTaskConfigurationAsXml = sourceEntity.ExtendedTaskConfigurationAsXml;
                resultViewData.ErrorLog = sourceEntity.ErrorLog;
                resultViewData.Disabled = sourceEntity.Disabled;
                resultViewData.LastExecution = sourceEntity.LastExecution;

                // Each related entity is optional; its id and name fields stay unset when the
                // relation is null.
                if (sourceEntity.ContextElement != null)
                {
                    resultViewData.ContextElementId = EntityService.GetEntityId(session, sourceEntity.ContextElement);
                    resultViewData.ContextElementName = sourceEntity.ContextElement.Name;
                }

                if (sourceEntity.Organization != null)
                {
                    resultViewData.OrganizationId = EntityService.GetEntityId(session, sourceEntity.Organization);
                    resultViewData.OrganizationOrganizationKind = sourceEntity.Organization.OrganizationKind;
                    resultViewData.OrganizationName = sourceEntity.Organization.Name;
                }

                if (sourceEntity.ExecutedExtension != null)
                {
                    resultViewData.ExecutedExtensionId = EntityService.GetEntityId(session, sourceEntity.ExecutedExtension);
                    resultViewData.ExecutedExtensionName = sourceEntity.ExecutedExtension.Name;
                }

                if (sourceEntity.Project != null)
                {
                    resultViewData.ProjectId = EntityService.GetEntityId(session, sourceEntity.Project);
                    resultViewData.ProjectProjectKind = sourceEntity.Project.ProjectKind;
                    resultViewData.ProjectName = sourceEntity.Project.Name;
                }


                // Owner follows the same precedence as the access check, organization first, then
                // project; with neither, OwnerEntityId is not set.
                if (sourceEntity.Organization != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Organization);
                }
                else if (sourceEntity.Project != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Project);
                }
            }
            else if (parentEntity != null) // Create
            {
                // No source entity means a new configuration is being prepared, so only the
                // parent's id is recorded as owner.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
        }

        /// <summary>
        /// Only the error log, disabled flag, last execution and executed extension are written
        /// back; name, schedule, task type and context fields in the view data are not copied to
        /// the entity.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, ObjectifTaskConfiguration targetEntity, ObjectifTaskConfigurationViewData sourceViewData)
        {
            targetEntity.ErrorLog = sourceViewData.ErrorLog;
            targetEntity.Disabled = sourceViewData.Disabled;
            targetEntity.LastExecution = sourceViewData.LastExecution;

            // Id of the extension currently stored on the entity, or null when it has none,
            // compared below with the id the view data carries.
            EntityId checkExecutedExtensionId = targetEntity.ExecutedExtension == null ? null : EntityService.GetEntityId(session, targetEntity.ExecutedExtension);

            if (sourceViewData.ExecutedExtensionId == null) // ExecutedExtension has been removed
            {
                targetEntity.ExecutedExtension = null;
            }
            else if (!sourceViewData.ExecutedExtensionId.EqualsIgnoreVersion(checkExecutedExtensionId))
            {
                // The ids differ even when the version is ignored, so the entity chosen in the
                // view is loaded and attached; for example, a stored extension 5 and a view id of
                // 7 load extension 7.
                targetEntity.ExecutedExtension = EntityService.QueryEntity<Extension>(session, sourceViewData.ExecutedExtensionId);
            }
            else if (checkExecutedExtensionId == sourceViewData.ExecutedExtensionId)
            {
                // Same extension ignoring version; when the ids also compare equal with ==, the
                // edited extension name is written to that extension and saved in the same
                // session.
                targetEntity.ExecutedExtension.Name = sourceViewData.ExecutedExtensionName;
                session.SaveOrUpdate(targetEntity.ExecutedExtension);
            }
            else
            {
                // Ids that match only when the version is ignored end here and are reported as a
                // version conflict, before the entity itself is saved.
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }

            // Runs only after the extension branch succeeded, so a thrown conflict leaves the
            // configuration unsaved in this call.
            session.SaveOrUpdate(targetEntity);
        }

        protected override ObjectifTaskConfiguration CreateEntity(RiaSession session, object parentEntity, ObjectifTaskConfigurationViewData sourceViewData)
        {
            // Every attempt to create through this path throws, whatever the parent or view data.
            throw new System.InvalidOperationException("Creating ObjectifTaskConfiguration with ObjectifTaskConfigurationView is not supported. Use ObjectifTaskConfigurationDialog instead.");
        }

        /// <summary>
        /// Returns true to the base class on every call, overriding its version-conflict setting
        /// for this service.
        /// </summary>
        protected override bool IgnoreVersionConflicts
		{
			get
			{
				return true;
			}
		}

        /// <summary>
        /// Builds an empty configuration and adds it to the parent's collection; it returns null
        /// when the parent is not an organization, a project or a domain entity wrapper.
        /// </summary>
        protected override ObjectifTaskConfiguration CreateEntity(RiaSession session, object parentEntity)
		{
			ObjectifTaskConfiguration entity = null;

			if (parentEntity is Organization) {
				Organization Organization = (Organization)parentEntity;
                entity = new ObjectifTaskConfiguration();
                Organization.AddItemToObjectifTaskConfigurations(entity);
            }
			else if (parentEntity is Project) {
				Project Project = (Project)parentEntity;
                entity = new ObjectifTaskConfiguration();
                Project.AddItemToObjectifTaskConfigurations(entity);
            }
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// Unwraps the wrapper and retries with the inner instance, so a wrapped
				// organization or project ends in one of the branches above.
				entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return entity;
		}
	}
}
