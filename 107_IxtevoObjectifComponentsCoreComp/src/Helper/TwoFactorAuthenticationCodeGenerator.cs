/*
 * Converts two-factor secret keys between bytes and Base32 text in the A–Z, 2–7 alphabet with '='
 * padding, and renders a provisioning URL as a PNG QR code using QRCoder. GenerateSetupCode is the
 * Base32 text of a key, and Base32ToString and Base32ToBytes are inverses built on the two
 * single-character mappers. The QR path goes from generator to code data to bitmap to PNG bytes.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Helper
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using QRCoder;
    using System.Runtime.InteropServices;
    using System.IO;

    public static class TwoFactorAuthenticationCodeGenerator
    {
        public static string GenerateSetupCode(byte[] accountSecretKey)
        {
            return Base32ToString(accountSecretKey);
        }
        
        /// <summary>
        /// Returns PNG bytes of the QR code at qrPixelsPerModule pixels per module, with error
        /// correction level M.
        /// </summary>
        public static byte[] GenerateQrCodeUrl(int qrPixelsPerModule, string provisionUrl)
        {
            byte[] qrCodeAsPngByteArrBitmap = null;

            try
            {
                Bitmap qrBitmap;
                using (QRCodeGenerator qrGenerator = new QRCodeGenerator())
                {
                    using (QRCodeData qrCodeData = qrGenerator.CreateQrCode(provisionUrl, QRCodeGenerator.ECCLevel.M))
                    {
                        using (QRCode qrCode = new QRCode(qrCodeData))
                        {
                            qrBitmap = qrCode.GetGraphic(qrPixelsPerModule);
                        }
                    }
                }

                using (MemoryStream stream = new MemoryStream())
                {
                    qrBitmap.Save(stream, ImageFormat.Png);
                    qrCodeAsPngByteArrBitmap = stream.ToArray();
                }
            }
            catch (ExternalException e)
            {
                // An ExternalException is swallowed only if its message mentions GDI+ and
                // qrPixelsPerModule is above 10, which leaves the result null; every other case
                // rethrows.
                if (!e.Message.Contains("GDI+") || qrPixelsPerModule <= 10)
                {
                    throw;
                }
            }

            return qrCodeAsPngByteArrBitmap;
        }

        public static string Base32ToString(byte[] input)
        {
            if (input == null || input.Length == 0)
            {
                // Empty arrays are rejected too, with ArgumentNullException.
                throw new ArgumentNullException("input");
            }

            // Every 5 bytes become 8 characters, rounded up: 7 bytes give ceil(1.4)*8 = 16.
            int charCount = (int)Math.Ceiling(input.Length / 5d) * 8;
            char[] returnArray = new char[charCount];

            // bitsRemaining counts how many more bits nextChar needs to complete the current 5-bit
            // value; nextChar already holds the earlier bits in its high positions.
            byte nextChar = 0, bitsRemaining = 5;
            int arrayIndex = 0;

            foreach (byte b in input)
            {
                nextChar = (byte)(nextChar | (b >> (8 - bitsRemaining)));
                returnArray[arrayIndex++] = Base32ValueToChar(nextChar);

                // With fewer than 4 bits still needed, the rest of the byte holds a whole second
                // 5-bit value as well.
                if (bitsRemaining < 4)
                {
                    nextChar = (byte)((b >> (3 - bitsRemaining)) & 31);
                    returnArray[arrayIndex++] = Base32ValueToChar(nextChar);
                    bitsRemaining += 5;
                }

                bitsRemaining -= 3;
                nextChar = (byte)((b << bitsRemaining) & 31);
            }

            // For input [0xFF], the loop emits '7' (31) and leaves 28 in nextChar, so this step
            // flushes '4' and pads the result to "74======".
            if (arrayIndex != charCount)
            {
                returnArray[arrayIndex++] = Base32ValueToChar(nextChar);
                while (arrayIndex != charCount)
                {
                    returnArray[arrayIndex++] = '=';
                }
            }

            return new string(returnArray);
        }

        /// <summary>
        /// Values 0–25 map to 'A'–'Z' (b+65) and values 26–31 to '2'–'7' (b+24).
        /// </summary>
        private static char Base32ValueToChar(byte b)
        {
            if (b < 26)
            {
                return (char)(b + 65);
            }
            else if (b < 32)
            {
                return (char)(b + 24);
            }
            else
            {
                throw new ArgumentException("Byte is not a value Base32 value.", "b");
            }
        }

        public static byte[] Base32ToBytes(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                throw new ArgumentNullException("input");
            }

            input = input.TrimEnd('='); //remove padding characters
            // "74" carries 10 bits, which gives 1 byte; the 2 leftover bits are padding.
            int byteCount = input.Length * 5 / 8; //this must be TRUNCATED
            byte[] returnArray = new byte[byteCount];

            byte curByte = 0, bitsRemaining = 8;
            int mask = 0, arrayIndex = 0;

            foreach (char c in input)
            {
                int cValue = Base32CharToValue(c);

                // With more than 5 free bits, the value fits wholly in curByte. Otherwise its top
                // bits finish curByte, which is stored, and its low bits start the next byte.
                if (bitsRemaining > 5)
                {
                    mask = cValue << (bitsRemaining - 5);
                    curByte = (byte)(curByte | mask);
                    bitsRemaining -= 5;
                }
                else
                {
                    mask = cValue >> (5 - bitsRemaining);
                    curByte = (byte)(curByte | mask);
                    returnArray[arrayIndex++] = curByte;
                    curByte = (byte)(cValue << (3 + bitsRemaining));
                    bitsRemaining += 3;
                }
            }

            //if we didn't end with a full byte
            if (arrayIndex != byteCount)
            {
                returnArray[arrayIndex] = curByte;
            }

            return returnArray;
        }

        private static int Base32CharToValue(char c)
        {
            var input = (int)c;

            // Accepts 'A'–'Z' and 'a'–'z' as 0–25 and '2'–'7' as 26–31. Trailing '=' was already
            // trimmed, and any other character throws.
            if (input < ('Z' + 1) && input > ('A' - 1))
            {
                return input - 'A';
            }
            else if (input < ('7' + 1) && input > ('2' - 1))
            {
                return input - '2' + 26;
            }
            else if (input < ('z' + 1) && input > ('a' - 1))
            {
                return input - 'a';
            }

            throw new ArgumentException("Character is not a Base32 character.", "c");
        }
    }
}
