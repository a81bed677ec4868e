/*
 * Drives the product import service through its IModelService entry point by operation name, and
 * checks the pack-file reader against a file built on the spot. The first test shares one dialog
 * view data between two calls. The failed connect has to leave it unconnected, and that state is
 * what makes the later import call refuse. The second test writes a header and a deflated body to
 * a temporary file, unpacks it and compares the text, and it deletes the file whatever the
 * outcome.
 */
namespace BlueProductImportServices.Tests
{
    using System;
    using System.IO;
    using System.IO.Compression;
    using System.Text;

    using Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices;
    using Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.InStep;
    using Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportViewDatas;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    using Oracle.ManagedDataAccess.Client;

    using Xunit;

    /// <summary>
    /// The import dialog's operations, run as the server runs a model service: by the operation
    /// names the client (397) sends. Reading the projects and importing one wait for an in-Step
    /// BLUE Oracle schema and the product's database.
    /// </summary>
    public class BlueProductImportServiceTests
    {
        [Fact]
        public void WithoutAReachableInStepDatabaseTheDialogStaysUnconnectedAndTheImportIsRefused()
        {
            var dialog = new BlueProductImportDialogData
            {
                OracleHost = "localhost",
                OraclePort = "1521",
                OracleService = "BLUE",
                OracleUser = "reader",
                OracleUserPassword = "secret",
                OracleSchema = "INSTEP",
                ContentPath = Path.GetTempPath(),
                SelectedProjectId = 7
            };
            IModelService service = new BlueProductImportService();

            // Assert.Throws matches the exact type, so the connect operation must let the Oracle
            // driver's own exception out, unwrapped, when no database answers at the given host
            // and port.
            Assert.Throws<OracleException>(() => service.ExecuteCommand("ConnectAndQueryProjects", null, null, new ViewData[] { dialog }, null));
            // The flag must still be false after the failed connect, because the import call below
            // depends on that state.
            Assert.False(dialog.IsConnected);

            // This runs on the same dialog instance, so the refusal comes from the state the
            // failed connect left behind. Assert.Throws<Exception> passes only for a plain
            // Exception, not for a subclass.
            var error = Assert.Throws<Exception>(() => service.ExecuteCommand("ImportBlueProduct", null, null, new ViewData[] { dialog }, null));
            Assert.Contains("not correctly initialized", error.Message);
        }

        [Fact]
        public void AnInStepContentFileUnpacksToItsXml()
        {
            const string xml = "<Requirement Name=\"R1\"><Text>Brake within 2 s</Text></Requirement>";
            // A fresh name per run keeps repeated or parallel runs from reading each other's
            // files.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".bispxml");
            using (var file = File.Create(path))
            {
                // in-Step pack header: format id (2 bytes), time stamp (4 bytes), then the zlib header
                file.Write(new byte[] { 0x42, 0x50, 1, 2, 3, 4, 0x68, 0x81 }, 0, 8);
                // .NET's DeflateStream writes raw deflate data with no header or checksum of its
                // own, so the eight bytes above are the only framing in front of the body.
                // Disposing it flushes the last block and also closes the file stream.
                using (var deflate = new DeflateStream(file, CompressionMode.Compress))
                {
                    byte[] content = Encoding.UTF8.GetBytes(xml);
                    deflate.Write(content, 0, content.Length);
                }
            }

            try
            {
                MemoryStream unpacked;
                // Success is reported by the return value and the content comes back as a stream.
                // ToArray copies the whole buffer whatever the stream's position.
                Assert.True(Packer.UnpackWithStream(path, out unpacked));
                Assert.Equal(xml, Encoding.UTF8.GetString(unpacked.ToArray()));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
