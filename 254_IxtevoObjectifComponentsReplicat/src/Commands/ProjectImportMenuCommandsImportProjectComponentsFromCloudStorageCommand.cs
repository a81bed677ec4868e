/*
 * Opens the dialog for importing project components from cloud storage and fills it with the
 * components found there. The storage is queried with a prefix built from the running product's
 * name and major.minor version, and the Key elements of the XML reply are filtered down to direct
 * child folder names. Each name becomes an item whose BaseUrl points at that folder, which the
 * import command later uses to download Component.sxmi. The command is available only to database
 * administrators or project admins who also hold the rights to import process components.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Xml;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Net;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Commands
{
    [CommandContextAttribute("Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.ProjectImportMenuViewModel")]
    [CommandPositionAttribute(200)]
    [CommandRequiredAccessRightAttribute(AccessKind.Read)]
    public class ProjectImportMenuCommandsImportProjectComponentsFromCloudStorageCommand
      : ProceedToNextViewCmd<ViewModel, ImportProjectComponentsFromCloudStorageDialogModel>
    {
        /// <summary>
        /// Storage root address; it ends in a slash, so the product prefix and key are appended
        /// without a separator.
        /// </summary>
        private const string PROJECTCOMPONENT_URL = "https://s3.eu-central-1.amazonaws.com/components.example/";

        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_IMPORT_PROCESS_COMPONENTS
          = ExportImportRights.ImportProcessComponentsFromCatalog;

        public override string Name
        {
            // The menu label comes from the base name, adjusted by the backstage service for the
            // project stereotype.
            get { return BackstageMenuCommandService.BuildCommandNameConsideringProjectStereoType(base.Name); }
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The wait cursor covers the synchronous storage query and is reset just before the
            // modal dialog opens.
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(CreateProjectViewModel));
            var dialogModel = new ImportProjectComponentsFromCloudStorageDialogModel();
            // The dialog is owned by the entity of the menu's context view model.
            dialogModel.InitNew(contextViewModel.EntityId, null);

            IEnumerable<AvailableProjectComponentFromCloudStorageViewModel> availableProjectComponents
              = QueryAvailableProjectComponents();
            RefreshAvailableProjectComponents(dialogModel, availableProjectComponents);

            ViewModelService.CursorService.ResetOverrideCursor();
            ViewModelService.ViewService.ShowDialog(dialogModel, contextView);
        }

        internal static IEnumerable<AvailableProjectComponentFromCloudStorageViewModel> QueryAvailableProjectComponents()
        {
            string productName;
            Version productVersion;
            // If the product info cannot be read, an empty list is returned, so the dialog opens
            // with nothing to choose.
            if (!GetProductInfo(out productName, out productVersion))
            {
                OutputProvider.Instance.AddMessage(RiaFramework.RiaServiceInterface.MessageType.Error, "Failed to read product info.");
                return Enumerable.Empty<AvailableProjectComponentFromCloudStorageViewModel>();
            }

            // Only major and minor are used, e.g. product "Foo" version 3.7 gives the prefix
            // "Foo/3.7/", so all builds of one minor release share one folder.
            string productPrefix = string.Format("{0}/{1}.{2}/", productName, productVersion.Major, productVersion.Minor);

            var availableProjectComponents = new List<AvailableProjectComponentFromCloudStorageViewModel>();

            try
            {
                // The request asks for at most 3000 keys under the prefix; EscapeUriString
                // percent-encodes characters such as spaces in the product name.
                string request = Uri.EscapeUriString(string.Format("{0}?prefix={1}&max-keys=3000", PROJECTCOMPONENT_URL, productPrefix));
                OutputProvider.Instance.LogInfo(string.Format("AvailableProjectComponentsFromCloudStorageViewModel -> QueryAvailableProjectComponents -> URL: {0}", request));

                string xmlSrting = DownloadString(request);
                OutputProvider.Instance.LogInfo(xmlSrting);

                // With XmlResolver set to null, no external DTDs or entities are fetched while the
                // reply is parsed.
                var doc = new XmlDocument { XmlResolver = null };
                doc.LoadXml(xmlSrting);
                if (doc.DocumentElement != null)
                {
                    // Trace for prefix "Foo/3.7/": key "Foo/3.7/Risk/" becomes "Risk/" and then
                    // "Risk" and is kept; "Foo/3.7/Risk/Component.sxmi" still contains "/" and is
                    // dropped; "Foo/3.7/" becomes empty and is dropped. Only folder names directly
                    // under the prefix remain.
                    foreach (string key in doc.DocumentElement.GetElementsByTagName("Key")
                                              .Cast<XmlNode>()
                                              .Select(node => node.InnerText)
                                              .Where(key => key.StartsWith(productPrefix))
                                              .Select(key => key.Replace(productPrefix, "").TrimEnd('/'))
                                              .Where(key => !string.IsNullOrEmpty(key))
                                              .Where(key => !key.Contains("/")))
                    {
                        var availableProjectComponent = new AvailableProjectComponentFromCloudStorageViewModel();
                        availableProjectComponent.InitNew(null);
                        availableProjectComponent.Name = key;
                        // BaseUrl is storage root + prefix + name with no trailing slash, e.g.
                        // root followed by "Foo/3.7/Risk".
                        availableProjectComponent.BaseUrl = string.Format("{0}{1}{2}", PROJECTCOMPONENT_URL, productPrefix, key);

                        availableProjectComponents.Add(availableProjectComponent);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any download or parse error is reported and the items collected so far are still
                // returned, which may be an empty list.
                ErrorProvider.Instance.AddError(ex);
            }

            return availableProjectComponents;
        }

        internal static void RefreshAvailableProjectComponents(ImportProjectComponentsFromCloudStorageDialogModel dialogModel, IEnumerable<AvailableProjectComponentFromCloudStorageViewModel> availableProjectComponents)
        {
            foreach (AvailableProjectComponentFromCloudStorageViewModel availableProjectComponent in availableProjectComponents)
            {
                // Items are added one at a time through the dialog model's own method rather than
                // by replacing its collection.
                dialogModel.AddItemToAvailableProjectComponentsFromCloudStorage(availableProjectComponent);
            }
        }

        private static bool GetProductInfo(out string productName, out Version productVersion)
        {
            FileVersionInfo fileVersionInfo = GetProductFileVersionInfo();
            // FileDescription is used when the assembly has no ProductName.
            productName = !string.IsNullOrEmpty(fileVersionInfo.ProductName)
                            ? fileVersionInfo.ProductName
                            : fileVersionInfo.FileDescription;
            productVersion = new Version(fileVersionInfo.ProductMajorPart, fileVersionInfo.ProductMinorPart);

            return true;
        }

        private static FileVersionInfo GetProductFileVersionInfo()
        {
            Assembly assemblyInfo = Assembly.GetEntryAssembly();
            // GetEntryAssembly can return null, e.g. when the code is hosted by unmanaged code, so
            // the assembly holding this code is used instead.
            if (assemblyInfo == null)
            {
                assemblyInfo = Assembly.GetExecutingAssembly();
            }

            return FileVersionInfo.GetVersionInfo(assemblyInfo.Location);
        }

        public static string DownloadString(string address)
        {
            string result;
            using (var webClient = new System.Net.WebClient())
            {
                // Blocks until the whole reply has been read as a string; errors are thrown to the
                // caller.
                result = webClient.DownloadString(address);
            }

            return result;
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            // Because && binds tighter than ||, this reads as (active user is a database
            // administrator, or current user is project admin in context) and the
            // import-process-components right is held.
            return (ApplicationService.ActiveDatabaseUser != null
                    && ApplicationService.ActiveDatabaseUser.IsAdministrator
                    || WorkspaceService.CurrentUserIsProjectAdminInContext())
                   && ExportImportRightsService.HasNecessaryExportImportRights(NECESSARY_EXPORT_IMPORT_RIGHTS_IMPORT_PROCESS_COMPONENTS);
        }

        public override bool IsAdministrativeCommand
        {
            get { return true; }
        }
    }
}
