namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDataServices {
     using System;
     using System.Collections.Generic;
     using System.Linq;
     using System.Collections;
     using Ixtevo.RiaFramework.RiaViewData;
     using Ixtevo.RiaFramework.RiaServices;
     using Ixtevo.Objectif.Components.EntityComponent.Entities;
     using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
     using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryEntityWrappers;
     using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
     using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers;
     using RiaFilter = Ixtevo.RiaFramework.RiaFilter;

    /// <summary>
    /// Maps a view referenced from a view-group item, including its stereotype hierarchy, for
    /// display.
    /// </summary>
    public class ViewGroupItemReferencedCustomizedViewTypeViewDataService : EntityViewDataServiceBase<
        ViewGroupItemReferencedCustomizedViewTypeViewData, 
    CustomizedViewType>
     {
        protected override void CopyFromEntity(RiaSession session, 
            ViewGroupItemReferencedCustomizedViewTypeViewData resultViewData, 
            Object parentEntity, 
            CustomizedViewType sourceEntity,
            Type entityType, int depth,
            IEnumerable<RiaFilter.Filter> filter)
        {
            // The stereotype hierarchy is filled only when the view has a stereotype, and the
            // null-conditional also covers a null source.
            IStereoType stereoType = sourceEntity?.StereoType;
            if(stereoType != null)
            {
                 resultViewData.StereoTypeHierarchy = stereoType.GetStereoTypeHierarchy(session);	
            }
	
            if(sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;	
                resultViewData.Icon = sourceEntity.Icon;	
                if (sourceEntity.StereoType != null)
                {
                     resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.StereoType);	
                     resultViewData.StereoTypeName = sourceEntity.StereoType.Name;	
                }
                if (sourceEntity.Owner != null)
                {
                     resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Owner);
                }
            }
            else if(parentEntity != null)
            {
                resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
            }
        }

         /// <summary>
         /// Loads the nested entity matching the given name, name of the extending entity point and the defined
         /// entity wrapper type.
         /// </summary>
         /// <param name="session">The session to use to load the entities.</param>
         /// <param name="parentViewDataType">The type of the viewdata extending the entity to load.</param>
         /// <param name="extensionPointName">The name of the extension point.</param>
         /// <param name="parentEntity">The entity to load the entities from.</param>
         /// <param name="filter">The filters to use.</param>
         /// <returns>A collection of pairs of entities with their loaded entity wrapper type. The specified wrapper
         /// type must be defined in the extending entity point.</returns>
         public static IEnumerable<KeyValuePair<Object, Type>> LoadExtendingEntities(RiaSession session,
             Type parentViewDataType, string extensionPointName, Object parentEntity,
             IEnumerable<RiaFilter.Filter> filter)
         {
             // This only answers the ReferencedElements extension point of
             // ViewGroupReferenceItemViewData, matched by its full type name, so renaming that
             // type silently stops this from yielding anything. Every other request yields
             // nothing.
             if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.ViewGroupReferenceItemViewData" &&
                        extensionPointName == "ReferencedElements" && parentEntity is ViewGroupReferenceItem)
             {
                 // The single referenced view is passed through GetItems with the filters, and
                 // each result is paired with this view-data type.
                 foreach(Object extendingEntity in GetItems<CustomizedViewType>(session, new[] {
                    ((ViewGroupReferenceItem)parentEntity).CustomizedViewType },
                    "CustomizedViewType", filter))
                 {
                    yield return new KeyValuePair<Object, Type>(extendingEntity, 
                       typeof(ViewGroupItemReferencedCustomizedViewTypeViewData));
                 }
             }
         }
    }
}
