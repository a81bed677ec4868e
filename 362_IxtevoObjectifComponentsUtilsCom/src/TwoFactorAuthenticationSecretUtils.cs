/*
 * Creates TOTP secrets and produces or checks six-digit codes. The current 30-second step since
 * the Unix epoch is hashed with HMAC-SHA1 under the secret, truncated to a number and padded with
 * leading zeros. Validation generates every code inside the tolerance window and accepts the given
 * code if it is among them.
 */
using System;
using System.Linq;
using System.Security.Cryptography;

namespace Ixtevo.Objectif.Components.UtilsComponent.CommonUtils
{
    /// <summary>
    /// Utility methods for 2FA secret procession.
    /// </summary>
    public static class TwoFactorAuthenticationSecretUtils
    {
        /// <summary>
		/// Generates a new secret for TOTP authentication.
		/// </summary>
		public static byte[] GenerateSecret()
		{
			// Generate salt
		    
			using (RNGCryptoServiceProvider random = new RNGCryptoServiceProvider())
			{
				// 20 random bytes from the cryptographic generator form the secret.
				byte[] salt = new byte[20];
				random.GetBytes(salt);
				return salt;
			}
		}

		public static bool IsAuthenticationCodeValid(this byte[] authenticationSecret, string authenticationCode, TimeSpan timeTolerance)
		{
			if (authenticationSecret == null || authenticationSecret.Length == 0)
			{
				return false;
			}

			if (string.IsNullOrEmpty(authenticationCode))
			{
				return false;
			}

			var codes = GetCurrentAuthenticationCodes(authenticationSecret, timeTolerance);
			if (codes == null)
			{
				return false;
			}

			return codes.Contains(authenticationCode);
		}

		public static string[] GetCurrentAuthenticationCodes(this byte[] authenticationSecret, TimeSpan timeTolerance)
		{
			int iterationOffset = 0;
			if (timeTolerance.TotalSeconds > 30)
			{
				// Convert.ToInt32 rounds half to even. So 90 s gives 3 steps on each side (7
				// codes), while both 45 s and 75 s give 2; 30 s or less checks only the current
				// step.
				iterationOffset = Convert.ToInt32(timeTolerance.TotalSeconds / 30.00);
			}

			return GetCurrentAuthenticationCodes(authenticationSecret, iterationOffset);
		}

		private static string[] GetCurrentAuthenticationCodes(this byte[] authenticationSecret, int iterationOffset)
		{
			if (authenticationSecret == null)
			{
				throw new ArgumentNullException("authenticationSecret");
			}
			if (authenticationSecret.Length == 0)
			{
				throw new ArgumentException("Secret key may not be empty.", "authenticationSecret");
			}

			var epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			var codes = new System.Collections.Generic.List<string>();
			// Seconds since the epoch are truncated and then divided by 30, so 59 s gives step 1.
			long iteration = GetCurrentCounter(DateTime.UtcNow, epoch, 30);
			long startingIteration = iteration - iterationOffset;
			long lastIteration = iteration + iterationOffset;
			for (long iterationNumber = startingIteration; iterationNumber <= lastIteration; iterationNumber++)
			{
				codes.Add(GenerateHashedCode(authenticationSecret, iterationNumber));
			}

			return codes.ToArray();
		}

		private static long GetCurrentCounter(DateTime now, DateTime epoch, int timeStep)
		{
			return (long)(now - epoch).TotalSeconds / timeStep;
		}

		private static string GenerateHashedCode(byte[] key, long iterationNumber, int digits = 6)
		{
			byte[] counter = BitConverter.GetBytes(iterationNumber);

			// The counter is hashed as 8 big-endian bytes, so it is reversed on little-endian
			// machines.
			if (BitConverter.IsLittleEndian)
			{
				Array.Reverse(counter);
			}

			HMACSHA1 hmac = new HMACSHA1(key);

			byte[] hash = hmac.ComputeHash(counter);

			// The low four bits of the last hash byte choose where a 4-byte slice starts. Masking
			// the top bit with 0x7f keeps the number non-negative before the modulo by 10^digits.
			int offset = hash[hash.Length - 1] & 0xf;

			int code =
				((hash[offset] & 0x7f) << 24
				| (hash[offset + 1] & 0xff) << 16
				| (hash[offset + 2] & 0xff) << 8
				| (hash[offset + 3] & 0xff)) % (int)Math.Pow(10, digits);

			// The zero format pads to the digit count, so 4321 becomes "004321".
			return code.ToString(new string('0', digits));
		}
	}
}
