/*
 * Fills the flat view data for a single Variation: name, stereotype hierarchy, stereotype id and
 * name, and owner id. Without a source entity, only the owner id is set, and it is taken from the
 * parent.
 */
namespace Ixtevo.Objectif.Components.VariationComponent.VariationViewDataServices
{
    using System;
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.VariationComponent.VariationViewDatas;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    public class VariationViewDataService : EntityViewDataServiceBase<VariationViewData, Variation>
    {
        protected override void CopyFromEntity(RiaSession session, VariationViewData resultViewData, object parentEntity, Variation sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.StereoTypeHierarchy = IStereoTypeExtension.GetStereoTypeHierarchy(sourceEntity.StereoType, session);
            }

            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                // Stereotype id and name remain unset for a Variation that has no stereotype.
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }

                // A Variation without an Owner keeps whatever OwnerEntityId the view data already
                // had.
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                // With neither a source entity nor a parent, the view data is returned unchanged.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }
    }
}
