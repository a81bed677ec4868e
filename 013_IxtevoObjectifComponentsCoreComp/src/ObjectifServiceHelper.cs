/*
 * Builds a service's per-version folder as CommonApplicationData\{COMPANY_NAME}\{product
 * name}\{major}.{minor}\{serviceFolder}.
 */
using Ixtevo.Objectif.Components.UtilsComponent.Constants;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreCommon
{
    public static class ObjectifServiceHelper
    {
        public static string GetServiceTargetPath(string serviceFolder)
        {
            string applicationDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

            // The version parts and product name come from the assembly containing this code, so
            // product version 5.2 with "ObjectifExtensionService" ends in
            // ...\5.2\ObjectifExtensionService; the company name comes from a constant instead.
            var fileVersionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            var version = $"{fileVersionInfo.ProductMajorPart}.{fileVersionInfo.ProductMinorPart}";
            var productName = fileVersionInfo.ProductName;
            var companyName = UtilsComponent.Constants.MSBuild.SETTINGS.COMPANY_NAME;

            var targetPath = Path.Combine(applicationDataPath, companyName, productName, version, serviceFolder);
            return targetPath;
        }

        private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(ObjectifServiceHelper));
    }
}
