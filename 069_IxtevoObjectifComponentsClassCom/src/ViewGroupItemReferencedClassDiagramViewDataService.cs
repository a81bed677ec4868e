/*
 * Presents a ClassDiagram as an item referenced from a workspace view group, reading name,
 * stereotype and element state from the diagram's Instance. The owner id comes from the diagram's
 * package, else from its pattern parent, or from the parent entity when there is no diagram. The
 * static LoadExtendingEntities supplies such diagrams for the ReferencedElements extension point
 * of a view group reference item. It yields each diagram paired with this view data type so the
 * caller knows how to render it.
 */
using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices
{
    [EntityViewData(EntityType = typeof(ClassDiagram))]
    public class  ViewGroupItemReferencedClassDiagramViewDataService : EntityViewDataServiceBase<ViewGroupItemReferencedClassDiagramViewData, ClassDiagram>
    {
        protected override void CopyFromEntity(RiaSession session, ViewGroupItemReferencedClassDiagramViewData resultViewData, object parentEntity, ClassDiagram sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);
            // The null-conditional chain sets the hierarchy only when the diagram, its Instance
            // and its stereotype all exist.
            var stereoType = sourceEntity?.Instance?.StereoType;
            if (stereoType != null)
            {
                resultViewData.StereoTypeHierarchy = IStereoTypeExtension.GetStereoTypeHierarchy(stereoType, session);
            }
            if (sourceEntity != null)
            {
                if (depth == 1) {
                    EntityId objectId = EntityService.GetEntityId(session, sourceEntity);
                    GrandChildCounts grantChildCounts = GetGrandChildCounts(session, objectId);
                }

                // Name and stereotype are read from the Instance, not from the diagram wrapper
                // itself.
                resultViewData.Name = sourceEntity.Instance.Name;

                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                // Element state is queried for the Instance with depth unchanged.
                resultViewData.CurrentElementStateView = ViewDataServiceFactory.QueryViewData<CurrentElementStateViewData>(session, sourceEntity.Instance, entityType, depth, filter);

                // The package wins over the pattern parent; a diagram with neither leaves
                // OwnerEntityId unset.
                if (sourceEntity.Package != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                }
                else if (sourceEntity.ParentAsPattern != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                // With no diagram, the state view is initialised against the parent entity.
                resultViewData.CurrentElementStateView = ViewDataServiceFactory.InitViewData<CurrentElementStateViewData>(session, parentEntity, entityType, depth, filter);
            }
        }

        /// <summary>
        /// Returns a lazy sequence: the body runs only when the caller enumerates it, and each pair
        /// holds a diagram and the view data type to use for it.
        /// </summary>
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {
            // Types are matched by full-name strings rather than typeof; any other parent type or
            // extension point name yields an empty sequence.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.ViewGroupReferenceItemViewData" && extensionPointName == "ReferencedElements")
            {
                if (parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem")
                {
                    // The parent entity is assumed to derive from AbstractDomainEntityWrapper once
                    // its full name has matched.
                    AbstractDomainEntityWrapper parentWrapper = (AbstractDomainEntityWrapper)parentEntity;
                    // The wrapper's ClassDiagram dependencies go through GetItems under the name
                    // DomainDependencyServer with the caller's filter before they are yielded.
                    foreach (var dependency in GetItems(session, parentWrapper.GetDomainDependencyServer<ClassDiagram>(session), "DomainDependencyServer", filter))
                    {
                        yield return new KeyValuePair<object, Type>(dependency, typeof(ViewGroupItemReferencedClassDiagramViewData));
                    }
                }
            }
        }
    }
}
