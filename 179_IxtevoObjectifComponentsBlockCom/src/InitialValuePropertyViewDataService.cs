/*
 * Fills InitialValuePropertyViewData from live InitialValueProperty entities and from their
 * revisions. Both paths copy the initial value, the stereotype id, name and hierarchy, and the id
 * and name of the linked value property. Only the entity path also sets the owner id: from the
 * block aggregation, otherwise from the reference property, or from the parent when there is no
 * entity.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
    using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
    using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;
    using System;
    using System.Collections.Generic;

    public class InitialValuePropertyViewDataService : EntityAndRevisionViewDataServiceBase<InitialValuePropertyViewData, InitialValueProperty, InitialValuePropertyRevision>
    {
        /// <summary>
        /// The stereotype hierarchy is computed through the session-aware GetStereoTypeHierarchy
        /// extension, separately from the plain stereotype id and name copied below.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, InitialValuePropertyViewData resultViewData, object parentEntity, InitialValueProperty sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
        {
            if (null != sourceEntity && null != sourceEntity.Instance.StereoType)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
            }

            if (null != sourceEntity)
            {
                resultViewData.InitialValue = sourceEntity.InitialValue;

                if (null != sourceEntity.Instance.StereoType)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                // The value property's id and display name are copied together, so the view can
                // show the name without loading the property again.
                if (null != sourceEntity.ValueProperty)
                {
                    resultViewData.ValuePropertyId = EntityService.GetEntityId(session, sourceEntity.ValueProperty);
                    resultViewData.ValuePropertyName = sourceEntity.ValueProperty.Instance.Name;
                }

                // The block aggregation takes precedence over the reference property. If neither
                // is set, OwnerEntityId is not assigned.
                if (null != sourceEntity.BlockAggregation)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.BlockAggregation);
                }
                else if (null != sourceEntity.ReferenceProperty)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ReferenceProperty);
                }
            }
            else if (null != parentEntity)
            {
                // Without an entity, the parent is reported as the owner so the new view data
                // still carries the owner id.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// This mirrors the entity path but never sets an owner id. A null revision leaves the view
        /// data untouched even when a parent is given.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, InitialValuePropertyViewData resultViewData, object parentEntity, InitialValuePropertyRevision sourceEntity, Int32 depth, IEnumerable<Filter> filter)
        {
            if (null != sourceEntity && null != sourceEntity.Instance.StereoType)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
            }

            if (null != sourceEntity)
            {
                resultViewData.InitialValue = sourceEntity.InitialValue;

                if (null != sourceEntity.Instance.StereoType)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                // The revision's value property supplies the id and name here, following the same
                // null check as the entity path.
                if (null != sourceEntity.ValueProperty)
                {
                    resultViewData.ValuePropertyId = EntityService.GetEntityId(session, sourceEntity.ValueProperty);
                    resultViewData.ValuePropertyName = sourceEntity.ValueProperty.Instance.Name;
                }
            }
        }
    }
}
