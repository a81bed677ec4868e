namespace ComponentServices.Tests
{
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementServices;
    using Ixtevo.RiaFramework.RiaServices;

    using Xunit;

    /// <summary>
    /// 104 RequirementServices. The operations read and write requirements in the database and
    /// wait for it.
    /// </summary>
    public class RequirementServicesTests
    {
        [Fact]
        public void TheDragDropServiceTheClientsNameIsFound()
        {
            IModelService service;

            // 075's goal drop, 107's surrogate drop and 293's requirement drops send this id
            Assert.True(ModelServiceFactory.TryGetModelService(null, "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementDragDropService", out service));
            Assert.IsType<RequirementDragDropService>(service);
        }
    }
}
