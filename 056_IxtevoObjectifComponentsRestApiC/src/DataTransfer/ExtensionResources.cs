/*
 * Request and reply shapes for uploading, running, downloading and deleting extension files,
 * serialized with camel-cased names.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.IO;
using Ixtevo.Objectif.Components.RestApiComponent.ExtensionServiceInterface.Serialization;

namespace Ixtevo.Objectif.Components.RestApiComponent.ExtensionServiceInterface.DataTransfer
{
	public class ExtensionAttachmentDeletion
	{
		public List<string> UploadedFileNames { get; set; } 

		public string TempDeploymentDirName { get; set; }
	}

	public class ExtensionAttachmentStorageChangedResponse
	{
		/// <summary>
		/// Public fields rather than properties; Json.NET fills them the same way.
		/// </summary>
		public List<ExtensionAttachmentStorageInfo> CreatedAttachments;
		public List<ExtensionAttachmentStorageInfo> DeletedAttachments;
	}

	public class ExtensionAttachmentStorageInfo
	{
		public string FileName { get; set; }

		public string FilePath { get; set; }

		public string FileKey { get; set; }
	}

	public class ExtensionUploadingFile
	{
		public string Key { get; set; }

		public string Name { get; set; }

		public Stream Content { get; set; }

		/// <summary>
		/// When true, UploadFilesForExecution also sends Key as a filesRequiringUnzip query
		/// argument.
		/// </summary>
		public bool RequiresUnzipping { get; set; }
	}

	public class ExtensionExecutionResponse
	{
		public string TempDeploymentDirName { get; set; }

		public JRaw HandlerResult { get; set; }

		/// <summary>
		/// Returns null when no result came back. A result that is a quoted JSON string loses its
		/// outer quotes, so "done" becomes done, while escape sequences inside are left as written.
		/// </summary>
		public string HandlerResultAsString
		{
			get {
				if (HandlerResult == null || HandlerResult.Value == null) 
				{
					return null;
				}
				var result = HandlerResult.Value.ToString();

                //Some extensions return a json complex json object
                //which is just a string and we don't need these quotes
                if (result.StartsWith("\"") && result.EndsWith("\""))
                {
                    result = result.Substring(1, result.Length - 2);
                }
				return result;
			}
		}
		public ExtensionExecutionResult HandlerResultAsExecutionResult
		{
			get
			{
				// Builds a new wrapper around the unquoted string on each read.
				return new ExtensionExecutionResult(HandlerResultAsString);
			}
		}
	}

	public class ExtensionFileProductDownloadResponse
	{
		public string ZipFilePath { get; set; }
	}

	public class ExtensionLocalPackage
	{
		public string MainScriptPath { get; set; }

		/// <summary>
		/// Same raw JSON writing as the deployment package, for a run that sends no zip.
		/// </summary>
		[JsonConverter(typeof(RawJsonConverter))]
		public string ExecutionSource { get; set; }

		[JsonConverter(typeof(RawJsonConverter))]
		public string ExecutionParams { get; set; }
	}
}
