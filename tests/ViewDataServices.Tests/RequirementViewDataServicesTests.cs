namespace ViewDataServices.Tests
{
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices;
    using Ixtevo.RiaFramework.RiaServices;

    using Xunit;

    public class RequirementViewDataServicesTests
    {
        [Fact]
        public void TheRequirementDerivedFromAUseCaseIsServedByDerivedRequirementViewDataService()
        {
            Assert.IsType<DerivedRequirementViewDataService>(ViewDataServiceFactory.GetViewDataService(null, typeof(DerivedRequirementViewData).FullName));
        }

        [Fact]
        public void ARequirementsDiagramIsServedByRequirementsDiagramViewDataService()
        {
            Assert.IsType<RequirementsDiagramViewDataService>(ViewDataServiceFactory.GetViewDataService(null, typeof(RequirementsDiagramViewData).FullName));
        }
    }
}
