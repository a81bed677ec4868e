/*
 * A log4net pattern converter that writes the ProductName field of the executing assembly's file
 * version resource into each log message, reading the file's version info on every call.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using log4net.Util;

namespace Ixtevo.Objectif.Components.ServiceComponent.ProductlineServer
{  
    public class ProductNameConverter : PatternConverter
    {
        protected override void Convert(TextWriter writer, Object state)
        {
            string productName = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductName;

            writer.Write(productName);
        }
    }
}
