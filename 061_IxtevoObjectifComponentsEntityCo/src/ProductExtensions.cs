/*
 * Reads the product name and version from the file version resource of the executing assembly, the
 * one containing this class.
 */
using System.Diagnostics;
using System.Reflection;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    public static class ProductExtensions
    {
        public static string GetProductName()
        {
            var fileVersionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);

            // Falls back to FileDescription when ProductName is null or empty.
            return string.IsNullOrEmpty(fileVersionInfo.ProductName) ? fileVersionInfo.FileDescription : fileVersionInfo.ProductName;
        }

        public static string GetProductVersion()
        {
            var fileVersionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);

#pragma warning disable CA1305 // Specify IFormatProvider
            return fileVersionInfo.ProductMajorPart + "." + fileVersionInfo.ProductMinorPart;
#pragma warning restore CA1305 // Specify IFormatProvider
        }
    }
}
