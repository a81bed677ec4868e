/*
 * Sends one MailRequest per run, passed as the worker argument, either over SMTP or through
 * Exchange. The path is chosen by whether the configured mail server looks like an Exchange web
 * service address. Both paths share one retry rule: on failure the request's RetryCount is raised,
 * FailedDate is set, and the request is returned as the result so the owning queue can try again.
 * After the last allowed retry the request is logged and dropped. Attachments are disposed only
 * when a request is finished, whether sent or abandoned, because a retried request sends them
 * again.
 */
using System;
using ServerExtensions = Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Net.Mime;
using log4net;
using Ixtevo.Objectif.Components.CoreComponent;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoEmail;
using Ixtevo.Objectif.Components.ServiceComponent;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.CoreComponent.MailNotificationService
{
    internal class NotificationWorker : BackgroundWorker
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(NotificationWorker));
        /// <summary>
        /// RetryCount starts at 0, and each failure below this limit raises it. A request is
        /// therefore tried up to six times: the sixth failure is seen with RetryCount 5, and the
        /// request is then dropped.
        /// </summary>
        private const Int32 MAXIMUM_RETRY = 5;
        private const Double WAIT_REQUEST_FAILED = 5.0;

        protected override void OnDoWork(DoWorkEventArgs e)
        {
            // An argument that is not a MailRequest ends the run with no result, so nothing is
            // re-queued.
            if (!(e.Argument is MailRequest request))
            {
                return;
            }

            if(UseSMTP())
            {
                var smtpClient = CreateSMTPClient() as SmtpClient;
                if (smtpClient == null)
                {
                    // When the client cannot be built, the request gets no result and is neither
                    // retried nor disposed.
                    return;
                }

                if (SendMailViaSmtp(smtpClient, request) == false)
                {
                    if (request.RetryCount < MAXIMUM_RETRY)
                    {
                        request.RetryCount += 1;
                        request.FailedDate = DateTime.Now;
                        e.Result = request;
                    }
                    else
                    {
                        _logger.Error("Maximum Retries exceedet, deleting request");
                        DisposeContentStreamsOfRequest(request);
                    }
                }
                else
                {
                    DisposeContentStreamsOfRequest(request);
                }

                // The client is created and disposed per request, so the endpoint settings are
                // read anew on each run.
                smtpClient.Dispose();
            }
            else
            {
                // The Exchange path uses the configured account and its decrypted password. It
                // passes the sender and receivers as plain address strings, together with the
                // footer icon and the dashboard images.
                if( !OutlookEmailService.TrySendEmailWithExchange(new NetworkCredential(ServerExtensions.CurrentEndpoint.MailAccount, ServerExtensions.EndpointInformation.DecryptData(ServerExtensions.CurrentEndpoint.EncryptedMailAccountPassword)), 
                    ServerExtensions.CurrentEndpoint.MailServer, 
                    request.Sender.Address,
                    request.Subject,
                    request.Receivers.Select(r => r.Address).ToList(),
                    request.FooterIconName,
                    request.FooterIconAsByteArray,
                    request.Body, 
                    request.Attachments.ToList(),
                    request.DashBoardItemImages))
                {
                    if (request.RetryCount < MAXIMUM_RETRY)
                    {
                        request.RetryCount += 1;
                        request.FailedDate = DateTime.Now;
                        e.Result = request;
                    }
                    else
                    {
                        _logger.Error("Maximum Retries exceedet, deleting request");
                        DisposeContentStreamsOfRequest(request);
                    }
                }
                else
                {
                    DisposeContentStreamsOfRequest(request);
                }

            }
        }

        private static bool UseSMTP()
        {
            // Kommt falls eine Exchange Address eingetragen wurde, das ist ein temporärer Fix
            if (ServerExtensions.CurrentEndpoint.MailServer.Contains("ews/exchange.asmx"))
            {
                return false;
            }
            return true;
        }

        private object CreateSMTPClient()
        {
            try
            {
                // A port of 0 means unset and falls back to 25.
                Int32 port = ServerExtensions.CurrentEndpoint.MailServerPort == 0 ? 25 : ServerExtensions.CurrentEndpoint.MailServerPort;
                
                var smtpClient = new SmtpClient(ServerExtensions.CurrentEndpoint.MailServer, port) { EnableSsl = ServerExtensions.CurrentEndpoint.EnableSslForMailServer };
                // Credentials are attached only when authentication is required and an account
                // name is set; otherwise none are assigned here.
                if (ServerExtensions.CurrentEndpoint.MailServerNeedsAuthentication)
                {
                    if (String.IsNullOrEmpty(ServerExtensions.CurrentEndpoint.MailAccount) == false)
                    {
                        smtpClient.Credentials = new NetworkCredential(ServerExtensions.CurrentEndpoint.MailAccount, ServerExtensions.EndpointInformation.DecryptData(ServerExtensions.CurrentEndpoint.EncryptedMailAccountPassword));
                    }
                }
                return smtpClient;
            }
            catch (Exception ex)
            {
                // Construction errors are logged and turned into a null result, which OnDoWork
                // treats as nothing to send.
                _logger.Error("Error creating smtp client", ex);
            }

            return null;
        }

        private bool SendMailViaSmtp(SmtpClient smtpClient, MailRequest request)
        {
            if (smtpClient == null)
            {
                _logger.Error("No smtp client is set, unable to send mail!");
                return false;
            }

            if (request == null )
            {
                return false;
            }

            // An empty receiver list counts as success, so the request is finished and its
            // attachments are disposed without a retry.
            if (request.Receivers == null || request.Receivers.Count == 0)
            {
                // no receivers, no send!!
                return true;
            }

            try
            {

                using (MailMessage mail = new MailMessage())
                {
                    mail.From = request.Sender;
                    mail.Subject = request.Subject;
                    mail.SubjectEncoding = System.Text.Encoding.UTF8;
                    mail.IsBodyHtml = true;
                    // The body goes out as an HTML alternate view. This lets the footer icon and
                    // the dashboard images be embedded as linked resources that the HTML
                    // references by cid.
                    using (AlternateView av = AlternateView.CreateAlternateViewFromString(request.Body, null, MediaTypeNames.Text.Html))
                    {
                        ContentType ct = new ContentType { Name = request.FooterIconName, MediaType = "image/jpeg" };
                        MemoryStream ms = new MemoryStream(request.FooterIconAsByteArray, 0, request.FooterIconAsByteArray.Length, false);

                        // The footer icon's content id is its name, so the body refers to it as
                        // cid: followed by that name.
                        av.LinkedResources.Add(new LinkedResource(ms, ct) { ContentId = request.FooterIconName, TransferEncoding = TransferEncoding.Base64, ContentLink = new Uri("cid:" + request.FooterIconName) });

                        Int32 i = 0;
                        foreach (var imageInByteArray in request.DashBoardItemImages)
                        {
                            i++;
                            // Images are numbered from 1 in list order: the first is
                            // dashBoardImage1.png and the second is dashBoardImage2.png. The body
                            // must use these names in its cid references.
                            var imageName = $"dashBoardImage{i}.png";
                            ContentType ctr = new ContentType { Name = imageName, MediaType = "image/jpeg" };
                            MemoryStream ms1 = new MemoryStream(imageInByteArray, 0, imageInByteArray.Length, false);

                            av.LinkedResources.Add(new LinkedResource(ms1, ctr) { ContentId = imageName, TransferEncoding = TransferEncoding.Base64, ContentLink = new Uri("cid:" + imageName) });
                        }

                        mail.AlternateViews.Add(av);


                        // Receivers with a null or empty address are skipped.
                        foreach (var addr in request.Receivers.Select(r => r.Address).Where(addr => !String.IsNullOrEmpty(addr)))
                        {
                            mail.To.Add(addr);
                        }

                        foreach (var attachment in request.Attachments)
                        {
                            mail.Attachments.Add(attachment);
                        }
                        
                        try
                        {
                            smtpClient.Send(mail);
                        }
                        catch (SmtpException e)
                        {
                            // An SMTP failure is retried once straight away with the endpoint's
                            // fallback sender. If that also throws, the outer catch reports
                            // failure and the request becomes a later retry.
                            _logger.Error(e.Message, e);

                            mail.From = request.FallbackSenderEmailAdress;
                            smtpClient.Send(mail);
                        }
                        finally
                        {
                            // The attachments belong to the request and are sent again on a retry,
                            // so they are detached before the message is disposed.
                            mail.Attachments.Clear();
                        }
                    }
                   
                }
            }
            catch (Exception e)
            {
                // Any failure while building or sending yields false, which OnDoWork turns into a
                // retry or a drop.
                _logger.Error(e.Message, e);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Disposes the request's attachments and ignores any error. It is called only once a
        /// request will not be sent again.
        /// </summary>
        private static void DisposeContentStreamsOfRequest(MailRequest request)
        {
            try
            {
                if (request == null)
                {
                    return;
                }

                if (request.Attachments != null)
                {
                    request.Attachments.ForEach(a => a.Dispose());
                }
            }
            catch
            {
                // No exception is necessary there!
            }
        }

        /// <summary>
        /// Closes and then disposes a stream, ignoring errors from either step; a null stream is
        /// skipped.
        /// </summary>
        private static void DisposeStream(Stream stream)
        {
            try
            {
                stream?.Close();
            }
            catch
            {
                // No exception is necessary there!
            }
            try
            {
                stream?.Dispose();
            }
            catch
            {
                // No exception is necessary there!
            }
        }
    }
}
