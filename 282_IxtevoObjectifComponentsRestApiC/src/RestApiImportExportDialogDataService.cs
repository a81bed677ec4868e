/*
 * Maps a RestApiConfiguration to the import/export dialog's view data, which carries only the
 * application, the name and the owner id. Saving writes the application and name back and persists
 * the entity, leaving all other configuration fields untouched. CreateEntity builds a new
 * configuration under a project, an element or an unwrapped domain wrapper, using the same parent
 * rules as the other configuration services.
 */
using System;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDataServices
{
    public class RestApiImportExportDialogDataService : EntityViewDataServiceBase<RestApiImportExportDialogData, 
        RestApiConfiguration>
    {
        protected override void CopyFromEntity(RiaSession session, RestApiImportExportDialogData resultViewData, 
            object parentEntity, RestApiConfiguration sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.Application = sourceEntity.Application;
                resultViewData.Name = sourceEntity.Instance.Name;

                if (sourceEntity.Project != null)
                {
                    // The owner is taken from the project link; for an existing entity with no
                    // project it stays unset, because the parentEntity branch runs only for a null
                    // source.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Project);
                }
            }
            else if (parentEntity != null)
            {
                // New-entity case, where the owner is the parent the dialog was opened on.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, RestApiConfiguration targetEntity, 
            RestApiImportExportDialogData sourceViewData)
        {
            // This dialog edits only these two fields, so the URL, credentials and references keep
            // their stored values.
            targetEntity.Application = sourceViewData.Application;
            targetEntity.Instance.Name = sourceViewData.Name;
            session.SaveOrUpdate(targetEntity);
        }

        protected override RestApiConfiguration CreateEntity(RiaSession session, object parentEntity)
        {
            RestApiConfiguration entity = null;
            if (parentEntity is Project)
            {
                Project project = (Project)parentEntity;
                entity = new RestApiConfiguration(session);
                entity.Project = project;
            }
            else if (parentEntity is IElement)
            {
                IElement parent = (IElement)parentEntity;
                entity = new RestApiConfiguration(session);
                entity.Instance.Parent = parent;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Recursive call on the wrapped instance. Unmatched parent types return null, and
                // parentEntity must be non-null for the GetType test.
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return entity;
        }

    }
}
