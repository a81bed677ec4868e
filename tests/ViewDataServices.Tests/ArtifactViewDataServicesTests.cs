namespace ViewDataServices.Tests
{
    using Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewDatas;
    using Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewDataServices;
    using Ixtevo.RiaFramework.RiaServices;

    using Xunit;

    /// <summary>
    /// 301 ArtifactViewDataServices. Reading the forms and stereotypes waits for the database.
    /// </summary>
    public class ArtifactViewDataServicesTests
    {
        [Fact]
        public void TheArtifactsOfferedForCreateAreServedByAvailableArtifactViewDataService()
        {
            Assert.IsType<AvailableArtifactViewDataService>(ViewDataServiceFactory.GetViewDataService(null, typeof(AvailableArtifactViewData).FullName));
        }
    }
}
