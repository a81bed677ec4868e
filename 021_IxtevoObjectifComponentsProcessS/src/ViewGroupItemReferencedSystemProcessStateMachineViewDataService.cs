/*
 * Produces view data for a state machine shown as a referenced element inside a workspace view
 * group. The read method fills in the stereotype hierarchy, name, stereotype id and name, owner id
 * and a nested current-element-state view. The static LoadExtendingEntities hook supplies the
 * state machine referenced by a ViewGroupReferenceItem when the reference item's view data asks
 * for its "ReferencedElements".
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDataServices
{
    public class ViewGroupItemReferencedSystemProcessStateMachineViewDataService :
        EntityViewDataServiceBase<ViewGroupItemReferencedSystemProcessStateMachineViewData, IStateMachine>
    {
        /// <summary>
        /// The stereotype hierarchy is resolved before the null check on sourceEntity, so it is
        /// only set when both an entity and its stereotype are present.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ViewGroupItemReferencedSystemProcessStateMachineViewData resultViewData, object parentEntity, IStateMachine sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Query stereotype hierarchy
            var stereoType = (sourceEntity != null) ? sourceEntity.StereoType : null;
            if (stereoType != null)
            {
                resultViewData.StereoTypeHierarchy = stereoType.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null)
            {
                // Query grand children
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityId);
                }

                // Copy properties
                resultViewData.Name = sourceEntity.Name;

                // Copy references
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }

                // The current-element-state view is queried with the same entity type and the
                // same, undiminished depth that this call received.
                resultViewData.CurrentElementStateView = ViewDataServiceFactory.QueryViewData<CurrentElementStateViewData>(session, sourceEntity, entityType, depth, filter);

                if (sourceEntity.Owner != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
            }
            else
            {
                // For view data without an entity, the owner comes from the parent and the state
                // view is initialised empty.
                if (parentEntity != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);

                resultViewData.CurrentElementStateView = ViewDataServiceFactory.InitViewData<CurrentElementStateViewData>(session, parentEntity, entityType, depth, filter);
            }
        }

        /// <summary>
        /// Returns a lazy sequence, so none of the checks or queries run until it is enumerated.
        /// Entities are returned only when all three conditions match: the parent view data type's
        /// full name, the extension point name "ReferencedElements", and a ViewGroupReferenceItem
        /// parent. The item's single state machine is passed to GetItems, and each result is paired
        /// with this service's view data type. Any other input yields an empty sequence.
        /// </summary>
        public static IEnumerable<KeyValuePair<object, System.Type>> LoadExtendingEntities(RiaSession session, System.Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {
            // The type is matched by exact, case-sensitive comparison of its full name string
            // rather than by a type reference.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.ViewGroupReferenceItemViewData")
            {
                if (extensionPointName == "ReferencedElements")
                {
                    if (parentEntity is ViewGroupReferenceItem)
                    {
                        foreach (var entity in GetItems(session, new IStateMachine[] { ((ViewGroupReferenceItem) parentEntity).StateMachine }, "StateMachine", filter))
                            yield return new KeyValuePair<object, System.Type>(entity, typeof(ViewGroupItemReferencedSystemProcessStateMachineViewData));
                    }
                }
            }
        }
    }
}
