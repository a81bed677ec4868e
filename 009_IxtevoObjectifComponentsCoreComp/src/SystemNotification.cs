/*
 * Carries everything needed to send one system notification to one receiver. The notification
 * records the session, the receiver, the ids of the changed element and of an optional transition,
 * a body configuration string, the reason for sending and the language. Both constructors read the
 * language and web service URL from the receiver and build a NotificationContextElement from them.
 * All properties have private setters, so their values are fixed once construction ends.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.MailNotificationService
{
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    public class SystemNotification
    {
        /// <summary>
        /// Leaves TransitionId and SystemNotificationBodyConfiguration null. The receiver must be
        /// non-null because its Language and WebServiceUrl are read.
        /// </summary>
        public SystemNotification(RiaSession session, Receiver receiver, IElement element, ReasonForSendingNotification reasonForSending)
        {
            this.Session = session;
            this.Receiver = receiver;
            // A null element gives a null id, but the null element is still passed to
            // NotificationContextElement below.
            this.ChangedElementId = element == null ? null : EntityService.GetEntityId(session, element);
            this.TransitionId = null;
            this.SystemNotificationBodyConfiguration = null;
            this.ReasonForSending = reasonForSending;
            this.DesiredLanguage = receiver.Language;

            this.ContextElement = new NotificationContextElement(session, element, receiver.WebServiceUrl);
        }

        public SystemNotification(RiaSession session, Receiver receiver, IElement changedElement, ITransitionType transition, string systemNotificationBodyConfiguration, ReasonForSendingNotification reasonForSending)
        {
            this.Session = session;
            this.Receiver = receiver;
            this.ChangedElementId = changedElement == null ? null : EntityService.GetEntityId(session, changedElement);
            // A null transition likewise gives a null TransitionId.
            this.TransitionId = transition == null ? null : EntityService.GetEntityId(session, transition);
            this.SystemNotificationBodyConfiguration = systemNotificationBodyConfiguration;
            this.ReasonForSending = reasonForSending;
            this.DesiredLanguage = receiver.Language;

            this.ContextElement = new NotificationContextElement(session, changedElement, receiver.WebServiceUrl);
        }
        public RiaSession Session { get; private set; }

        public Receiver Receiver { get; private set; }

        public EntityId ChangedElementId { get; private set; }

        public NotificationContextElement ContextElement { get; private set; }

        public EntityId TransitionId { get; private set; }

        public string SystemNotificationBodyConfiguration { get; private set; }

        public ReasonForSendingNotification ReasonForSending { get; private set; }

        public MailNotificationContentCreator.Language DesiredLanguage { get; private set; }

    }
}
