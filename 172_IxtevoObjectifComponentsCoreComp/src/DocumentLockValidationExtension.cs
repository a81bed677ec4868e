/*
 * Validation hook for a persisted Document that returns a message key carrying the lock holder's
 * name when another user holds an element lock on it, and an empty string otherwise. Transient
 * documents, and sessions with no matching RiaSession, pass without any lock query.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreExtensions
{
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServicesNHibernate;
    using NHibernate;

    public class DocumentLockValidationExtension : EntityExtensionBase<Document>
    {
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.OnValidate;
        }

        public override string OnValidate(ISession session, Document document)
        {
            RiaSession riaSession;
            ElementLock elementLock;

            // The RiaSession is found by the NHibernate session id and supplies the current user
            // that the lock query compares against.
            if (!document.IsEntityTransient && RiaSession.TryGetRiaSession(session.GetSessionImplementation().SessionId, out riaSession) && document.IsElementLockedByAnotherUser(riaSession, out elementLock))
            {
                return $"_MESSAGE_|DocumentLockValidationExtension_LockedByAnotherUser|{elementLock.UserName}";
            }

            return string.Empty;
        }
    }
}
