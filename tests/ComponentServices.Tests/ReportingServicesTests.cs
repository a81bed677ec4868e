namespace ComponentServices.Tests
{
    using System;
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    using Xunit;

    /// <summary>
    /// 217 ReportingServices, reached by the service and operation ids its clients (066, 070, 285)
    /// send. Generating a deck reads its file, configuration and elements from the database (and
    /// switches the culture through UiLocalization, a WPF part kept out here) and waits for it; the
    /// slides themselves are tested with 410 in DocumentComposer.Tests.
    /// </summary>
    public class ReportingServicesTests
    {
        [Fact]
        public void TheGenerationSettingsOfAFileOnlyAreOpened()
        {
            var error = Assert.Throws<Exception>(() => ModelServiceFactory.ExecuteCommand(null,
                "Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DocumentationService", "QueryPowerPointGenerationDialog",
                new DirectoryProduct(), new ViewData[0], new List<Filter>()));
            Assert.Equal("contextEntity must be of type 'FileProduct'", error.Message);
        }
    }
}
