/*
 * Holds a user name and a password for the web service client, keeping the password in memory only
 * as DPAPI-protected, Base64-encoded text inside a read-only SecureString. The constructor sends
 * the plain password through EncryptData. Every read of Password sends the stored text back
 * through DecryptData into a new SecureString. Both directions go through ConvertToUnsecureString
 * and use ENTROPY_VALUE as extra entropy, so the encrypt and decrypt paths must stay in step.
 */
using System;
using System.Security;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace Ixtevo.RiaFramework.RiaWebServiceClient
{
    #region using

    using RiaServiceInterface;

    #endregion

    /// <summary>
    /// Container for login credentials
    /// </summary>
    public sealed class LoginCredentials : IDisposable
    {
        /// <summary>
        /// Holds the Base64 ciphertext, not the password itself; only Dispose(true) disposes it.
        /// </summary>
        private readonly SecureString _password;
        private readonly string _userName;
        /// <summary>
        /// Passed as optional entropy to both Protect and Unprotect; a value differing between the
        /// two makes decryption fail.
        /// </summary>
        private const string ENTROPY_VALUE = @"RiaWebServiceClient_LoginCredentials";

        /// <summary>
        /// Initializes a new instance of the <see cref="LoginCredentials"/> class.
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        /// <param name="password">The password.</param>
        /// <exception cref="System.ArgumentNullException">Throw ArgumentNullException.</exception>
        public LoginCredentials(string userName, SecureString password)
        {
            if (userName == null) throw new ArgumentNullException(nameof(userName));
            if (password == null) throw new ArgumentNullException(nameof(password));
            _userName = userName;
            // Only the protected form is stored; the caller's SecureString is read here but
            // neither kept nor disposed.
            _password = EncryptData(password);
        }

        /// <summary>
        /// Gets the name of the user.
        /// </summary>
        /// <value>
        /// The name of the user.
        /// </value>
        internal string UserName
        {
            get { return _userName; }
        }

        /// <summary>
        /// Gets the password.
        /// </summary>
        /// <value>
        /// The password.
        /// </value>
        internal SecureString Password
        {
            // Decrypts on each read and returns a new SecureString every time, so the stored
            // ciphertext itself is never handed out.
            get { return DecryptData(_password); }
        }

        /// <summary>
        /// Gets the unsecure password.
        /// </summary>
        /// <returns>Password as string</returns>
        public string GetUnsecurePassword()
        {
            // Goes through Password, so the string returned is the decrypted plain text, not the
            // stored ciphertext.
            return ConvertToUnsecureString(Password);
        }

        #region Private Members

        private static string ConvertToUnsecureString(SecureString securePassword)
        {
            if (securePassword == null)
                throw new ArgumentNullException(nameof(securePassword));

            // Starts at IntPtr.Zero so the finally block has a defined value if the copy to
            // unmanaged memory throws.
            var unmanagedString = IntPtr.Zero;
            try
            {
                unmanagedString = Marshal.SecureStringToGlobalAllocUnicode(securePassword);
                return Marshal.PtrToStringUni(unmanagedString);
            }
            finally
            {
                // Overwrites the unmanaged copy with zeros before freeing it, whether
                // PtrToStringUni returned or threw.
                Marshal.ZeroFreeGlobalAllocUnicode(unmanagedString);
            }
        }

        #endregion

        #region Destructor and Dispose

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

      
        /// <summary>
        /// Runs only when Dispose was not called, since Dispose suppresses finalization.
        /// </summary>
        ~LoginCredentials()
        {
            Dispose(false);
        }

        public void Dispose(bool disposing)
        {
            // Only the explicit Dispose path touches _password, because during finalization other
            // managed objects may already have been finalized.
            if (disposing)
            {
                _password.Dispose();
            }
        }

        #endregion

        #region Encryption methods

        private static SecureString EncryptData(SecureString stringToEncrypt)
        {
            if (stringToEncrypt == null)
                return null;

            // The plain text briefly exists as a managed string so it can be encoded into bytes
            // for ProtectedData.
            var unsecurePassword = ConvertToUnsecureString(stringToEncrypt);
            var cryptedString = EncryptData(unsecurePassword);
            var secureString = new SecureString();
            // The SecureString receives the Base64 characters of the ciphertext, not the password
            // characters.
            cryptedString.ToCharArray().ForEach(secureString.AppendChar);
            // Read-only, so the stored value cannot be appended to or changed later.
            secureString.MakeReadOnly();
            return secureString;
        }

        private static string EncryptData(string stringToEncrypt)
        {
            if (string.IsNullOrEmpty(stringToEncrypt))
                return string.Empty;

            // UTF-16 uses two bytes per char, so a 3-character password gives 6 bytes before
            // protection.
            var stringData = Encoding.Unicode.GetBytes(stringToEncrypt);
            var optionalData = Encoding.Unicode.GetBytes(ENTROPY_VALUE);
            // LocalMachine scope lets any account on the same machine unprotect the data, while it
            // cannot be unprotected on another machine.
            var encryptedData = ProtectedData.Protect(stringData, optionalData, DataProtectionScope.LocalMachine);
            // Base64 turns the binary blob into chars; n bytes become 4*ceil(n/3) characters, so
            // 200 bytes become 268.
            return Convert.ToBase64String(encryptedData);
        }

        private static SecureString DecryptData(SecureString secureStringToDecrypt)
        {
            if (secureStringToDecrypt == null)
                return null;

            var unsecureString = ConvertToUnsecureString(secureStringToDecrypt);
            var unencryptedString = DecryptData(unsecureString);
            var secureString = new SecureString();
            unencryptedString.ToCharArray().ForEach(secureString.AppendChar);
            secureString.MakeReadOnly();
            return secureString;
        }

        private static string DecryptData(string stringToDecrypt)
        {
            try
            {
                if (string.IsNullOrEmpty(stringToDecrypt))
                    return string.Empty;

                // Reverses EncryptData step by step: Base64 decode, then Unprotect with the same
                // entropy and scope, then UTF-16 decode.
                var encryptedStringData = Convert.FromBase64String(stringToDecrypt);
                var optionalData = Encoding.Unicode.GetBytes(ENTROPY_VALUE);
                var stringData = ProtectedData.Unprotect(encryptedStringData, optionalData,
                    DataProtectionScope.LocalMachine);

                return Encoding.Unicode.GetString(stringData);
            }
            catch (Exception)
            {
                // Any failure, such as malformed Base64 or an Unprotect error, yields null instead
                // of an exception.
                return null;
            }
        }

        #endregion
    }
}
