namespace ViewDataServices.Tests
{
    using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
    using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDataServices;
    using Ixtevo.RiaFramework.RiaServices;

    using Xunit;

    public class ReplicationViewDataServicesTests
    {
        [Fact]
        public void TheOrganizationExportDialogIsServedByExportOrganizationDialogDataService()
        {
            Assert.IsType<ExportOrganizationDialogDataService>(ViewDataServiceFactory.GetViewDataService(null, typeof(ExportOrganizationDialogData).FullName));
        }
    }
}
