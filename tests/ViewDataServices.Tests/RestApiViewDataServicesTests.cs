namespace ViewDataServices.Tests
{
    using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas;
    using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas.Constants;
    using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDataServices;
    using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDataServices.Extensions;
    using Ixtevo.Priritro.Components.RestApiComponent.JiraInterface.Enums;
    using Ixtevo.RiaFramework.RiaServices;

    using Xunit;

    public class RestApiViewDataServicesTests
    {
        [Fact]
        public void TheRestApiConfigurationDialogIsServedByRestApiConfigurationDialogDataService()
        {
            Assert.IsType<RestApiConfigurationDialogDataService>(ViewDataServiceFactory.GetViewDataService(null, typeof(RestApiConfigurationDialogData).FullName));
        }

        [Fact]
        public void AJiraConfigurationWithATokenConnectsWithABearerToken()
        {
            Assert.Equal(JiraAuthorizationKind.Bearer, RestApiAuthorizationKind.Bearer.GetRestApiAuthorizationKind());
        }
    }
}
