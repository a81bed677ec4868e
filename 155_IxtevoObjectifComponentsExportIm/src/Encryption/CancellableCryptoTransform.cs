/*
 * Wraps an ICryptoTransform and forwards its block sizes, flags and both transform calls to it
 * unchanged, while making sure the wrapped transform is disposed at most once however often the
 * wrapper is disposed.
 */
using System;
using System.Security.Cryptography;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Encryption
{
    /// <summary>
    /// Hands every block on to the wrapped transform; the stream that owns the wrapper disposes
    /// of it, and with it of the wrapped transform, once.
    /// </summary>
    public class CancellableCryptoTransform : ICryptoTransform
    {
        /// <summary>
        /// Set once in the constructor and never null, so every member calls it without a check.
        /// </summary>
        private readonly ICryptoTransform _transform;
        private bool _disposed;

        public CancellableCryptoTransform(ICryptoTransform transform)
        {
            _transform = transform ?? throw new ArgumentNullException(nameof(transform));
        }

        public int InputBlockSize => _transform.InputBlockSize;

        public int OutputBlockSize => _transform.OutputBlockSize;

        public bool CanTransformMultipleBlocks => _transform.CanTransformMultipleBlocks;

        public bool CanReuseTransform => _transform.CanReuseTransform;

        public int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
        {
            return _transform.TransformBlock(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
        }

        public byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount)
        {
            return _transform.TransformFinalBlock(inputBuffer, inputOffset, inputCount);
        }

        public void Dispose()
        {
            // Every Dispose after the first returns here, so the wrapped transform sees one
            // Dispose call.
            if (_disposed)
            {
                return;
            }
            // The flag is set before the inner Dispose, so if that call throws, a later Dispose
            // does not try again.
            _disposed = true;
            _transform.Dispose();
        }
    }
}
