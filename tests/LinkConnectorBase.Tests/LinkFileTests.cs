/*
 * Round-trips a link through the XML that ProductlineLink produces and the file reader, and checks
 * that two malformed files are refused. Write puts text into a uniquely named temp file with the
 * link file extension and returns it. Each test deletes its files in a finally block. On rejection
 * the reader returns false and hands out a null link.
 */
using System;
using System.IO;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorBase;
using Ixtevo.RiaFramework.RiaViewData;
using Xunit;

namespace LinkConnectorBase.Tests
{
    /// <summary>
    /// A link file as the client writes it and LinkConnector reads it back before it hands the link on.
    /// </summary>
    public class LinkFileTests
    {
        /// <summary>
        /// A new Guid per call keeps tests from sharing a file.
        /// </summary>
        private static FileInfo Write(string xml)
        {
            var file = new FileInfo(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + LinkFileInfo.GetFileExtension()));
            File.WriteAllText(file.FullName, xml);
            return file;
        }

        [Fact]
        public void AWrittenLinkIsReadBack()
        {
            // Only some properties are set; WebServiceUrl and ContextName are written but not
            // checked on read.
            var link = new ProductlineLink
            {
                ServerVersion = new Version(8, 1),
                ServiceEndpointAddress = "http://localhost:8080/Service",
                WebServiceUrl = "http://localhost/Web",
                ContextName = "Project",
                Context = new EntityId("Project", "7", 2),
                CreatedByUser = "anna"
            };
            // TryCreateXElement reports success in its result and hands out the XML element.
            Assert.True(link.TryCreateXElement(out var element));
            var file = Write(element.ToString());
            try
            {
                Assert.True(LinkFileReader.TryReadProductlineLinkFile(file, out var read));
                Assert.Equal(new Version(8, 1), read.ServerVersion);
                Assert.Equal("http://localhost:8080/Service", read.ServiceEndpointAddress);
                Assert.Equal("anna", read.CreatedByUser);
                Assert.Equal("7", read.Context.Id);
                // No referenced element was set, so none comes back.
                Assert.Null(read.ReferencedElement);
            }
            finally
            {
                file.Delete();
            }
        }

        [Fact]
        public void ALinkWithoutEndpointOrWithStrayTextIsNotRead()
        {
            // A link with a version but no endpoint address is refused.
            var noEndpoint = Write("<ProductlineLink><ServerVersion>8.1</ServerVersion></ProductlineLink>");
            // Loose text inside the root element, beside its child elements, is enough for the
            // file to be refused even though an endpoint is present.
            var strayText = Write("<ProductlineLink>x<ServiceEndpointAddress>a</ServiceEndpointAddress></ProductlineLink>");
            try
            {
                Assert.False(LinkFileReader.TryReadProductlineLinkFile(noEndpoint, out var first));
                Assert.Null(first);
                Assert.False(LinkFileReader.TryReadProductlineLinkFile(strayText, out var second));
                Assert.Null(second);
            }
            finally
            {
                noEndpoint.Delete();
                strayText.Delete();
            }
        }
    }
}
