/*
 * Builds the composite message keys that LocalizationManager.Localize unpacks: the message prefix,
 * the trimmed key and the arguments, all separated by "|". Instance is created on first access and
 * then shared.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization
{
    public class MessageBuilder
    {
        private static MessageBuilder _messageBuilder;

        public static MessageBuilder Instance
        {
            get { return _messageBuilder ?? (_messageBuilder = new MessageBuilder()); }
        }

        public string BuildMessage(string desiredLocalisationKey)
        {
            return BuildMessage(desiredLocalisationKey, String.Empty);
        }

        public string BuildMessage(string desiredLocalisationKey, string parameter)
        {
            // Each "|" in the string starts a new argument. An empty string gives one empty
            // argument, so BuildMessage("Saved") returns "_MESSAGE_|Saved|".
            string[] parameters = parameter.Split(new char[] { '|' });

            return BuildMessage(desiredLocalisationKey, parameters);
        }

        public string BuildMessage(string desiredLocalisationKey, List<string> parameters)
        {
            return BuildMessage(desiredLocalisationKey, parameters.ToArray());
        }

        public string BuildMessage(string desiredLocalisationKey, string [] parameters)
        {
            string message = String.Empty;

            // The separator after the key is always added. For example, key " Saved " with
            // {"a","b"} gives "_MESSAGE_|Saved|a|b", and arguments are not trimmed.
            message += LocalizationManager.MessageWithPrefix_Prefix + "|";
            message += desiredLocalisationKey.Trim() + "|";

            if (parameters.Length > 0)
            {
                message += string.Join( "|" ,parameters);
            }

            return message;
        }
    }
}
