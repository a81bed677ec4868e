/*
 * Builds the view data of a class property from its entity. It copies name, technical name, type
 * id and type name, element position, stereotype with its hierarchy, and owner id, each reference
 * only when it is non-null. If no property entity is passed, the parent entity's id becomes the
 * owner id and nothing else is set.
 */
using System;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices
{
    public class ClassPropertyViewDataService : EntityViewDataServiceBase<ClassPropertyViewData, IClassProperty>
    {
        protected override void CopyFromEntity(RiaSession session, ClassPropertyViewData resultViewData, object parentEntity, IClassProperty sourceEntity, Type entityType, int depth, System.Collections.Generic.IEnumerable<Filter> filter)
        {
            // Copy StereoType hierarchy
            if (sourceEntity != null && (sourceEntity.StereoType != null))
            {
                // This is filled in its own guard ahead of the main copy, so a property without a
                // stereotype leaves StereoTypeHierarchy at its default.
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                resultViewData.TechnicalName = sourceEntity.TechnicalName;

                // Copy Type
                if (sourceEntity.Type != null)
                {
                    // The type's id and technical name are copied together, so the view can both
                    // reference the type and show its name. A property with no type leaves both
                    // unset.
                    resultViewData.TypeId = EntityService.GetEntityId(session, sourceEntity.Type);
                    resultViewData.TypeTechnicalName = sourceEntity.Type.TechnicalName;
                }

                // Copy ElementPosition
                if (sourceEntity.ElementPosition != null)
                {
                    resultViewData.ElementPositionId = EntityService.GetEntityId(session, sourceEntity.ElementPosition);
                    resultViewData.Position = sourceEntity.ElementPosition.Position;
                }

                // Copy StereoType
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    // The owner falls back to the parent entity when no property is given. If both
                    // are null, OwnerEntityId keeps its default.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }
    }
}
