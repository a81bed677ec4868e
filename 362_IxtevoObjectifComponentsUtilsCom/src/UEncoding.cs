/*
 * Maps code pages onto a small set of Unicode encodings and detects a stream's encoding from its
 * byte order mark. UIniFile calls GuessEncodingFromFile before reading a file. The stream position
 * is restored afterwards, so reading continues where the caller left it.
 */
using System;
using System.Linq;
using System.IO;
using System.Text;

namespace Ixtevo.Objectif.Components.UtilsComponent.CommonUtils
{
	/// <summary>
	/// Helper methods for file encodings.
	/// </summary>
	public class UEncoding
	{
		/// <summary>
		/// Code page of big endian UTF-32.
		/// </summary>
		private const int BigEndianUTF32CodePage = 12001;

		/// <summary>
		/// Supported code pages.
		/// </summary>
		private static int[] supportedCodePages = new int[] { Encoding.UTF8.CodePage, Encoding.Unicode.CodePage, Encoding.BigEndianUnicode.CodePage, Encoding.UTF32.CodePage, BigEndianUTF32CodePage };

		/// <summary>
		/// Returns supported code pages.
		/// </summary>
		/// <return>Array of supported code pages.</return>
		public static int[] SupportedCodePages
		{
			get { return supportedCodePages; }
		}

        /// <summary>
		/// Default internal code page.
		/// </summary>
		public static readonly int InternalDefaultCodePage = Encoding.UTF8.CodePage;

        /// <summary>
		/// Returns encoding if supported from given code page.
		/// </summary>
		/// <param name="externalCodePage">The external code page.</param>
		/// <return>Supported encoding from given code page.</return>
		public static Encoding GetSupportedEncodingFromAnyCodePage(int externalCodePage)
		{
            // A code page outside the supported list falls back to UTF-8 instead of throwing.
            if (!supportedCodePages.Contains(externalCodePage))
			{
				return Encoding.UTF8;
			}
			return Encoding.GetEncoding(externalCodePage);
		}
  
        /// <summary>
		/// Guesses encoding from given file stream.
		/// </summary>
		/// <param name="fs">The file stream.</param>
		/// <return>Guessed encoding from given file stream.</return>
        public static Encoding GuessEncodingFromFile(Stream fs)
        {
            if(fs == null)
            {
                throw new ArgumentNullException("fs");
            }
            // Reads at most 4 bytes. A shorter stream yields a shorter array, which the length
            // checks below guard against.
            byte[] bom = new byte[fs.Length < 4 ? fs.Length : 4];
            long position = fs.Position;
            // The position must be settable, so the stream has to support seeking.
            fs.Position = 0;
            fs.Read(bom, 0, bom.Length);
            fs.Position = position;
            
            // Check for different BOMs
            if (bom.Length >= 3 && bom[0] == 239 && bom[1] == 187 && bom[2] == 191)
            {
                return Encoding.UTF8;
            } 
            // The UTF-32 little-endian mark is tested before UTF-16 little-endian because both
            // start with the same two bytes. In the reverse order, every UTF-32 LE stream would be
            // taken for UTF-16.
            if (bom.Length >= 4 && bom[0] == 255 && bom[1] == 254 && bom[2] == 0 && bom[3] == 0)
            {
                return Encoding.UTF32;
            }
            if (bom.Length >= 2 && bom[0] == 255 && bom[1] == 254)
            {
                return Encoding.Unicode;
            }
            if (bom.Length >= 2 && bom[0] == 254 && bom[1] == 255)
            {
                return Encoding.BigEndianUnicode;
            }
            if (bom.Length >= 4 && bom[0] == 0 && bom[1] == 0 && bom[2] == 254 && bom[3] == 255)
            {
                return Encoding.GetEncoding(BigEndianUTF32CodePage);
            }
            // Without a recognised mark the platform default encoding is returned, so a UTF-8 file
            // without a mark is decoded with that default.
            return Encoding.Default;
        }
	}
}
