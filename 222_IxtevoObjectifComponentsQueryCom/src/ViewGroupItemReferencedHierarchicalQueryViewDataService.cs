/*
 * Describes a HierarchicalQuery that a workspace view group item references: its name, icon,
 * stereotype id and name, the stereotype's hierarchy, and its owner. The static
 * LoadExtendingEntities supplies such queries to the ReferencedElements extension point of
 * ViewGroupReferenceItemViewData. It pairs each item it produces with this view data type.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDataServices
{
    public class ViewGroupItemReferencedHierarchicalQueryViewDataService
        : EntityViewDataServiceBase<ViewGroupItemReferencedHierarchicalQueryViewData, HierarchicalQuery>
    {
        protected override void CopyFromEntity(
            RiaSession session,
            ViewGroupItemReferencedHierarchicalQueryViewData resultViewData,
            object parentEntity,
            HierarchicalQuery sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            // The null-conditional read lets a null source skip the hierarchy step without a
            // separate check.
            var stereoType = sourceEntity?.StereoType;
            if (stereoType != null)
            {
                resultViewData.StereoTypeHierarchy = stereoType.GetStereoTypeHierarchy(session);
            }   
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                resultViewData.Icon = sourceEntity.Icon;
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
                if (sourceEntity.Owner != null)
                {
                    // The owner id is the query's own owner, not the parent entity that was passed
                    // in.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                // With no source entity, the parent entity's id becomes the owner id.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Yields nothing unless the parent view data type, the extension point name and the parent
        /// entity's type all match. Because this is an iterator, these checks run only when the
        /// result is enumerated.
        /// </summary>
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(
            RiaSession session,
            Type parentViewDataType,
            string extensionPointName,
            object parentEntity,
            IEnumerable<Filter> filter)
        {
            // The parent type is matched by its full name string, so the check depends on that
            // class keeping its exact namespace and name.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.ViewGroupReferenceItemViewData")
            {
                if (extensionPointName == "ReferencedElements")
                {
                    // A parent entity that is not a ViewGroupReferenceItem also yields nothing.
                    var viewGroupReferenceItem = parentEntity as ViewGroupReferenceItem;
                    if (viewGroupReferenceItem != null)
                    {
                        // The item's single HierarchicalQuery is wrapped in a one-element array
                        // and handed to GetItems with the property name "HierarchicalQuery". Each
                        // item that GetItems returns is yielded paired with this view data type.
                        foreach (var viewData in GetItems(session, new[] { viewGroupReferenceItem.HierarchicalQuery }, "HierarchicalQuery", filter))
                        {
                            yield return new KeyValuePair<object, Type>(viewData, typeof(ViewGroupItemReferencedHierarchicalQueryViewData));
                        }
                    }
                }
            }
        }
    }
}
