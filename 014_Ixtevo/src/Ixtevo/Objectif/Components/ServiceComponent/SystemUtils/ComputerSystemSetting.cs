/*
 * Holds a machine's identifiers, web service URL, a timestamp and a flag for pending service
 * configuration updates as settable properties.
 */
using System;

namespace Ixtevo.Objectif.Components.ServiceComponent.SystemUtils
{
    public class ComputerSystemSetting
    {
        public string SystemUuid { get; set; }
        public string MachineName { get; set; }
        public string WebServiceUrl { get; set; }
        public DateTime TimeStamp { get; set; }
        public bool ServiceConfigUpdatesNeeded { get; set; }
    }
}
