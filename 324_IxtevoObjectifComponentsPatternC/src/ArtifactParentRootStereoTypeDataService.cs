/*
 * Maps a stereotype entity to ArtifactParentRootStereoTypeData and back, and creates new
 * stereotypes under an organization or a project. CopyFromEntity fills the hierarchy id, the
 * stereotype hierarchy and the owner id. The owner comes from the stereotype's own parent when
 * there is a source, and from the supplied parent otherwise. CopyToEntity copies no view fields
 * and only saves the entity. CreateEntity unwraps IDomainEntityWrapper parents by recursion until
 * it reaches an organization or a project.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewDataServices
{
    public class ArtifactParentRootStereoTypeDataService : EntityViewDataServiceBase<ArtifactParentRootStereoTypeData, IStereoType>
    {
        protected override void CopyFromEntity(
            RiaSession session,
            ArtifactParentRootStereoTypeData resultViewData,
            object parentEntity,
            IStereoType sourceEntity,
            System.Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.HierarchicalStereoTypeId = sourceEntity.HierarchicalSuperStereotypeId;
                // The hierarchy is resolved through the session, so it depends on what the session
                // can load.
                resultViewData.StereoTypeHierarchy = sourceEntity.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null)
            {
                // An organization parent wins over a project parent. With neither set,
                // OwnerEntityId keeps whatever value it already had.
                if (sourceEntity.ParentAsOrganization != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsOrganization);
                }
                else if (sourceEntity.ParentAsProject != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsProject);
                }
            }
            else if (parentEntity != null)
            {
                // With no source entity, the owner id falls back to the parent passed in, if there
                // is one.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, IStereoType targetEntity, ArtifactParentRootStereoTypeData sourceViewData)
        {
            session.SaveOrUpdate(targetEntity);
        }

        protected override IStereoType CreateEntity(RiaSession session, object parentEntity)
        {
            IStereoType newEntity = null;
            if (parentEntity is Organization organization)
            {
                    newEntity = new IStereoType();
                newEntity.ParentAsOrganization = organization;
            }
            else if (parentEntity is Project project)
            {
                    newEntity = new IStereoType();
                newEntity.ParentAsProject = project;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return newEntity;
        }
    }
}
