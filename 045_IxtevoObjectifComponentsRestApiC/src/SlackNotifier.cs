/*
 * Posts text messages to a webhook whose address is read once from the app settings. The static
 * constructor runs Init on first use, and Init leaves the URI null when the setting is blank or
 * cannot be read, which turns every later send into a no-op. The SendMessage overloads add a
 * user-name prefix and then hand off to a background task, so callers never wait for the HTTP
 * post. Failures are logged only during setup; errors while sending are swallowed.
 */
using System;
using System.Configuration;
using System.Net;
using System.Collections.Specialized;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using log4net;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiServices
{
    public static class SlackNotifier
    {
        private class Payload
        {
            #region Properties

            /// <summary>
            /// Serializes as {"text": "..."}, the JSON shape the webhook receives.
            /// </summary>
            [JsonProperty("text")]
            public string Text { get; set; }

            #endregion
        }

        #region Fields

        private static readonly ILog _logger = LogManager.GetLogger(typeof(SlackNotifier));
		private static Uri _webhookUri;
        private static readonly System.Text.Encoding _encoding = new System.Text.UTF8Encoding();

		#endregion

        static SlackNotifier()
        {
			Init();
        }

		#region Private

		private static void Init()
        {
            try
            {
                ServicePointManager.Expect100Continue = true;
                // OR-ing adds TLS 1.2 without disabling protocols that are already enabled
                // process-wide.
                ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
            }
            catch (Exception ex)
            {
                _logger.Warn(ex.Message, ex);
            }

            try
            {
                var reader = new AppSettingsReader();

                // AppSettingsReader throws when the key is missing; the catch below logs that and
                // leaves the URI null.
                var webhook = (string)reader.GetValue("SlackWebhookFor_mTOOL_Notifications", typeof(string));
                if (string.IsNullOrWhiteSpace(webhook))
                {
                    return;
                }

				_webhookUri = new Uri(webhook);
			}
			catch (Exception ex)
            {
                _logger.Warn(ex.Message, ex);
            }
        }
        #endregion

        #region Public

        public static void SendMessage(RiaSession session, string message)
        {
            try
            {
                // A session without a database user throws here, and the message is then dropped
                // silently.
                var userName = session.GetDatabaseUser().FullName;

                SendMessage(userName, message);
            }
            catch (Exception)
            {
            }
        }

		public static void SendMessage(string userName, string message)
		{
			try
			{
				// Sends "Ada: Build done" for user "Ada" and message "Build done".
				SendMessage(string.Format("{0}: {1}", userName, message));
			}
			catch (Exception)
			{
			}
		}

		public static void SendMessage(string message)
        {
            // Fire-and-forget: the task is never awaited, so the caller returns before the post
            // finishes.
            var task = new Task(() => { SendMessageAction(message); });

            task.Start();
        }

        private static void SendMessageAction(string message)
        {
            if (_webhookUri == null)
            {
                return;
            }

            try
            {
                var uploadString = JsonConvert
                    .SerializeObject(new Payload {Text = message});

                using (var wc = new WebClient())
                {
                    // The JSON is sent as a form field named "payload", POSTed as URL-encoded form
                    // data rather than as a JSON body.
                    var uploadValues = new NameValueCollection { ["payload"] = uploadString };
                    wc.UploadValues(_webhookUri, "POST", uploadValues);
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
