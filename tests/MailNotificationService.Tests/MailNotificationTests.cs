/*
 * Checks two paths of the mail notification service while no mail server can be reached: building
 * the lost-password mail for a user, and handing a request to the sender, which cannot connect.
 * The static constructor sets the endpoint configuration before any test in the class runs. The
 * second test then polls the request until its failure is recorded on it.
 */
namespace MailNotificationService.Tests
{
    using System;
    using System.Diagnostics;
    using System.Linq;
    using System.Net.Mail;
    using System.Threading;
    using System.Threading.Tasks;
    using Ixtevo.Objectif.Components.CoreComponent.MailNotificationService;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Xunit;

    public class MailNotificationTests
    {
        // One server configuration for the run: the notification service reads it once. The mail
        // server is an Exchange address on a host that doesn't exist.
        static MailNotificationTests()
        {
            CurrentEndpoint.CurrentEndpointInformation = new EndpointInformation
            {
                MailServer = "https://mail.example.invalid/ews/exchange.asmx",
                MailAccount = "notifier",
                SenderName = "Notifier",
                SenderMailAdress = "notifier@example.org",
                WebServiceUrl = "https://server.example.org/service"
            };
        }

        [Fact]
        public void AUserWhoLostTheirPasswordIsMailedATemporaryOneInTheirLanguage()
        {
            var user = new DatabaseUser { FullName = "Eva Berg", EMail = "eva.berg@example.org" };

            // With one receiver, Single expects exactly one request. The receiver's language picks
            // the English texts checked below.
            var mail = MailNotificationContentCreatorForLostSecret
                .CreateMailRequests("Xy7-42", new Receiver(user, MailNotificationContentCreator.Language.EN), "password").Single();

            Assert.Equal("Reset your password", mail.Subject);
            // The sender comes from the endpoint configuration, not from the user.
            Assert.Equal("notifier@example.org", mail.Sender.Address);
            Assert.Equal("eva.berg@example.org", mail.Receivers.Single().Address);
            Assert.Contains("Dear Eva Berg,", mail.Body);
            Assert.Contains("Your temporary password is: Xy7-42", mail.Body);
            Assert.Contains("This notification was automatically generated.", mail.Body);
        }

        [Fact]
        public void AMailTheExchangeServerCannotBeReachedForIsKeptForARetry()
        {
            // Sending fails when connecting, so the body, attachments and icon bytes play no part
            // in this test.
            var request = new MailRequest(null, ReasonForSendingNotification.ElementChanged, new MailAddress("notifier@example.org"),
                new[] { new MailAddress("eva.berg@example.org") }, new Attachment[0], "Element changed", "<p>changed</p>", "html",
                new byte[] { 1, 2, 3 }, "MailFooterIcon");

            // Handed over from a pool thread, as the session outbox does after a commit.
            Task.Run(() => NotificationService.SendMessage(request)).Wait();

            // The test polls every 100 ms, for up to 30 seconds, until FailedDate leaves
            // DateTime.MinValue, the value it starts with.
            var waited = Stopwatch.StartNew();
            while (request.FailedDate == DateTime.MinValue && waited.Elapsed < TimeSpan.FromSeconds(30))
            {
                Thread.Sleep(100);
            }
            Assert.NotEqual(DateTime.MinValue, request.FailedDate);
            // One failed attempt is counted as one retry.
            Assert.Equal(1, request.RetryCount);
        }
    }
}
