using NHibernate;

namespace Ixtevo.RiaFramework.RiaServicesNHibernate
{
    using Ixtevo.RiaFramework.RiaServices;

    public static class ISessionExtensions
    {
        #region public metohds
        
        /// <summary>
        /// Each Is...Enabled check treats a null session as enabled so hooks still run; a non-null
        /// session without a RiaSession throws.
        /// </summary>
        public static bool IsValidationEnabled(this ISession session)
        {
            if (session == null)
            {
                // if (session==null), we might be in the synchronous live-import
                // so we should execute the validation, otherwise imports that import child elements
                // would always crash without any feedback that the conflict has ONE reason.
                return true;
            }
            return session.GetRiaSession().IsValidationEnabled();
        }

        public static bool IsEntityDeletedEnabled(this ISession session)
        {
            if (session == null)
            {
                // if (session==null), we might be in the synchronous live-import
                // so we should execute the validation, otherwise imports that import child elements
                // would always crash without any feedback that the conflict has ONE reason.
                return true;
            }
            return session.GetRiaSession().IsEntityDeletedEnabled();
        }

        public static bool IsEntitySavedEnabled(this ISession session)
        {
            if (session == null)
            {
                // if (session==null), we might be in the synchronous live-import
                // so we should execute the validation, otherwise imports that import child elements
                // would always crash without any feedback that the conflict has ONE reason.
                return true;
            }

            return session.GetRiaSession().IsEntitySavedEnabled();
        }

        public static bool IsEntityUpdatedEnabled(this ISession session)
        {
            if (session == null)
            {
                // if (session==null), we might be in the synchronous live-import
                // so we should execute the validation, otherwise imports that import child elements
                // would always crash without any feedback that the conflict has ONE reason.
                return true;
            }
            return session.GetRiaSession().IsEntityUpdatedEnabled();
        }

        /// <summary>
        /// Looks up by NHibernate session id; throws when no RiaSession is registered for it.
        /// </summary>
        public static RiaSession GetRiaSession(this ISession session)
        {
            RiaSession riaSession;
            if (!RiaSession.TryGetRiaSession(session.GetSessionImplementation().SessionId, out riaSession))
            {
                throw new System.Exception("Could not get RiaSession.");
            }
            return riaSession;
        }

        /// <summary>
        /// Non-throwing variant: false for a null session or an unregistered id.
        /// </summary>
        public static bool TryGetRiaSession(this ISession session, out RiaSession riaSession)
        {
            riaSession = null;
            if (session == null)
            {
                return false;
            }
            if (!RiaSession.TryGetRiaSession(session.GetSessionImplementation().SessionId, out riaSession))
            {
                return false;
            }
            return true;
        }
        
        #endregion // public metohds
    }
}
