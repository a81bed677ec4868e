/*
 * A log4net pattern converter that writes the current application domain's friendly name into each
 * formatted log message.
 */
using System;
using System.IO;
using log4net.Util;


namespace Ixtevo.Objectif.Components.ServiceComponent.ProductlineServer
{
    public class AppDomainNameConverter : PatternConverter
    {
        protected override void Convert(TextWriter writer, Object state)
        {
            string appDamainName = AppDomain.CurrentDomain.FriendlyName;
            writer.Write(appDamainName);
        }
    }
}
