/*
 * Maps a dashboard item element to SelectedDashBoardItemViewData and back. Reading collects the
 * stereotype hierarchy, id and name, and marks the item as a KPI by comparing its entity type id
 * with a fixed type name. It also copies the name, UUID and owner. Writing copies only the name
 * and UUID back and then saves.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class SelectedDashBoardItemViewDataService : EntityViewDataServiceBase<SelectedDashBoardItemViewData, IElement>
    {
        /// <summary>
        /// The stereotype hierarchy is read only when the source element has a stereotype.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, SelectedDashBoardItemViewData resultViewData, object parentEntity, IElement sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
                }
                // An item counts as a KPI only when its entity type id matches this string
                // exactly. Every other type sets IsKPI to false.
                resultViewData.IsKPI = IElementExtension.GetEntityId(sourceEntity, session).EntityTypeId ==
                                       "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoardKPI";
            }

            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                resultViewData.Uuid = sourceEntity.Uuid;
                if ((sourceEntity?.StereoType) != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
                if ((sourceEntity?.Owner) != null)
                {
                    // The owner id comes from the element's own Owner. When that is null,
                    // OwnerEntityId is left unchanged.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                // Without a source element, the parent becomes the owner and the name, UUID and
                // stereotype fields stay unset.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, IElement targetEntity, SelectedDashBoardItemViewData sourceViewData)
        {
            // Stereotype, owner and IsKPI are only read, never written back. Only the name and
            // UUID reach the entity before it is saved.
            targetEntity.Name = sourceViewData.Name;
            targetEntity.Uuid = sourceViewData.Uuid;
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// An element parent receives the new element among its owned elements, and a wrapper
        /// parent is unwrapped and passed back into this method. Any other non-null parent returns
        /// null.
        /// </summary>
        protected override IElement CreateEntity(RiaSession session, object parentEntity)
        {
            IElement IElement = null;
            if (parentEntity is IElement)
            {
            IElement parentECElement = (IElement)parentEntity;
            IElement = new IElement();
            parentECElement.AddItemToOwnedElements(IElement);

            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                IElement = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return IElement;
        }
    }
}
