/*
 * Builds the dialog data for entering user property values of a stereotype: its property types,
 * each mapped to a DialogUserPropertyTypeViewData, plus the owning organization or project. With
 * no stereotype, the parent entity becomes the owner and no property types are queried.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDataServices
{
    /// <summary>
    /// Implementation class for UserPropertyValueDialogDataService
    /// </summary>
    public class UserPropertyValueDialogDataService : EntityViewDataServiceBase<UserPropertyValueDialogData, IStereoType>
    {
        protected override void CopyFromEntity(RiaSession session, UserPropertyValueDialogData resultViewData, object parentEntity, IStereoType sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            var childDepth = Math.Max(0, depth - 1);

            IEnumerable<IPropertyType> propertyTypes = new List<IPropertyType>();
            if (sourceEntity != null)
            {
                propertyTypes = GetItems(session, sourceEntity.PropertyTypes, "PropertyTypes", filter);
            }
            // The list handed on comes from this call: the stereotype's property types for the
            // session's context, or the default context, filtered under the PropertyTypes key.
            propertyTypes = GetItems(session, sourceEntity.GetContextPropertyTypes(session.GetContextOrDefault()), "PropertyTypes", filter);


            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are only looked up for a depth-1 query, and are passed along
                // with the property-type collection.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }
                // Each property type is mapped with the same depth this call received.
                resultViewData.PropertyTypes =
                    ViewDataServiceFactory.QueryViewDataCollection<DialogUserPropertyTypeViewData>(session, propertyTypes, depth, filter, grandChildCounts);
                // An organization parent takes precedence over a project parent; a stereotype with
                // neither leaves OwnerEntityId unset.
                if (sourceEntity.ParentAsOrganization != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsOrganization);
                else if (sourceEntity.ParentAsProject != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsProject);
            }
            else if (parentEntity != null)
            {
                // set the context:
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }
    }
}
