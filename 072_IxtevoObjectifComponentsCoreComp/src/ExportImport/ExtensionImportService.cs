/*
 * Rebuilds an extension, its schemas and its deployment files in the session from an exported zip
 * archive. ImportExtensionFromPath reads the required ExtensionConfig.json, imports any
 * stereotypes it lists, builds the Extension with its parameters, and attaches request and
 * response schemas when both entries of a schema pair are present. If the archive has a Source
 * directory, the archive is extracted to a temporary folder and mirrored as a DirectoryProduct
 * tree. The file contents and checksums of that tree are written only after the extension has been
 * saved and flushed, and the main script is then resolved by path inside the tree.
 * CheckForExtensionImportConflicts reads only the config and passes the listed stereotypes to the
 * verification service.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using log4net;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServices;
using Newtonsoft.Json;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.ExportImport
{
    internal class ExtensionImportService
    {
        /// <summary>
        /// Entry names looked up inside the archive; only the extension config is mandatory, while
        /// the two schema pairs and the Source directory are optional.
        /// </summary>
        private const string ExtensionConfigJsonFileName = "ExtensionConfig.json";
        private const string RequestSchemaConfigJsonFileName = "RequestSchemaConfig.json";
        private const string RequestSchemaFileName = "RequestSchema.json";
        private const string ResponseSchemaConfigJsonFileName = "ResponseSchemaConfig.json";
        private const string ResponseSchemaFileName = "ResponseSchema.json";
        private const string SourceDirectoryName = "Source";
        private static readonly ILog Logger = LogManager.GetLogger(typeof(ExtensionImportService));

        /// <summary>
        /// Reads only the extension config. Returns an empty sequence when the config lists no
        /// required stereotypes (null or empty), and otherwise returns the conflicts reported for
        /// them. A missing config entry is logged and raised as ExtensionImportException carrying a
        /// message key.
        /// </summary>
        public static IEnumerable<ExtensionImportConflictViewData> CheckForExtensionImportConflicts(RiaSession session, IElement owner, string filePath)
        {
            using (var zipReader = new ZipReader(filePath))
            {
                var extensionConfigFileContent = zipReader.GetZippedFile(ExtensionConfigJsonFileName);
                if (extensionConfigFileContent == null)
                {
                    Logger.Error($"Check for import conflicts failed because ExtensionConfig file is missing in imported data. Not found by path: {ExtensionConfigJsonFileName}");
                    throw new ExtensionImportException("_MESSAGE_|ExtensionImportService_Exceptions_MissingFile");
                }

                var extensionConfigData = GetExtensionConfigData(extensionConfigFileContent);

                if (extensionConfigData.RequiredStereoTypes == null || !extensionConfigData.RequiredStereoTypes.Any())
                {
                    return Enumerable.Empty<ExtensionImportConflictViewData>();
                }

                return ExtensionImportVerificationService.CheckForStereoTypeImportConflicts(session, extensionConfigData.RequiredStereoTypes);
            }
        }

        /// <summary>
        /// Builds the extension in the given session and returns it. The owner is set on the
        /// extension and on each schema created here. A missing config entry throws before anything
        /// is created.
        /// </summary>
        public static Extension ImportExtensionFromPath(RiaSession session, IElement owner, string filePath)
        {
            Extension createdExtension;
            using (var zipReader = new ZipReader(filePath))
            {
                var extensionConfigFileContent = zipReader.GetZippedFile(ExtensionConfigJsonFileName);
                if (extensionConfigFileContent == null)
                {
                    Logger.Error($"Import failed because ExtensionConfig file is missing in imported data. Not found by path: {ExtensionConfigJsonFileName}");
                    throw new ExtensionImportException("_MESSAGE_|ExtensionImportService_Exceptions_MissingFile");
                }

                var extensionConfigData = GetExtensionConfigData(extensionConfigFileContent);

                // This runs before the extension is built, and building it then looks up its
                // context stereotype by name in the session.
                if (extensionConfigData.RequiredStereoTypes != null && extensionConfigData.RequiredStereoTypes.Any())
                {
                    ExtensionImportStereoTypeService.ImportStereoTypes(session, extensionConfigData.RequiredStereoTypes.ToList());
                }

                createdExtension = CreateExtensionFromConfigFileContent(session, extensionConfigData);
                createdExtension.Owner = owner;

                var requestSchemaConfigFileContent = zipReader.GetZippedFile(RequestSchemaConfigJsonFileName);
                var requestSchemaFileContent = zipReader.GetZippedFile(RequestSchemaFileName);
                // A schema is created only when both its config entry and its schema entry exist;
                // if either is missing, RequestSchema is not assigned here.
                if (requestSchemaConfigFileContent != null && requestSchemaFileContent != null)
                {
                    createdExtension.RequestSchema = CreateExtensionSchemaFromFileContent(session, requestSchemaConfigFileContent, requestSchemaFileContent);
                    createdExtension.RequestSchema.Owner = owner;
                }

                // With this flag set, both properties reference the same ExtensionSchema object
                // and the response entries are never read. If no request schema was imported, the
                // response gets whatever RequestSchema holds.
                if (extensionConfigData.AreRequestAndResponseSchemaIdentical)
                {
                    createdExtension.ResponseSchema = createdExtension.RequestSchema;
                }
                else
                {
                    var responseSchemaConfigFileContent = zipReader.GetZippedFile(ResponseSchemaConfigJsonFileName);
                    var responseSchemaFileContent = zipReader.GetZippedFile(ResponseSchemaFileName);
                    if (responseSchemaConfigFileContent != null && responseSchemaFileContent != null)
                    {
                        createdExtension.ResponseSchema = CreateExtensionSchemaFromFileContent(session, responseSchemaConfigFileContent, responseSchemaFileContent);
                        createdExtension.ResponseSchema.Owner = owner;
                    }
                }

                if (zipReader.ExistsDirectory(SourceDirectoryName))
                {
                    // A new GUID gives each import its own temporary folder, so separate imports
                    // do not extract into the same place.
                    var tempExtractionDirectory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                    zipReader.ExtractAll(tempExtractionDirectory);
                    // Only the first subdirectory under Source is used, and its name becomes the
                    // package name; for Source/Pkg/run.py the package is named Pkg and holds
                    // run.py. Files lying directly in Source are not imported.
                    var extractedSourceDirectory = Directory.GetDirectories(Path.Combine(tempExtractionDirectory, SourceDirectoryName)).FirstOrDefault();
                    if (!string.IsNullOrEmpty(extractedSourceDirectory))
                    {
                        var directoryName = extractedSourceDirectory.Split(Path.DirectorySeparatorChar).Last();
                        createdExtension.ExtensionDeploymentPackage = CreateDirectoryProductFromFiles(session, extractedSourceDirectory, out var fileContents);
                        createdExtension.ExtensionDeploymentPackage.Name = directoryName;
                        // File data is written only after this save and flush, so the content
                        // streams are opened on FileProducts the session already holds.
                        session.SaveOrUpdate(createdExtension);
                        session.Flush();
                        UpdateFileContents(session, fileContents);
                    }

                    // UpdateFileContents has closed every stream it opened on the extracted files
                    // by this point, so no file in the folder is held open during deletion.
                    Directory.Delete(tempExtractionDirectory, recursive: true);
                }

                // Runs after the save and flush above and resolves MainScript against the package
                // tree built from Source.
                UpdateExtensionAfterFlush(session, createdExtension, extensionConfigData);
            }

            return createdExtension;
        }

        /// <summary>
        /// Any failure while reading or deserializing, including malformed JSON, is logged and
        /// rethrown as ExtensionImportException with the original as inner exception.
        /// </summary>
        private static ExtensionConfigExportImportData GetExtensionConfigData(Stream extensionConfigFileContent)
        {
            try
            {
                return DeserializeObject<ExtensionConfigExportImportData>(CreateStringFromStream(extensionConfigFileContent));
            }
            catch (Exception e)
            {
                Logger.Error($"Import failed because ExtensionConfig file could not be deserialized.", e);
                throw new ExtensionImportException("_MESSAGE_|ExtensionImportService_Exceptions_DeserializingFileFailed", e);
            }
        }

        /// <summary>
        /// Builds an unsaved Extension from the config data, adding parameters in config order.
        /// RequiredAccessRights and each parameter's Type are parsed from their enum names with
        /// case-sensitive Enum.Parse. An unknown name throws ArgumentException, which is not
        /// wrapped in ExtensionImportException.
        /// </summary>
        private static Extension CreateExtensionFromConfigFileContent(RiaSession session, ExtensionConfigExportImportData exportImportData)
        {
            var createdExtension = new Extension
            {
                Name = exportImportData.Name,
                StereoType = session.GetGlobalStereoTypeByType(typeof(Extension)),
                EntityOrWrapperType = exportImportData.EntityOrWrapperType,
                ContextStereoType = GetStereoTypeFromHierarchy(session, exportImportData.ContextStereoTypeHierarchy),
                Description = exportImportData.Description,
                RequiredAccessRights = (AccessKind)Enum.Parse(typeof(AccessKind), exportImportData.RequiredAccessRights),
                ExecutionTimeout = exportImportData.ExecutionTimeout,
                FileProductDownloadTimeout = exportImportData.FileProductDownloadTimeout,
                FileProductUploadTimeout = exportImportData.FileProductUploadTimeout
            };
            foreach (var extensionParameterExportImportData in exportImportData.ExtensionParameters)
            {
                createdExtension.AddItemToExtensionParameters(new ExtensionParameter()
                {
                    Name = extensionParameterExportImportData.Name,
                    SemanticName = extensionParameterExportImportData.SemanticName,
                    Type = (ExtensionParameterType)Enum.Parse(typeof(ExtensionParameterType), extensionParameterExportImportData.Type),
                    ValueAsString = extensionParameterExportImportData.ValueAsString,
                    ValueAsBool = extensionParameterExportImportData.ValueAsBool,
                    ValueAsDouble = extensionParameterExportImportData.ValueAsDouble,
                    IsBuiltIn = extensionParameterExportImportData.IsBuiltIn,
                    IsDynamic = extensionParameterExportImportData.IsDynamic,
                    IsRequired = extensionParameterExportImportData.IsRequired
                });
            }

            return createdExtension;
        }

        /// <summary>
        /// Only the config stream is deserialized and guarded. The schema stream is copied verbatim
        /// as text into Schema, so its JSON is not checked here.
        /// </summary>
        private static ExtensionSchema CreateExtensionSchemaFromFileContent(RiaSession session, Stream requestSchemaConfigFileContent, Stream extensionSchemaFileContent)
        {
            ExtensionSchemaConfigExportImportData exportImportData;
            try
            {
                exportImportData = DeserializeObject<ExtensionSchemaConfigExportImportData>(CreateStringFromStream(requestSchemaConfigFileContent));
            }
            catch (Exception e)
            {
                Logger.Error("Import failed because ExtensionSchema file could not be deserialized.", e);
                throw new ExtensionImportException("_MESSAGE_|ExtensionImportService_Exceptions_DeserializingFileFailed", e);
            }

            return new ExtensionSchema()
            {
                Name = exportImportData.Name,
                StereoType = session.GetGlobalStereoTypeByType(typeof(ExtensionSchema)),
                EntityOrWrapperType = exportImportData.EntityOrWrapperType,
                ContextStereoType = GetStereoTypeFromHierarchy(session, exportImportData.ContextStereoTypeHierarchy),
                Description = exportImportData.Description,
                Schema = CreateStringFromStream(extensionSchemaFileContent)
            };
        }

        /// <summary>
        /// Recursively mirrors a folder: subdirectories become child DirectoryProducts named after
        /// the folder, and files become FileProducts. The out map collects one open read stream for
        /// every file in the whole subtree, keyed by its FileProduct, and the caller must consume
        /// and close these streams. The returned root has no name; the caller sets it.
        /// </summary>
        private static DirectoryProduct CreateDirectoryProductFromFiles(RiaSession session, string path, out Dictionary<FileProduct, Stream> fileContents)
        {
            var time = DateTime.Now;
            var directoryProduct = new DirectoryProduct()
            {
                StereoType = session.GetGlobalStereoTypeByType(typeof(DirectoryProduct)),
                CreationDate = time
            };

            fileContents = new Dictionary<FileProduct, Stream>();

            foreach (string fileSystemEntry in Directory.GetFileSystemEntries(path))
            {
                if (File.GetAttributes(fileSystemEntry).HasFlag(FileAttributes.Directory))
                {
                    var childDirectoryProduct = CreateDirectoryProductFromFiles(session, fileSystemEntry, out var childFileContents);
                    childDirectoryProduct.Name = new DirectoryInfo(fileSystemEntry).Name;
                    directoryProduct.AddItemToOwnedElements(childDirectoryProduct);

                    foreach (var kvp in childFileContents)
                    {
                        // Each key is a newly created FileProduct, so merging a child map never
                        // overwrites an entry.
                        fileContents[kvp.Key] = kvp.Value;
                    }
                }
                else
                {
                    var fileProduct = CreateFileProductFromFile(session, fileSystemEntry);
                    directoryProduct.AddItemToOwnedElements(fileProduct);
                    // The stream stays open until UpdateFileContents copies it after the flush.
                    fileContents[fileProduct] = File.OpenRead(fileSystemEntry);
                }
            }

            return directoryProduct;
        }

        /// <summary>
        /// Sets UTC dates and an empty checksum. UpdateFileContents later replaces the access date,
        /// modification date and checksum, and sets the size, once the content has been written.
        /// </summary>
        private static FileProduct CreateFileProductFromFile(RiaSession session, string path)
        {
            var fileProduct = new FileProduct();

            var time = DateTime.UtcNow;
            fileProduct.StereoType = session.GetGlobalStereoTypeByType(typeof(FileProduct));
            fileProduct.Name = Path.GetFileName(path);
            fileProduct.FileCreationDate = time;
            fileProduct.FileAccessDate = time;
            fileProduct.FileModificationDate = time;
            fileProduct.Checksum = string.Empty;

            return fileProduct;
        }

        /// <summary>
        /// For each file, copies the source stream into the FileProduct's content storage, hashes
        /// the same stream with MD5, records its length and closes it. The checksum is
        /// BitConverter's hyphenated uppercase hex, such as 0A-1B-..., which is 47 characters for
        /// the 16-byte hash.
        /// </summary>
        private static void UpdateFileContents(RiaSession session, Dictionary<FileProduct, Stream> fileContents)
        {
            foreach (var kvp in fileContents)
            {
                var fileProduct = kvp.Key;

                var time = DateTime.Now;
                // The creation date set in CreateFileProductFromFile is kept; only an unset value
                // (DateTime.MinValue) is filled in.
                if (fileProduct.FileCreationDate == DateTime.MinValue)
                {
                    fileProduct.FileCreationDate = time;
                }
                fileProduct.FileAccessDate = time;
                fileProduct.FileModificationDate = time;

                using (var contentFileStream = fileProduct.GetContentFileStream(FileAccess.Write))
                {
                    kvp.Value.Position = 0;
                    kvp.Value.CopyTo(contentFileStream);
                }

                // The stream must be rewound a second time because CopyTo leaves the position at
                // the end, and hashing from there would digest zero bytes.
                kvp.Value.Position = 0;
                using (var hashAlgorithm = MD5.Create())
                {
                    fileProduct.Checksum = BitConverter.ToString(hashAlgorithm.ComputeHash(kvp.Value));
                }

                fileProduct.FileSizeInBytes = kvp.Value.Length;
                kvp.Value.Close();
            }
        }

        /// <summary>
        /// MainScript is resolved only when the config names one; otherwise it is left unset.
        /// </summary>
        private static void UpdateExtensionAfterFlush(RiaSession session, Extension importedExtension, ExtensionConfigExportImportData extensionConfigData)
        {
            if (!string.IsNullOrEmpty(extensionConfigData.MainScriptPath))
            {
                importedExtension.MainScript = FindFileProductByPath(importedExtension.ExtensionDeploymentPackage, extensionConfigData.MainScriptPath);
            }
        }

        /// <summary>
        /// Walks the package one path segment at a time, splitting on the platform's directory
        /// separator and matching names exactly among OwnedElements. For scripts\main.py on
        /// Windows, it finds the scripts directory, recurses with main.py and returns that
        /// FileProduct. A segment with no matching element is logged and thrown as
        /// ExtensionImportException.
        /// </summary>
        private static FileProduct FindFileProductByPath(DirectoryProduct owner, string relativePath)
        {
            if (string.IsNullOrEmpty(relativePath))
            {
                return null;
            }

            var split = relativePath.Split(Path.DirectorySeparatorChar);
            var targetName = split.First();
            var targetItem = (owner.OwnedElements).FirstOrDefault(el => el.Name == targetName);
            if (targetItem == null)
            {
                Logger.Error($"Import failed because MainScript file is missing in imported data. Not found by path: {relativePath}");
                throw new ExtensionImportException("_MESSAGE_|ExtensionImportService_Exceptions_MissingFile");
            }

            if (targetName == split.Last() && targetItem is FileProduct)
            {
                return targetItem as FileProduct;
            }

            // Rejoins the remaining segments with the separator and continues the search inside
            // the matched element.
            return FindFileProductByPath(targetItem as DirectoryProduct, Path.Combine(split.Skip(1).ToArray()));
        }

        /// <summary>
        /// The hierarchy string lists names leaf first, separated by '|', with blank parts dropped.
        /// Building a Stack makes the last name the top, so that name is popped as the global root
        /// and the rest are walked in reverse. For Leaf|Mid|Root, it finds Root, then Mid among
        /// Root's sub-stereotypes for the current context, then Leaf. The walk stops at the first
        /// name not found and returns the deepest stereotype reached.
        /// </summary>
        private static IStereoType GetStereoTypeFromHierarchy(RiaSession session, string stereoTypeHierarchy)
        {
            if (string.IsNullOrEmpty(stereoTypeHierarchy))
            {
                return null;
            }

            var unpackedHierarchy = new Stack<string>(stereoTypeHierarchy.Split('|').Where(s => !string.IsNullOrWhiteSpace(s)));
            var createdStereoType = session.GetGlobalStereoTypeByName(unpackedHierarchy.Pop());
            foreach (var stereoTypeName in unpackedHierarchy)
            {
                var subStereoType = createdStereoType.GetSubStereoTypesForContext(session, session.GetContextOrDefault()).FirstOrDefault(s => s.Name == stereoTypeName);
                if (subStereoType == null)
                {
                    break;
                }

                createdStereoType = subStereoType;
            }

            return createdStereoType;
        }

        /// <summary>
        /// Uses Json.NET's default settings, so members absent from the JSON keep their default
        /// values.
        /// </summary>
        private static T DeserializeObject<T>(string value)
        {
            return JsonConvert.DeserializeObject<T>(value);
        }

        /// <summary>
        /// Rewinds first because the stream may already have been read; the stream therefore has to
        /// be seekable.
        /// </summary>
        private static string CreateStringFromStream(Stream value)
        {
            value.Position = 0;
            return new StreamReader(value).ReadToEnd();
        }
    }
}
