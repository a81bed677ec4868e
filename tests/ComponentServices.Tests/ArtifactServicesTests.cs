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
    /// 150 ArtifactServices, reached by the service and operation ids its clients (101, 173, 395)
    /// send. Opening the create dialog and creating read forms and stereotypes from the database
    /// and wait for it.
    /// </summary>
    public class ArtifactServicesTests
    {
        [Fact]
        public void AnArtifactIsCreatedFromTheFormsPropertiesOnly()
        {
            var error = Assert.Throws<ArgumentNullException>(() => ModelServiceFactory.ExecuteCommand(null,
                "Ixtevo.Objectif.Components.ArtifactComponent.ArtifactServices.ArtifactService", "CreateArtifact",
                new IPackage(), new[] { new ViewData() }, new List<Filter>()));
            Assert.Equal("inputViewDatas", error.ParamName);
        }
    }
}
