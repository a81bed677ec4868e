namespace ViewDataServices.Tests
{
    using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
    using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDataServices;
    using Ixtevo.RiaFramework.RiaServices;

    using Xunit;

    public class OrganizationBrowserViewDataServicesTests
    {
        [Fact]
        public void TheProjectDialogIsServedByProjectDialogDataService()
        {
            Assert.IsType<ProjectDialogDataService>(ViewDataServiceFactory.GetViewDataService(null, typeof(ProjectDialogData).FullName));
        }
    }
}
