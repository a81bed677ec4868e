/*
 * Writes the company name constant into log output: log4net calls Convert for this converter's
 * pattern keyword, and GetCompanyName can also be called directly.
 */
using MSBuild = Ixtevo.Objectif.Components.UtilsComponent.Constants.MSBuild;
using System;
using System.IO;

using log4net.Core;
using log4net.Util;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCleanUp
{
    public class CompanyNameConverter : PatternConverter
    {
        protected override void Convert(TextWriter writer, object state)
        {
            writer.Write(GetCompanyName());
        }

        public static string GetCompanyName()
        {
            return MSBuild.SETTINGS.COMPANY_NAME;
        }
    }
}
