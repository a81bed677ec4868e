/*
 * Gives every IDeserializationListener callback an empty virtual body, so a listener subclass
 * overrides only the events it cares about and inherits a no-op for the rest. The hooks come in
 * pairs for single objects and for enumerable items: creating and created, assigning and assigned,
 * updating and updated, plus a processed hook. Each call receives the ExtensionEntityHandler
 * driving the deserialization.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.Services;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.SerializationListeners
{
    /// <summary>
    /// Implements empty children of IDeserializationListener.
    /// Used as base for all other DeserializationListeners.
    /// </summary>
    public class DeserializationListenerBase : IDeserializationListener
    {
        /// <summary>
        /// Receives only the type, since no instance exists yet; OnObjectCreated then gets the new
        /// object.
        /// </summary>
        public virtual void OnObjectCreating(ExtensionEntityHandler handler, Type objectType)
        {
        }

        public virtual void OnObjectCreated(ExtensionEntityHandler handler, object newObject)
        {
        }

        /// <summary>
        /// Gets the owning target, the property name and the value about to be set on it.
        /// </summary>
        public virtual void OnObjectAssigning(ExtensionEntityHandler handler, object target, string propertyName, object obj)
        {
        }

        public virtual void OnObjectAssigned(ExtensionEntityHandler handler, object target, string propertyName, object obj)
        {
        }

        public virtual void OnObjectUpdating(ExtensionEntityHandler handler, object obj)
        {
        }

        public virtual void OnObjectUpdated(ExtensionEntityHandler handler, object obj)
        {
        }

        public virtual void OnObjectProcessed(ExtensionEntityHandler handler, object target, string propertyName, object obj)
        {
        }

        /// <summary>
        /// The item counterparts mirror the object hooks, with the item type passed before creation
        /// and the item itself afterwards.
        /// </summary>
        public virtual void OnEnumerableItemCreating(ExtensionEntityHandler handler, Type enumerableItemType)
        {
        }

        public virtual void OnEnumerableItemCreated(ExtensionEntityHandler handler, object createdItem)
        {
        }

        public virtual void OnEnumerableItemAssigning(ExtensionEntityHandler handler, object target, string propertyName,
            object newItem)
        {
        }

        public virtual void OnEnumerableItemAssigned(ExtensionEntityHandler handler, object target, string propertyName, object newItem)
        {
        }

        public virtual void OnEnumerableItemUpdating(ExtensionEntityHandler handler, object enumerableItem)
        {
        }

        public virtual void OnEnumerableItemUpdated(ExtensionEntityHandler handler, object enumerableItem)
        {
        }

        public virtual void OnEnumerableItemProcessed(ExtensionEntityHandler handler, object target, string propertyName,
            object enumerableItem)
        {
        }
    }
}
