using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Win32;
using Xunit;

namespace WordAddInInstaller.Tests
{
    /// <summary>
    /// The installer trusts the Word add-in for the current user: the add-in's deployment manifest in the
    /// Word component's folder goes into the user's VSTO inclusion list with the key the add-in is signed
    /// with, once however often the installer runs.
    /// </summary>
    public class TrustInstallerTests
    {
        private const string InclusionKeyName = @"Software\Microsoft\VSTO\Security\Inclusion";

        [Fact]
        public void TwoRunsLeaveOneEntryForTheAddInManifest_WithTheAddInKey()
        {
            // The Word component's folder is the one the installer ships in, here the test's output.
            string manifest = new Uri(Path.Combine(Path.GetDirectoryName(typeof(TrustInstallerTests).Assembly.Location), "WordDocumentAddin.vsto")).AbsoluteUri;
            RemoveEntries(manifest);
            try
            {
                MethodInfo main = Assembly.Load("WordAddInInstaller").EntryPoint;
                main.Invoke(null, null);
                main.Invoke(null, null);

                // The key the installer holds for the add-in.
                string addInPublicKey = (string)main.DeclaringType.GetField("RSA_PUBLIC_KEY", BindingFlags.NonPublic | BindingFlags.Static).GetRawConstantValue();
                Assert.Equal(addInPublicKey, Assert.Single(PublicKeysOf(manifest)));
            }
            finally
            {
                RemoveEntries(manifest);
            }
        }

        [Fact]
        public void ResolveGivesTheLoadedAssembly_OfTheRequestedVersionWithAnotherKey()
        {
            // A signed assembly beside the installer, asked for by its own version but another key.
            AssemblyName loaded = typeof(Assert).Assembly.GetName();
            string requested = loaded.Name + ", Version=" + loaded.Version + ", Culture=neutral, PublicKeyToken=0123456789abcdef";
            MethodInfo resolve = Assembly.Load("WordAddInInstaller").EntryPoint.DeclaringType.GetMethod("ResolveEventHandler");

            object resolved = resolve.Invoke(null, new object[] { null, new ResolveEventArgs(requested) });

            Assert.Same(typeof(Assert).Assembly, resolved);
        }

        private static string[] PublicKeysOf(string manifest)
        {
            using (RegistryKey inclusion = Registry.CurrentUser.OpenSubKey(InclusionKeyName))
            {
                if (inclusion == null)
                    return new string[0];
                return inclusion.GetSubKeyNames()
                    .Select(name => inclusion.OpenSubKey(name))
                    .Where(entry => manifest == entry.GetValue("Url") as string)
                    .Select(entry => entry.GetValue("PublicKey") as string)
                    .ToArray();
            }
        }

        private static void RemoveEntries(string manifest)
        {
            using (RegistryKey inclusion = Registry.CurrentUser.OpenSubKey(InclusionKeyName, true))
            {
                if (inclusion == null)
                    return;
                foreach (string name in inclusion.GetSubKeyNames())
                {
                    using (RegistryKey entry = inclusion.OpenSubKey(name))
                    {
                        if (manifest != entry.GetValue("Url") as string)
                            continue;
                    }
                    inclusion.DeleteSubKeyTree(name);
                }
            }
        }
    }
}
