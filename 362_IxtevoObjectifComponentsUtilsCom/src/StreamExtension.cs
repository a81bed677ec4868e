/*
 * Reads a whole stream into a byte array and writes a byte array into a stream, each optionally
 * closing the stream afterwards. ReadAllBytes always starts at position 0 and, unless told to
 * close, puts the position back where the caller left it.
 */
using System;
using System.IO;

namespace Ixtevo.Objectif.Components.UtilsComponent.CommonUtils
{
    /// <summary>
    /// Defines a stream extension.
    /// </summary>
	public static class StreamExtension
	{
        /// <summary>
        /// Read complete stream and return byte array.
        /// </summary>
        /// <param name="stream">Stream to read.</param>
        /// <returns>Byte array or stream.</returns>
        public static byte[] ReadAllBytes(this Stream stream)
		{
			return stream.ReadAllBytes(false);
		}

        /// <summary>
        /// Read complete stream and return byte array with option to close stream.
        /// </summary>
        /// <param name="stream">Stream to read.</param>
        /// <param name="closeStream">Close the stream before returning.</param>
        /// <returns>Byte array or stream.</returns>
        public static byte[] ReadAllBytes(this Stream stream, bool closeStream)
		{
			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}
			if (!stream.CanRead)
			{
				throw new Exception("stream is not readable");
			}

			// Position is both read and set, so a stream that cannot seek fails here with
			// NotSupportedException.
			long lastPosition = stream.Position;
			stream.Position = 0;

			byte[] buffer = new byte[4096];

			try
			{
				int nextPosition = 0;

				int read;
				// Read with a count of 0 returns 0. That ends the loop when the buffer is full and
				// the probe below found the end.
				while ((read = stream.Read(buffer, nextPosition, buffer.Length - nextPosition)) > 0)
				{
					nextPosition += read;

					// When the buffer is full, one extra byte is probed so the buffer doubles only
					// if data remains. A stream of exactly 4096 bytes is returned without growing.
					if (nextPosition == buffer.Length)
					{
						int nextByte = stream.ReadByte();
						if (nextByte != -1)
						{
							// For example, 5000 bytes fill 4096, the probe takes byte 4097, and
							// the buffer grows to 8192. Reading then continues at 4097 until Read
							// returns 0 at 5000.
							byte[] newBuffer = new byte[buffer.Length * 2];
							Buffer.BlockCopy(buffer, 0, newBuffer, 0, buffer.Length);
							Buffer.SetByte(newBuffer, nextPosition, (byte)nextByte);
							buffer = newBuffer;
							nextPosition++;
						}
					}
				}

				byte[] bytes = buffer;
				// Trims to the bytes actually read, for example 5000 of 8192. An empty stream
				// gives a zero-length array.
				if (buffer.Length != nextPosition)
				{
					bytes = new byte[nextPosition];
					Buffer.BlockCopy(buffer, 0, bytes, 0, nextPosition);
				}

				return bytes;
			}
			finally
			{
				// Runs on success and failure alike, so the caller's position is restored even if
				// Read throws.
				if (closeStream)
				{
					stream.Close();
				}
				else
				{
					stream.Position = lastPosition;
				}
			}
		}

        /// <summary>
        /// Write byte array to the stream.
        /// </summary>
        /// <param name="stream">Stream to write.</param>
        /// <param name="bytesToWrite">Byte array to write.</param>
		public static void WriteAllBytes(this Stream stream, byte[] bytesToWrite)
		{
			stream.WriteAllBytes(bytesToWrite, false);
		}

        /// <summary>
        /// Write byte array to the stream with option to close.
        /// </summary>
        /// <param name="stream">Stream to write.</param>
        /// <param name="bytesToWrite">Byte array to write.</param>
        /// <param name="closeStream">Close the stream.</param>
        public static void WriteAllBytes(this Stream stream, byte[] bytesToWrite, bool closeStream)
		{
			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}
			if (!stream.CanWrite)
			{
				throw new Exception("stream is not writeable");
			}

			try
			{
				// Writes at the current position without seeking, one WriteByte call per byte, and
				// flushes afterwards.
				foreach (byte b in bytesToWrite)
				{
					stream.WriteByte(b);
				}

				stream.Flush();
			}
			finally
			{
				if (closeStream)
				{
					stream.Close();
				}
			}
		}
    }
}
