/*
 * Provides password hashing and password strength checks as extension methods. A new password gets
 * a salt from BuildPasswordSalt; GetPasswordHash then appends the salt to the password's UTF-16
 * bytes, and ComputeHash runs SHA-256 over the result. Hash and salt must be stored together,
 * because ArePasswordsEqual rebuilds the hash from the stored salt and compares it byte by byte.
 * The remaining methods are independent string checks. The Conditionally variants return true when
 * a check is not required and otherwise delegate to the plain check, which answers false for a
 * null or empty password.
 */
using System;
using System.Linq;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace Ixtevo.Objectif.Components.UtilsComponent.CommonUtils
{
	/// <summary>
	/// Utility methods for password procession.
	/// </summary>
	public static class PasswordUtils
	{
		/// <summary>
		/// Default minimal length.
		/// </summary>
		public const long DefaultPasswordMinimalLength = 8;
		
		// Definition of regex patterns
		// Description   : non word characters (e.g. "!"#$%&'()*+,-./@«»[\\:;<=>?]^_`{|}~") and non alphanumeric ASCII-0 characters
		// [^] inverted list of characters
		// \w: word-character A to Z, a to z, 0-9 and _
		// \d: digitcharacter 0 to 9
		// \s: whitespacecharacter: tab, spaces, linefeed, formfeed, carriage return
		// *: a sequence
		private const string RegexPattern_SpecialChars = @"[^\w\d\s]";
		
		// Description   : chars not allowed to be used as passwords
		private const string RegexPattern_NotAllowedChars = "<";

		/// <summary>
		/// Generates a password hash based on the password and salt.
		/// </summary>
		/// <param name="passwordSalt">Salt to be used.</param>
		/// <param name="password">Password to be used.</param>
		/// <returns>Password hash based on the password and salt.</returns>
		public static byte[] GetPasswordHash(this byte[] passwordSalt, string password)
		{
            // Null arguments are refused with ArgumentNullException, the password first. An empty
            // password is allowed and hashes only the salt.
            if(password == null)
            {
                throw new ArgumentNullException("password");
            }
            if (passwordSalt == null)
            {
                throw new ArgumentNullException("passwordSalt");
            }
			// An empty salt is refused, because the hash would then depend on the password alone.
			if (passwordSalt.Length==0)
			{
				throw new ArgumentException("Password salt is not defined", "passwordSalt");
			}

			// Combine password and salt
			byte[] passwordBytes = Encoding.Unicode.GetBytes(password);
			// The layout puts the password bytes first and the salt after them. For example, "ab"
			// gives 4 UTF-16 bytes, so with a 32-byte salt the buffer is 36 bytes: password at
			// 0..3 and salt at 4..35.
			byte[] passwordAndSalt = new byte[passwordBytes.Length + passwordSalt.Length];
			Buffer.BlockCopy(passwordBytes, 0, passwordAndSalt, 0, passwordBytes.Length);
			Buffer.BlockCopy(passwordSalt, 0, passwordAndSalt, passwordBytes.Length, passwordSalt.Length);

			// SHA-256 always yields 32 bytes, whatever the input length.
			byte[] hashedPasswordAndSalt = ComputeHash(passwordAndSalt);

			return hashedPasswordAndSalt;
		}
		
		/// <summary>
		/// Builds a new password salt.
		/// </summary>
		/// <returns>The new password salt.</returns>
		public static byte[] BuildPasswordSalt()
		{
			// Generate salt
			byte[] passwordSalt = new byte[32];
			// Fills the salt from the cryptographic random number generator. The 32 bytes match
			// the size of the SHA-256 output.
			RandomNumberGenerator provider = RandomNumberGenerator.Create();
			provider.GetBytes(passwordSalt);			

			return passwordSalt;
		}

		/// <summary>
		/// Checks if the password salt do equal the given password.
		/// </summary>
		/// <param name="passwordHash">Actual password hash.</param>
		/// <param name="passwordSalt">Actual password salt.</param>
		/// <param name="passwordToCheck">Password to check against password hash.</param>
		/// <returns><c>True</c> if the given password is equal to the actual password hash.</returns>
		public static bool ArePasswordsEqual(this byte[] passwordHash, byte[] passwordSalt, string passwordToCheck)
		{
			// Missing inputs give false instead of an exception. An empty salt still reaches
			// GetPasswordHash and throws ArgumentException there.
			if (passwordHash == null || passwordSalt == null || passwordToCheck == null)
			{
				return false;
			}

			// The hash must be rebuilt with the same salt that produced the stored hash; any other
			// salt gives a different hash for the same password.
			byte[] computedHash = passwordSalt.GetPasswordHash(passwordToCheck);

			// SequenceEqual is also false when the lengths differ, so a stored hash of any length
			// other than 32 bytes never matches.
			if (!computedHash.SequenceEqual(passwordHash))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Computes the hash for the password and salt.
		/// </summary>
		/// <param name="passwordAndSalt">The bytes of the password and salt.</param>
		/// <returns>The password hash.</returns>
		public static byte[] ComputeHash(this byte[] passwordAndSalt)
		{
            // As an extension on byte[], this hashes any byte array, not only a password-and-salt
            // buffer.
            var sha = new SHA256CryptoServiceProvider();
			byte[] ret = sha.ComputeHash(passwordAndSalt);
			return ret;
		}

		/// <summary>
		/// Checks the given password for a number, whether it is required or not.
		/// </summary>
		/// <param name="password">The password to check.</param>
		/// <param name="checkIsRequired">A bool value whether a number is required or not.</param>
		/// <returns><c>True</c> if the number requirement is fulfilled.</returns>
		public static bool CheckPasswordContainsNumberConditionally(this string password, bool checkIsRequired)
		{
			// When the rule is switched off, the password is accepted outright, even if it is
			// null.
			if (!checkIsRequired)
			{
				return true;
			}
			// When the rule is on, a null or empty password fails inside PasswordContainsNumber.
			return password.PasswordContainsNumber();
		}

		/// <summary>
		/// Checks the given password for a special character, whether it is required or not.
		/// </summary>
		/// <param name="password">The password to check.</param>
		/// <param name="checkIsRequired">A bool value whether a special character is required or not.</param>
		/// <returns><c>True</c> if the special character requirement is fulfilled.</returns>
		public static bool CheckPasswordContainsSpecialCharacterConditionally(this string password, bool checkIsRequired)
		{
			// Same pattern as the number rule: not required means true, and required means a null
			// or empty password gives false.
			if (!checkIsRequired)
			{
				return true;
			}
			return password.PasswordContainsSpecialCharacter();
		}

		/// <summary>
		/// Checks the given password for a capital and lower case letter, whether both are required or not.
		/// </summary>
		/// <param name="password">The password to check.</param>
		/// <param name="checkIsRequired">A bool value whether a capital and lower case letter is required or not.</param>
		/// <returns><c>True</c> if the capital and lower case letter requirement is fulfilled.</returns>
		public static bool PasswordContainsSmallAndACapitalLetterConditionally(this string password, bool checkIsRequired)
		{
			// The switch is checked first, so the letter scan runs only when the rule is on.
			if (!checkIsRequired)
			{
				return true;
			}
			return password.PasswordContainsSmallAndACapitalLetter();
		}

		/// <summary>
		/// Checks the given password for its minimum length.
		/// </summary>
		/// <param name="password">The password to check.</param>
		/// <param name="minimumLength">A minimum length of the password.</param>
		/// <returns><c>True</c> if the minimum length of the password is given.</returns>
		public static bool PasswordHasMinimumLength(this string password, long minimumLength)
		{
			// Null and empty both fail, even when minimumLength is 0 or negative.
			if (string.IsNullOrEmpty(password))
			{
				return false;
			}
			// Length counts UTF-16 code units, so a character outside the basic plane counts as 2.
			// For example, "abc" with minimum 8 gives false, while "abcdefgh" gives true.
			if (password.Length < minimumLength)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Checks the given password for at least one number.
		/// </summary>
		/// <param name="password">The password to check.</param>
		/// <returns><c>True</c> if the given password contains a number.</returns>
		public static bool PasswordContainsNumber(this string password)
		{
			if (string.IsNullOrEmpty(password))
			{
				return false;
			}

			// char.IsDigit accepts any Unicode decimal digit, not only '0' to '9'.
			if (!password.Any(char.IsDigit))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Checks the given password for at least one special character.
		/// </summary>
		/// <param name="password">The password to check.</param>
		/// <returns><c>True</c> if the given password contains a special character.</returns>
		public static bool PasswordContainsSpecialCharacter(this string password)
		{
			if (string.IsNullOrEmpty(password))
			{
				return false;
			}

			// - "[^\w\d\s]" searches for non word characters (e.g. "!"#$%&'()*+,-./@«»[\\:;<=>?]^_`{|}~") and non alphanumeric ASCII-0 characters
            if (!Regex.IsMatch(password, RegexPattern_SpecialChars))
            {
                // Reached when every character is a letter, digit, underscore or whitespace, since
                // \w in .NET includes the underscore and Unicode letters. For example, "pass_1"
                // and "Päss 1" end here, while "pass!" does not.
                return false;
            }
            else
            {
                return true;
            }
		}

        /// <summary>
        /// Checks the given password for not allowed chars.
        /// </summary>
        /// <param name="password">The password to check.</param>
        /// <returns><c>True</c> if the given is a not allowed char.</returns>
        public static bool PasswordContainsNotAllowedChars(this string password)
        {
            // Unlike the other checks, true here marks a password to refuse. Null or empty counts
            // as containing no forbidden character.
            if (string.IsNullOrEmpty(password))
            {
                return false;
            }

            // The pattern is the single literal '<', so the match succeeds when that character
            // appears anywhere in the password.
            if (!Regex.IsMatch(password, RegexPattern_NotAllowedChars))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks the given password for at least one capitals and lower case letter.
        /// </summary>
        /// <param name="password">The password to check.</param>
        /// <returns><c>True</c> if the given password contains at least a capital and lower case letter.</returns>
        public static bool PasswordContainsSmallAndACapitalLetter(this string password)
		{
			if (string.IsNullOrEmpty(password))
			{
				return false;
			}

			// The two flags collect evidence across the scan; digits and symbols are neither lower
			// nor upper case and change neither flag.
			var containsSmallLetter = false;
			var containsCapitalLetter = false;

			foreach (var letter in password)
			{
				if (char.IsLower(letter))
				{
					containsSmallLetter = true;
				}
				else if (char.IsUpper(letter))
				{
					containsCapitalLetter = true;
				}
				// Returns as soon as both cases have been seen. For example, "abC1" returns at 'C'
				// without looking at '1'.
				if (containsSmallLetter && containsCapitalLetter)
				{
					return true;
				}
			}

			// Reached when the loop ends without both cases, as for "ABC123" or "abc".
			return false;
		}
	}
}
