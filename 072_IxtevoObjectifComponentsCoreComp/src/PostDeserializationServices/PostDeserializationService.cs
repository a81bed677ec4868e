using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.LifecycleExtension;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.PostDeserializationServices
{
    public partial class PostDeserializationService
    {
        /// <summary>
        /// This should be called after JsonEntityDeserializer has persisted all deserialized entities.
        /// </summary>
        /// <remarks>
        /// The order in which operations are executed is important
        /// </remarks>
        public static void ExecutePostDeserialization(RiaSession session, ICollection<EntityId> insertedEntityIds,
            ICollection<EntityId> updatedEntityIds, ICollection<EntityId> deletedEntityIds)
        {
            // Owner ids are refreshed before the lifecycle post-execution operations run, so those
            // operations see the updated hierarchy. Deleted entities are skipped because they have
            // no hierarchy left to update.
            UpdateHierarchicalOwnerIds(session, insertedEntityIds.Concat(updatedEntityIds));
            LifecycleExtensionFactory.ExecuteExtensionPostExecutionOperations(session, insertedEntityIds, updatedEntityIds, deletedEntityIds);
        }

        /// <summary>
        /// Update HierarchicalOwnerId for all entities in the owner hierarchy
        /// of provided entities. Clones might not be updated properly, so this method is required to call
        /// to owner's HierarchicalOwnerId update forcefully.
        /// </summary>
        private static void UpdateHierarchicalOwnerIds(RiaSession session, IEnumerable<EntityId> entityIds)
        {
            // Entities that are neither an IElement nor a wrapper around one are dropped. The
            // query runs once, when the sequence is materialised with ToArray.
            var ownerElements = entityIds
                .Select(id => EntityService.QueryEntity(session, id))
                .Select((entity) =>
                {
                    var element = entity as IElement;
                    if (element == null)
                    {
                        var wrapper = entity as IDomainEntityWrapper;
                        if (wrapper != null)
                        {
                            element = wrapper.GetInstance() as IElement;
                        }
                    }

                    return element;
                })
                .Where((el) => el != null);

            foreach (var rootOwner in SortOwnerHierarchyTopDown(ownerElements.ToArray()))
            {
                // The result of the sort may contain null entries, so each one is null-checked.
                rootOwner?.ForceUpdateHierarchicalOwnerId();
            }
        }

        /// <summary>
        /// The elements and all their owners, each once, every owner before the elements below it,
        /// so that an owner's HierarchicalOwnerId is renewed before its children build on it.
        /// </summary>
        private static IEnumerable<IElement> SortOwnerHierarchyTopDown(IElement[] elements)
        {
            return elements
                .SelectMany(element => GetAllOwnersOfElement(element).Reverse().Concat(new[] { element }))
                .Distinct()
                .OrderBy(element => GetAllOwnersOfElement(element).Count())
                .ToList();
        }

        /// <summary>
        /// Returns the chain of owners from the nearest one up to the root. For example, for A
        /// owned by B owned by C it returns B, C. The chain is built by recursion, so a cyclic
        /// owner chain would never end.
        /// </summary>
        private static IEnumerable<IElement> GetAllOwnersOfElement(IElement element)
        {
            if (element.Owner == null)
            {
                return Enumerable.Empty<IElement>();
            }
            return new[] { element.Owner }.Concat(GetAllOwnersOfElement(element.Owner));
        }
    }
}
