namespace TreeQueryServices.Tests
{
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
    using Ixtevo.RiaFramework.RiaServices;

    using Xunit;

    /// <summary>
    /// 251 ActivityQueryServices. The queries themselves read the database and wait for it.
    /// </summary>
    public class ActivityQueryServicesTests
    {
        [Fact]
        public void TheCalendarsOfAUserAreServedByTheirTreeGridService()
        {
            var service = TreeQueryServiceFactory.GetTreeQueryService(null, typeof(UserCalendarViewData).FullName);

            Assert.IsType<UserCalendarViewTreeGridService>(service);
        }
    }
}
