/*
 * Caches StateAccessInfo values by long id for one context, together with two flags fixed at
 * construction and a set of admin user ids. Callers fill the admin set through AdminsInContext,
 * and IsUserAdminInContext reads it.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices.AccessScope;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.AccessScope
{
    internal class StateAccessCache
    {
        private readonly bool _isContextArchived;
        private bool _useDefaultAccess;
        private readonly ConcurrentDictionary<long, StateAccessInfo> _cache = new ConcurrentDictionary<long, StateAccessInfo>();
        private readonly HashSet<long> _adminsInContext;

        /// <summary>
        /// Default access is off and the context is not archived.
        /// </summary>
        public StateAccessCache() : this(false, false)
        {
        }

        public StateAccessCache(bool useDefaultAccess, bool isContextArchived)
        {
            _useDefaultAccess = useDefaultAccess;
            _isContextArchived = isContextArchived;
            _adminsInContext = new HashSet<long>();
        }

        public ConcurrentDictionary<long, StateAccessInfo> Cache { get => _cache; }
        public bool UseDefaultAccess { get => _useDefaultAccess; }
        public bool IsContextArchived { get => _isContextArchived; }
        public HashSet<long> AdminsInContext { get => _adminsInContext; }

        /// <summary>
        /// Returns false for every user until that user's id has been added to AdminsInContext.
        /// </summary>
        public bool IsUserAdminInContext(long userId)
        {
            return _adminsInContext.Contains(userId);
        }
    }
}
