/*
 * Maps a property type to dialog view data and back. Name, Type and Description travel in both
 * directions. The owner id comes from the property type's parent, or from parentEntity when no
 * property type is given. CreateEntity adds a new property type to a stereotype parent and unwraps
 * IDomainEntityWrapper parents recursively.
 */
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices
{
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;
    using System;
    using System.Collections.Generic;

    public class StereotypeDetailViewPropertyTypeDescriptionDialogDataService : EntityViewDataServiceBase<StereotypeDetailViewPropertyTypeDescriptionDialogData, IPropertyType>
    {
        /// <inheritdoc/>
        protected override void CopyFromEntity(RiaSession session, StereotypeDetailViewPropertyTypeDescriptionDialogData resultViewData, object parentEntity, IPropertyType sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (null != sourceEntity)
            {
                resultViewData.Name = sourceEntity.Name;
                resultViewData.Type = sourceEntity.Type;
                resultViewData.Description = sourceEntity.Description;
                // The owner id is filled only when the property type has a parent. Otherwise it
                // keeps its earlier value.
                if (null != sourceEntity.Parent)
                {
                    resultViewData.OwnerEntityId = sourceEntity.Parent == null ? null : EntityService.GetEntityId(session, sourceEntity.Parent);
                }
            }
            else if (null != parentEntity)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <inheritdoc/>
        protected override void CopyToEntity(RiaSession session, IPropertyType targetEntity, StereotypeDetailViewPropertyTypeDescriptionDialogData sourceViewData)
        {
            // All three editable fields are copied back before the save, so a null in the view
            // data becomes null on the entity.
            targetEntity.Name = sourceViewData.Name;
            targetEntity.Type = sourceViewData.Type;
            targetEntity.Description = sourceViewData.Description;
            session.SaveOrUpdate(targetEntity);
        }

        /// <inheritdoc/>
        protected override IPropertyType CreateEntity(RiaSession session, object parentEntity)
        {
            IPropertyType entity = null;
            // A stereotype parent receives the new property type in its property type list. Other
            // parents that are not wrappers give null.
            if (parentEntity is IStereoType)
            {
                IStereoType parentStereoType = (IStereoType)parentEntity;
                entity = new IPropertyType();
                parentStereoType.AddItemToPropertyTypes(entity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // The unwrapped instance goes back through the same checks, so a wrapped
                // stereotype is handled like a plain one.
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return entity;
        }
    }
}
