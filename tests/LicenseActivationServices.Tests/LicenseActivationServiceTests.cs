using System;
using System.ServiceModel;
using Ixtevo.Objectif.Components.ServiceComponent.LicenseActivationServices;
using Ixtevo.Objectif.Components.ServiceComponent.LicenseActivationServices.LicenseActivationServiceReference;
using Xunit;

namespace LicenseActivationServices.Tests
{
    /// <summary>
    /// A licence container is named "mask-serial" by the licensing service and by UpdateLicense(id).
    /// </summary>
    public class LicenseActivationServiceTests
    {
        // The update sends the container's context to the licensing service; a container the
        // licence runtime does not have is refused by its name before anything is sent (the
        // service's address here reaches nobody, so a request would fail otherwise).
        [Fact]
        public void UpdatingAContainerTheRuntimeDoesNotHaveIsRefusedBeforeAnythingIsSent()
        {
            using (var client = new AnonymousProxySoapClient(new BasicHttpBinding(), new EndpointAddress("http://127.0.0.1:9/")))
            {
                var refused = Assert.Throws<Exception>(() => LicenseActivationService.UpdateLicense(client, new CmContainerInfo("3-1234567")));
                Assert.Equal("CmContainer 3-1234567 not found.", refused.Message);
            }
        }
    }
}
