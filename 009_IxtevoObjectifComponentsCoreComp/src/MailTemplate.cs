/*
 * Loads one HTML mail template from embedded resources once per process and gives each instance
 * its own copy for token replacement. The static constructor picks MailTemplate.htm when the
 * configured footer logo file exists, and MailTemplate_Default.htm otherwise. A missing resource
 * leaves the template as an empty string. Callers replace tokens in place and read the result
 * through ToString.
 */
using System;
using System.IO;
using System.Reflection;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.CoreComponent.MailNotificationService
{
    internal class MailTemplate
    {
        private static readonly string _template;
        private string _mailContent;

        /// <summary>
        /// Runs once per process, so the logo-file check and the template choice are fixed at first
        /// use. A wrapped failure here surfaces as a TypeInitializationException on every later use
        /// of the type.
        /// </summary>
        static MailTemplate()
        {
            _template = string.Empty;
            try
            {
                Assembly assembly = Assembly.GetExecutingAssembly();

                var templateFileName = "Ixtevo.Objectif.Components.CoreComponent.MailNotificationService.Resources.MailTemplate_Default.htm";
                if (!string.IsNullOrEmpty(CurrentEndpoint.MailFooterLogoFileName) && File.Exists(CurrentEndpoint.MailFooterLogoFileName))
                {
                    templateFileName = "Ixtevo.Objectif.Components.CoreComponent.MailNotificationService.Resources.MailTemplate.htm";
                }


                using (Stream stream = assembly.GetManifestResourceStream(templateFileName))
                {
                    if (stream == null)
                    {
                        return;
                    }
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        _template = reader.ReadToEnd();
                        reader.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Reading resource failed", ex);
            }
        }

        public MailTemplate()
        {
            _mailContent = _template;
        }

        /// <summary>
        /// Replaces every occurrence. A null text deletes the keyword.
        /// </summary>
        public void ReplaceKeywordWith(string keyword, string text)
        {
            _mailContent = _mailContent.Replace(keyword, text);
        }

        public override string ToString()
        {
            return _mailContent;
        }
    }
}
