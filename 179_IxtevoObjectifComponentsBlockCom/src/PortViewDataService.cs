/*
 * Produces the lighter PortViewData for a port: its name, its stereotype with the full stereotype
 * hierarchy, its type and its owning block. For an existing port the owner id comes from its
 * Block; when no port is given, the parent's id is used instead.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    public class PortViewDataService : EntityViewDataServiceBase<PortViewData, Port>
    {
        protected override void CopyFromEntity(RiaSession session, PortViewData resultViewData, object parentEntity, Port sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The stereotype hierarchy is computed through the session only when the port has a
            // stereotype.
            if (sourceEntity != null && sourceEntity.Instance.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Instance.Name;

                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                if (sourceEntity.Type != null)
                {
                    resultViewData.TypeId = session.GetEntityId(sourceEntity.Type);
                    resultViewData.TypeName = sourceEntity.Type.Name;
                }

                if (sourceEntity.Block != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Block);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
            }
        }
    }
}
