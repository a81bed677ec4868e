namespace ViewDataServices.Tests
{
    using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
    using Ixtevo.Objectif.Components.FormsComponent.FormsViewDataServices;
    using Ixtevo.RiaFramework.RiaServices;

    using Xunit;

    public class FormsViewDataServicesTests
    {
        [Fact]
        public void TheFormsAvailableToOpenAreServedByAvailableFormViewDataService()
        {
            Assert.IsType<AvailableFormViewDataService>(ViewDataServiceFactory.GetViewDataService(null, typeof(AvailableFormViewData).FullName));
        }
    }
}
