/*
 * Holds a license container's identity, a mask and a serial, with optional details: firm code,
 * first expiration time, usage period and product name. The string constructor parses the
 * "mask-serial" ID form that the activation service uses for local containers and server replies.
 */
namespace Ixtevo.Objectif.Components.ServiceComponent.LicenseActivationServices
{
    using System;

    public class CmContainerInfo
    {
        public ushort Mask { get; set; }

        public uint Serial { get; set; }

        public uint FirmCode { get; set; }

        public DateTime? FirstExpirationTime { get; set; }

        public uint UsagePeriod { get; set; }

        public string ProductName { get; set; }

        public CmContainerInfo()
        {
        }

        public CmContainerInfo(string cmContainerId)
        {
            // "3-1234567" gives Mask 3 and Serial 1234567. "3" or "3-4-5" do not split into
            // exactly two parts and throw ArgumentException. A non-numeric part makes Parse throw
            // FormatException, and a mask above 65535 makes it throw OverflowException.
            var split = cmContainerId.Split('-');
            if (split.Length != 2)
            {
                throw new ArgumentException("cmContainerId has a wrong format.");
            }

            Mask = ushort.Parse(split[0]);
            Serial = uint.Parse(split[1]);
        }

        public CmContainerInfo(ushort mask, uint serial)
        {
            Mask = mask;
            Serial = serial;
        }

        public CmContainerInfo(ushort mask, uint serial, uint firmCode)
        {
            Mask = mask;
            Serial = serial;
            FirmCode = firmCode;
        }
    }
}
