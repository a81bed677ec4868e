/*
 * A log4net pattern converter that writes the executing assembly's product version, cut down to
 * major and minor parts, into each log message.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using log4net.Util;


namespace Ixtevo.Objectif.Components.ServiceComponent.ProductlineServer
{
    public class ReleaseVersionConverter : PatternConverter
    {
        protected override void Convert(TextWriter writer, Object state)
        {
            FileVersionInfo applicationVersion = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            string version = string.Format("{0}.{1}", applicationVersion.ProductMajorPart, applicationVersion.ProductMinorPart);

            writer.Write(version);
        }
    }
}
