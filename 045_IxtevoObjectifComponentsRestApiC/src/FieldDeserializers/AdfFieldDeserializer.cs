using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoAdf;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.RegularExpressions;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.FieldDeserializers
{
    /// <summary>
    /// AdfFieldDeserializer deserializes a Jira issue field which is formmated as well supported Atlassian Document Format (https://developer.atlassian.com/cloud/jira/platform/apis/document/structure/) into an ObjectifLibrary compatible RTF or MSO string.
    /// </summary>
    public static class AdfFieldDeserializer
    {
        /// <summary>
        /// Converts a jira issue field into an ObjectifLibrary compatible RTF or MSO string.
        /// </summary>
        /// <param name="adf">The Jira issue field formatted as Atlassian Document Format (https://developer.atlassian.com/cloud/jira/platform/apis/document/structure/).</param>
        /// <param name="renderedDescription">The rendered Jira issue field.</param>
        /// <param name="jiraUrl">Source Jira URL (used to build the URLs of image attachments).</param>
        /// <param name="credentials"></param>
        /// <param name="defaultFont">Font used in ObjectifLibrary (used to ensure a ObjectifLibrary consistent layout).</param>
        /// <returns>A string which contains an ObjectifLibrary compatible MSO or RTF representation of the Jira issue field.</returns>
        public static object Deserialize(string adf, string renderedDescription, string jiraUrl, string credentials, FontViewData defaultFont)
        {
            // Images are collected first so the converter can embed them by media id.
            var imagesByMediaId = GetImagesByMediaId(renderedDescription, jiraUrl, credentials);
            return AdfConverter.AdfToRtf(adf, imagesByMediaId, defaultFont?.FontFamily, defaultFont?.FontSize);
        }

        private static Dictionary<string, byte[]> GetImagesByMediaId(string renderedDescription, string jiraUrl, string credentials)
        {
            var result = new Dictionary<string, byte[]>();

            if (renderedDescription != null)
            {
                // Takes the src attribute of each img tag in the rendered HTML. The lazy patterns
                // keep several tags on one line as separate matches.
                var mediaUrlRegex = new Regex("<img.+?src=[\"'](.+?)[\"'].+?>", RegexOptions.IgnoreCase | RegexOptions.Multiline);
                foreach (Match match in mediaUrlRegex.Matches(renderedDescription))
                {
                    var sourceUrl = match.Groups[1].Value;

                    string actualRequestUrl = null;
                    string mediaId = null;
                    // Jira media files can have different URL formats. For instance, it can be <jira-url>/secure/attachment/<file-id>/<file-name> or <jira-url>/rest/api/3/attachment/content/<file-id>, etc.
                    // These formats can apparently change at any time. The most robust approach we came up with is to
                    // simply query the URL and see to which URL the web server forwards us (status 302 in this case). We can then use
                    // the final forwarded URL to extract the ID of the media file and use it for embedding the image into the document.
                    using (var httpClient = new HttpClient())
                    {
                        // Parses the full header value, scheme included, such as "Basic …" or
                        // "Bearer …".
                        httpClient.DefaultRequestHeaders.Authorization = System.Net.Http.Headers.AuthenticationHeaderValue.Parse(credentials);

                        System.Uri absoluteUrl;
                        // A src outside the Jira URL is resolved against the Jira URL as a
                        // relative reference.
                        if (sourceUrl.StartsWith(jiraUrl))
                        {
                            absoluteUrl = new System.Uri(sourceUrl);
                        }
                        else
                        {
                            absoluteUrl = new System.Uri(new System.Uri(jiraUrl), sourceUrl);
                        }

                        // Only query media located on the Jira server itself, since the request carries the Jira credentials.
                        if (!IsOnJiraServer(absoluteUrl, jiraUrl))
                        {
                            continue;
                        }

                        // Blocks on the request. The final request URI after redirects is what
                        // reveals the media id.
                        var attachmentResponse = httpClient.GetAsync(absoluteUrl).Result;

                        actualRequestUrl = attachmentResponse?.RequestMessage?.RequestUri?.AbsoluteUri;

                        const string cloudAttachmentSuffix = "https://api.media.atlassian.com/file/";

                        if (actualRequestUrl?.StartsWith(cloudAttachmentSuffix) == true)
                        {
                            // Expects ".../file/<id>/...". A URL with no "/" after the id makes
                            // IndexOf return -1 and Substring throw.
                            var stp = actualRequestUrl.Replace(cloudAttachmentSuffix, "");
                            mediaId = stp.Substring(0, stp.IndexOf("/"));

                            // A media id repeated in several img tags is downloaded into the
                            // result only once.
                            if (!result.ContainsKey(mediaId))
                            {
                                result.Add(mediaId, attachmentResponse.Content.ReadAsByteArrayAsync().Result);
                            }
                        }
                    }
                }

            }

            return result;
        }

        /// <summary>
        /// Compares only scheme, host and port, case-insensitively; path and query are ignored.
        /// </summary>
        private static bool IsOnJiraServer(System.Uri url, string jiraUrl)
        {
            var jiraUri = new System.Uri(jiraUrl);
            return url.IsAbsoluteUri
                && System.Uri.Compare(url, jiraUri, System.UriComponents.SchemeAndServer, System.UriFormat.SafeUnescaped, System.StringComparison.OrdinalIgnoreCase) == 0;
        }
    }
}
