using System;
using Ixtevo.Objectif.Components.ServiceComponent.LicenseActivationServices;
using Xunit;

namespace LicenseActivationServices.Tests
{
    /// <summary>
    /// A licence container is named "mask-serial" by the licensing service and by UpdateLicense(id).
    /// </summary>
    public class CmContainerInfoTests
    {
        [Fact]
        public void TheContainerIdGivesMaskAndSerial()
        {
            var info = new CmContainerInfo("3-1234567");
            Assert.Equal((ushort)3, info.Mask);
            Assert.Equal(1234567u, info.Serial);
        }

        [Fact]
        public void AnIdWithoutExactlyOneDashIsRefused()
        {
            Assert.Throws<ArgumentException>(() => new CmContainerInfo("3-12-4"));
            Assert.Throws<ArgumentException>(() => new CmContainerInfo("1234567"));
        }
    }
}
