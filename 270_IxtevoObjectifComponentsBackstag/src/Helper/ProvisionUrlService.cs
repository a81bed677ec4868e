using System;
using System.Linq;
using Ixtevo.Objectif.Components.ServiceComponent;
using ServerExtensions = Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.Helper
{
    public static class ProvisionUrlService
    {
        /// <summary>
        /// Creates the provision URL for configuration of an authenticator application in section "Manual Provisioning Keys" (https://github.com/google/google-authenticator/wiki/Key-Uri-Format).
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        /// <param name="secret">The secret.</param>
        public static string CreateProvisionUrl(string userName, byte[] secret)
        {
            // A missing user name or a null secret gives null instead of a URI. An empty, non-null
            // secret passes this check and makes Base32ToString throw.
            if (string.IsNullOrWhiteSpace(userName) || secret == null)
            {
                return null;
            }

            var issuer = $"{ServerExtensions.ProductInfo.ProductName}:{ServerExtensions.CurrentEndpoint.ServiceIdentifier}";
            userName = RemoveWhitespace(Uri.EscapeDataString(userName));
            var encodedSecret = Base32ToString(secret);

            // Padding is stripped from the secret, e.g. "74======" becomes "74". The issuer is
            // escaped in both the label prefix and the issuer parameter.
            return !string.IsNullOrWhiteSpace(issuer)
                       ? $"otpauth://totp/{UrlEncode(issuer)}:{userName}?secret={encodedSecret.Trim('=')}&issuer={UrlEncode(issuer)}"
                       : $"otpauth://totp/{userName}?secret={encodedSecret.Trim('=')}";
        }

        private static string RemoveWhitespace(string str)
        {
            return new string(str.Where(c => !char.IsWhiteSpace(c)).ToArray());
        }

        private static string UrlEncode(string value)
        {
            return Uri.EscapeDataString(value);
        }

        /// <summary>Converts to Base32 string.</summary>
        /// <param name="input">The input.</param>
        /// <exception cref="System.ArgumentNullException">input</exception>
        public static string Base32ToString(byte[] input)
        {
            if (input == null || input.Length == 0)
            {
                throw new ArgumentNullException(nameof(input));
            }

            // Every 5 bytes (40 bits) become 8 characters, rounded up to whole blocks: 1 byte
            // gives 8, and 6 bytes give 16.
            var charCount = (int) Math.Ceiling(input.Length / 5d) * 8;
            var returnArray = new char[charCount];

            byte nextChar = 0, bitsRemaining = 5;
            var arrayIndex = 0;

            foreach (var b in input)
            {
                // Completes the current group with the top bitsRemaining bits of b, e.g. for the
                // byte 0xFF: 0 | (0xFF >> 3) = 31, written as '7'.
                nextChar = (byte) (nextChar | (b >> (8 - bitsRemaining)));
                returnArray[arrayIndex++] = Base32ValueToChar(nextChar);

                // When fewer than 4 bits were needed, at least 5 bits of b remain, which is enough
                // for a second whole group from the same byte.
                if (bitsRemaining < 4)
                {
                    nextChar = (byte) ((b >> (3 - bitsRemaining)) & 31);
                    returnArray[arrayIndex++] = Base32ValueToChar(nextChar);
                    bitsRemaining += 5;
                }

                // For 0xFF, bitsRemaining goes from 5 to 2, and the 2 low bits shifted up give
                // (0xFF << 2) & 31 = 28 as the start of the next group.
                bitsRemaining -= 3;
                nextChar = (byte) ((b << bitsRemaining) & 31);
            }

            // Writes the unfinished last group and pads to the full length; for 0xFF the carried
            // 28 becomes '4', then six '=' follow, giving "74======".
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
        /// Maps 0 to 25 onto 'A' to 'Z' and 26 to 31 onto '2' to '7'; any value above 31 throws.
        /// </summary>
        private static char Base32ValueToChar(byte b)
        {
            const int AlphaIndex = 0;
            const int DigitIndex = 26;

            switch (b)
            {
                case AlphaIndex + 0:
                case AlphaIndex + 1:
                case AlphaIndex + 2:
                case AlphaIndex + 3:
                case AlphaIndex + 4:
                case AlphaIndex + 5:
                case AlphaIndex + 6:
                case AlphaIndex + 7:
                case AlphaIndex + 8:
                case AlphaIndex + 9:
                case AlphaIndex + 10:
                case AlphaIndex + 11:
                case AlphaIndex + 12:
                case AlphaIndex + 13:
                case AlphaIndex + 14:
                case AlphaIndex + 15:
                case AlphaIndex + 16:
                case AlphaIndex + 17:
                case AlphaIndex + 18:
                case AlphaIndex + 19:
                case AlphaIndex + 20:
                case AlphaIndex + 21:
                case AlphaIndex + 22:
                case AlphaIndex + 23:
                case AlphaIndex + 24:
                case AlphaIndex + 25:
                    return (char) ('A' + (b - AlphaIndex));

                case DigitIndex + 0:
                case DigitIndex + 1:
                case DigitIndex + 2:
                case DigitIndex + 3:
                case DigitIndex + 4:
                case DigitIndex + 5:
                    return (char) ('2' + (b - DigitIndex));
            }

            throw new ArgumentException("Byte is not a value Base32 value.", "b");
        }
    }
}
