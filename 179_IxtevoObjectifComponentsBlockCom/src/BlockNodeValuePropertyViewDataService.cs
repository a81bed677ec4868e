/*
 * Builds BlockNodeValuePropertyViewData from either a live ValueProperty or a
 * ValuePropertyRevision. Both paths copy the default value, the name, the stereotype id, name and
 * hierarchy, and the block value type id and name. Each referenced entity becomes an id through
 * EntityService.GetEntityId with the same session. Only the live-entity path fills OwnerEntityId:
 * from the owning Block when an entity exists, otherwise from the parent passed in, which covers a
 * node that has no entity yet.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
    using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
    using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;
    using System;
    using System.Collections.Generic;


    public class BlockNodeValuePropertyViewDataService : EntityAndRevisionViewDataServiceBase<BlockNodeValuePropertyViewData, ValueProperty, ValuePropertyRevision>
    {
        /// <summary>
        /// Live-entity path. A null sourceEntity means the view data describes a property that does
        /// not exist yet, so only the owner is set.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, BlockNodeValuePropertyViewData resultViewData, object parentEntity, ValueProperty sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                // The stereotype hierarchy is resolved only when a stereotype is set; otherwise
                // StereoTypeHierarchy keeps whatever value the view data already had.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
                }
            }

            if (sourceEntity != null)
            {
                resultViewData.DefaultValue = sourceEntity.DefaultValue;
                resultViewData.Name = sourceEntity.Instance.Name;

                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                // The id and the display name both come from the same BlockValueType, so they stay
                // consistent; with no value type, both fields are left untouched.
                if (sourceEntity.BlockValueType != null)
                {
                    resultViewData.BlockValueTypeId = EntityService.GetEntityId(session, sourceEntity.BlockValueType);
                    resultViewData.BlockValueTypeName = sourceEntity.BlockValueType.Instance.Name;
                }

                // A property without a Block leaves OwnerEntityId unset.
                if (sourceEntity.Block != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Block);
                }
            }
            else
            {
                // When neither an entity nor a parent is given, this method fills no field of the
                // view data.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }

        /// <summary>
        /// Mirrors the fields above from a revision snapshot but never sets OwnerEntityId. A null
        /// revision leaves the view data unchanged.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, BlockNodeValuePropertyViewData resultViewData, object parentEntity, ValuePropertyRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
                }
            }

            if (sourceEntity != null)
            {
                resultViewData.DefaultValue = sourceEntity.DefaultValue;
                resultViewData.Name = sourceEntity.Instance.Name;

                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                if (sourceEntity.BlockValueType != null)
                {
                    resultViewData.BlockValueTypeId = EntityService.GetEntityId(session, sourceEntity.BlockValueType);
                    resultViewData.BlockValueTypeName = sourceEntity.BlockValueType.Instance.Name;
                }
            }
        }
    }
}
