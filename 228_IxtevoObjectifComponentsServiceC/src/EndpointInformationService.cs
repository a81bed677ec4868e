/*
 * Finds service configuration files and turns each one into an EndpointInformation. The
 * parameterless overload scans a machine-wide folder, and the single-file overload wraps one path.
 * Both go through the list overload, which loads each file as XML, passes it to
 * ServiceConfigFileReader and stamps the file's base name as ServiceIdentifier. Folder paths are
 * built from CommonApplicationData, SETTINGS.COMPANY_NAME and the executing assembly's version
 * resource.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.UtilsComponent.Constants.MSBuild;
using System.Xml;

namespace Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions
{
    public static class EndpointInformationService
    {
        private const string SERVICE_CONFIGURATIONS_FOLDER = "ServiceConfigurations";
        private const string SERVICE_RESOURCES_FOLDER = "Resources";
        public const string CONFIG_FILE_EXTENSION = "config";

        public static IEnumerable<EndpointInformation> GetWebServiceConfigurations()
        {
            var serviceConfigurationsPath = GetServiceConfigurationsPath();

            // A missing folder yields an empty list rather than an exception.
            if (!Directory.Exists(serviceConfigurationsPath))
            {
                return new List<EndpointInformation>();
            }

            // Only *.config files directly inside the folder are read; subfolders are ignored.
            return GetWebServiceConfigurations(Directory.GetFiles(serviceConfigurationsPath, string.Format("*.{0}", CONFIG_FILE_EXTENSION),
                                                                  SearchOption.TopDirectoryOnly));
        }

        public static EndpointInformation GetWebServiceConfiguration(string configFile)
        {
            // FirstOrDefault returns null when the file was skipped or failed to parse.
            return GetWebServiceConfigurations(new[] {configFile}).FirstOrDefault();
        }

        public static IEnumerable<EndpointInformation> GetWebServiceConfigurations(IEnumerable<string> configFiles)
        {
            var endpointInformations = new List<EndpointInformation>();

            foreach (var configFile in configFiles)
            {
                string name = Path.GetFileNameWithoutExtension(configFile);
                // A path like "x\.config" has an empty base name and is skipped.
                if (string.IsNullOrEmpty(name))continue;

                // The open sits outside the try, so a missing or locked file throws to the caller
                // and ends the whole loop; FileShare.Read still lets other readers open the file.
                using (var fileStream = new FileStream(configFile, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    try
                    {
                        XmlDocument document = new XmlDocument();
                        document.Load(fileStream);

                        var endpointInformation = ServiceConfigFileReader.GetWebServiceConfiguration(document);
                        // Overwrites whatever the reader set: "Main.config" gives the identifier
                        // "Main".
                        endpointInformation.ServiceIdentifier = name;
                        endpointInformations.Add(endpointInformation);
                    }
                    catch (Exception ex)
                    {
                        // Parse and reader errors are only traced, so the result can hold fewer
                        // items than there were input files.
                        Trace.TraceError(ex.Message);
                    }
                }
            }

            return endpointInformations;
        }

        public static string GetServiceConfigurationsPath()
        {
            string specialFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            var thisVersionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            // Product version 5.2.x gives the folder name "5.2".
            string versionFolder = string.Format("{0}.{1}", thisVersionInfo.ProductMajorPart, thisVersionInfo.ProductMinorPart);
            var productName = thisVersionInfo.ProductName;
            var companyName = SETTINGS.COMPANY_NAME;

            return Path.Combine(specialFolder, companyName, productName, versionFolder, SERVICE_CONFIGURATIONS_FOLDER);
        }

        /// <summary>
        /// Unlike the configurations path, this one has no version folder.
        /// </summary>
        public static string GetServiceResourcesPath()
        {
            string specialFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string productName = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductName;
            var companyName = SETTINGS.COMPANY_NAME;
            return Path.Combine(specialFolder, companyName, productName, SERVICE_RESOURCES_FOLDER);
        }
    }
}
