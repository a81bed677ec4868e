/*
 * Three log4net pattern converters that each write one value into a log line whenever the layout
 * pattern they are registered under is rendered. The values are a fixed name literal, the product
 * name, and a major.minor version. The last two are read on every call from the file version
 * resource of the executing assembly.
 */
using System.Diagnostics;
using System.IO;
using System.Reflection;
using log4net.Core;
using log4net.Util;

namespace Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnector
{
    public class CompanyNameConverter : PatternConverter
    {
        protected override void Convert(TextWriter writer, object state)
        {
            string valueToExport = "ixteVo";
            writer.Write(valueToExport);
        }
    }

    // This class has been added to extract the product name.
    public class ProductNameConverter : PatternConverter
    {
        protected override void Convert(TextWriter writer, object state)
        {
            // ProductName comes from the file's version resource, not from assembly attributes, so
            // it is null if the resource has no product name.
            string valueToExport = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductName;
            writer.Write(valueToExport);
        }
    }

    public class ReleaseVersionConverter : PatternConverter
    {
        protected override void Convert(TextWriter writer, object state)
        {
            FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            string valueToExport = string.Format("{0}.{1}", fileVersionInfo.ProductMajorPart, fileVersionInfo.ProductMinorPart);
            writer.Write(valueToExport);
        }
    }
}
