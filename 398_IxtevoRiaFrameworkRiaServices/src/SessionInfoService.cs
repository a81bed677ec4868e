namespace Ixtevo.RiaFramework.RiaServices
{
    using System;
    using System.Linq;

    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.RiaFramework.RiaViewData;

    using log4net;

    /// <summary>
    /// The product's part of a client's session: it creates the session info when a client logs
    /// on, checks it on each request and is told when a client connects, re-authenticates or
    /// times out. The <see cref="RiaService"/> uses the one implementation found among the
    /// application's assemblies (a public class with a parameterless constructor).
    /// </summary>
    public abstract class SessionInfoService
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(SessionInfoService));

        private static readonly Lazy<SessionInfoService> _instance = new Lazy<SessionInfoService>(FindInstance);

        /// <summary>
        /// The implementation of the application, or null when it has none.
        /// </summary>
        public static SessionInfoService Instance
        {
            get { return _instance.Value; }
        }

        private static SessionInfoService FindInstance()
        {
            var type = KnownTypes.GetImplementations(typeof(SessionInfoService)).FirstOrDefault(t => t.GetConstructor(Type.EmptyTypes) != null);
            if (type == null)
            {
                _logger.Warn("No session info service (SessionInfoService) found.");
                return null;
            }
            return (SessionInfoService)Activator.CreateInstance(type);
        }

        /// <summary>
        /// The session info of the user the identity names; throws a LoginException when the user
        /// may not log on.
        /// </summary>
        public abstract SessionInfo CreateSessionInfo(IdentityInformation identity, ViewData inputViewData);

        /// <summary>
        /// The access to the functions of the session's context that the user has by default.
        /// Without a context there are no context functions to restrict: the access scopes of the
        /// elements alone decide.
        /// </summary>
        public virtual void SetContextDefaultAccessKind(RiaSession session, SessionInfo sessionInfo)
        {
            sessionInfo.ContextDefaultAccessKind = AccessKind.All;
        }

        public abstract bool IsDatabaseUserAdmin(RiaSession session);

        /// <summary>
        /// The components the session works with: by default every component the server has that
        /// is not a core component.
        /// </summary>
        public virtual ComponentRegistries GetComponentRegistries(SessionInfo sessionInfo)
        {
            return RiaService.QueryServerComponents();
        }

        /// <summary>
        /// True when the session info is one this service issues.
        /// </summary>
        protected abstract bool CheckSessionInfo(RiaSession session, SessionInfo sessionInfo);

        protected virtual void OnLogSessionInfoMessage(SessionInfo sessionInfo, string message)
        {
        }

        protected virtual void OnSessionConnected(SessionInfo sessionInfo)
        {
        }

        protected virtual void OnSessionReauthenticated(SessionInfo sessionInfo)
        {
        }

        protected virtual void OnSessionDisconnected(SessionInfo sessionInfo)
        {
        }

        internal bool Check(RiaSession session, SessionInfo sessionInfo)
        {
            return this.CheckSessionInfo(session, sessionInfo);
        }

        internal void LogSessionInfoMessage(SessionInfo sessionInfo, string message)
        {
            this.OnLogSessionInfoMessage(sessionInfo, message);
        }

        internal void SessionConnected(SessionInfo sessionInfo)
        {
            this.OnSessionConnected(sessionInfo);
        }

        internal void SessionReauthenticated(SessionInfo sessionInfo)
        {
            this.OnSessionReauthenticated(sessionInfo);
        }

        internal void SessionDisconnected(SessionInfo sessionInfo)
        {
            this.OnSessionDisconnected(sessionInfo);
        }
    }
}
