namespace ComponentServices.Tests
{
    using System;
    using System.Collections.Generic;

    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    using Xunit;

    /// <summary>
    /// 094 OfficeCoreServices, reached by the service and operation ids 264's Office service sends.
    /// The context, dialog and bookmark operations read entities from the database and wait for it.
    /// </summary>
    public class OfficeCoreServicesTests
    {
        private const string DocumentationService = "Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreServices.DocumentationService";

        [Fact]
        public void TheDocumentContextOperationTheOfficeClientSendsReachesItsMethod()
        {
            // without its context view data the operation refuses to run
            var error = Assert.Throws<Exception>(() => ModelServiceFactory.ExecuteCommand(null, DocumentationService, "GetDocumentContextInfo", null, new ViewData[0], new List<Filter>()));
            Assert.Equal("DocumentContextViewData not found in Input.", error.Message);
        }
    }
}
