/*
 * A log4net pattern converter that writes the company name from the MSBuild settings constants
 * into each formatted log message.
 */
using System;
using MSBuild = Ixtevo.Objectif.Components.UtilsComponent.Constants.MSBuild;
using System.IO;
using log4net.Util;
using Ixtevo.Objectif.Components.UtilsComponent.Constants;

namespace Ixtevo.Objectif.Components.ServiceComponent.ProductlineServer
{
    public class CompanyNameConverter : PatternConverter
    {
        protected override void Convert(TextWriter writer, Object state)
        {
            // The state argument is ignored, so the name does not depend on the log event being
            // formatted.
            string companyName = MSBuild.SETTINGS.COMPANY_NAME;

            writer.Write(companyName);
        }
    }
}
