namespace ViewDataServices.Tests
{
    using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
    using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices;
    using Ixtevo.RiaFramework.RiaServices;

    using Xunit;

    public class UseCaseViewDataServicesTests
    {
        [Fact]
        public void AUseCaseDiagramReferencedByAViewGroupItemIsServedByItsService()
        {
            Assert.IsType<ViewGroupItemReferencedUseCaseDiagramViewDataService>(ViewDataServiceFactory.GetViewDataService(null, typeof(ViewGroupItemReferencedUseCaseDiagramViewData).FullName));
        }
    }
}
