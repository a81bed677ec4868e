/*
 * Reaches the NHibernate ISession behind a RiaSession by casting its PlatformSpecificSession.
 */
namespace Ixtevo.RiaFramework.RiaServicesNHibernate
{
    using NHibernate;

    using Ixtevo.RiaFramework.RiaServices;

    public static class RiaSessionExtensions
    {
        public static ISession GetNHibernateSession(this RiaSession riaSession)
        {
            // Throws InvalidCastException when PlatformSpecificSession is not an
            // NHibernateSession.
            return ((NHibernateSession)riaSession.PlatformSpecificSession).NHibernateISession;
        }

        public static ISession GetPlatformSpecificSession(this RiaSession riaSession)
        {
            // Expects PlatformSpecificSession itself to be an ISession rather than an
            // NHibernateSession wrapper.
            return (ISession)riaSession.PlatformSpecificSession;
        }
    }
}
