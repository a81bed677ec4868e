/*
 * Custom log4net pattern converter that writes the company name constant from the aliased MSBuild
 * settings class into each rendered log entry.
 */
using System.IO;
using log4net.Util;
using MSBuild = Ixtevo.Objectif.Components.UtilsComponent.Constants.MSBuild;

namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager
{
    public class CompanyNameConverter : PatternConverter
    {
        protected override void Convert(
            TextWriter writer,
            object state)
        {
            var compName = MSBuild.SETTINGS.COMPANY_NAME;
            writer.Write(compName);
        }
    }
}
