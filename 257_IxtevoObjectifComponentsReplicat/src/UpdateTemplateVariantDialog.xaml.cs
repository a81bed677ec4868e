/*
 * Code-behind for four WPF dialogs, each working through the view model held in its DataContext.
 * The two update-variant dialogs copy the tree's selected project or organization id into their
 * model and ask the model to re-run validation. The export dialog picks a target file, derives the
 * format from the filter index or extension, and checks it against the model's export rights. It
 * also warns before an unencrypted export and blocks closing while an export runs. The cloud
 * import dialog fetches a component's description page, strips and restyles it, and shows it in an
 * embedded browser.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationXaml
{
  namespace Dialogs
  {
    /// <summary>
    /// Dialog for updating all variants of a dataModelEntityVariant.
    /// </summary>
    public partial class UpdateTemplateVariantDialog : Window
    {
      /// <summary>
      /// Constructor.
      /// </summary>
      public UpdateTemplateVariantDialog()
      {
        InitializeComponent();
      }

      /// <summary>
      /// In WPF, setting DialogResult on a window opened with ShowDialog closes it and makes
      /// ShowDialog return true.
      /// </summary>
      private void OnOk(object sender, RoutedEventArgs e)
      {
        this.DialogResult = true;
      }

      private void TreeView_SelectionChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
      {
        if (sender is not TreeView treeView)
          return;

        // Reads the model from the tree view's own DataContext, not the window's, so the tree must
        // inherit or be bound to this dialog model.
        if (treeView.DataContext is not UpdateTemplateVariantDialogModel model)
          return;

        // Only project nodes count as a selection; any other node type, or no selection, sets the
        // id to null so the model never keeps a stale project.
        if (treeView.SelectedItem is UpdateTemplateProjectViewModel projectViewModel)
          model.SelectedProjectId = projectViewModel.EntityId;
        else
          model.SelectedProjectId = null;
      }

      /// <summary>
      /// Unlike the tree handler, this reads the window's DataContext; it only makes the model
      /// re-evaluate whether the dialog input is valid.
      /// </summary>
      private void OnSelectedItemChanged(object sender, System.EventArgs e)
      {
        if (this.DataContext is not UpdateTemplateVariantDialogModel model)
          return;

        model.ForceValidityCheck();
      }
    }

    /// <summary>
    /// Export Organization Dialog.
    /// </summary>
    public partial class ExportOrganizationDialog : Window
    {
      /// <summary>
      /// Constructor.
      /// </summary>
      public ExportOrganizationDialog()
      {
        InitializeComponent();
      }

      void SelectFile(object sender, RoutedEventArgs e)
      {
        if (this.DataContext is not ExportOrganizationDialogModel model)
          return;

        // The filter string is built from label and pattern pairs separated by "|", giving three
        // entries: SXMI, XMI and all files.
        string sxmiFilter = LocalizationService.Localize("FileFormat_SXMI");
        string xmiFilter = LocalizationService.Localize("FileFormat_XMI");
        string allFilesFilter = LocalizationService.Localize("FileFormat_AllFiles");

        // FilterIndex is 1-based, so an encrypted model preselects the SXMI entry (1) and an
        // unencrypted one the XMI entry (2).
        Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog
        {
          RestoreDirectory = true,
          Filter = $"{sxmiFilter} (*.sxmi)|*.sxmi|{xmiFilter} (*.xmi)|*.xmi|{allFilesFilter} (*.*)|*.*",
          FilterIndex = model.IsEncrypted ? 1 : 2
        };

        // ShowDialog returns a nullable bool; on cancel nothing in the model changes.
        if (saveFileDialog.ShowDialog() == true)
        {
          // The path is stored before the rights check, so it is kept even when the chosen format
          // is then refused.
          model.FilePath = saveFileDialog.FileName;

          // Either signal marks SXMI: "org.sxmi" saved under the XMI filter (index 2) is SXMI, and
          // "org.xmi" saved under the SXMI filter (index 1) is also SXMI. The extension comparison
          // is case-sensitive, so ".SXMI" under index 2 is treated as XMI.
          bool isSxmiSelected = saveFileDialog.FilterIndex == 1 ||
              System.IO.Path.GetExtension(saveFileDialog.FileName) == ".sxmi";

          // Each format has its own right; the export is allowed only if the right for the format
          // actually chosen is held.
          if ((isSxmiSelected && model.HasSxmiExportRights) ||
              (!isSxmiSelected && model.HasXmiExportRights))
          {
            model.CanExportSxmiOrXmi = true;
            // IsEncrypted follows the chosen format only when allowed; when refused it keeps its
            // previous value.
            model.IsEncrypted = isSxmiSelected;
          }
          else
          {
            model.CanExportSxmiOrXmi = false;
          }
        }
      }

      private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
      {
        // Cancel Dialog close if Export is still running
        if (this.DataContext is ExportOrganizationDialogModel model && model.IsExportInProgress)
          e.Cancel = true;
      }

      /// <summary>
      /// Unchecking encryption asks the user to confirm; answering No turns IsEncrypted back on
      /// through the model.
      /// </summary>
      private void IsEncrypted_Unchecked(object sender, RoutedEventArgs e)
      {
        if (this.DataContext is not ExportOrganizationDialogModel model)
          return;

        if (!ConfirmUnsecureExport(model))
          model.IsEncrypted = true;
      }

      private bool ConfirmUnsecureExport(ExportOrganizationDialogModel dialogModel)
      {
        string message = LocalizationService.Localize("ExportOrganizationDialog_ConfirmUnsecureExport_Message");
        string caption = LocalizationService.Localize("ExportOrganizationDialog_ConfirmUnsecureExport_Caption");

        // Returns true only for Yes; closing the box any other way counts as No.
        return MessageBox.Show(
          message,
          caption,
          MessageBoxButton.YesNo,
          MessageBoxImage.Warning) == MessageBoxResult.Yes;
      }

      /// <summary>
      /// <see cref="System.Windows.Window.OnClosed"/>
      /// </summary>
      protected override void OnClosed(System.EventArgs e)
      {
        // After the base close logic runs, the dialog's view model and its children are removed
        // from the factory, so the model should not be reused after the window closes.
        base.OnClosed(e);

        ViewModelFactory.RemoveViewModelInstanceFromFactory(this.DataContext as ViewModel, withChildren: true);
      }
    }

    /// <summary>
    /// Dialog for import of project components from cloud storage.
    /// </summary>
    public partial class ImportProjectComponentsFromCloudDialog : Window
    {
      /// <summary>
      /// Constructor.
      /// </summary>
      public ImportProjectComponentsFromCloudDialog()
      {
        InitializeComponent();
      }

      /// <summary>
      /// Event handler when click one component to import.
      /// Shows build-in description of component.
      /// </summary>
      /// <param name="sender">Sender of event.</param>
      /// <param name="e">Event arguments.</param>
      private void AvailablProjectComponentsFromCloudStorageListBox_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
      {

        // Any failure in checking, downloading or parsing is reported to the output window and the
        // error log instead of escaping the selection handler; the preview then keeps whatever it
        // showed before.
        try
        {
          var selectedProjectComponent = AvailableProjectComponentsFromCloudStorageListBox.SelectedItem as AvailableProjectComponentFromCloudStorageViewModel;

          // With no component selected, the preview is cleared to a blank page.
          if (selectedProjectComponent == null)
          {
            SelectedProjectComponentFromCloudStoragePreviewContainer.Navigate("about:blank");
            return;
          }

          System.UriBuilder detailsUrlBuilder;

          // Adds TLS 1.2 to the process-wide protocol set without removing any protocols already
          // enabled, before the accessibility checks below. This setting affects every later
          // request in the process.
          System.Net.ServicePointManager.SecurityProtocol |= System.Net.SecurityProtocolType.Tls12;

          string standardMetaUrl = $"{selectedProjectComponent.BaseUrl}/Description.html";

          string determinedMetaUrl;

          // Only the en-US culture tries the English description first, checked with a HEAD
          // request, and falls back to Description.html if it is not reachable. Every other
          // culture goes straight to Description.html.
          if (Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization.LocalizationManager.Instance.CurrentCulture.IetfLanguageTag == "en-US")
          {
            determinedMetaUrl = $"{selectedProjectComponent.BaseUrl}/Description_en.html";

            if (!IsUrlAccessible(determinedMetaUrl))
              determinedMetaUrl = standardMetaUrl;
          }
          else
          {
            determinedMetaUrl = standardMetaUrl;
          }

          // The chosen URL is checked again, so an unreachable standard page leads to a blank
          // preview rather than an exception.
          if (IsUrlAccessible(determinedMetaUrl))
          {
            detailsUrlBuilder = new System.UriBuilder(determinedMetaUrl);
            HtmlAgilityPack.HtmlWeb web = new HtmlAgilityPack.HtmlWeb();
            HtmlAgilityPack.HtmlDocument htmlDoc = web.Load(detailsUrlBuilder.ToString());
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // HtmlAgilityPack returns null, not an empty collection, when no node matches, hence
            // the null checks throughout.
            var metaDataNode = htmlDoc.DocumentNode.SelectNodes("//meta");
            if (metaDataNode != null)
            {
              foreach (var item in metaDataNode)
              {
                var attribute = item.Attributes.FirstOrDefault(a => a.Name == "content");

                if (attribute != null)
                {
                  // A content value such as "0; url=//x/y.html" splits into "0" and
                  // "url=//x/y.html"; only a part starting with "url=//" without a scheme is
                  // taken.
                  var quickLoadUrl = attribute.Value.Split(new string[] { "; " }, System.StringSplitOptions.RemoveEmptyEntries).FirstOrDefault(s => s.StartsWith("url=//"));

                  if (!string.IsNullOrEmpty(quickLoadUrl))
                  {
                    // Drops the four characters of "url=" and prefixes the scheme of the description
                    // page, so the page is loaded from "scheme://host/page.html". Only the first
                    // matching meta tag is followed.
                    htmlDoc = web.Load(detailsUrlBuilder.Scheme + ":" + quickLoadUrl.Remove(0, 4));
                    break;
                  }
                }
              }
            }

            // Header and footer only receive the "hidden" class; SelectSingleNode affects just the
            // first match of each.
            HtmlAgilityPack.HtmlNode mainHeaderNode = htmlDoc.DocumentNode.SelectSingleNode("//header");

            if (mainHeaderNode != null)
              mainHeaderNode.AddClass("hidden");

            HtmlAgilityPack.HtmlNode mainFooterNode = htmlDoc.DocumentNode.SelectSingleNode("//footer");

            if (mainFooterNode != null)
              mainFooterNode.AddClass("hidden");

            // contains() matches the substring anywhere in the class attribute, so longer class
            // names containing this text are hidden as well.
            HtmlAgilityPack.HtmlNodeCollection productlineClientHiddenNodes = htmlDoc.DocumentNode.SelectNodes("//*[contains(@class,'ProductlineClientHidden')]");

            if (productlineClientHiddenNodes != null && productlineClientHiddenNodes.Any())
            {
              foreach (HtmlAgilityPack.HtmlNode hiddenNode in productlineClientHiddenNodes)
              {
                hiddenNode.AddClass("hidden");
              }
            }

            // Scripts are removed rather than hidden, so the preview shows only static markup.
            HtmlAgilityPack.HtmlNodeCollection scriptNodes = htmlDoc.DocumentNode.SelectNodes("//script");

            if (scriptNodes != null && scriptNodes.Any())
            {
              foreach (HtmlAgilityPack.HtmlNode scriptNode in scriptNodes)
              {
                scriptNode.Remove();
              }
            }

            HtmlAgilityPack.HtmlNode pageContainerNode = htmlDoc.DocumentNode.SelectSingleNode("//div[@id='page-container']");

            if (pageContainerNode != null)
              pageContainerNode.AddClass("no-padding");

            // Only the outer HTML of the html element is kept, so anything outside it, such as a
            // doctype, is dropped. Without an html element, an empty string is shown.
            HtmlAgilityPack.HtmlNode rootNode = htmlDoc.DocumentNode.SelectSingleNode("//html");

            if (rootNode != null)
              sb.AppendLine(rootNode.OuterHtml);

            string previewHtml = sb.ToString();

            SelectedProjectComponentFromCloudStoragePreviewContainer.NavigateToString(previewHtml);
          }
          else
          {
            SelectedProjectComponentFromCloudStoragePreviewContainer.Navigate("about:blank");
          }
        }
        catch (System.Exception ex)
        {
          OutputProvider.Instance.AddMessage(Ixtevo.RiaFramework.RiaServiceInterface.MessageType.Error, ex.Message);
          ErrorProvider.Instance.LogError(ex.Message, ex);
        }
      }

      /// <summary>
      /// Checks given URL is valid and accessible.
      /// </summary>
      /// <param name="url">Given URL to check.</param>
      /// <returns>If true than URL is accesible.</returns>
      private bool IsUrlAccessible(string url)
      {
        // Only a 200 response counts as accessible. Errors that make GetResponse throw, such as
        // non-success statuses, unreachable hosts or malformed URLs, are swallowed and return
        // false.
        try
        {
          var request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);
          request.Method = "HEAD";

          // The response is disposed so the HEAD request's connection is released.
          using (var response = request.GetResponse() as System.Net.HttpWebResponse)
          {
            return response != null && response.StatusCode == System.Net.HttpStatusCode.OK;
          }
        }
        catch (System.Exception)
        {
          return false;
        }
      }

      /// <summary>
      /// Prevents closing the dialog while an import is running.
      /// </summary>
      /// <param name="sender">Sender of event.</param>
      /// <param name="e">Event arguments.</param>
      private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
      {
        // Cancel Dialog close if Import is still running
        if (this.DataContext is ImportProjectComponentsFromCloudStorageDialogModel model && model.IsImportInProgress)
          e.Cancel = true;
      }
    }
  }

  namespace Dialogs
  {
    /// <summary>
    /// Dialog for updating all variants of a dataModelEntityVariant.
    /// </summary>
    public partial class UpdateOrganizationTemplateVariantDialog : Window
    {
      /// <summary>
      /// Constructor.
      /// </summary>
      public UpdateOrganizationTemplateVariantDialog()
      {
        InitializeComponent();
      }

      private void OnOk(object sender, RoutedEventArgs e)
      {
        this.DialogResult = true;
      }

      /// <summary>
      /// This mirrors the project dialog but selects organizations; it reads the model from the
      /// tree view's own DataContext.
      /// </summary>
      private void TreeView_SelectionChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
      {
        if (sender is not TreeView treeView)
          return;

        if (treeView.DataContext is not UpdateOrganizationTemplateVariantDialogModel model)
          return;

        UpdateOrganizationTemplateOrganizationViewModel organizationViewModel = treeView.SelectedItem as UpdateOrganizationTemplateOrganizationViewModel;

        // The null-conditional gives null for non-organization nodes or an empty selection,
        // clearing the selected id.
        model.SelectedOrganizationId = organizationViewModel?.EntityId;
      }

      private void OnSelectedItemChanged(object sender, System.EventArgs e)
      {
        if (this.DataContext is not UpdateOrganizationTemplateVariantDialogModel model)
          return;

        // It uses the window's DataContext and only triggers the model's validity re-evaluation.
        model.ForceValidityCheck();
      }
    }
  }

}
