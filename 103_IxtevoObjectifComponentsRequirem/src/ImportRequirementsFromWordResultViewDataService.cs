/*
 * Maps a requirement to one row of the Word import results: its identifier, name, stereotype id
 * and name, and the id of its owning package or pattern. When no requirement is given, the parent
 * entity's id becomes the owner id.
 */
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
    public class ImportRequirementsFromWordResultViewDataService : EntityViewDataServiceBase<ImportRequirementsFromWordResultViewData, Requirement>
    {
        protected override void CopyFromEntity(RiaSession session, ImportRequirementsFromWordResultViewData resultViewData, object parentEntity, Requirement sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.Identifier = sourceEntity.Identifier;
                // Name is read from the wrapped Instance, while Identifier comes from the
                // requirement itself.
                resultViewData.Name = sourceEntity.Instance.Name;
                // Both stereotype fields stay unset for a requirement without a stereotype.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                
                // The package wins over the pattern, so a requirement with both reports the
                // package id. A requirement with neither leaves OwnerEntityId unset.
                if (sourceEntity.Package != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                }
                else if (sourceEntity.ParentAsPattern != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }        

    }
}
