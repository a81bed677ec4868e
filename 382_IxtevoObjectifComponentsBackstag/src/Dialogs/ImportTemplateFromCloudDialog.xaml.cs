/*
 * When a template is picked in the cloud list, its description page is fetched, reshaped and shown
 * in the embedded browser preview; no selection or an unreachable page leaves the preview blank.
 * The selection handler chooses the description URL, using IsUrlAccessible (a HEAD request) to
 * pick between the English page and the language-neutral page. It then loads the HTML with
 * HtmlAgilityPack, follows at most one meta redirect, hides or strips some parts and passes the
 * markup to the preview. Failures are reported to the output panel and the error log instead of
 * being thrown.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using HtmlAgilityPack;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Dialogs
{
	/// <summary>
	/// Interaction logic for ImportTemplateFromCloudDialog.xaml
	/// </summary>
	public partial class ImportTemplateFromCloudDialog : Window
	{
		#region Construction and Destruction

		/// <summary>
		/// Initializes a new instance of the <see cref="ImportTemplateFromCloudDialog"/> class.
		/// </summary>
		public ImportTemplateFromCloudDialog()
		{
			InitializeComponent();
		}

		#endregion

		#region Implementation

		/// <summary>
		/// Runs on every selection change and rebuilds the preview from scratch; no exception
		/// escapes this handler.
		/// </summary>
		private void AvailablTemplatesFromCloudStorageListBox_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			try
			{

				AvailableProjectFromCloudStorageViewModel selectedProjectTemplate =
					AvailableProjectTemplatesFromCloudStorageListBox.SelectedItem as AvailableProjectFromCloudStorageViewModel;

				// A cleared selection, or an item that is not an
				// AvailableProjectFromCloudStorageViewModel, blanks the preview.
				if (selectedProjectTemplate == null)
				{
					SelectedTemplateFromCloudStoragePreviewContainer.Navigate("about:blank");
					return;
				}

				UriBuilder urlBuilder;
				// TLS 1.2 is added to the enabled protocols, not swapped in for them, so
				// protocols that are already enabled stay available for other connections. It is
				// added before the accessibility checks below.
				ServicePointManager.SecurityProtocol = ServicePointManager.SecurityProtocol | SecurityProtocolType.Tls12;
				string ietfLanguageTag = LocalizationManager.Instance.CurrentCulture.IetfLanguageTag;

				string descriptionLanguageNeutral = string.Format("{0}/Description.html", selectedProjectTemplate.BaseUrl);
				string descriptionLocalized;

				// Only the exact tag "en-US" tries Description_en.html; "en-GB" or "de-DE" goes
				// straight to Description.html. If the English page does not answer 200 OK, the
				// neutral page is used.
				if (ietfLanguageTag == "en-US")
				{
					descriptionLocalized = string.Format("{0}/Description_en.html",
															  selectedProjectTemplate.BaseUrl);
					if (!IsUrlAccessible(descriptionLocalized))
					{
						descriptionLocalized = descriptionLanguageNeutral;
					}
				}
				else
				{
					descriptionLocalized = descriptionLanguageNeutral;
				}

				// The chosen page is checked again here, so a missing neutral page also ends in a
				// blank preview.
				if (IsUrlAccessible(descriptionLocalized))
				{
					urlBuilder = new UriBuilder(descriptionLocalized);
					var webGet = new HtmlWeb();
					var document = webGet.Load(urlBuilder.ToString());

					StringBuilder stringBuilder = new StringBuilder();

					// A meta tag whose content holds a "url=//" part is followed once, and the
					// first one found wins. Removing four characters drops "url=" and the scheme of
					// the description page is prefixed, so "url=//host/page" loads "scheme://host/page".
					var htmlMetaNodes = document.DocumentNode.SelectNodes("//meta");

					if (htmlMetaNodes != null)
					{
						foreach (var node in htmlMetaNodes)
						{
							var attr = node.Attributes.FirstOrDefault(a => a.Name == "content");
							if (attr != null)
							{
								// Splits on "; " exactly: content "0; url=//host/page" yields
								// "url=//host/page", but "0;url=//host/page" gives no match and is
								// not followed.
								string refresh = attr.Value.Split(new[] { "; " }, StringSplitOptions.RemoveEmptyEntries)
									.FirstOrDefault(s => s.StartsWith("url=//"));
								if (!string.IsNullOrEmpty(refresh))
								{
									document = webGet.Load(urlBuilder.Scheme + ":" + refresh.Remove(0, 4));
									break;
								}
							}
						}
					}

					// Only the first header and footer get the "hidden" class; they are kept in
					// the markup, and whether they are hidden depends on the page's own styles.
					var header = document.DocumentNode.SelectSingleNode("//header");
					if (header != null)
					{
						header.AddClass("hidden");
					}

					var footer = document.DocumentNode.SelectSingleNode("//footer");
					if (footer != null)
					{
						footer.AddClass("hidden");
					}
 
					var htmlProductLineNodes = document.DocumentNode.SelectNodes("//*[contains(@class,'ProductlineClientHidden')]");

					if (htmlProductLineNodes != null && htmlProductLineNodes.Any())
					{
						foreach (var node in htmlProductLineNodes)
						{
							node.AddClass("hidden");
						}
					}

					// Script elements are removed outright, so the preview shows static markup
					// only.
					var htmlScriptNodes = document.DocumentNode.SelectNodes("//script");
					if (htmlScriptNodes != null && htmlScriptNodes.Any())
					{
						foreach (var node in htmlScriptNodes)
						{
							node.Remove();
						}
					}

					var content = document.DocumentNode.SelectSingleNode("//div[@id='page-container']");
					if (content != null)
					{
						content.AddClass("no-padding");
					}

					// Only the html element's outer markup is passed on; if the document has none,
					// the preview is given an empty string.
					var htmlNode = document.DocumentNode.SelectSingleNode("//html");

					if (htmlNode != null)
					{
						stringBuilder.AppendLine(htmlNode.OuterHtml);
					}

					string html = stringBuilder.ToString();

					SelectedTemplateFromCloudStoragePreviewContainer.NavigateToString(html);
				}
				else
				{
					SelectedTemplateFromCloudStoragePreviewContainer.Navigate("about:blank");
				}
			}
			catch (Exception exception)
			{
				OutputProvider.Instance.AddMessage(MessageType.Error, exception.Message);
				ErrorProvider.Instance.LogError(exception.Message, exception);
			}
		}

		/// <summary>
		/// Returns true only for 200 OK; any other status, a response that is not HTTP, and any
		/// exception, including the WebException raised for error statuses, give false.
		/// </summary>
		private bool IsUrlAccessible(string url)
		{
			try
			{
				var request = (HttpWebRequest)WebRequest.Create(url);
				request.Method = "HEAD";

				using (var response = request.GetResponse() as HttpWebResponse)
				{
					return response != null && response.StatusCode == HttpStatusCode.OK;
				}
			}
			catch (Exception)
			{
				return false;
			}
		}
		#endregion
	}
}
