// Stand-in for ServerDocument (Microsoft.VisualStudio.Tools.Applications.ServerDocument), which reads and writes
// the Visual Studio Tools for Office customization of an Office document. That needs the VSTO runtime, which
// runs only on Windows with Office: plain, every call reports that the runtime is not there.
using System;
using System.IO;

namespace Microsoft.VisualStudio.Tools.Applications
{
    public sealed class ServerDocument : IDisposable
    {
        private const string NoRuntime = "The Visual Studio Tools for Office runtime is not available on this machine.";

        public ServerDocument(string documentPath, FileAccess access)
        {
            if (documentPath == null)
                throw new ArgumentNullException("documentPath");
            throw new PlatformNotSupportedException(NoRuntime);
        }

        public Guid SolutionId
        {
            get { throw new PlatformNotSupportedException(NoRuntime); }
        }

        public static bool IsCustomized(string documentPath)
        {
            throw new PlatformNotSupportedException(NoRuntime);
        }

        public static void RemoveCustomization(string documentPath)
        {
            throw new PlatformNotSupportedException(NoRuntime);
        }

        public static void AddCustomization(string documentPath, string assemblyName, Guid solutionId, Uri deploymentManifestUrl,
            bool makePathsRelative, out string[] nonpublicCachedDataMembers)
        {
            throw new PlatformNotSupportedException(NoRuntime);
        }

        public void Dispose()
        {
        }
    }
}
