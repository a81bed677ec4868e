/*
 * Converts text snippet content between fixed English placeholder tokens and their localized
 * display names. GetTextSnippetPlaceholders builds the default map from each token to its
 * localized name. Both public conversion methods call ConvertPlaceholders, which replaces keys
 * with values in one direction and values with keys in the other. Callers that pass a prebuilt map
 * skip the localization lookups that a null map triggers on every call.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Helpers
{
    public static class TextSnippetHelper
    {
        /// <summary>
        /// Each token becomes a key of the default map, so the entries must stay distinct, because
        /// Dictionary.Add throws on a duplicate key.
        /// </summary>
        public static readonly string[] KnownPlaceholders =
        {
            "<TEXTSNIPPET_PLACEHOLDER_TIMESTAMP>",
            "<TEXTSNIPPET_PLACEHOLDER_CURRENTUSER>",
            "<TEXTSNIPPET_PLACEHOLDER_PROJECTNAME>",
            "<TEXTSNIPPET_PLACEHOLDER_PROJECTSHORTCUT>",
            "<TEXTSNIPPET_PLACEHOLDER_ORGANIZATIONNAME>",
            "<TEXTSNIPPET_PLACEHOLDER_ORGANIZATIONSHORTCUT>"
        };

        public static Dictionary<string, string> GetTextSnippetPlaceholders()
        {
            Dictionary<string, string> localizedPlaceholders = new Dictionary<string, string>();

            foreach (string placeholder in KnownPlaceholders)
            {
                // The localized result is cast through object to string, so the localization call
                // must return a string for each token.
                localizedPlaceholders.Add(placeholder, (string)(object)LocalizationService.Localize(placeholder));
            }

            return localizedPlaceholders;
        }

        public static string ConvertPlaceholdersToLocalizedPlaceholders(string content, Dictionary<string, string> placeholders)
        {
            const bool toLocalized = true;
            return ConvertPlaceholders(content, toLocalized, placeholders);
        }

        public static string ConvertPlaceholdersFromLocalizedPlaceholders(string content, Dictionary<string, string> placeholders)
        {
            const bool toLocalized = false;
            return ConvertPlaceholders(content, toLocalized, placeholders);
        }

        private static string ConvertPlaceholders(string content, bool toLocalized, Dictionary<string, string> placeholders)
        {
            // Null, empty or whitespace-only content is returned as it came, without building a
            // map.
            if (string.IsNullOrWhiteSpace(content))
            {
                return content;
            }

            if (placeholders is null)
            {
                //get the default key value pairs
                placeholders = GetTextSnippetPlaceholders();
            }

            var result = content;

            // Pairs are applied one after another to the growing result. In the reverse direction
            // every occurrence of a localized name is turned back into its token, wherever it
            // appears in the text.
            foreach (var placeKeyValuePair in placeholders)
            {
                if (toLocalized)
                {
                    //convert from known English placeholder to current language placeholder name
                    result = result.Replace(placeKeyValuePair.Key, placeKeyValuePair.Value);
                }
                else
                {
                    //convert from current language placeholder name to known English placeholder
                    result = result.Replace(placeKeyValuePair.Value, placeKeyValuePair.Key);
                }
            }

            return result;
        }
    }
}
