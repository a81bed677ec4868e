namespace ViewDataServices.Tests
{
    using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas;
    using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDataServices;
    using Ixtevo.RiaFramework.RiaServices;

    using Xunit;

    /// <summary>
    /// 361 OfficeCoreViewDataServices. Documents, templates and their dialogs are read from the
    /// database and wait for it.
    /// </summary>
    public class OfficeCoreViewDataServicesTests
    {
        [Fact]
        public void TheDocumentViewIsServedByDocumentViewDataService()
        {
            Assert.IsType<DocumentViewDataService>(ViewDataServiceFactory.GetViewDataService(null, typeof(DocumentViewData).FullName));
        }
    }
}
