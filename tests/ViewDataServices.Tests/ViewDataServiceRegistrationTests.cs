namespace ViewDataServices.Tests
{
    using Ixtevo.Objectif.Components.ActivityBrowserComponent.ActivityBrowserViewDataServices;
    using Ixtevo.Objectif.Components.ActivityBrowserComponent.ActivityBrowserViewDatas;
    using Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewDataServices;
    using Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewDatas;
    using Ixtevo.Objectif.Components.ProcessBrowserComponent.ProcessBrowserViewDataServices;
    using Ixtevo.Objectif.Components.ProcessBrowserComponent.ProcessBrowserViewDatas;
    using Ixtevo.Objectif.Components.SystemBrowserComponent.SystemBrowserViewDataServices;
    using Ixtevo.Objectif.Components.SystemBrowserComponent.SystemBrowserViewDatas;
    using Ixtevo.RiaFramework.RiaServices;

    using Xunit;

    /// <summary>
    /// The server answers a client's view-data request with the service the factory finds for
    /// the requested view-data type.
    /// </summary>
    public class ViewDataServiceRegistrationTests
    {
        [Fact]
        public void SystemBrowser_TheSystemViewIsServedBySystemViewDataService()
        {
            Assert.IsType<SystemViewDataService>(ViewDataServiceFactory.GetViewDataService(null, typeof(SystemViewData).FullName));
        }

        [Fact]
        public void ProcessBrowser_TheOrganizationProcessViewIsServedByOrganizationProcessViewDataService()
        {
            Assert.IsType<OrganizationProcessViewDataService>(ViewDataServiceFactory.GetViewDataService(null, typeof(OrganizationProcessViewData).FullName));
        }

        [Fact]
        public void ActivityBrowser_TheActivityBrowserViewIsServedByActivityBrowserViewDataService()
        {
            Assert.IsType<ActivityBrowserViewDataService>(ViewDataServiceFactory.GetViewDataService(null, typeof(ActivityBrowserViewData).FullName));
        }

        [Fact]
        public void Guideline_TheGuidelineDialogIsServedByGuidelineDialogDataService()
        {
            Assert.IsType<GuidelineDialogDataService>(ViewDataServiceFactory.GetViewDataService(null, typeof(GuidelineDialogData).FullName));
        }
    }
}
