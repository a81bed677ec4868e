using System.IO;
using System.Security.Cryptography;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Encryption
{
    /// <summary>
    /// Wraps the given transform so that the stream owns the wrapper and disposes of it together
    /// with itself.
    /// </summary>
    public class CancellableCryptoStream : CryptoStream
    {
        private readonly CancellableCryptoTransform _transform;

        #region Constructors and Initialization

        public CancellableCryptoStream(
            Stream stream,
            ICryptoTransform transform,
            CryptoStreamMode mode)
            : this(stream, new CancellableCryptoTransform(transform), mode)
        {
        }

        private CancellableCryptoStream(
            Stream stream,
            CancellableCryptoTransform transform,
            CryptoStreamMode mode)
            : base(stream, transform, mode)
        {
            _transform = transform;
        }

        #endregion Constructors and Initialization

        protected override void Dispose(bool disposing)
        {
            // Base disposal writes the final block through the transform, so the transform is
            // disposed after it; the finally block disposes it even if base disposal throws.
            try
            {
                base.Dispose(disposing);
            }
            finally
            {
                if (disposing)
                {
                    _transform.Dispose();
                }
            }
        }
    }
}
