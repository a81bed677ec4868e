using System;

namespace Ixtevo.RiaFramework.RiaServices
{
    /// <summary>
    /// Base of a plain wrapper: keeps the session and the (unproxied) entity it gives a domain
    /// shape to, as the generated wrappers keep theirs.
    /// </summary>
    public abstract class Entity<TEntity> : IDomainEntityWrapper where TEntity : class
    {
        protected RiaSession RiaSession { get; private set; }

        public TEntity Instance { get; private set; }

        protected Entity(RiaSession session, TEntity instance)
        {
            if (session == null) throw new ArgumentNullException("session");
            if (instance == null) throw new ArgumentNullException("instance");
            RiaSession = session;
            Instance = EntityService.UnproxyEntity<TEntity>(session, instance);
        }

        public object GetInstance()
        {
            return Instance;
        }
    }
}
