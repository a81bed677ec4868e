/*
 * Stores one German and one English text for a user-defined command and moves them between XML and
 * callers. BuildAndSerializeLocalizations fills an instance and calls ToXml.
 * DeserializeCommandLocalizations calls FromXml and turns the result into a dictionary keyed by
 * culture name, and DeserializeLocalizations reads that dictionary back into two out values. ToXml
 * and FromXml throw wrapped exceptions, while the dictionary path swallows them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Settings
{
    [XmlRoot("UserDefinedCommandLocalizations")]
    public class UserDefinedCommandLocalizations
    {
        /// <summary>
        /// Culture names used as dictionary keys; only these two languages are read or written.
        /// </summary>
        private const string GermanLocalizationKey = "de-DE";
        private const string EnglishLocalizationKey = "en-US";

        [XmlElement("GermanLocalization")]
        public string GermanLocalization { get; set; }

        [XmlElement("EnglishLocalization")]
        public string EnglishLocalization { get; set; }

        public string ToXml()
        {
            try
            {
                using (var stringWriter = new StringWriter())
                {
                    new XmlSerializer(typeof(UserDefinedCommandLocalizations)).Serialize(stringWriter, this);
                    return stringWriter.ToString();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("_MESSAGE_|UserDefinedCommandLocalizations_Exceptions_UserDefinedCommandLocalizationsSerializeFailed", ex);
            }
        }

        public static UserDefinedCommandLocalizations FromXml(string xml)
        {
            try
            {
                using (var stringReader = new StringReader(xml))
                {
                    return (UserDefinedCommandLocalizations)new XmlSerializer(typeof(UserDefinedCommandLocalizations)).Deserialize(stringReader);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("_MESSAGE_|UserDefinedCommandLocalizations_Exceptions_UserDefinedCommandLocalizationsSerializeFailed", ex);
            }
        }

        /// <summary>
        /// Never throws for bad input: null, empty, malformed or whitespace-only XML all give an
        /// empty dictionary. Whitespace-only input gets there because IsNullOrEmpty lets it through
        /// to FromXml, which fails and is caught.
        /// </summary>
        public static Dictionary<string, string> DeserializeCommandLocalizations(string localizationsXml)
        {
            var dictLocalizations = new Dictionary<string, string>();

            if (string.IsNullOrEmpty(localizationsXml))
            {
                return dictLocalizations;
            }

            UserDefinedCommandLocalizations deserializedLocalizations = null;
            try
            {
                deserializedLocalizations = UserDefinedCommandLocalizations.FromXml(localizationsXml);
            }
            catch
            {
            }

            if (deserializedLocalizations == null)
            {
                return dictLocalizations;
            }

            // Blank texts are left out, so German "Hallo" and English "  " give just {"de-DE":
            // "Hallo"}.
            if (!string.IsNullOrWhiteSpace(deserializedLocalizations.GermanLocalization))
            {
                dictLocalizations[GermanLocalizationKey] = deserializedLocalizations.GermanLocalization;
            }

            if (!string.IsNullOrWhiteSpace(deserializedLocalizations.EnglishLocalization))
            {
                dictLocalizations[EnglishLocalizationKey] = deserializedLocalizations.EnglishLocalization;
            }

            return dictLocalizations;
        }

        /// <summary>
        /// Not guarded: a serializer failure surfaces as the Exception thrown by ToXml.
        /// </summary>
        public static string BuildAndSerializeLocalizations(string germanLocalization, string englishLocalization)
        {
            var userDefinedCommandLocalizations = new UserDefinedCommandLocalizations
            {
                GermanLocalization = germanLocalization,
                EnglishLocalization = englishLocalization
            };

            return userDefinedCommandLocalizations.ToXml();
        }

        public static void DeserializeLocalizations(string localizationsXml, out string germanLocalization, out string englishLocalization)
        {
            germanLocalization = string.Empty;
            englishLocalization = string.Empty;

            var dictLocalizations = DeserializeCommandLocalizations(localizationsXml);

            // TryGetValue overwrites the empty strings assigned above and sets null when a key is
            // absent, so a missing or blank language comes back as null, not string.Empty.
            dictLocalizations.TryGetValue(GermanLocalizationKey, out germanLocalization);
            dictLocalizations.TryGetValue(EnglishLocalizationKey, out englishLocalization);
        }
    }
}
