/*
 * Shows an HTML description preview for the extension selected from cloud storage. On each
 * selection change the handler picks a language-specific or default description URL and probes it
 * with HEAD requests. It then loads the page with HtmlAgilityPack, follows one meta-content
 * redirect and rewrites the markup: header, footer and marked nodes get a "hidden" class, scripts
 * are removed and the page container gets "no-padding". The result is rendered into the preview
 * container as a string. With no selection or no reachable page, the preview shows a blank page.
 * Any exception is reported to the output window and the error log.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Net.Cache;
using HtmlAgilityPack;

using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaXamlView;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Path = System.IO.Path;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Dialogs
{
    /// <summary>
    ///     Interaction logic for ExtensionImportDialog.xaml
    /// </summary>
    public partial class ExtensionImportDialog : ClosableContentControl
    {
        #region constructors

        public ExtensionImportDialog()
        {
            this.InitializeComponent();
        }

        #endregion constructors

        #region methods

        private void AvailableExtensionsFromCloudStorageListBox_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                ExtensionFromCloudStorageViewModel item = this.AvailableExtensionsFromCloudStorageListBox.SelectedItem as ExtensionFromCloudStorageViewModel;
                if (item is null)
                {
                    // A cleared selection empties the preview instead of leaving the previous
                    // extension's description on screen.
                    this.SelectedExtensionsFromCloudStoragePreviewContainer.Navigate("about:blank");
                    return;
                }

                UriBuilder descriptionUrl;

                // Adds TLS 1.2 to the process-wide protocol set without removing protocols
                // that are already enabled, before the accessibility checks below.
                ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12; // fixes SSL issues, when loading https:// description page.

                var defaultUrl = $"{item.BaseUrl}/Description.html";
                string url;
                // Only en-US tries the English page first. For example, with BaseUrl "X" it probes
                // "X/Description_en.html", and if that does not answer 200 it uses
                // "X/Description.html". All other cultures go straight to the default page.
                if (LocalizationManager.Instance.CurrentCulture.IetfLanguageTag == "en-US")
                {
                    url = $"{item.BaseUrl}/Description_en.html";
                    if (!IsUrlAccessible(url))
                    {
                        url = defaultUrl;
                    }
                }
                else
                {
                    url = defaultUrl;
                }

                // For en-US with no English page, the default URL is probed again here, so up to
                // two HEAD requests run before the page itself is loaded.
                if (IsUrlAccessible(url))
                {
                    descriptionUrl = new UriBuilder(url);

                    var web = new HtmlWeb();
                    var doc = web.Load(descriptionUrl.ToString());

                    StringBuilder sb = new StringBuilder();

                    // A meta content value such as "0; url=//host/page" redirects the page; the
                    // first "url=//" entry is followed by loading the text after its four-character
                    // "url=" prefix, with the scheme of the description page put in front.
                    var metaTagCollection = doc.DocumentNode.SelectNodes("//meta");
                    // HtmlAgilityPack's SelectNodes returns null, not an empty collection, when
                    // nothing matches, hence the null checks before each loop.
                    if (metaTagCollection != null)
                    {
                        foreach (HtmlNode node in metaTagCollection)
                        {
                            var contentAttribute = node.Attributes.FirstOrDefault(a => a.Name == "content");
                            if (contentAttribute != null)
                            {
                                string contentAtt = contentAttribute.Value.Split(new[] { "; " }, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault(s => s.StartsWith("url=//"));
                                if (!string.IsNullOrEmpty(contentAtt))
                                {
                                    doc = web.Load(descriptionUrl.Scheme + ":" + contentAtt.Remove(0, 4));
                                    break;
                                }
                            }
                        }
                    }

                    var modifiedDescription = doc.DocumentNode.SelectSingleNode("//header");
                    if (modifiedDescription != null) modifiedDescription.AddClass("hidden");

                    modifiedDescription = doc.DocumentNode.SelectSingleNode("//footer");
                    if (modifiedDescription != null) modifiedDescription.AddClass("hidden");

                    // Elements whose class attribute contains "ProductlineClientHidden" are hidden
                    // through CSS, not removed, so they stay in the markup.
                    var modifiedDescriptions = doc.DocumentNode.SelectNodes("//*[contains(@class,'ProductlineClientHidden')]");
                    if (modifiedDescriptions != null && modifiedDescriptions.Any())
                    {
                        foreach (var node in modifiedDescriptions)
                        {
                            node.AddClass("hidden");
                        }
                    }

                    // Script nodes are removed outright rather than hidden, so none of them are
                    // part of the string handed to the preview.
                    var removeScripts = doc.DocumentNode.SelectNodes("//script");
                    if (removeScripts != null && removeScripts.Any())
                    {
                        foreach (var node in removeScripts)
                        {
                            node.Remove();
                        }
                    }

                    modifiedDescription = doc.DocumentNode.SelectSingleNode("//div[@id='page-container']");
                    if (modifiedDescription != null)
                        modifiedDescription.AddClass("no-padding");

                    // Only the outer HTML of the html element is rendered. If the document has no
                    // html element, the builder stays empty.
                    var documentNode = doc.DocumentNode.SelectSingleNode("//html");

                    if (documentNode != null)
                        sb.AppendLine(documentNode.OuterHtml);

                    var html = sb.ToString();

                    this.SelectedExtensionsFromCloudStoragePreviewContainer.NavigateToString(html);
                }
                else
                {
                    this.SelectedExtensionsFromCloudStoragePreviewContainer.Navigate("about:blank");
                }
            }
            catch (Exception exception)
            {
                // After an exception the preview is not navigated, so it keeps whatever it showed
                // before this selection.
                OutputProvider.Instance.AddMessage(MessageType.Error, exception.Message);
                ErrorProvider.Instance.LogError(exception.Message, exception);
            }
        }

        /// <summary>
        /// Sends a HEAD request and returns true only for status 200. Errors such as 404 surface as
        /// exceptions from GetResponse, and any exception gives false, as does any other status
        /// code.
        /// </summary>
        private bool IsUrlAccessible(string url)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "HEAD";

                using (HttpWebResponse response = request.GetResponse() as HttpWebResponse)
                {
                    return response != null && response.StatusCode == HttpStatusCode.OK;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion methods
    }
}
