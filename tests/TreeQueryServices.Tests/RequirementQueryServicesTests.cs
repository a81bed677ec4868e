namespace TreeQueryServices.Tests
{
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementQueryServices;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
    using Ixtevo.RiaFramework.RiaServices;

    using Xunit;

    /// <summary>
    /// 051 RequirementQueryServices. The queries themselves read the database and wait for it.
    /// </summary>
    public class RequirementQueryServicesTests
    {
        [Fact]
        public void TheRequirementsAnActivityRealizesInTheSchedulingViewAreServedByTheirTreeGridService()
        {
            var service = TreeQueryServiceFactory.GetTreeQueryService(null, typeof(RequirementsSchedulingActivityRealizeReqRshipViewData).FullName);

            Assert.IsType<RequirementsSchedulingActivityRealizeReqRshipViewTreeGridService>(service);
        }
    }
}
