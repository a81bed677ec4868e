/*
 * Maps a GitConfiguration entity to and from its view data, copying the URL and name and resolving
 * the owner from the project or from the dialog's parent. The password is write-only: loading
 * always sends null, and saving replaces the stored value only when the view data carries a
 * non-empty one. CreateEntity attaches a new configuration to a project, to an element, or to the
 * instance inside a domain wrapper.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDataServices
{
    public class GitConfigurationViewDataService : EntityViewDataServiceBase<GitConfigurationViewData, GitConfiguration>
    {
        protected override void CopyFromEntity(RiaSession session, GitConfigurationViewData resultViewData, object parentEntity,
           GitConfiguration sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.Url = sourceEntity.Url;
                // The stored password is not sent to the view, so the dialog receives an empty
                // field.
                resultViewData.Password = null;
                resultViewData.Name = sourceEntity.Instance.Name;
                

                if (sourceEntity.Project != null)
                {
                    // The owner comes from the project link only; an existing entity without a
                    // project leaves OwnerEntityId unset.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Project);
                }
            }
            else if (parentEntity != null)
            {
                // There is no entity yet, so the owner is the parent passed in.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, GitConfiguration targetEntity, GitConfigurationViewData sourceViewData)
        {
            targetEntity.Url = sourceViewData.Url;
            // A null or empty value means unchanged: leaving the field blank keeps the existing
            // password, which matches the null that CopyFromEntity sends.
            if (!string.IsNullOrEmpty(sourceViewData.Password))
            {
                targetEntity.Password = sourceViewData.Password;
            }
            targetEntity.Instance.Name = sourceViewData.Name;

            session.SaveOrUpdate(targetEntity);
        }

        protected override GitConfiguration CreateEntity(RiaSession session, object parentEntity)
        {
            GitConfiguration entity = null;
            if (parentEntity is Project)
            {
                Project project = (Project)parentEntity;
                entity = new GitConfiguration(session);
                entity.Project = project;
            }
            else if (parentEntity is IElement)
            {
                IElement parent = (IElement)parentEntity;
                entity = new GitConfiguration(session);
                entity.Instance.Parent = parent;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // The wrapped instance is resolved again through the same rules. A parent matching
                // none of the three cases yields null, and parentEntity must be non-null for the
                // GetType test.
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return entity;
        }
    }
}
