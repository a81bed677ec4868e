namespace ComponentServices.Tests
{
    using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
    using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDataServices;
    using Ixtevo.RiaFramework.RiaServices;

    using Xunit;

    /// <summary>
    /// 225 TestCaseComponent: the view data services that read and write the test case view data
    /// its client (087) asks for. Reading and writing them goes through the database and waits for it.
    /// </summary>
    public class TestCaseComponentTests
    {
        [Fact]
        public void TestCaseViewDataTheClientAsksForReachesItsService()
        {
            Assert.IsType<TestCaseDialogDataService>(ViewDataServiceFactory.GetViewDataService(null, typeof(TestCaseDialogData).FullName));
            Assert.IsType<TestCaseControlLinkSemanticViewDataService>(ViewDataServiceFactory.GetViewDataService(null, typeof(TestCaseControlLinkSemanticViewData).FullName));
        }
    }
}
