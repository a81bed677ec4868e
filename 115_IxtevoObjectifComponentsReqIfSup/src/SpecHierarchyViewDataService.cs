/*
 * Builds the tree-node view data for one SpecHierarchy entry and, through the view data factory,
 * for its child entries in turn. For the linked requirement it collects the requirement's
 * stereotype hierarchy, name, stereotype name and current state icon and name. For the entry
 * itself it collects the name, description, position and owner. The service only reads; it defines
 * no CopyToEntity or CreateEntity.
 */
using System;
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDataServices
{
    public class SpecHierarchyViewDataService : EntityViewDataServiceBase<SpecHierarchyViewData, SpecHierarchy>
    {
        /// <summary>
        /// Denne metode kaldes når der skal laves viewData ud fra en entity.
        /// Dvs. fx. når en acceptkontrol klient gerne vil have information om
        /// et element. Informationen i form af viewDataen sendes fra serveren til klienten.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, SpecHierarchyViewData resultViewData, object parentEntity, SpecHierarchy sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Starts as an empty list so the child collection query still gets a sequence when
            // there is no source entity.
            IEnumerable<SpecHierarchy> specHierarchies = new List<SpecHierarchy>();
            if (sourceEntity != null)
            {
                // Child entries are passed through GetItems together with their property name and
                // the request's filter, and only the returned items are turned into child nodes.
                specHierarchies = GetItems(session, sourceEntity.SpecHierarchies, "SpecHierarchies", filter);
            }

            if (sourceEntity != null)
            {
                //Requirement
                Requirement requirement = sourceEntity.Requirement as Requirement;
                if (requirement != null)
                {
                    // In this view the stereotype hierarchy comes from the requirement's
                    // stereotype, not from the hierarchy entry's own.
                    resultViewData.StereoTypeHierarchy = requirement.StereoType.GetStereoTypeHierarchy(session);
                    resultViewData.RequirementName = requirement.Name;
                    resultViewData.RequirementStereoTypeName = requirement.StereoType.Name;

                    //Status
                    if (requirement.Instance.CurrentState != null)
                    {
                        // The state icon and name are set only when the requirement's instance has
                        // a current state; otherwise both keep their defaults.
                        resultViewData.CurrentStateIcon = requirement.Instance.CurrentState.Icon;
                        resultViewData.CurrentStateName = requirement.Instance.CurrentState.Name;
                    }
                    //End Status
                }
            }
            //End Requirement

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are fetched only at depth 1 and handed to the child collection
                // query below. At any other depth that query gets null.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }
                resultViewData.Description = sourceEntity.Description;
                resultViewData.Name = sourceEntity.Instance.Name;

                //Requirement
                if (sourceEntity.Requirement != null)
                {
                    resultViewData.RequirementId = EntityService.GetEntityId(session, sourceEntity.Requirement);
                }
                //End Requirement

                //Position
                if (sourceEntity.Instance.ElementPosition != null)
                {
                    resultViewData.ElementPositionId = EntityService.GetEntityId(session, sourceEntity.Instance.ElementPosition);
                    // Both the position entity's id and its position value are sent, so the client
                    // has the value and the id of the position entity it came from.
                    resultViewData.Position = sourceEntity.Instance.ElementPosition.Position;
                }
                //End Position

                resultViewData.SpecHierarchies = ViewDataServiceFactory.QueryViewDataCollection<SpecHierarchyViewData>(session, specHierarchies, depth, filter, grandChildCounts);
                //Owner
                if (sourceEntity.Specification != null)
                {
                    // Owner resolution checks Specification first, then ParentSpecHierarchy; if
                    // neither is set, OwnerEntityId stays unset.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Specification);
                }
                else if (sourceEntity.ParentSpecHierarchy != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentSpecHierarchy);
                }
                //End Owner
            }
            else if (parentEntity != null)
            {
                // With no entity, only the parent's id is reported as owner.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
            //End Owner
        }
    }
}
