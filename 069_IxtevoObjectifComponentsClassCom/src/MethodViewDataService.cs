/*
 * Builds a method's view data: name, technical name, kind, partial flags, position, stereotype
 * with hierarchy, owner id, and a collection of parameter view data. Parameters are first fetched
 * under the "Parameters" key with the caller's filter, then turned into view data at the same
 * depth. At depth 1, grandchild counts for the method are read once and handed to the parameter
 * query; at any other depth null is passed. Without a method entity, only the owner id is set,
 * taken from the parent entity.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices
{
    public class MethodViewDataService : EntityViewDataServiceBase<MethodViewData, IMethod>
    {
        protected override void CopyFromEntity(RiaSession session, MethodViewData resultViewData, object parentEntity, IMethod sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Starts as an empty list so the variable is never null. It is replaced only when a
            // method entity exists.
            IEnumerable<IParameter> parameters = new List<IParameter>();

            if (sourceEntity != null)
            {
                // The caller's filter is applied to the method's parameters here, under the
                // "Parameters" name, before any parameter view data is built.
                parameters = GetItems(session, sourceEntity.Parameters, "Parameters", filter);
            }

            // Copy StereoType hierarchy
            if (sourceEntity != null && (sourceEntity.StereoType != null))
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null)
            {
                GrandChildCounts childCounts = null;
                // Counts are gathered only when depth is exactly 1. Any other depth leaves
                // childCounts null for the parameter query below.
                if (depth == 1)
                {
                    EntityId sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    childCounts = GetGrandChildCounts(session, sourceEntityId);
                }

                resultViewData.Name = sourceEntity.Name;
                resultViewData.TechnicalName = sourceEntity.TechnicalName;
                resultViewData.Kind = sourceEntity.Kind;
                resultViewData.IsPartial = sourceEntity.IsPartial;
                resultViewData.IsPartialDefinition = sourceEntity.IsPartialDefinition;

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

                // Copy Parameters
                resultViewData.Parameters = ViewDataServiceFactory.QueryViewDataCollection<ParameterViewData>(session, parameters, depth, filter, childCounts);

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }
    }
}
