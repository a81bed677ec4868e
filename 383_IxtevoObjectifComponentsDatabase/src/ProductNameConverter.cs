/*
 * Writes the product name from the executing assembly's file version resource into log output.
 * GetProductName gives the same lookup for direct calls.
 */
using System.Reflection;
using System.IO;
using log4net.Util;
using System.Diagnostics;
using log4net.Core;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCleanUp
{
    public class ProductNameConverter : PatternConverter
    {
        protected override void Convert(TextWriter writer, object state)
        {
            writer.Write(GetProductName());
        }

        public static string GetProductName()
        {
            return FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductName;
        }
    }
}
