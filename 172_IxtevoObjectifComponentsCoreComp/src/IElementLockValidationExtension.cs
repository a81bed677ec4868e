/*
 * Generic validation hook for any persisted element that reports a lock held by another user. It
 * returns a message key naming the lock holder, and also the element name when there is one.
 * Transient elements, sessions without a RiaSession, sessions that opted out, and elements with no
 * foreign lock all return an empty string.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreExtensions
{
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServicesNHibernate;
    using log4net;
    using NHibernate;

    public class IElementLockValidationExtension : EntityExtensionBase<IElement>
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(IElementLockValidationExtension));

        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.OnValidate;
        }

        public override string OnValidate(ISession session, IElement element)
        {
            RiaSession riaSession;

            if (element.IsEntityTransient || !RiaSession.TryGetRiaSession(session.GetSessionImplementation().SessionId, out riaSession))
            {
                return string.Empty;
            }

            bool doValidation;

            // Only an explicit false stored under ValidateElementLocks turns the check off. A
            // missing entry or true keeps it on.
            if (riaSession.TryGetExtendedSessionData("ValidateElementLocks", out doValidation) && !doValidation)
            {
                return string.Empty;
            }

            ElementLock elementLock;

            if (!element.IsElementLockedByAnotherUser(riaSession, out elementLock))
            {
                return string.Empty;
            }

            // The check reads the IsEntityDeleted flag of the lock entity itself.
            if (elementLock.IsEntityDeleted)
            {
                // Ignore locks on deleted elements.
                return string.Empty;
            }

            // Logging failures, including any thrown while building the qualified technical name,
            // are swallowed so they cannot change the returned message.
            try
            {
                _logger.ErrorFormat("IElementLockValidationExtension_LockedByAnotherUser : {0}", element.GetQualifiedTechnicalName(" -> "));
            }
            catch
            {
            }

            // There are two message keys. Without a name only the lock holder is passed; otherwise
            // the element name comes before the lock holder.
            if (string.IsNullOrEmpty(element.Name))
            {
                return $"_MESSAGE_|IElementLockValidationExtension_LockedByAnotherUser|{elementLock.UserName}";
            }
            
            return $"_MESSAGE_|IElementLockValidationExtension_LockedByAnotherUser_WithElementName|{element.Name}|{elementLock.UserName}";
        }
    }
}
