// Stand-in for Microsoft.VisualStudio.Tools.Office.Runtime.Security (VSTO runtime): the user's list of trusted
// Office add-ins, which the VSTO runtime keeps and reads when Office loads an add-in. The list is a small store,
// not the Office host: it is kept for real in the current user's registry (Mono's registry off Windows), one
// key per add-in manifest under Software\Microsoft\VSTO\Security\Inclusion with the values Url and PublicKey.
using System;
using Microsoft.Win32;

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
        private const string InclusionKeyName = @"Software\Microsoft\VSTO\Security\Inclusion";

        /// <summary>True when the list holds the entry's manifest URL with the same public key.</summary>
        public static bool Contains(AddInSecurityEntry entry)
        {
            if (entry == null)
                throw new ArgumentNullException("entry");
            using (RegistryKey inclusion = Registry.CurrentUser.OpenSubKey(InclusionKeyName))
            {
                if (inclusion == null)
                    return false;
                string name = FindEntryName(inclusion, entry.Url);
                if (name == null)
                    return false;
                using (RegistryKey found = inclusion.OpenSubKey(name))
                {
                    return entry.PublicKey == found.GetValue("PublicKey") as string;
                }
            }
        }

        /// <summary>Writes the entry; an entry already kept for the same manifest URL is overwritten.</summary>
        public static void Add(AddInSecurityEntry entry)
        {
            if (entry == null)
                throw new ArgumentNullException("entry");
            using (RegistryKey inclusion = Registry.CurrentUser.CreateSubKey(InclusionKeyName))
            {
                string name = FindEntryName(inclusion, entry.Url) ?? Guid.NewGuid().ToString();
                using (RegistryKey added = inclusion.CreateSubKey(name))
                {
                    added.SetValue("Url", entry.Url.AbsoluteUri);
                    added.SetValue("PublicKey", entry.PublicKey);
                }
            }
        }

        private static string FindEntryName(RegistryKey inclusion, Uri url)
        {
            foreach (string name in inclusion.GetSubKeyNames())
            {
                using (RegistryKey key = inclusion.OpenSubKey(name))
                {
                    if (key != null && url.AbsoluteUri == key.GetValue("Url") as string)
                        return name;
                }
            }
            return null;
        }
    }
}
