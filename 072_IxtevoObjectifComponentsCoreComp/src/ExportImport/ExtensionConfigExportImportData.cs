using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.ExportImport
{
    /// <summary>
    ///     Represents the main configuration export/import data for an extension.
    ///     This class serializes to the ExtensionConfig.json file in the extension package.
    /// </summary>
    internal class ExtensionConfigExportImportData {
        /// <summary>
        ///     Name of the extension.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        ///     Type of the entity or wrapper that the extension operates on.
        /// </summary>
        public string EntityOrWrapperType { get; set; }

        /// <summary>
        ///     Semicolon-delimited stereotype hierarchy defining the context in which this extension runs.
        /// </summary>
        public string ContextStereoTypeHierarchy { get; set; }

        /// <summary>
        ///     Optional description of what the extension does.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        ///     Required access rights to execute this extension, serialized as string.
        /// </summary>
        public string RequiredAccessRights { get; set; }

        /// <summary>
        ///     Maximum execution time in seconds before the extension is terminated.
        /// </summary>
        public long? ExecutionTimeout { get; set; }

        /// <summary>
        ///     Timeout in seconds for downloading file products in hotfolder mode.
        /// </summary>
        public long? FileProductDownloadTimeout { get; set; }

        /// <summary>
        ///     Timeout in seconds for uploading file products in hotfolder mode.
        /// </summary>
        public long? FileProductUploadTimeout { get; set; }

        /// <summary>
        ///     Relative path to the main script file within the extension package. Not specified for hybrid extensions via scripts.
        /// </summary>
        public string MainScriptPath { get; set; }

        /// <summary>
        ///     Whether the request and response schemas are the same schema instance.
        /// </summary>
        public bool AreRequestAndResponseSchemaIdentical { get; set; }

        /// <summary>
        ///     Parameters that can be configured and provided at execution time.
        /// </summary>
        public IEnumerable<ExtensionParameterExportImportData> ExtensionParameters { get; set; }

        /// <summary>
        ///     Stereotypes that are required on the operations configured for this extension.
        /// </summary>
        public IEnumerable<StereoTypeExportImportData> RequiredStereoTypes { get; set; }
    }
}
