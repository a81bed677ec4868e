/*
 * Strips a fixed container header from a compressed template file and inflates the rest into
 * memory. Both public entry points open the file and pass the stream to Unpack(Stream, Stream).
 * That method consumes six header bytes, then reads and checks the two bytes that the constants
 * describe, and then inflates the raw Deflate data that follows into the target. The steps must
 * run in this order because each one reads from the current stream position, so the Deflate data
 * starts at byte offset 8 of the file. Unpack closes the source stream itself.
 */
using System;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.IO.Compression;

namespace Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.InStep
{
    public static class Packer
    {
        private const string tempDir = "/Temp";
        /// <summary>
        /// Der Magic Byte Wert aus ZLib
        /// </summary>
        private const byte ZLibMagicByte = 0x68;
        /// <summary>
        /// Der übliche Kompression Byte Wert im bISP Format (Big-Endian?)
        /// </summary>
        private const byte DefaultInstepCompressionByte = 0x81;


        /// <summary>
        /// Entpackt das *.bispxml Template über einen MemoryStream
        /// </summary>
        public static bool UnpackWithStream(string sourcePath, out MemoryStream targetStream)
        {
            targetStream = null;

            try
            {
                if (!Directory.Exists(tempDir))
                {
                    Directory.CreateDirectory(tempDir);
                }
            }
            catch (Exception)
            {
                return false;
            }

            bool returnValue = false;

            // File.OpenRead is outside the try, so a missing or unreadable file throws to the
            // caller instead of yielding false.
            using (FileStream input = File.OpenRead(sourcePath))
            {
                // After the writes the position is left at the end, so a caller must rewind before
                // reading. After a failed unpack the stream is still handed out, holding whatever
                // was written before the error.
                targetStream = new MemoryStream();

                try
                {
                    Unpack(input, targetStream);
                    returnValue = true;
                }
                catch (Exception)
                {
                    returnValue = false;
                }
                finally
                {
                    input.Close();
                    input.Dispose();
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Entpackt das *.bispxml Template in ein byte[]
        /// </summary>
        public static byte[] Unpack(string sourcePath)
        {
            if (!Directory.Exists(tempDir))
            {
                Directory.CreateDirectory(tempDir);
            }

            var input = File.OpenRead(sourcePath);
            var ms = new MemoryStream();
            Unpack(input, ms);
            input.Close();
            return ms.ToArray();
        }

        /// <summary>
        /// Entpackt mit Hilfe von .Net (Deflate-Algorithmus) ein *.bispxml-Template
        ///
        /// Reihenfolge der Operationen:
        /// - überspringt den bekannten instep Header
        /// - überspringt die ZLib Magic Bytes und prüft deren Wert
        /// - entpackt die Deflate-Daten und schließt den Quellstream
        /// 
        /// </summary>
        /// <param name="source">Provides information about the file, that should be unpacked</param>
        /// <param name="target">The stream, where uncompressed data ist written into.</param>
        public static void Unpack(Stream source, Stream target)
        {
            // Both skips advance the shared position and must run before the DeflateStream is
            // created, which expects raw Deflate data without the two-byte prefix.
            SkipInstepPackHeader(source);
            SkipZLibMagicBytes(source);

            DeflateStream uncompressStream = new DeflateStream(source, CompressionMode.Decompress);

            // Copies in 64 KiB chunks. Read returns 0 only at the end of the compressed data, and
            // the final zero-length Write changes nothing.
            byte[] deflateBuffer = new byte[65536];
            int lastCount = 0;

            do
            {
                lastCount = uncompressStream.Read(deflateBuffer, 0, deflateBuffer.Length);
                target.Write(deflateBuffer, 0, lastCount);

            }
            while (lastCount > 0);

            target.Flush();
            // The caller gives up ownership of source here, and a later read on a closed
            // FileStream throws ObjectDisposedException.
            source.Close();
        }

        /// <summary>
        /// Entfernt den bISP Header vom bISP File
        /// </summary>
        /// <param name="source"></param>
        private static void SkipInstepPackHeader(Stream source)
        {
            // The header is 2 identifier bytes plus 4 timestamp bytes, 6 in total; they are read
            // only to move past them and are not checked.
            var bispFormatIdentifier = new byte[2];
            var timeDateStamp = new byte[4];
            source.Read(bispFormatIdentifier, 0, bispFormatIdentifier.Length);
            source.Read(timeDateStamp, 0, timeDateStamp.Length);
        }

        /// <summary>
        /// Überspringt die ZLib Bytes im Stream; entsprechen sie nicht den
        /// erwarteten Werten, wird eine InvalidDataException geworfen.
        /// </summary>
        /// <param name="source">Info über die Datei, die entpackt werden soll.</param>
        private static void SkipZLibMagicBytes(Stream source)
        {
            var zLibMagicByteBuffer = new byte[2];
            source.Read(zLibMagicByteBuffer, 0, zLibMagicByteBuffer.Length);

            // A mismatch throws before any inflation; UnpackWithStream turns this into a false
            // result and Unpack(string) lets it propagate.
            if ((zLibMagicByteBuffer[0] != Packer.ZLibMagicByte || zLibMagicByteBuffer[1] != Packer.DefaultInstepCompressionByte))
            {
                throw new InvalidDataException();
            }
        }
    }
}
