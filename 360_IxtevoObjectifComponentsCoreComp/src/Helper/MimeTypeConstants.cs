using System.IO;
using System.Web;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper
{
    /// <summary>
    /// MIME types of attached and exported files, looked up by the file name's extension.
    /// </summary>
    public static class MimeTypeConstants
    {
        /// <summary>
        /// Returns the MIME type registered for the extension of <paramref name="fileName"/>,
        /// "application/octet-stream" for an unknown extension and null for an empty name.
        /// </summary>
        public static string GetMimeType(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return null;
            }

            return MimeMapping.GetMimeMapping(Path.GetFileName(fileName));
        }
    }
}
