/*
 * Fills an attribute's view data from its entity: name, technical name, position, stereotype with
 * its hierarchy, type, and owner id. Each reference is copied only when it is non-null. When no
 * attribute entity is given, only the owner id is set, and it is taken from the parent entity. If
 * both are null, the view data keeps its defaults.
 */
using System;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices
{
    public class AttributeViewDataService : EntityViewDataServiceBase<AttributeViewData, IAttribute>
    {
        protected override void CopyFromEntity(RiaSession session, AttributeViewData resultViewData, object parentEntity, IAttribute sourceEntity, Type entityType, int depth, System.Collections.Generic.IEnumerable<Filter> filter)
        {
            // Copy StereoType hierarchy
            if (sourceEntity != null && (sourceEntity.StereoType != null))
            {
                // The hierarchy is computed through the session, and only when a stereotype is
                // set. Otherwise StereoTypeHierarchy stays at its default.
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                resultViewData.TechnicalName = sourceEntity.TechnicalName;

                // Copy ElementPosition
                if (sourceEntity.ElementPosition != null)
                {
                    // The id and the numeric position both come from the same ElementPosition.
                    // Without one, ElementPositionId and Position are left unset.
                    resultViewData.ElementPositionId = EntityService.GetEntityId(session, sourceEntity.ElementPosition);
                    resultViewData.Position = sourceEntity.ElementPosition.Position;
                }

                // Copy StereoType
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }

                // Copy Type
                if (sourceEntity.Type != null)
                {
                    resultViewData.TypeId = EntityService.GetEntityId(session, sourceEntity.Type);
                    resultViewData.TypeTechnicalName = sourceEntity.Type.TechnicalName;
                }

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                // Without a source entity the parent is used as owner, so the view data still
                // points at its container. If parentEntity is also null, OwnerEntityId stays
                // unset.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }
    }
}
