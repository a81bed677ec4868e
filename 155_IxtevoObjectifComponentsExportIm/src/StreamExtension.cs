/*
 * Compares two streams byte by byte; two nulls count as equal and a single null as different.
 */
using System.IO;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    public static class StreamExtension
    {
        #region Methods

        public static bool CompareStream(this Stream sourceStream, Stream targetStream)
        {
            if (sourceStream == null && targetStream == null)
            {
                return true;
            }

            if (sourceStream == null || targetStream == null)
            {
                return false;
            }

            // Length requires seekable streams, and equal lengths let the loop stop at the
            // source's end without checking the target's end.
            if (sourceStream.Length != targetStream.Length)
            {
                return false;
            }

            int fileSource;
            // Both streams are read from their current positions and are left just after the last
            // byte compared.
            while ((fileSource = sourceStream.ReadByte()) >= 0)
            {
                if (fileSource.CompareTo(targetStream.ReadByte()) != 0)
                {
                    return false;
                }
            }

            return true;
        }

        #endregion Methods
    }
}
