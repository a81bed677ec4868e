/*
 * Maps a stereotype that can serve as the root for an artifact parent type into view data, and
 * maps it back. CopyFromEntity fills in the hierarchical id, the hierarchy, the name and the id of
 * the owning organization or project. CopyToEntity writes only the name and saves the stereotype.
 * CreateEntity creates a stereotype owned by an organization or a project, unwrapping domain
 * entity wrappers by recursion. PatternElementConfigurationArtifactParentTypeDataService builds
 * lists of this view data from an ArtifactParentTypeInfo's root stereotypes.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewDataServices
{
    public class PatternElementConfigurationArtifactParentRootStereoTypeDataService : EntityViewDataServiceBase<PatternElementConfigurationArtifactParentRootStereoTypeData, IStereoType>
    {
        protected override void CopyFromEntity(RiaSession session, PatternElementConfigurationArtifactParentRootStereoTypeData resultViewData, object parentEntity, IStereoType sourceEntity,
            Type entityType, int depth,
            IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.HierarchicalStereoTypeId = sourceEntity.HierarchicalSuperStereotypeId;
                resultViewData.StereoTypeHierarchy = sourceEntity.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;

                // Organization ownership takes precedence: the project parent is consulted only
                // when no organization parent is set. With neither, the owner id stays unset.
                if (sourceEntity.ParentAsOrganization != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsOrganization);
                }
                else if (sourceEntity.ParentAsProject != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsProject);
                }
            }
            else
            {
                // With no stereotype yet, the owner id falls back to the parent entity's id.
                if (parentEntity != null) resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, IStereoType targetEntity, PatternElementConfigurationArtifactParentRootStereoTypeData sourceViewData)
        {
            targetEntity.Name = sourceViewData.Name;

            session.SaveOrUpdate(targetEntity);
        }

        protected override IStereoType CreateEntity(RiaSession session, object parentEntity)
        {
            IStereoType createdEntity = null;

            // Organization is tested before Project. A parent matching neither and not wrapped
            // returns null, and a null parent throws at GetType() because every earlier type test
            // fails for null.
            if (parentEntity is Organization)
            {
                Organization owner = (Organization)parentEntity;

                createdEntity = new IStereoType();
                createdEntity.ParentAsOrganization = owner;
            }
            else if (parentEntity is Project)
            {
                Project owner = (Project)parentEntity;

                createdEntity = new IStereoType();
                createdEntity.ParentAsProject = owner;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                createdEntity =
                    CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return createdEntity;
        }
    }
}
