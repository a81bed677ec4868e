namespace ViewDataServices.Tests
{
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDataServices;
    using Ixtevo.RiaFramework.RiaServices;

    using Xunit;

    public class TreeQueryViewDataServicesTests
    {
        [Fact]
        public void TheCustomizedViewTypeDialogIsServedByCustomizedViewTypeDialogDataService()
        {
            Assert.IsType<CustomizedViewTypeDialogDataService>(ViewDataServiceFactory.GetViewDataService(null, typeof(CustomizedViewTypeDialogData).FullName));
        }
    }
}
