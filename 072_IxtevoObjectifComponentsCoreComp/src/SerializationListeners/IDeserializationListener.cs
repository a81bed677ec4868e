/*
 * Callback contract for deserialization through an ExtensionEntityHandler, with paired
 * notifications around creating, assigning and updating plain objects, and a parallel set for
 * enumerable items.
 */
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.Services;
using System;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.SerializationListeners
{
    public interface IDeserializationListener
    {
        /// <summary>
        /// The creating callback receives only a Type, since no instance exists yet; the created
        /// callback receives the new object.
        /// </summary>
        void OnObjectCreating(ExtensionEntityHandler handler, Type objectType);
        void OnObjectCreated(ExtensionEntityHandler handler, object newObject);

        /// <summary>
        /// Assignment callbacks identify the target object and the property name the object is set
        /// on.
        /// </summary>
        void OnObjectAssigning(ExtensionEntityHandler handler, object target, string propertyName, object obj);
        void OnObjectAssigned(ExtensionEntityHandler handler, object target, string propertyName, object obj);

        void OnObjectUpdating(ExtensionEntityHandler handler, object obj);
        void OnObjectUpdated(ExtensionEntityHandler handler, object obj);

        /// <summary>
        /// Processed takes the same target, property name and object arguments as the assignment
        /// callbacks.
        /// </summary>
        void OnObjectProcessed(ExtensionEntityHandler handler, object target, string propertyName, object obj);

        /// <summary>
        /// The enumerable item callbacks mirror the object callbacks, with an enumerable item in
        /// place of the object.
        /// </summary>
        void OnEnumerableItemCreating(ExtensionEntityHandler handler, Type enumerableItemType);
        void OnEnumerableItemCreated(ExtensionEntityHandler handler, object createdItem);

        void OnEnumerableItemAssigning(ExtensionEntityHandler handler, object target, string propertyName, object newItem);
        void OnEnumerableItemAssigned(ExtensionEntityHandler handler, object target, string propertyName, object newItem);

        void OnEnumerableItemUpdating(ExtensionEntityHandler handler, object enumerableItem);
        void OnEnumerableItemUpdated(ExtensionEntityHandler handler, object enumerableItem);

        void OnEnumerableItemProcessed(ExtensionEntityHandler handler, object target, string propertyName, object enumerableItem);
    }
}
