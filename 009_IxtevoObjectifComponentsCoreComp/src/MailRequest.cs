/*
 * Carries one outgoing mail and its retry state from the code that queues it to the worker that
 * sends it. The constructor copies receivers and attachments into new lists, so later changes to
 * the sequences passed in do not reach the request. The sending worker updates RetryCount and
 * FailedDate when a send fails. A FailedDate left at DateTime.MinValue means the request has not
 * failed yet.
 */
using System.Collections.Generic;
using System;
using ServerExtensions = Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.ServiceComponent;
using System.Linq;
using System.Net.Mail;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.MailNotificationService
{
    public class MailRequest
    {
        public MailRequest(EntityId contextElementId, ReasonForSendingNotification reasonForSendingNotification, MailAddress sender, IEnumerable<MailAddress> receivers, IEnumerable<Attachment> attachments, string subject, string body, string format, byte[] footerIconAsByteArray, string footerIconName)
        {
            ContextElementId = contextElementId;
            ReasonForSendingNotification = reasonForSendingNotification;
            Subject = subject;
            Body = body;
            FooterIconAsByteArray = footerIconAsByteArray;
            FooterIconName = footerIconName;
            DashBoardItemImages = new List<byte[]>();

            // The format is compared with "html" ignoring case and culture, and any other value
            // gives a plain-text flag. A null format throws here.
            IsHtmlMail = format.Equals("html", StringComparison.InvariantCultureIgnoreCase);

            Sender = sender;
            Receivers = receivers.ToList();
            Attachments = attachments.ToList();
            RetryCount = 0;
        }

        public List<byte[]> DashBoardItemImages { get; set; }
        public byte[] FooterIconAsByteArray { get; set; }
        public string FooterIconName { get; set; }

        public EntityId ContextElementId { get; set; }

        public ReasonForSendingNotification ReasonForSendingNotification { get; set; }

        public int RetryCount { get; set; }
        public DateTime FailedDate { get; set; }

        // Immutable properties
        public String Subject { get; private set; }
        public String Body { get; private set; }
        public Boolean IsHtmlMail { get; private set; }
        public MailAddress Sender { get; private set; }

        public MailAddress FallbackSenderEmailAdress
        {
            get
            {
                // The address is built anew on each read from the current endpoint's configured
                // sender. The result is null when no sender address is configured; otherwise it is
                // a new MailAddress with the configured display name.
                if (String.IsNullOrEmpty(ServerExtensions.CurrentEndpoint.SenderMailAdress))
                {
                    return null;
                }
                return new MailAddress(ServerExtensions.CurrentEndpoint.SenderMailAdress, ServerExtensions.CurrentEndpoint.SenderName);
            }
        }

        public List<MailAddress> Receivers { get; private set; }
        public List<Attachment> Attachments { get; private set; }
    }
}
