/*
 * log4net pattern converter that writes the major and minor product version of the assembly
 * containing this code.
 */
using System.Diagnostics;
using System.IO;
using System.Reflection;
using log4net.Util;
using Ixtevo.Objectif.Components.UtilsComponent.Constants;

namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager
{
    public class ReleaseVersionConverter : PatternConverter
    {
        protected override void Convert(
            TextWriter writer,
            object state)
        {
            FileVersionInfo version = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);

            var releaseString = string.Format("{0}.{1}", version.ProductMajorPart, version.ProductMinorPart);
            writer.Write(releaseString);
        }
    }
}
