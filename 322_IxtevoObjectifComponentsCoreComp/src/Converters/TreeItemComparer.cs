/*
 * Holds comparers that order view models in trees and lists by reading Position, Name and entity
 * type through reflection. TreeItemComparer orders items by Position, then by Name within one
 * entity type, and otherwise by entity type id. The name and position comparers fall back to hash
 * codes when either item lacks the property. ViewModelStereotypeNameComparer chains entity-type
 * priority, stereotype-then-name and hash-code comparers.
 */
using System;
using System.Collections;
using System.Reflection;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Comparer;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
    internal class TreeItemComparer : IViewModelComparer, IComparer
    {
        public string[] Properties
        {
            // Names the properties this ordering reads; a new array is returned on each call.
            get { return new string[] { "Position", "Name" }; }
        }

        public int Compare(object item1, object item2)
        {
            // An item without an EntityId compares equal to any other item.
            if (((ViewModel)item1).EntityId == null || ((ViewModel)item2).EntityId == null)
            {
                return 0;
            }

            PropertyInfo propertyInfoPosition1 = item1.GetType().GetProperty("Position");
            PropertyInfo propertyInfoPosition2 = item2.GetType().GetProperty("Position");
            // Position decides only when both types have the property and both values are set.
            // Example: positions 3 and 1 give a positive result, so the second item sorts first.
            if (propertyInfoPosition1 != null && propertyInfoPosition2 != null)
            {
                long? position1 = (long?)propertyInfoPosition1.GetValue(item1, null);
                long? position2 = (long?)propertyInfoPosition2.GetValue(item2, null);
                if (position1.HasValue && position2.HasValue)
                {
                    return position1.Value.CompareTo(position2.Value);
                }
            }

            string typeid1 = ((ViewModel)item1).EntityId.EntityTypeId;
            string typeid2 = ((ViewModel)item2).EntityId.EntityTypeId;
            // Items of different entity types skip the name check and are ordered by type id.
            if (typeid1 == typeid2)
            {
                PropertyInfo propertyInfoName1 = item1.GetType().GetProperty("Name");
                PropertyInfo propertyInfoName2 = item2.GetType().GetProperty("Name");
                if (propertyInfoName1 != null && propertyInfoName2 != null)
                {
                    string string1 = (string)propertyInfoName1.GetValue(item1, null);
                    string string2 = (string)propertyInfoName2.GetValue(item2, null);
                    // A null Name sorts before any other name.
                    return string.Compare(string1, string2);
                }
            }
            // For equal type ids where either type lacks a Name property, this returns 0.
            return typeid1.CompareTo(typeid2);
        }
    }

    internal class ViewModelNameComparer : IComparer
    {
        public int Compare(object item1, object item2)
        {
            string name1;
            string name2;
            if (TryGetName(item1, out name1)
                && TryGetName(item2, out name2))
            {
                // When both items expose Name, the values are compared by a new
                // NaturalSortComparer; null names are passed through unchanged.
                return new NaturalSortComparer().Compare(name1, name2);
            }
            // When either item has no Name property, the items are ordered by their hash codes
            // instead.
            return item1.GetHashCode().CompareTo(item2.GetHashCode());
        }

        private static bool TryGetName(object item, out string name)
        {
            PropertyInfo propertyInfoName = item.GetType().GetProperty("Name");
            if (propertyInfoName != null)
            {
                name = (string)propertyInfoName.GetValue(item, null);

                return true;
            }

            name = null;

            return false;
        }
    }

    public class ViewModelPositionComparer : IComparer
    {
        public int Compare(object item1, object item2)
        {
            long position1;
            long position2;
            if (TryGetPosition(item1, out position1)
                && TryGetPosition(item2, out position2))
            {
                return position1.CompareTo(position2);
            }
            return item1.GetHashCode().CompareTo(item2.GetHashCode());
        }

        private static bool TryGetPosition(object item, out long position)
        {
            PropertyInfo propertyInfoPosition = item.GetType().GetProperty("Position");
            if (propertyInfoPosition != null)
            {
                // Unboxing to long needs a non-null long value; a null value, or a Position of
                // another numeric type, throws here.
                position = (long)propertyInfoPosition.GetValue(item, null);

                return true;
            }

            position = 0L;

            return false;
        }
    }

    internal class ViewModelStereotypeNameComparer : IComparer
    {
        public int Compare(object item1, object item2)
        {
            var entityId1 = ((ViewModel)item1).EntityId;
            var entityId2 = ((ViewModel)item2).EntityId;

            // Items without an EntityId are ordered only by hash code.
            if (entityId1 == null || entityId2 == null)
            {
                return HashCodeComparer.Instance.Compare(item1, item2);
            }

            // Entity-type priority decides first, stereotype and name break its ties, and hash
            // codes break any ties that remain.
            int typeSortResult = EntityTypePriorityComparer.Instance.Compare(entityId1, entityId2);

            if (typeSortResult != 0)
            {
                return typeSortResult;
            }

            int stereoAndNameResult = StereoTypeThenNameComparer.Instance.Compare(item1, item2);
            if (stereoAndNameResult != 0)
            {
                return stereoAndNameResult;
            }

            return HashCodeComparer.Instance.Compare(item1, item2);
        }
    }
}
