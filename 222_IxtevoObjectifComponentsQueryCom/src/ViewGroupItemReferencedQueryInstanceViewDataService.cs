/*
 * Builds view data for the query instance that a view group reference item points to, and supplies
 * it to that item's ReferencedElements extension point. CopyFromEntity fills name, icon,
 * stereotype data and owner from the query instance. When no query instance exists, it records
 * only the parent entity as owner. LoadExtendingEntities checks that the parent matches, then
 * turns the item's query instance into view data through GetItems. It pairs each result with this
 * view data type.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDataServices
{
    public class ViewGroupItemReferencedQueryInstanceViewDataService : EntityViewDataServiceBase<ViewGroupItemReferencedQueryInstanceViewData, EntityComponent.Entities.QueryInstance>
    {
        /// <summary>
        /// When both sourceEntity and parentEntity are null, the view data is left unfilled.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ViewGroupItemReferencedQueryInstanceViewData resultViewData, object parentEntity, EntityComponent.Entities.QueryInstance sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            var st = sourceEntity?.StereoType;
            if (st != null)
                resultViewData.StereoTypeHierarchy = st.GetStereoTypeHierarchy(session);

            if (sourceEntity != null)
            {
                resultViewData.Icon = sourceEntity.Icon;
                resultViewData.Name = sourceEntity.Name;
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }

                if (sourceEntity.Owner != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Yields nothing unless the parent view data type's full name, the extension point name
        /// and the parent entity's type all match. The view data type is matched by its name
        /// string, not by a type reference.
        /// </summary>
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType,
            string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.ViewGroupReferenceItemViewData" &&
                extensionPointName == "ReferencedElements" &&
                parentEntity is ViewGroupReferenceItem viewGroupReferenceItem)
                foreach (var viewData in GetItems(session,
                    new[] {viewGroupReferenceItem.QueryInstance},
                    nameof(ViewGroupReferenceItem.QueryInstance),
                    filter))
                    yield return new KeyValuePair<object, Type>(viewData, typeof(ViewGroupItemReferencedQueryInstanceViewData));
        }
    }
}
