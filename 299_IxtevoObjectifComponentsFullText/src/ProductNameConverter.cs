/*
 * log4net pattern converter that writes the product name from the file version resource of the
 * assembly containing this code, not the entry assembly.
 */
using System.Diagnostics;
using System.IO;
using System.Reflection;
using log4net.Util;

namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager
{
    public class ProductNameConverter : PatternConverter
    {
        protected override void Convert(
            TextWriter writer,
            object state)
        {
            var name = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductName;
            writer.Write(name);
        }
    }
}
