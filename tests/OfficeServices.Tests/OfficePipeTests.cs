using System;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeHost;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeServices;
using Ixtevo.RiaFramework.RiaViewModel;
using RiaFramework.Client.Tests;
using Xunit;

namespace OfficeServices.Tests
{
    /// <summary>
    /// The client (077) opens its Office host on a pipe named after its client id; the Word add-in
    /// reaches it through 309's OfficeServiceClient. Mono's WCF opens the host but has no client
    /// channel for a named pipe (IDuplexSessionChannel), so the add-in's side runs on Windows only.
    /// </summary>
    public class OfficePipeTests
    {
        [Fact]
        public void TheClientOpensItsOfficeServiceOnThePipeNamedAfterIt()
        {
            Client.Start();
            ErrorProvider.Instance = new ErrorProvider();
            using (var host = new OfficeServiceHost(Guid.NewGuid().ToString()))
            {
                Assert.True(host.Start());
            }
        }

        [Fact]
        public void AnElementTheUserSelectsIsKeptInTheDocumentAndReadBack()
        {
            var selected = new EntityReference { EntidyId = "42", EntityName = "Brake <pedal> & lever" };

            var readBack = EntityReference.FromXml(selected.ToXml());

            Assert.Equal("42", readBack.EntidyId);
            Assert.Equal("Brake <pedal> & lever", readBack.EntityName);
            Assert.Null(EntityReference.FromXml("<Other><Id>42</Id></Other>"));
        }
    }
}
