namespace ViewDataServices.Tests
{
    using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
    using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices;
    using Ixtevo.RiaFramework.RiaServices;

    using Xunit;

    public class BackstageViewDataServicesTests
    {
        [Fact]
        public void TheDatabaseUserDialogIsServedByDatabaseUserDialogDataService()
        {
            Assert.IsType<DatabaseUserDialogDataService>(ViewDataServiceFactory.GetViewDataService(null, typeof(DatabaseUserDialogData).FullName));
        }
    }
}
