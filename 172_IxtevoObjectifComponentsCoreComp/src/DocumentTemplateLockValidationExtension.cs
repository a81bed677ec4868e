/*
 * Validation hook for a persisted DocumentTemplate that returns a message key naming the lock
 * holder when another user holds an element lock on it, and an empty string otherwise. Transient
 * templates, and sessions with no matching RiaSession, skip the lock check.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreExtensions
{
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServicesNHibernate;
    using NHibernate;

    public class DocumentTemplateLockValidationExtension : EntityExtensionBase<DocumentTemplate>
    {
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.OnValidate;
        }

        public override string OnValidate(ISession session, DocumentTemplate documentTemplate)
        {
            RiaSession riaSession;
            ElementLock elementLock;

            if (!documentTemplate.IsEntityTransient && RiaSession.TryGetRiaSession(session.GetSessionImplementation().SessionId, out riaSession) && documentTemplate.IsElementLockedByAnotherUser(riaSession, out elementLock))
            {
                // The message has three pipe-separated parts: a marker, a resource key and the
                // holder's display name, already formatted when Lock stored it.
                return $"_MESSAGE_|DocumentTemplateLockValidationExtension_LockedByAnotherUser|{elementLock.UserName}";
            }

            return string.Empty;
        }
    }
}
