/*
 * Generates file previews for file products and documents. Their content is copied to a temporary
 * file, or into memory when that fails, and handed to PreviewConverter. The static constructor
 * sets the preview root folder, the lowercased list of supported extensions, the default page
 * limit from the current endpoint and a shared semaphore. CreateFilePreview picks the output
 * folder and page limit, then runs the conversion on a background delegate or inline. Asynchronous
 * temp-file conversions wait on the semaphore and release it afterwards; in-memory conversions do
 * not use it, and errors are logged as warnings instead of being thrown.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon;
using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoHtml;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent;
using System;
using ServerExtensions = Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using System.IO;
using System.Linq;
using System.Threading;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices
{
    public static class FilePreviewService
    {
        private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(FilePreviewService));

        //Semaphore for synchronizing parallel threads
        private static SemaphoreSlim _semaphore;

        private const int DEFAULT_PREVIEW_MAX_PAGES = 50;
        private const string UDP_PREVIEW_MAX_PAGES = "Preview_MaxPages";
        /// <summary>
        /// Starts at 50 and is replaced in the static constructor by the endpoint's
        /// FilePreviewMaxPages when that is set; it is the fallback whenever a conversion receives
        /// a null page limit.
        /// </summary>
        private static int _previewMaxPages = DEFAULT_PREVIEW_MAX_PAGES;
        private static readonly string _previewBasePath;
        private static readonly System.Collections.Generic.IEnumerable<string> _supportedFileExtensions;

        static FilePreviewService()
        {
            _previewBasePath = GetPreviewBaseFolderPath();
            // Enum names are lowercased so the lookup in IsPreviewGenerationSupportedForFileType
            // matches extensions regardless of case; ToList evaluates the query once, here.
            _supportedFileExtensions = Enum.GetNames(typeof(Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoHtml.PreviewConverter.SupportedFileExtensions)).Select<string, string>((name) => name.ToLower()).ToList();

            GetFilePreviewSettings(out int minSemaphoreCount, out int maxSemaphoreCount, out int previewMaxPages);

            _previewMaxPages = previewMaxPages;
            _logger.Info($"{nameof(FilePreviewService)} -> Maximum parallel processing: {maxSemaphoreCount}");
            // The semaphore starts with two free slots, so at most two asynchronous temp-file
            // conversions run at once; maxSemaphoreCount is only the ceiling the count may reach
            // through Release, and a Release above it throws SemaphoreFullException.
            _semaphore = new SemaphoreSlim(2, maxSemaphoreCount);
        }

        private static void GetFilePreviewSettings(out int minSemaphoreCount, out int maxSemaphoreCount, out int previewMaxPages)
        {
            // A null FilePreviewMaxPages on the endpoint falls back to 50 pages.
            previewMaxPages = ServerExtensions.CurrentEndpoint.FilePreviewMaxPages ?? DEFAULT_PREVIEW_MAX_PAGES;

            minSemaphoreCount = 2;
            // A third of the processor count, never below 2: 16 processors give floor(5.33) = 5,
            // while 4 processors give floor(1.33) = 1, which is raised to 2.
            maxSemaphoreCount = Math.Max(2, (int)Math.Floor((double)Environment.ProcessorCount / 3));
        }

        public static void CreateFilePreview(IElement fileElement)
        {
            // Uses the current endpoint's service identifier and the configured page limit, and
            // always runs asynchronously.
            CreateFilePreview(fileElement, ServerExtensions.CurrentEndpoint.ServiceIdentifier, _previewMaxPages);
        }

        public static void CreateFilePreview(IElement fileElement, string serviceIdentifier, int? filePreviewMaxPages = DEFAULT_PREVIEW_MAX_PAGES, bool executeAsync = true)
        {
            try
            {
                // Without an element, a preview root or a service identifier there is no target
                // folder, so the call returns without logging.
                if (fileElement == null || string.IsNullOrEmpty(_previewBasePath) || string.IsNullOrEmpty(serviceIdentifier))
                {
                    return;
                }

                if (fileElement.IsInPattern())
                {
                    _logger.Debug($"Skip creating preview for '{fileElement.Name}' (Element is in pattern))");
                    return;
                }

                // Previews are spread over two folder levels taken from the UUID text: a UUID
                // starting with 3fa85f64 lands in root/service/3f/a8, and the output files are
                // named after the full UUID.
                string targetFolder = Path.Combine(_previewBasePath, serviceIdentifier, fileElement.Uuid.ToString().Substring(0, 2), fileElement.Uuid.ToString().Substring(2, 2));
                string fileName = fileElement.Uuid.ToString();
                string fileElementName = fileElement.Name;

                // read property with description 'Preview_MaxPages' through IElementExtension - overwrite filePreviewMaxPages value if property exists with value > 0 and <= int.maxValue
                long? udpValue = fileElement.GetPropertyValueAsLong(UDP_PREVIEW_MAX_PAGES, fileElement.GetElementContext());
                // Only a property value from 1 to int.MaxValue overrides the limit: a value of 20
                // gives 20 pages, while a missing value, 0, a negative number or anything above
                // int.MaxValue keeps the argument.
                filePreviewMaxPages = udpValue is > 0 and <= int.MaxValue ? (int?)udpValue.Value : filePreviewMaxPages;

                // try get file product
                if (fileElement is FileProduct fileProduct)
                {
                    // Unsupported extensions end the call silently, with no preview and no log
                    // entry.
                    if (IsPreviewGenerationSupportedForFileType(fileProduct) == false)
                    {
                        return;
                    }

                    string extension = fileProduct.FileExtension;
                    // The tick count in the temp name keeps parallel requests for the same element
                    // from writing to the same file.
                    string tmpFileToGenerate = Path.Combine(targetFolder, $"{fileName}_tmp_{DateTime.Now.Ticks}{extension}");

                    // When copying the content stream to the temp file fails, the content is read
                    // into memory through a freshly opened stream and converted from there
                    // instead.
                    if (WriteContentFileStreamToFile(fileProduct, tmpFileToGenerate) == false)
                    {
                        byte[] fileContentAsByteArray = null;
                        using (Stream contentFileStream = fileProduct.GetContentFileStream(FileAccess.Read))
                        {
                            fileContentAsByteArray = GetContentAsByteArray(contentFileStream);
                            contentFileStream.Close();
                        }

                        CreatePreviewFromByteArray(fileContentAsByteArray, extension, targetFolder, fileName, fileElementName, filePreviewMaxPages, executeAsync);
                        return;
                    }

                    Action createPreviewAction = () => CreatePreview(tmpFileToGenerate, targetFolder, fileName, extension, fileElementName, filePreviewMaxPages, executeAsync);

                    if (executeAsync)
                    {
                        // BeginInvoke runs the conversion on a thread-pool thread and passes
                        // EndInvoke as the completion callback, which ends the asynchronous call.
                        createPreviewAction.BeginInvoke(createPreviewAction.EndInvoke, null);
                    }
                    else
                    {
                        createPreviewAction.Invoke();
                    }

                    return;
                }

                // Try get document
                if (fileElement is Document document)
                {
                    // Documents are always converted with the .docx extension, whatever their
                    // actual content.
                    string extension = ".docx";
                    string tmpFileToGenerate = Path.Combine(targetFolder, $"{fileName}_tmp_{DateTime.Now.Ticks}{extension}");

                    if (WriteContentFileStreamToFile(document, tmpFileToGenerate) == false)
                    {
                        byte[] fileContentAsByteArray = null;
                        using (Stream contentFileStream = document.GetContentFileStream(FileAccess.Read))
                        {
                            fileContentAsByteArray = GetContentAsByteArray(contentFileStream);
                            contentFileStream.Close();
                        }

                        CreatePreviewFromByteArray(fileContentAsByteArray, extension, targetFolder, fileName, fileElementName, filePreviewMaxPages, executeAsync);
                    }
                    else
                    {
                        Action createPreviewAction = () => CreatePreview(tmpFileToGenerate, targetFolder, fileName, extension, fileElementName, filePreviewMaxPages, executeAsync);

                        if (executeAsync)
                        {
                            createPreviewAction.BeginInvoke(createPreviewAction.EndInvoke, null);
                        }
                        else
                        {
                            createPreviewAction.Invoke();
                        }
                    }

                    return;
                }

                // Any other element type ends up here and is caught below, so callers only see a
                // warning in the log.
                throw new Exception($"The '{fileElement.GetType().Name}' element type does not support preview creation.");
            }
            catch (Exception exception)
            {
                // This catch covers only the work done on the calling thread; failures during a
                // background conversion are logged inside CreatePreview or
                // CreatePreviewFromByteArray.
                _logger.Warn($"Failed to create preview for '{fileElement?.Name}'.", exception);
            }
        }

        /// <summary>
        /// Converts the temp file written by CreateFilePreview and then deletes it. For
        /// asynchronous calls the semaphore is taken before any work and released in finally, so
        /// each Wait is matched by one Release, even on an early return or a failure.
        /// </summary>
        private static void CreatePreview(string tmpFileToGenerate, string targetFolder, string fileName, string extension, string fileElementName, int? filePreviewMaxPages, bool executeAsync)
        {
            try
            {
                if (executeAsync)
                {
                    _logger.Debug($"Waiting for semaphore to create preview for '{fileElementName}' ...");
                    _semaphore.Wait();

                    _logger.Info($"createPreviewAction FromTmpFile '{fileElementName}' ({targetFolder}) ...");
                }
                else
                {
                    _logger.Info($"createPreviewAction FromTmpFile '{fileElementName}' ({targetFolder}) ...)");
                }

                // Returning here when the temp file is missing still runs the finally block, so
                // the semaphore is released.
                if (File.Exists(tmpFileToGenerate) == false)
                {
                    return;
                }

                using (FileStream fileStream = new FileStream(tmpFileToGenerate, FileMode.Open, FileAccess.Read))
                {
                    // A null page limit falls back to the configured _previewMaxPages.
                    Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoHtml.PreviewConverter.Convert(fileStream, extension, targetFolder, fileName, 1000, filePreviewMaxPages ?? _previewMaxPages);
                    fileStream.Close();
                }

                try
                {
                    // Deletion errors are ignored, so a temp file that cannot be removed does not
                    // turn a finished preview into a logged failure.
                    File.Delete(tmpFileToGenerate);
                }
                catch (Exception)
                { }

                _logger.Debug($"createPreviewAction FromTmpFile '{fileElementName}' ...done");
            }
            catch (Exception exception)
            {
                _logger.Warn($"Failed to create preview for '{fileElementName}'.", exception);
            }
            finally
            {
                if (executeAsync)
                {
                    _semaphore.Release();
                    _logger.Debug($"Semaphore released.");
                }
            }
        }

        /// <summary>
        /// Handles the case where the temp file could not be written, converting from a
        /// MemoryStream over the byte array. Unlike CreatePreview, it never waits on the semaphore.
        /// </summary>
        private static void CreatePreviewFromByteArray(byte[] fileContentAsByteArray, string extension, string targetFolder, string fileName, string fileElementName, int? filePreviewMaxPages, bool executeAsync)
        {
            Action createPreviewAction = () =>
            {
                try
                {
                    _logger.Debug($"createPreviewAction FromFileContentAsByteArray '{fileElementName}' ...");
                    using (MemoryStream memoryStream = new MemoryStream(fileContentAsByteArray))
                    {
                        Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoHtml.PreviewConverter.Convert(memoryStream, extension, targetFolder, fileName, 1000, filePreviewMaxPages ?? _previewMaxPages);
                        memoryStream.Close();
                    }
                    _logger.Debug($"createPreviewAction FromFileContentAsByteArray '{fileElementName}' ...done");
                }
                catch (Exception exception)
                {
                    _logger.Warn($"Failed to create preview for '{fileElementName}'.", exception);
                }
            };

            if (executeAsync)
            {
                createPreviewAction.BeginInvoke(createPreviewAction.EndInvoke, null);
            }
            else
            {
                createPreviewAction.Invoke();
            }
        }

        public static bool IsPreviewGenerationSupportedForFileType(FileProduct fileProduct)
        {
            // A null product is reported as unsupported.
            if (fileProduct == null)
            {
                return false;
            }

            // Dots are trimmed and case is lowered before the lookup, so .DOCX is compared as
            // docx.
            string extension = fileProduct.FileExtension.Trim(new char[] { '.' }).ToLower();
            return _supportedFileExtensions.Contains(extension);
        }

        public static string GetPreviewBaseFolderPath()
        {
            // The root sits under the machine-wide common application data folder, in a subfolder
            // named after the product name reported by ServerExtensions.ProductInfo.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ixteVo", ServerExtensions.ProductInfo.ProductName, "Previews");
        }

        public static byte[] GetContentAsByteArray(Stream stream)
        {
            // 16777216 / 1024 gives a 16384-byte read buffer.
            byte[] buffer = new byte[16777216 / 1024];
            using (MemoryStream memoryStream = new MemoryStream())
            {
                int read;
                // Reads until Read returns 0, so a stream of unknown length is copied whole; the
                // stream is neither rewound nor disposed here.
                while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    memoryStream.Write(buffer, 0, read);
                }

                return memoryStream.ToArray();
            }
        }

        public static bool WriteByteArrayToFile(byte[] fileContentAsByteArray, string filePath)
        {
            try
            {
                // A null array returns false without touching the file system.
                if (fileContentAsByteArray is null)
                {
                    return false;
                }

                // Creating the directory first lets the write succeed in a new preview folder;
                // CreateDirectory does nothing when the folder already exists.
                Directory.CreateDirectory(Path.GetDirectoryName(filePath));

                using (MemoryStream memoryStream = new MemoryStream(fileContentAsByteArray))
                {
                    using (FileStream fileStream = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.Write))
                    {
                        memoryStream.CopyTo(fileStream);
                        fileStream.Flush();
                        fileStream.Close();
                    }
                    memoryStream.Close();

                    return true;
                }
            }
            catch (Exception exception)
            {
                _logger.Warn(exception.Message, exception);
            }

            return false;
        }

        /// <summary>
        /// Opens the product's content stream and hands it to the Stream overload, which disposes
        /// it; exceptions from opening or copying are logged and reported as false.
        /// </summary>
        public static bool WriteContentFileStreamToFile(FileProduct fileProduct, string filePath)
        {
            if (fileProduct == null)
            {
                return false;
            }

            try
            {
                return WriteContentFileStreamToFile(fileProduct.GetContentFileStream(FileAccess.Read), filePath);
            }
            catch (Exception exception)
            {
                _logger.Warn(exception.Message, exception);
            }

            return false;
        }

        /// <summary>
        /// Works like the FileProduct overload, for documents; a null document returns false.
        /// </summary>
        public static bool WriteContentFileStreamToFile(Document document, string filePath)
        {
            if (document == null)
            {
                return false;
            }

            try
            {
                return WriteContentFileStreamToFile(document.GetContentFileStream(FileAccess.Read), filePath);
            }
            catch (Exception exception)
            {
                _logger.Warn(exception.Message, exception);
            }

            return false;
        }

        public static bool WriteContentFileStreamToFile(Stream contentFileStream, string filePath)
        {
            try
            {
                // A null or unreadable stream returns false, which CreateFilePreview treats as the
                // signal to fall back to the in-memory path.
                if (contentFileStream is null || !contentFileStream.CanRead)
                {
                    return false;
                }

                Directory.CreateDirectory(Path.GetDirectoryName(filePath));

                // The using block disposes the caller's stream, so the stream must not be used
                // again after this call has passed the checks above.
                using (contentFileStream)
                {
                    using (FileStream fileStream = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.Write))
                    {
                        contentFileStream.CopyTo(fileStream);
                        fileStream.Flush();
                        fileStream.Close();
                    }

                    contentFileStream.Close();

                    return true;
                }
            }
            catch (Exception exception)
            {
                _logger.Warn(exception.Message, exception);
            }

            return false;
        }
    }
}
