using System;
using System.Collections;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Comparer
{
    /// <summary>
    /// Comparer that gives higher priority to Review, Package, DirectoryProduct when returning a value to indicate which element has higher priority.
    /// </summary>
    public class EntityTypePriorityComparer : IComparer
    {
        /// <summary>
        /// The order of PrioritizedEntities sets the rank: Review first, then IPackage, then
        /// DirectoryProduct, then everything else.
        /// </summary>
        public static readonly EntityTypePriorityComparer Instance = new EntityTypePriorityComparer();

        private static readonly string[] PrioritizedEntities = new[]
        {
            "Ixtevo.Objectif.Components.EntityComponent.Entities.Review",
            "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
            "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct"
        };

        /// <summary>
        /// Non-EntityId items, and two items that are both unprioritized, compare as equal, so the
        /// caller's sort keeps their relative order only if that sort is stable.
        /// </summary>
        public int Compare(object item1, object item2)
        {
            var entityId1 = item1 as EntityId; // Determine Context type
            var entityId2 = item2 as EntityId;            

            if (entityId2 == null || entityId1 == null)
            {
                return EqualItems();
            }

            int index1 = Array.IndexOf(PrioritizedEntities, entityId1.EntityTypeId); // Context type index
            int index2 = Array.IndexOf(PrioritizedEntities, entityId2.EntityTypeId); // Item to compare type index

            if (index2 != index1)
            {
                if (index1 < 0) // Context type not prioritized, then item to compare has priority
                {
                    return PrioritizeItemToCompare();
                }

                if (index2 < 0) // Item to compare not prioritized, then context type has priority
                {
                    return PrioritizeContext();
                }

                if (index1 < index2) // Context type index has priority
                {
                    return PrioritizeContext();
                }

                if (index1 > index2) // Item to compare type index has priority
                {
                    return PrioritizeItemToCompare();
                }
            }

            return EqualItems();
        }       

        /// <summary>
        /// Returns -1 to indicate x has higher priority than y.
        /// </summary>
        private static int PrioritizeContext()
        {
            return -1;
        }

        /// <summary>
        /// Returns 1 to indicate x has lower priority than y.
        /// </summary>
        private static int PrioritizeItemToCompare()
        {
            return 1;
        }

        /// <summary>
        /// Returns 0 Both x and y have the same priority.
        /// </summary>
        private static int EqualItems()
        {
            return 0;
        }
    }
}
