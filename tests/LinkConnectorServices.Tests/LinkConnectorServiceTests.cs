using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnector;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using LinkConnectorBase.Tests;
using Xunit;

namespace LinkConnectorServices.Tests
{
    /// <summary>
    /// LinkConnector (152) asks each running client's link service (168) whether it is connected to
    /// the link's server and lists only those that are. On Windows they talk over net.pipe; Mono's WCF
    /// opens no net.pipe channel, so here LinkConnector's channel is the client's service itself.
    /// </summary>
    public class LinkConnectorServiceTests
    {
        [Fact]
        public void AClientAnswersOnlyForTheServerItIsConnectedTo()
        {
            var viewModelService = new RiaViewModelService();
            viewModelService.SetRiaService(Stand<IRiaService>.With(("CheckForService", a => true)), false);
            ViewModelService.SetViewModelServiceInstance(viewModelService);
            var application = Stand<IApplication>.With(("get_ConnectedEndpointBaseAddress", a => "http://server:8080/Objectif/Org"));
            ApplicationService.SetApplicationServiceInstance(Stand<IApplicationService>.With(("get_Application", a => application)));

            var linkConnector = new LinkConnectorServiceClient();
            linkConnector.SetLinkConnectorChannel(new LinkConnectorService());

            Assert.True(linkConnector.IsClientConnectedToEndpointAddress("http://server:8080/Objectif/Org"));
            Assert.False(linkConnector.IsClientConnectedToEndpointAddress("http://other:8080/Objectif/Org"));
        }
    }
}
