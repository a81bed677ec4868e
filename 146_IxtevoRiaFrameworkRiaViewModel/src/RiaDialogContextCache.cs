/*
 * Registry of entity ids for open dialogs, held through weak references so that registered ids can
 * still be collected. Every member works under one lock. Matching ignores versions and rejects a
 * revision id against a non-revision entry. Add skips ids that already match, and both Add and
 * Remove prune entries whose target has been collected.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.RiaFramework.RiaViewModel
{
    public class RiaDialogContextCache : IDialogContextCache
    {
        private readonly object _dialogContextEntityIdLockObject = new object();

        /// <summary>
        /// Collected entries stay until the next Add or Remove prunes them; meanwhile Predicate
        /// treats them as non-matching.
        /// </summary>
        private readonly List<WeakReference> _dialogContextEntityIds = new List<WeakReference>();

        /// <summary>
        /// Adds the Dialog context id to the internal list of opened dialogs, if it was not already inside 
        /// </summary>
        /// <param name="contextEntityId"></param>
        public void AddDialogContext(EntityId contextEntityId)
        {
            if (contextEntityId == null) return;

            lock (_dialogContextEntityIdLockObject)
            {
                // The duplicate check uses the same matching as the lookup, so an id that differs
                // only by version is not added again.
                if (_dialogContextEntityIds.FirstOrDefault(id => Predicate(contextEntityId, id)) != null) return;

                _dialogContextEntityIds.Add(new WeakReference(contextEntityId));

                // The new entry survives the prune because the caller's argument still refers to
                // it during this call.
                RemoveEmptyEntries();
            }
        }

        /// <summary>
        /// Checks if the Dialog context id is currently opened.
        /// </summary>
        /// <param name="contextEntityId"></param>
        /// <returns></returns>
        public bool ContainsDialogContext(EntityId contextEntityId)
        {
            if (contextEntityId == null) return false;

            lock (_dialogContextEntityIdLockObject)
            {
                return _dialogContextEntityIds.FirstOrDefault(id => Predicate(contextEntityId, id)) != null;
            }
        }

        /// <summary>
        /// Removes an Dialog context id from the internal list of opened dialogs.
        /// </summary>
        /// <param name="contextEntityId"></param>
        public void RemoveDialogContext(EntityId contextEntityId)
        {
            if (contextEntityId == null) return;

            lock (_dialogContextEntityIdLockObject)
            {
                var entityId = _dialogContextEntityIds.FirstOrDefault(id => Predicate(contextEntityId, id));
                if (entityId == null) return;

                // Only the first matching entry is removed.
                _dialogContextEntityIds.Remove(entityId);
                RemoveEmptyEntries();
            }
        }

        private void RemoveEmptyEntries()
        {
            foreach (var entry in _dialogContextEntityIds.Where(id => id.Target == null).ToList())
            {
                _dialogContextEntityIds.Remove(entry);
            }
        }

        private bool Predicate(EntityId entityIdToCheck, WeakReference openedDialogRef)
        {
            var openedEntityId = (openedDialogRef != null ? openedDialogRef.Target : null) as EntityId;
            if (openedEntityId == null) return false;

            // The rule is one-sided: a revision id never matches a plain entry, but a plain id can
            // match a revision entry through EqualsIgnoreVersion.
            if (entityIdToCheck is RevisionEntityId && !(openedEntityId is RevisionEntityId)) return false;

            return entityIdToCheck.EqualsIgnoreVersion(openedEntityId);
        }
    }
}
