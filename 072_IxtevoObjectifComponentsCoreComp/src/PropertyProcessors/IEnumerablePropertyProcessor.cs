/*
 * Contract for changing a collection-valued property, identified by owner object and property
 * name: creating a new item of a given type, then adding or removing items.
 */
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.PropertyProcessors
{
    public interface IEnumerablePropertyProcessor
    {
        object CreateItemForEnumerableProperty(object propertyOwner, string propertyName, System.Type propertyType);
        /// <summary>
        /// Receives the property's current value alongside the items, together with the owner and
        /// property name.
        /// </summary>
        void AddItemsToEnumerableProperty(object propertyOwner, string propertyName, IEnumerable<object> propertyValue, IEnumerable<object> itemsToAdd);
        void RemoveItemsFromEnumerableProperty(object propertyOwner, string propertyName, IEnumerable<object> propertyValue, IEnumerable<object> itemsToRemove);
    }
}
