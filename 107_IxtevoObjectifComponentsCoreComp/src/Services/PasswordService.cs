/*
 * Extension helpers turn a SecureString into a plain string and compare two SecureStrings by their
 * characters. Each helper copies the secret into unmanaged memory, reads it into a managed string,
 * and zeroes and frees that unmanaged copy in a finally block. RequestPasswordReset forwards a
 * login to a credential service client created for the given endpoint.
 */
using Ixtevo.RiaFramework.RiaWebServiceClient;
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services
{
    public static class PasswordService
    {
        public static string GetPassword(this SecureString securePassword)
        {
            // Unlike ConvertToUnsecureString, which throws on null, this returns an empty string
            // for both null and zero-length input.
            if (securePassword == null || securePassword.Length == 0)
            {
                return string.Empty;
            }

            return ConvertToUnsecureString(securePassword);
        }

        public static string ConvertToUnsecureString(this SecureString securePassword)
        {
            if (securePassword == null) { throw new ArgumentNullException("securePassword"); }
            IntPtr bstrPassword = IntPtr.Zero;
            try
            {
                bstrPassword = Marshal.SecureStringToGlobalAllocUnicode(securePassword);
                return Marshal.PtrToStringUni(bstrPassword);
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(bstrPassword);
            }
        }

        public static bool SecureStringEqual(SecureString secureString, SecureString secureStringToCompare)
        {
            if (secureString == null)
                return false;

            if (secureStringToCompare == null)
                return false;

            // Strings of different lengths, such as 5 and 6 characters, return false without
            // copying either secret.
            if (secureString.Length != secureStringToCompare.Length)
                return false;

            var result = false;
            var value = IntPtr.Zero;
            var value1 = IntPtr.Zero;
            try
            {
                value = Marshal.SecureStringToBSTR(secureString);
                value1 = Marshal.SecureStringToBSTR(secureStringToCompare);

                string str = Marshal.PtrToStringBSTR(value);
                string str1 = Marshal.PtrToStringBSTR(value1);
                // string.Equals(string) compares ordinally, so the match is case-sensitive.
                result = str.Equals(str1);
            }
            finally
            {
                // Only pointers that were actually allocated are freed, which covers the case
                // where the first conversion throws before the second runs.
                if (value != IntPtr.Zero)
                    Marshal.ZeroFreeBSTR(value);

                if (value1 != IntPtr.Zero)
                    Marshal.ZeroFreeBSTR(value1);
            }

            return result;
        }

        public static bool RequestPasswordReset(string serviceEndpointAdress, string login)
        {
            // Each call creates a new client for the given endpoint and returns its reset result
            // unchanged.
            var service = new RiaUserCredentialService(serviceEndpointAdress);
            return service.RequestPasswordReset(login);
        }
    }
}
