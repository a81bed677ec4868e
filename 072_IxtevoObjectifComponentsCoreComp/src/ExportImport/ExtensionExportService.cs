/*
 * Packs one extension into a zip written to a temporary file and returns that file's path.
 * ExportExtensionAndGetFilePath adds the entries in a fixed order: ExtensionConfig.json, then the
 * request schema text with its config JSON, then the response pair, then the deployment package
 * tree under a folder built from "Source" and the package name. Each JSON entry goes through
 * SerializeObject and CreateStreamFromString into an in-memory UTF-8 stream, while package files
 * are copied from their file products one at a time. Nothing in this class deletes the temporary
 * file.
 */
using System.IO;
using System.Linq;
using System.Text;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Newtonsoft.Json;
using Entities = Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.ExportImport
{
    /// <summary>
    ///     Service responsible for exporting extensions into zip files containing JSON configuration and script files.
    ///     The export process serializes the extension's metadata, request/response schemas, and the extension package
    ///     directory structure with all file products.
    /// </summary>
    internal class ExtensionExportService
    {
        /// <summary>
        ///     Exports an extension to a temporary zip file.
        /// </summary>
        /// <param name="session">Current RIA session contains both facade and session specific methods/properties</param>
        /// <param name="extension">Extension to be exported.</param>
        /// <returns>Path to the temporary zip file.</returns>
        public static string ExportExtensionAndGetFilePath(RiaSession session, Entities.Extension extension)
        {
            // Path.GetTempFileName creates an empty, uniquely named file on disk and returns its
            // path; the zip is written into that file.
            var tempZipPath = Path.GetTempFileName();
            // The using block ends before the return, so the writer is disposed by the time the
            // caller receives the path.
            using (var zipWriter = new ZipWriter(tempZipPath))
            {
                // The config entry is written for every extension, even one with no schemas and no
                // package.
                zipWriter.AddFile("ExtensionConfig.json", GetExtensionConfigFileContent(session, extension));

                // Request entries are added only when a request schema exists; the schema text and
                // its metadata go into two separate entries.
                if (extension.RequestSchema != null)
                {
                    zipWriter.AddFile("RequestSchema.json", GetExtensionSchemaFileContent(extension.RequestSchema));
                    zipWriter.AddFile("RequestSchemaConfig.json",
                        GetExtensionSchemaConfigFileContent(session, extension.RequestSchema));
                }

                // When the response schema equals the request schema under ==, no Response entries
                // are written and the config's AreRequestAndResponseSchemaIdentical flag records
                // that instead. A null request with a non-null response still writes the Response
                // pair.
                if (extension.ResponseSchema != null && extension.ResponseSchema != extension.RequestSchema)
                {
                    zipWriter.AddFile("ResponseSchema.json", GetExtensionSchemaFileContent(extension.ResponseSchema));
                    zipWriter.AddFile("ResponseSchemaConfig.json",
                        GetExtensionSchemaConfigFileContent(session, extension.ResponseSchema));
                }

                // Package contents are nested under the package's own name: a package named Pkg
                // holding main.js lands at Source/Pkg/main.js, using the separator Path.Combine
                // uses on the host.
                if (extension.ExtensionDeploymentPackage != null)
                {
                    AddDirectoryProductToZipRecursive(extension.ExtensionDeploymentPackage,
                        Path.Combine("Source", extension.ExtensionDeploymentPackage.Name),
                        zipWriter);
                }
            }

            return tempZipPath;
        }

        /// <summary>
        ///     Recursively adds a directory product and all its child directories and files to the zip archive.
        /// </summary>
        /// <param name="directoryProduct">Directory product to add.</param>
        /// <param name="relativeDirectory">
        ///     Relative path within the zip where the directory should be added (empty string for
        ///     root).
        /// </param>
        /// <param name="zipWriter">Zip writer to add the directory and files to.</param>
        private static void AddDirectoryProductToZipRecursive(DirectoryProduct directoryProduct,
            string relativeDirectory, ZipWriter zipWriter)
        {
            // A null path is turned into an empty one so the Path.Combine calls below never
            // receive null.
            if (relativeDirectory == null)
            {
                relativeDirectory = string.Empty;
            }
            // An empty path means the archive root, which gets no directory entry of its own;
            // every deeper level gets an explicit directory entry before its files.
            if (!string.IsNullOrEmpty(relativeDirectory))
            {
                zipWriter.AddDirectory(relativeDirectory);
            }

            foreach (var fileProduct in directoryProduct.FileProducts)
            {
                // Each file stream is opened read-only and disposed right after it is copied, so
                // only one file product is open at a time.
                using (var fileStream = fileProduct.GetFileStream(fileProduct.ContentIdentifier, false, FileAccess.Read))
                {
                    zipWriter.AddFileAndSave(Path.Combine(relativeDirectory, fileProduct.Name), fileStream);
                }
            }

            // Subdirectories are visited depth-first after the current directory's files, each one
            // extending the relative path by its own name.
            foreach (var subDirectoryProduct in directoryProduct.SubDirectoryProducts)
            {
                AddDirectoryProductToZipRecursive(subDirectoryProduct,
                    Path.Combine(relativeDirectory, subDirectoryProduct.Name), zipWriter);
            }
        }

        /// <summary>
        /// Builds the config object and serializes it at once. The Select over ExtensionParameters
        /// is lazy, but SerializeObject enumerates it within this call, so the parameters are read
        /// here. If both schemas are null, == between them is true and
        /// AreRequestAndResponseSchemaIdentical is written as true.
        /// </summary>
        private static Stream GetExtensionConfigFileContent(RiaSession session, Entities.Extension extension)
        {
            return CreateStreamFromString(SerializeObject(new ExtensionConfigExportImportData
            {
                Name = extension.Name,
                EntityOrWrapperType = extension.EntityOrWrapperType,
                ContextStereoTypeHierarchy =
                    IStereoTypeExtension.GetStereoTypeHierarchy(extension.ContextStereoType, session),
                Description = extension.Description,
                RequiredAccessRights = extension.RequiredAccessRights.ToString(),
                ExecutionTimeout = extension.ExecutionTimeout,
                FileProductDownloadTimeout = extension.FileProductDownloadTimeout,
                FileProductUploadTimeout = extension.FileProductUploadTimeout,
                MainScriptPath = GetRelativeMainScriptPath(extension),
                AreRequestAndResponseSchemaIdentical = extension.RequestSchema == extension.ResponseSchema,
                ExtensionParameters = extension.ExtensionParameters.Select(param => new ExtensionParameterExportImportData
                {
                    Name = param.Name,
                    SemanticName = param.SemanticName,
                    Type = param.Type.ToString(),
                    ValueAsString = param.ValueAsString,
                    ValueAsBool = param.ValueAsBool,
                    ValueAsDouble = param.ValueAsDouble,
                    IsBuiltIn = param.IsBuiltIn,
                    IsDynamic = param.IsDynamic,
                    IsRequired = param.IsRequired
                }),
                RequiredStereoTypes = ExtensionExportStereoTypeService.GetRequiredStereoTypes(session, extension)
            }));
        }

        /// <summary>
        /// Walks the main script's Owner chain upward, prepending each owner's name, and stops on
        /// reaching the deployment package, whose own name is left out. For example, script run.py
        /// in folder lib inside the package gives lib/run.py, relative to the package folder in the
        /// zip. Returns null when there is no main script.
        /// </summary>
        private static string GetRelativeMainScriptPath(Entities.Extension extension)
        {
            if (extension.MainScript == null)
            {
                return null;
            }
            var path = extension.MainScript.Name;
            var parent = extension.MainScript.Owner;
            while (parent != extension.ExtensionDeploymentPackage)
            {
                path = Path.Combine(parent.Name, path);
                parent = parent.Owner;
            }

            return path;
        }

        /// <summary>
        /// Holds only the schema's name, entity or wrapper type, context stereotype hierarchy and
        /// description; the schema body goes into its own entry.
        /// </summary>
        private static Stream GetExtensionSchemaConfigFileContent(RiaSession session, Entities.ExtensionSchema extensionSchema)
        {
            return CreateStreamFromString(SerializeObject(new ExtensionSchemaConfigExportImportData
            {
                Name = extensionSchema.Name,
                EntityOrWrapperType = extensionSchema.EntityOrWrapperType,
                ContextStereoTypeHierarchy =
                    IStereoTypeExtension.GetStereoTypeHierarchy(extensionSchema.ContextStereoType, session),
                Description = extensionSchema.Description
            }));
        }

        /// <summary>
        /// The schema string is stored as it is, not re-serialized; a null schema gives an empty
        /// entry.
        /// </summary>
        private static Stream GetExtensionSchemaFileContent(Entities.ExtensionSchema extensionSchema)
        {
            return CreateStreamFromString(extensionSchema.Schema);
        }

        private static string SerializeObject(object value)
        {
            // Formatting.Indented writes one property per line with nested indentation.
            return JsonConvert.SerializeObject(value, Formatting.Indented);
        }

        private static MemoryStream CreateStreamFromString(string value)
        {
            // Encoding.UTF8.GetBytes emits no byte-order mark, and a null value yields an empty
            // stream instead of throwing.
            return new MemoryStream(Encoding.UTF8.GetBytes(value ?? ""));
        }
    }
}
