/*
 * Listener built with a session that overrides the assigning and processed hooks for objects and
 * enumerable items with empty bodies, so, like the inherited hooks, every callback it receives
 * does nothing.
 */
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.Services;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.SerializationListeners
{
    public class SessionSaveDeserializationListener : DeserializationListenerBase
    {
        private readonly RiaFramework.RiaServices.RiaSession _session;

        /// <summary>
        /// The session is stored once at construction and is not replaced afterwards.
        /// </summary>
        public SessionSaveDeserializationListener(RiaFramework.RiaServices.RiaSession session)
        {
            _session = session;
        }

        public override void OnObjectAssigning(ExtensionEntityHandler handler, object target, string propertyName, object obj)
        {
        }

        public override void OnObjectProcessed(ExtensionEntityHandler handler, object target, string propertyName, object obj)
        {
        }

        public override void OnEnumerableItemAssigning(ExtensionEntityHandler handler, object target, string propertyName, object newItem)
        {
        }

        public override void OnEnumerableItemProcessed(ExtensionEntityHandler handler, object target, string propertyName, object enumerableItem)
        {
        }
    }
}
