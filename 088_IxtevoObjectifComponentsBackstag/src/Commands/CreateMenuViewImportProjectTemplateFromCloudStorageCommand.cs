/*
 * Opens the dialog for importing a template project from cloud storage. Execute forces a wait
 * cursor, builds the dialog model through QueryViewModelToProceed, resets the cursor and shows the
 * dialog. To build the model, QueryAvailableProjects reads the product name and version from the
 * entry assembly. It downloads the bucket's XML key listing and turns each folder under the
 * version prefix into a project entry. RefreshAvailableTemplates then copies those entries into
 * the dialog model. Both helpers are static and take the project kind or dialog model as
 * arguments, so they do not depend on this command's state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(400)]
    [CommandRequiredAccessRight( AccessKind.Read )]
    public partial class CreateMenuViewImportProjectTemplateFromCloudStorageCommand : ProceedToNextViewCmd
        <CreateMenuViewModel, ImportProjectFromCloudStorageDialogModel>
	{
		/// <summary>
		/// These are the base addresses of the two buckets. Each ends in a slash, so the prefix and
		/// folder name can be appended directly when building both the listing request and each
		/// project's BaseUrl.
		/// </summary>
		private const String TEMPLATE_URL = "https://s3.eu-central-1.amazonaws.com/templates.vendor.example/";
		private const String TUTORIAL_URL = "https://s3.eu-central-1.amazonaws.com/tutorials.vendor.example/";

		#region Public Methods

		public override void Execute(	CreateMenuViewModel contextViewModel
									,	object contextView )
        {
            ShowImportProjectTemplateFromCloudStorageDialog( contextViewModel, contextView );
		}

        #endregion Public Methods

        #region Private Methods

        private void ShowImportProjectTemplateFromCloudStorageDialog( CreateMenuViewModel contextViewModel, object contextView )
        {
            // QueryViewModelToProceed makes a synchronous network request, so the wait cursor
            // covers that time. The cursor is reset before ShowDialog, so the dialog does not open
            // under it.
            ViewModelService.CursorService.StronglyOverrideCursor( CursorState.Wait, typeof( ImportProjectFromCloudStorageDialogModel ) );

            ImportProjectFromCloudStorageDialogModel newViewModel = QueryViewModelToProceed( contextViewModel );

            ViewModelService.CursorService.ResetOverrideCursor();

            ViewModelService.ViewService.ShowDialog( newViewModel, contextView );
        }

        /// <summary>
        /// Builds a fresh dialog model marked as a template import. The empty stereo type name
        /// lists every template folder for the product version. The filled model is registered with
        /// ViewModelCache before it is returned.
        /// </summary>
        public override ImportProjectFromCloudStorageDialogModel QueryViewModelToProceed( CreateMenuViewModel contextViewModel )
        {
            var viewModelToProceed = new ImportProjectFromCloudStorageDialogModel();

            viewModelToProceed.InitNew( null );

            viewModelToProceed.ProjectKindToImport = ProjectKind.TemplateProject;
            var availableProjects = QueryAvailableProjects(
                ProjectKind.TemplateProject,
                ""
            );

            RefreshAvailableTemplates( viewModelToProceed, availableProjects );

            ViewModelCache.CacheViewModel( viewModelToProceed );

            return viewModelToProceed;
        }

        public override bool IsAdministrativeCommand
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Replaces the dialog's list instead of appending to it. Clearing first means a second
        /// call with a new listing leaves no stale entries. An empty sequence leaves the dialog
        /// with no entries.
        /// </summary>
        internal static void RefreshAvailableTemplates
        ( 
            ImportProjectFromCloudStorageDialogModel dialogModel,
            IEnumerable<AvailableProjectFromCloudStorageViewModel> availableTemplates
        )
        {
            dialogModel.ClearAvailableProjectsFromCloudStorage();
            foreach( var availableTemplate in availableTemplates )
                dialogModel.AddItemToAvailableProjectsFromCloudStorage(availableTemplate);
        }        

        /// <summary>
        /// Lists the projects of the given kind kept in cloud storage for the running product's
        /// major.minor version: tutorials from the tutorial bucket, templates from the template
        /// bucket. A stereo type name narrows the listing to that stereo type's folder; an empty one
        /// lists every folder under the version. When the request fails, the error is reported and
        /// the entries read so far are returned.
        /// </summary>
        public static IEnumerable<AvailableProjectFromCloudStorageViewModel> QueryAvailableProjects( ProjectKind projectKind, string stereoTypeName )
        {
            string productName;
            Version productVersion;
            GetProductInfo( out productName, out productVersion );

            // Only ProjectKind.Tutorial selects the tutorial bucket; every other kind, including
            // TemplateProject, uses the template bucket.
            string baseUrl = projectKind == ProjectKind.Tutorial ? TUTORIAL_URL : TEMPLATE_URL;
            // For example, product name "Product", version 4.2 and stereo type "Sys" give
            // "Product/4.2/Sys/". An empty stereo type gives "Product/4.2/". The prefix always
            // ends in a slash.
            string productPrefix = string.Format( "{0}/{1}.{2}/{3}", productName, productVersion.Major, productVersion.Minor,
                string.IsNullOrEmpty( stereoTypeName ) ? "" : stereoTypeName + "/" );

            var availableProjects = new List<AvailableProjectFromCloudStorageViewModel>();

            try
            {
                // Only one request is made, so at most 3000 keys are read. EscapeUriString encodes
                // characters such as spaces in the product or stereo type name.
                string request = Uri.EscapeUriString( string.Format( "{0}?prefix={1}&max-keys=3000", baseUrl, productPrefix ) );
                // With XmlResolver set to null, loading the listing resolves no external DTDs or
                // entities.
                var doc = new XmlDocument { XmlResolver = null };
                doc.LoadXml( DownloadString( request ) );

                // Each direct child folder under the prefix is one project; deeper keys such as
                // "Demo/Template.sxmi" are skipped, so each project is listed once.
                foreach ( string key in doc.GetElementsByTagName( "Key" )
                                           .Cast<XmlNode>()
                                           .Select( node => node.InnerText )
                                           .Where( key => key.StartsWith( productPrefix ) )
                                           .Select( key => key.Substring( productPrefix.Length ).TrimEnd( '/' ) )
                                           .Where( key => key.Length != 0 && !key.Contains( "/" ) )
                                           .Distinct() )
                {
                    var availableProject = new AvailableProjectFromCloudStorageViewModel();
                    availableProject.InitNew( null );
                    availableProject.Name = key;
                    // BaseUrl has no trailing slash. For example, prefix "Product/4.2/" and folder
                    // "Demo" give the bucket address followed by "Product/4.2/Demo".
                    availableProject.BaseUrl = baseUrl + productPrefix + key;
                    availableProject.ProjectKindToImport = projectKind;
                    availableProjects.Add( availableProject );
                }
            }
            catch ( Exception ex )
            {
                // Exceptions from the download, the XML parsing or the loop are not passed on to
                // the caller. A failed download therefore yields an empty list.
                ErrorProvider.Instance.AddError( ex );
            }

            return availableProjects;
        }

        private static bool GetProductInfo(out string productName, out Version productVersion)
        {
            FileVersionInfo productVersionInfo = GetProductFileVersionInfo();
            // The ProductName from the assembly's version resource is preferred; FileDescription
            // is used when ProductName is null or empty.
            productName = !string.IsNullOrEmpty(productVersionInfo.ProductName) ? productVersionInfo.ProductName : productVersionInfo.FileDescription;
            // Only the major and minor parts are kept. Builds that differ only in build or
            // revision number therefore read the same storage folder.
            productVersion = new Version(productVersionInfo.ProductMajorPart, productVersionInfo.ProductMinorPart);

            return true;
        }

        private static FileVersionInfo GetProductFileVersionInfo()
        {
            // GetEntryAssembly can return null, for example when the code is called from unmanaged
            // code. In that case the assembly running this code supplies the version information.
            Assembly assembly = Assembly.GetEntryAssembly();
            if (assembly == null)
                assembly = Assembly.GetExecutingAssembly();

            return FileVersionInfo.GetVersionInfo(assembly.Location);
        }

        /// <summary>
        /// Downloads synchronously and disposes the WebClient once the string is read. Network
        /// errors propagate to the caller; QueryAvailableProjects catches them.
        /// </summary>
        public static string DownloadString( string address)
        {
            string s;
            using (WebClient client = new WebClient())
            {
                s = client.DownloadString(address);
                return s;
            }
        }


        #endregion Private Methods

        #region CheckForCommandExecutability...

        /// <summary>
        /// Requires a context model, an existing ApplicationService instance and an active user who
        /// is a database or organisation admin. The &amp;&amp; chain short-circuits, so the admin
        /// flag is read only after the instance check succeeds.
        /// </summary>
        public override bool IsVisible( CreateMenuViewModel contextViewModel )
        {
			return contextViewModel != null
				&& ApplicationService.Instance != null
                && ApplicationService.IsActiveUserDatabaseOrOrgAdmin;
        }

        #endregion
    }
}
