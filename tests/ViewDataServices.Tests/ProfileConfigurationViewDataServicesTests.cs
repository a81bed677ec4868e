namespace ViewDataServices.Tests
{
    using Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewDatas;
    using Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewDataServices;
    using Ixtevo.RiaFramework.RiaServices;

    using Xunit;

    public class ProfileConfigurationViewDataServicesTests
    {
        [Fact]
        public void TheProfileDialogIsServedByProfileDialogDataService()
        {
            Assert.IsType<ProfileDialogDataService>(ViewDataServiceFactory.GetViewDataService(null, typeof(ProfileDialogData).FullName));
        }
    }
}
