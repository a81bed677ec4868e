/*
 * Supplies IComparer implementations that sort view models. Positions are read by reflection from
 * a public Position property and compared as longs. When a position cannot be used, ordering falls
 * back to ViewModelStereotypeNameComparer or ViewModelNameComparer. The package comparer first
 * checks both entity type ids to decide whether the pair is sorted by position. The type comparer
 * puts activities, then packages, ahead of other types before handing over to the
 * position-and-stereotype-name comparer.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;

    /// <summary>
    /// Orders by Position when both items expose one, otherwise by stereotype name; equal positions
    /// return 0 with no name tie-break.
    /// </summary>
    public class ViewModelPositionAndStereotypeNameComparer : IComparer
    {
        private ViewModelStereotypeNameComparer _stereotypeNameComparer = new ViewModelStereotypeNameComparer();

        public int Compare(object item1, object item2)
        {
            // The second lookup runs only when the first succeeds, because && short-circuits, so
            // one item without a position sends the pair to the name comparison.
            if (TryGetPosition(item1, out long position1) && TryGetPosition(item2, out long position2))
            {
                return position1.CompareTo(position2);
            }

            return _stereotypeNameComparer.Compare(item1, item2);
        }
        
        private static bool TryGetPosition(object item, out long position)
        {
            // Any type with a public Position property counts; its value is unboxed as long, so
            // the property must actually hold a long.
            PropertyInfo property = item.GetType().GetProperty("Position");
            if (property != null)
            {
                position = (long)property.GetValue(item, null);
                return true;
            }

            position = 0;
            return false;
        }
    }

    /// <summary>
    /// Sorts package tree children. Positions apply only when both items are documents, both are
    /// test cases, or both belong to the same group in packagePositionSortGroups; every other pair
    /// is ordered by stereotype name.
    /// </summary>
    public class PackageViewModelPositionAndStereotypeNameComparer : IComparer
    {
        private const string PackageEntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage";
        private const string DocumentEntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.Document";
        private const string DirectoryProductEntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct";
        private const string TestCaseEntityTypeId = "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase";
        private ViewModelStereotypeNameComparer _stereotypeNameComparer = new ViewModelStereotypeNameComparer();

        // Entity type groups for Packages, these groups are ordered by position given no other comparison applies
        private static readonly IList<IList<string>> packagePositionSortGroups = new List<IList<string>>
        {
            new List<string>
            {
                DocumentEntityTypeId,
            },
            new List<string>
            {
                PackageEntityTypeId,
                DirectoryProductEntityTypeId,
            },
        };

        public int Compare(object item1, object item2)
        {
            if (!IsPackageTreeSort(item1, item2))
            {
                return _stereotypeNameComparer.Compare(item1, item2);
            }

            bool item1HasPosition = TryGetExistingPosition(item1, out long position1);
            bool item2HasPosition = TryGetExistingPosition(item2, out long position2);

            // Equal positions fall through to the stereotype name; when only one item has a
            // position it sorts first, returning -1 if that is item1.
            if (item1HasPosition && item2HasPosition)
            {
                int result = position1.CompareTo(position2);
                if (result != 0)
                {
                    return result;
                }
            }
            else
            {
                if (item1HasPosition)
                {
                    return -1;
                }

                if (item2HasPosition)
                {
                    return 1;
                }
            }

            return _stereotypeNameComparer.Compare(item1, item2);
        }

        private static bool TryGetExistingPosition(object item, out long position)
        {
            PropertyInfo property = item.GetType().GetProperty("Position");
            if (property != null)
            {
                position = (long)property.GetValue(item, null);
                return true;
            }

            position = 0;
            return false;
        }
        
        private static bool IsPackageTreeSort(object item1, object item2)
        {
            // Both items are cast to ViewModel; a null EntityId on either side turns off position
            // ordering for the pair.
            var entityId1 = ((ViewModel)item1).EntityId;
            var entityId2 = ((ViewModel)item2).EntityId;

            if (entityId1 == null || entityId2 == null)
            {
                return false;
            }

            if (entityId1.EntityTypeId == entityId2.EntityTypeId && entityId1.EntityTypeId == DocumentEntityTypeId)
            {
                return true;
            }

            if (entityId1.EntityTypeId == entityId2.EntityTypeId && entityId1.EntityTypeId == TestCaseEntityTypeId)
            {
                return true;
            }
            
            // A document paired with a package shares no group and compares by stereotype name; a
            // package and a directory product share a group and compare by position.
            foreach (var group in packagePositionSortGroups)
            {
                if (group.Contains(entityId1.EntityTypeId) && group.Contains(entityId2.EntityTypeId))
                {
                    return true;
                }
            }
            
            return false;
        }
    }
    
    /// <summary>
    /// Puts activities first, then packages, then all other types; items of the same rank go on to
    /// the position-and-stereotype-name comparer.
    /// </summary>
    public class ViewModelTypeAndPositionComparer : IComparer
    {
        private const string PackageEntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage";
        private const string ActivityEntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity";
        private readonly ViewModelPositionAndStereotypeNameComparer _viewModelPositionAndStereotypeNameComparer = new ViewModelPositionAndStereotypeNameComparer();

        public int Compare(object item1, object item2)
        {
            int result = OrderPerType(item1, item2);
            if (result != 0)
            {
                return result;
            }

            return _viewModelPositionAndStereotypeNameComparer.Compare(item1, item2);
        }

        private static int OrderPerType(object item1, object item2)
        {
            var entityId1 = ((ViewModel)item1).EntityId;
            var entityId2 = ((ViewModel)item2).EntityId;

            if (entityId1 == null || entityId2 == null)
            {
                // Without entity ids the order comes from hash codes, and the position comparison
                // is reached only when the two hash codes are equal.
                return item1.GetHashCode().CompareTo(item2.GetHashCode());
            }

            // Activity checks run before package checks, so an activity against a package returns
            // -1 before the package rule is tried.
            if (entityId1.EntityTypeId == ActivityEntityTypeId && entityId2.EntityTypeId != ActivityEntityTypeId)
            {
                return -1;
            }

            if (entityId1.EntityTypeId != ActivityEntityTypeId && entityId2.EntityTypeId == ActivityEntityTypeId)
            {
                return 1;
            }

            if (entityId1.EntityTypeId == PackageEntityTypeId && entityId2.EntityTypeId != PackageEntityTypeId)
            {
                return -1;
            }

            if (entityId1.EntityTypeId != PackageEntityTypeId && entityId2.EntityTypeId == PackageEntityTypeId)
            {
                return 1;
            }

            return 0;
        }
    }

    /// <summary>
    /// Orders by Position when both items have one, breaking ties by name; otherwise by name alone.
    /// </summary>
    public class ViewModelPositionAndNameComparer : IComparer
    {
        private ViewModelNameComparer _defaultNameComparer = new ViewModelNameComparer();

        public int Compare(object item1, object item2)
        {
            if (TryGetPosition(item1, out long position1) && TryGetPosition(item2, out long position2))
            {
                var comparisonResult = position1.CompareTo(position2);
                if (comparisonResult == 0)
                    return _defaultNameComparer.Compare(item1, item2);
                return comparisonResult;
            }

            return _defaultNameComparer.Compare(item1, item2);
        }
        
        private static bool TryGetPosition(object item, out long position)
        {
            PropertyInfo property = item.GetType().GetProperty("Position");
            if (property != null)
            {
                position = (long)property.GetValue(item, null);
                return true;
            }

            position = 0;
            return false;
        }
    }
}
