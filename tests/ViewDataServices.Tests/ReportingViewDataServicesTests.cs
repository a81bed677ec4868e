namespace ViewDataServices.Tests
{
    using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
    using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDataServices;
    using Ixtevo.RiaFramework.RiaServices;

    using Xunit;

    /// <summary>
    /// 184 ReportingViewDataServices. Reading dashboards, their items and the decks' file
    /// references waits for the database.
    /// </summary>
    public class ReportingViewDataServicesTests
    {
        [Fact]
        public void TheDecksLinkedFilesAreServedByPowerPointFileReferenceViewDataService()
        {
            Assert.IsType<PowerPointFileReferenceViewDataService>(ViewDataServiceFactory.GetViewDataService(null, typeof(PowerPointFileReferenceViewData).FullName));
        }
    }
}
