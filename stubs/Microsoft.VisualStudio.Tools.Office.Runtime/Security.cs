// Stand-in for Microsoft.VisualStudio.Tools.Office.Runtime.Security (VSTO runtime): the user's list of trusted
// Office add-ins, which the VSTO runtime keeps and reads when Office loads an add-in. That runtime runs only on
// Windows with Office: plain, the list reports that it is not there.
using System;

namespace Microsoft.VisualStudio.Tools.Office.Runtime.Security
{
    /// <summary>An add-in's deployment manifest together with the public key it is signed with.</summary>
    public class AddInSecurityEntry
    {
        public AddInSecurityEntry(Uri manifestLocation, string publicKey)
        {
            if (manifestLocation == null)
                throw new ArgumentNullException("manifestLocation");
            if (publicKey == null)
                throw new ArgumentNullException("publicKey");
            Url = manifestLocation;
            PublicKey = publicKey;
        }

        public Uri Url { get; private set; }

        public string PublicKey { get; private set; }
    }

    public static class UserInclusionList
    {
        private const string NoRuntime = "The Visual Studio Tools for Office runtime is not available on this machine.";

        public static bool Contains(AddInSecurityEntry entry)
        {
            throw new PlatformNotSupportedException(NoRuntime);
        }

        public static void Add(AddInSecurityEntry entry)
        {
            throw new PlatformNotSupportedException(NoRuntime);
        }
    }
}
