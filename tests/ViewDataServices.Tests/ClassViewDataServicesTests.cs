namespace ViewDataServices.Tests
{
    using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
    using Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices;
    using Ixtevo.RiaFramework.RiaServices;

    using Xunit;

    public class ClassViewDataServicesTests
    {
        [Fact]
        public void TheGeneralisationLinkDialogIsServedByClassGeneralisationLinkDialogDataService()
        {
            Assert.IsType<ClassGeneralisationLinkDialogDataService>(ViewDataServiceFactory.GetViewDataService(null, typeof(ClassGeneralisationLinkDialogData).FullName));
        }
    }
}
