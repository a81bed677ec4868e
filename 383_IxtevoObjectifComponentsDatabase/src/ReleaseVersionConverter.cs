/*
 * Writes the executing assembly's product version, cut to major and minor, into log output.
 * GetReleaseVersion gives the same lookup for direct calls.
 */
using System.Reflection;
using System.IO;
using log4net.Util;
using System.Diagnostics;
using log4net.Core;
using System;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCleanUp
{
    public class ReleaseVersionConverter : PatternConverter
    {
        protected override void Convert(TextWriter writer, object state)
        {
            writer.Write(GetReleaseVersion());
        }

        public static String GetReleaseVersion()
        {
            FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            return String.Format("{0}.{1}", fileVersionInfo.ProductMajorPart, fileVersionInfo.ProductMinorPart);
        }
    }
}
