/*
 * Fills view data for requirements diagrams that a view group reference item lists among its
 * referenced elements. CopyFromEntity copies the name and stereotype data from a diagram and nests
 * a current element state view. It then picks the owner id from the package, or failing that the
 * pattern parent. With no diagram, it takes the owner from the parent entity and initialises an
 * empty state view instead. LoadExtendingEntities returns the diagrams reachable from such a
 * reference item, each paired with this service's view data type.
 */
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
    public class ViewGroupItemReferencedRequirementsDiagramViewDataService
        : EntityViewDataServiceBase<ViewGroupItemReferencedRequirementsDiagramViewData, RequirementsDiagram>
    {
        protected override void CopyFromEntity(RiaSession session, ViewGroupItemReferencedRequirementsDiagramViewData resultViewData,
            object parentEntity, RequirementsDiagram sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The null-conditional chain skips the hierarchy when the diagram, its instance or its
            // stereotype is missing. Only the diagram itself is null-checked before the other
            // fields.
            if (sourceEntity?.Instance?.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
            }
            if (sourceEntity != null)
            {
                // GetGrandChildCounts is called only when depth is 1, using the diagram's own
                // entity id. Its return value is not stored in the view data.
                if (depth == 1)
                {
                    EntityId ownerEntityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, ownerEntityId);
                }
                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                // The state view is queried from the diagram's Instance rather than the wrapper,
                // with the same entityType, depth and filter passed through.
                resultViewData.CurrentElementStateView =
                    ViewDataServiceFactory.QueryViewData<Components.CoreComponent.CoreViewDatas.CurrentElementStateViewData>(
                        session, sourceEntity.Instance, entityType, depth, filter);
                // Package wins over ParentAsPattern: the early returns mean the pattern parent is
                // read only when there is no package. If both are null, OwnerEntityId stays unset.
                if (sourceEntity.Package != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                    return;
                }
                if (sourceEntity.ParentAsPattern != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
                    return;
                }
            }
            else
            {
                // With no diagram, the parent entity becomes the owner when given. The state view
                // is built with InitViewData instead of QueryViewData, since there is no instance
                // to query.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                resultViewData.CurrentElementStateView =
                    ViewDataServiceFactory.InitViewData<Components.CoreComponent.CoreViewDatas.CurrentElementStateViewData>(session, parentEntity, entityType, depth, filter);
            }
        }
        /// <summary>
        /// This is an iterator: it runs on enumeration and yields nothing unless the parent view
        /// data type, the extension point name and the parent entity type all match.
        /// </summary>
        public static IEnumerable<KeyValuePair<Object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, Object parentEntity, System.Collections.Generic.IEnumerable<Filter> filter)
        {
            if (parentViewDataType.FullName ==
                "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.ViewGroupReferenceItemViewData" &&
                extensionPointName == "ReferencedElements" &&
                parentEntity.GetType().FullName ==
                "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem")
            {
                // The cast throws InvalidCastException if the parent's runtime type does not
                // derive from AbstractDomainEntityWrapper.
                AbstractDomainEntityWrapper parent = (AbstractDomainEntityWrapper)parentEntity;
                // GetItems receives the parent's dependency server for diagrams, the member name
                // "DomainDependencyServer" and the caller's filter. Each element it returns is
                // cast to RequirementsDiagram.
                foreach (RequirementsDiagram element in
                    GetItems(
                        session,
                        parent.GetDomainDependencyServer<RequirementsDiagram>(session),
                        "DomainDependencyServer",
                        filter))
                {
                    yield return new KeyValuePair<Object, Type>(
                        element,
                        typeof(ViewGroupItemReferencedRequirementsDiagramViewData));
                }
            }
        }
    }
}
