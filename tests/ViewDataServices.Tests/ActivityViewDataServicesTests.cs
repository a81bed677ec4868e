namespace ViewDataServices.Tests
{
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices;
    using Ixtevo.RiaFramework.RiaServices;

    using Xunit;

    public class ActivityViewDataServicesTests
    {
        [Fact]
        public void TheActivityDialogResourcesAreServedByActivityDialogActivityResourcesViewDataService()
        {
            Assert.IsType<ActivityDialogActivityResourcesViewDataService>(ViewDataServiceFactory.GetViewDataService(null, typeof(ActivityDialogActivityResourcesViewData).FullName));
        }
    }
}
