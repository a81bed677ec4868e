using System;
using System.Reflection;
using System.ServiceModel;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeHost;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeServices;
using Ixtevo.RiaFramework.RiaViewModel;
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
            string clientId = Guid.NewGuid().ToString();
            ErrorProvider.Instance = new ErrorProvider();
            using (var host = new OfficeServiceHost(clientId))
            {
                Assert.True(host.Start());

                var opened = (ServiceHost)typeof(OfficeServiceHost).GetField("_officeHost", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(host);
                Assert.Equal(new Uri(OfficeService.URI + "/" + clientId), Assert.Single(opened.ChannelDispatchers).Listener.Uri);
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
