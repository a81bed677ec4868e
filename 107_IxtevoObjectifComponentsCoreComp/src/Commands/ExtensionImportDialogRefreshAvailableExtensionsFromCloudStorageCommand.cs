/*
 * Lists the extensions in cloud storage that match the running product's name and major.minor
 * version, and fills the import dialog's list with them. The query downloads an XML key listing
 * from the storage URL under a prefix. It keeps only the keys that name a direct child folder, and
 * it builds one view model per folder, with a BaseUrl that the import command later uses.
 * BeginExecute runs the query on a worker task and updates the list on the calling synchronization
 * context.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using System.Xml;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
  [CommandPosition(900)]
  [CommandRequiredAccessRight(AccessKind.Read)]
  public class ExtensionImportDialogRefreshAvailableExtensionsFromCloudStorageCommand : ViewModelCommand<ExtensionImportDialogModel>, IAsyncViewModelCommand
  {
    /// <summary>
    /// The synchronous path queries and refreshes on the caller's thread.
    /// </summary>
    public override void Execute(ExtensionImportDialogModel contextViewModel, object contextView)
    {
      var availableExtensions = QueryAvailableExtensions(contextViewModel);
      RefreshAvailableExtensions(contextViewModel, availableExtensions);
    }

    const string EXTENSION_URL = "https://extensions.vendor.example/";

    IEnumerable<ExtensionFromCloudStorageViewModel> QueryAvailableExtensions(ExtensionImportDialogModel contextViewModel)
    {
      if (!GetProductInfo(out string productName, out Version productVersion))
      {
        OutputProvider.Instance.AddMessage(Ixtevo.RiaFramework.RiaServiceInterface.MessageType.Error, "Failed to read product info.");
        return Enumerable.Empty<ExtensionFromCloudStorageViewModel>();
      }

      // For example, product "Foo" at version 2.3 gives the prefix "Foo/2.3/".
      var productPrefix = $"{productName}/{productVersion.Major}.{productVersion.Minor}/";

      var availableExtensions = new List<ExtensionFromCloudStorageViewModel>();
      try
      {
        // The listing asks for up to 3000 keys under the prefix. The response is parsed as XML and
        // its Key elements are read.
        var response = DownloadString(Uri.EscapeUriString($"{EXTENSION_URL}?prefix={productPrefix}&max-keys=3000"));

        XmlDocument doc = new XmlDocument();
        doc.LoadXml(response);
        if (doc.DocumentElement != null)
        {
          // For example, the key "Foo/2.3/Bar/" becomes "Bar" and is kept, while
          // "Foo/2.3/Bar/Extension.zip" becomes "Bar/Extension.zip" and is dropped because it
          // still contains a slash.
          var extensionNames = doc.DocumentElement.GetElementsByTagName("Key")
              .Cast<XmlNode>()
              .Select(node => node.InnerText)
              .Where(key => !string.IsNullOrEmpty(key))
              .Where(key => key.StartsWith(productPrefix))
              .Select(key => key.Replace(productPrefix, "").TrimEnd('/'))
              .Where(key => !key.Contains("/"));

          foreach (var extensionName in extensionNames)
          {
            var extension = new ExtensionFromCloudStorageViewModel();
            extension.InitNew();
            extension.Name = extensionName;
            // For example, this gives ".../Foo/2.3/Bar". The import command appends
            // "/Extension.zip" to this URL to download the archive.
            extension.BaseUrl = $"{EXTENSION_URL}{productPrefix}{extensionName}";

            availableExtensions.Add(extension);
          }
        }
      }
      catch (Exception ex)
      {
        ErrorProvider.Instance.AddError(ex);
      }

      return availableExtensions;
    }

    void RefreshAvailableExtensions(ExtensionImportDialogModel contextViewModel, IEnumerable<ExtensionFromCloudStorageViewModel> availableExtensions)
    {
      // The list is cleared before refilling, so an empty result leaves the list empty.
      contextViewModel.ClearAvailableExtensionsFromCloudStorage();
      foreach (var availableExtension in availableExtensions)
      {
        contextViewModel.AddItemToAvailableExtensionsFromCloud(availableExtension);
      }
    }

    public void BeginExecute(ViewModel contextViewModel, object contextView)
    {
      IsWorking = true;
      // Only the network query runs on the worker task. The list update happens in the
      // continuation.
      var task = Task<IEnumerable<ExtensionFromCloudStorageViewModel>>.Factory.StartNew(() =>
      {
        return QueryAvailableExtensions((ExtensionImportDialogModel)contextViewModel);
      });
      // FromCurrentSynchronizationContext captures the caller's context, which is normally the UI
      // thread, so RefreshAvailableExtensions changes the dialog's collection there. It throws if
      // the caller has no synchronization context.
      task.ContinueWith((t) =>
      {
        if (task.IsFaulted && task.Exception != null)
        {
          foreach (var exception in task.Exception.InnerExceptions)
          {
            ErrorProvider.Instance.AddError(exception);
          }
        }
        else
        {
          RefreshAvailableExtensions((ExtensionImportDialogModel)contextViewModel, t.Result);
        }

        IsWorking = false;
      }, TaskScheduler.FromCurrentSynchronizationContext());
    }

    private static bool GetProductInfo(out string productName, out Version productVersion)
    {
      var fvi = GetProductFileVersionInfo();
      // FileDescription is used when ProductName is empty. Only the major and minor parts of the
      // product version are kept.
      productName = !string.IsNullOrEmpty(fvi.ProductName) ? fvi.ProductName : fvi.FileDescription;
      productVersion = new Version(fvi.ProductMajorPart, fvi.ProductMinorPart);
      return true;
    }

    private static FileVersionInfo GetProductFileVersionInfo()
    {
      // GetEntryAssembly can return null, for example when called from unmanaged code, so the
      // executing assembly is used instead.
      var entryAssembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
      return FileVersionInfo.GetVersionInfo(entryAssembly.Location);
    }

    public static string DownloadString(string address)
    {
      string content;
      using (WebClient wc = new WebClient())
        content = wc.DownloadString(address);
      return content;
    }
  }
}
