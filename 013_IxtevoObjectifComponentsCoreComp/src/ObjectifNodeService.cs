/*
 * Finds, installs and runs a Node.js runtime, deploys a Node service folder, and writes a version
 * info file. The public static NodeJsInstallPath is the shared state: InstallNodeJs fills it from
 * the registry after the bundled setup has run. The node and npm launches read that path and fall
 * back to bare "node" and "npm" commands when it is empty. InitService copies a service folder out
 * of the application's ThirdParties\NodeJS directory and then runs npm install in the copy.
 * GenerateInfoFile records the product version, adding a registry build number when one is
 * present.
 */
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreCommon
{
    public static class ObjectifNodeService
    {
        /// <summary>
        /// Relative to the application base directory; both the setup installers and the service
        /// folders that InitService copies live under it.
        /// </summary>
        private const string NODEJS_SETUP_RELATIVE_PATH = @"ThirdParties\NodeJS\";
        private const string NODEJS_X86_SETUP = @"node-v16.17.0-x86.msi";
        private const string NODEJS_X64_SETUP = @"node-v16.17.0-x64.msi";
        /// <summary>
        /// InstallNodeJs leaves this empty or ending in a backslash, because the launches below
        /// append "node.exe" or "npm" to it directly.
        /// </summary>
        public static string NodeJsInstallPath;
        
        public const string EXTENSION_SERVICE_FOLDER = @"ObjectifExtensionService";
        /// <summary>
        /// Set once, in the static constructor, to the per-version common application data folder
        /// for the extension service.
        /// </summary>
        public static readonly string ExtensionTargetPath;

        public static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(ObjectifNodeService));

        static ObjectifNodeService()
        {
            ExtensionTargetPath = ObjectifServiceHelper.GetServiceTargetPath(EXTENSION_SERVICE_FOLDER);
        }

        /// <summary>
        /// The empty assignment is replaced by GetNodeJsVersion, which sets version on every path.
        /// </summary>
        public static bool IsNodeJsInstalled(out string version)
        {
            version = string.Empty;
            return GetNodeJsVersion(out version);
        }

        /// <summary>
        /// Runs node -v and returns its raw standard output. True means only that the process
        /// started and its output was read, not that the output is a version. False comes back
        /// whenever an exception is thrown, for example when node cannot be started.
        /// </summary>
        internal static bool GetNodeJsVersion(out string version)
        {
            try
            {
                var p = new Process();
                if(!string.IsNullOrEmpty(NodeJsInstallPath))
                {
                    p.StartInfo.WorkingDirectory = NodeJsInstallPath;
                }
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.CreateNoWindow = true;
                // With an install path such as C:\Program Files\nodejs\, the file name becomes
                // that path plus node.exe, wrapped in quotes; without one, node is resolved
                // through the PATH.
                p.StartInfo.FileName = string.IsNullOrEmpty(NodeJsInstallPath) ? "node" : $"\"{NodeJsInstallPath}node.exe\"";
                p.StartInfo.Arguments = "-v";
                _logger.Info((string.IsNullOrEmpty(NodeJsInstallPath) ? "node" : $"\"{NodeJsInstallPath}node.exe\"") + " -v");
                p.Start();

                // Output is read to its end before WaitForExit, so the child cannot block on a
                // full output pipe while this thread waits for it to exit.
                version = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return true;
            }
            catch(Exception)
            {
                version = string.Empty;
                return false;
            }
        }

        /// <summary>
        /// Same contract as GetNodeJsVersion, but for npm -v run through cmd.exe /c so that the
        /// command interpreter resolves npm; the quoted path form is used when NodeJsInstallPath is
        /// set.
        /// </summary>
        internal static bool GetNpmVersion(out string version)
        {
            try
            {
                var p = new Process();
                if (!string.IsNullOrEmpty(NodeJsInstallPath))
                {
                    p.StartInfo.WorkingDirectory = NodeJsInstallPath;
                }
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.CreateNoWindow = true;
                p.StartInfo.FileName = "cmd.exe";
                if (!string.IsNullOrEmpty(NodeJsInstallPath))
                {
                    _logger.InfoFormat(@"/c ""{0}npm"" -v", NodeJsInstallPath);
                    p.StartInfo.Arguments = string.Format(@"/c ""{0}npm"" -v", NodeJsInstallPath);
                }
                else
                {
                    _logger.InfoFormat(@"/c npm -v");
                    p.StartInfo.Arguments = @"/c npm -v";
                }
                p.Start();               
                version = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return true;
            }
            catch (Exception)
            {
                version = string.Empty;
                return false;
            }
        }

        /// <summary>
        /// Runs the bundled installer that matches the OS bitness and blocks until it exits. It
        /// then records where Node.js was installed and checks that node answers. A failed check is
        /// only logged as a warning, so callers get no signal of it.
        /// </summary>
        public static void InstallNodeJs()
        {
            using (var p = Process.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                NODEJS_SETUP_RELATIVE_PATH,
                Environment.Is64BitOperatingSystem ? NODEJS_X64_SETUP : NODEJS_X86_SETUP)))
            {
                p.WaitForExit();
            }

            // An empty result leaves NodeJsInstallPath empty, so later launches fall back to
            // commands found on the PATH.
            NodeJsInstallPath = TryGetNodeJsInstallPathFromRegistry();
            // Adds the separator that the launch strings rely on: "C:\nodejs" becomes
            // "C:\nodejs\", which then yields "C:\nodejs\node.exe".
            if (!string.IsNullOrEmpty(NodeJsInstallPath) && !NodeJsInstallPath.EndsWith("\\"))
            {
                NodeJsInstallPath += "\\";
            }
            _logger.InfoFormat("InstallNodeJs: InstallPath = {0}", NodeJsInstallPath);

            if (!GetNodeJsVersion(out var version))
            {
                _logger.Warn("Failed to read node js version after initiating node js setup.");
            }
        }

        /// <summary>
        /// Tries the default registry view, then the 64-bit view, then the 32-bit view. It returns
        /// the first non-empty InstallPath it finds, or an empty string when no view has one.
        /// </summary>
        private static string TryGetNodeJsInstallPathFromRegistry()
        {
            if (TryGetNodeJsInstallPathFromRegistry(RegistryView.Default, out var defaultInstallPath))
            {
                return defaultInstallPath;
            }
            if (TryGetNodeJsInstallPathFromRegistry(RegistryView.Registry64, out var defaultInstallPath64))
            {
                return defaultInstallPath64;
            }
            if (TryGetNodeJsInstallPathFromRegistry(RegistryView.Registry32, out var defaultInstallPath32))
            {
                return defaultInstallPath32;
            }
            return string.Empty;
        }

        /// <summary>
        /// Reads InstallPath under HKLM\SOFTWARE\Node.js in the given view; a missing key, a
        /// missing value or an empty value all give false with installPath empty.
        /// </summary>
        private static bool TryGetNodeJsInstallPathFromRegistry(RegistryView registryView, out string installPath)
        {
            installPath = string.Empty;
            using (var localMachineRegistryKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, registryView))
            {
                using (var registryKey = localMachineRegistryKey.OpenSubKey(@"SOFTWARE\Node.js"))
                {
                    if (registryKey != null)
                    {
                        var valueObj = registryKey.GetValue("InstallPath");
                        if (valueObj != null)
                        {
                            installPath = valueObj.ToString();
                        }
                    }
                }
            }
            return !string.IsNullOrEmpty(installPath);
        }

        /// <summary>
        /// Runs npm install --production in targetPath through cmd.exe and logs its whole standard
        /// output once that output has been read to the end. Exceptions are logged rather than
        /// thrown, and null is returned in every case, so callers cannot tell whether the install
        /// succeeded.
        /// </summary>
        private static Process RunNpmInstall(string targetPath)
        {
            try
            {
                var p = new Process();
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.CreateNoWindow = true;
                p.StartInfo.WorkingDirectory = targetPath;
                p.StartInfo.FileName = "cmd.exe";
                if (!string.IsNullOrEmpty(NodeJsInstallPath))
                {
                    _logger.InfoFormat(@"cmd.exe /c ""{0}npm"" install --production", NodeJsInstallPath);
                    p.StartInfo.Arguments = string.Format(@"/c ""{0}npm"" install --production", NodeJsInstallPath);
                }
                else
                {
                    _logger.InfoFormat(@"cmd.exe /c npm install --production");
                    p.StartInfo.Arguments = @"/c npm install --production";
                }
                p.Start();
                _logger.Info(p.StandardOutput.ReadToEnd());
                p.WaitForExit();

                return null;
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        /// Copies the files of sourceDirPath into targetDirPath, creating the target when needed,
        /// and descends into subdirectories when recursive is set. A missing source throws
        /// IOException, and copying onto an existing file throws unless overwrite is true.
        /// Recursive calls leave isRoot false, so only the top-level package.json is handled
        /// specially.
        /// </summary>
        private static void CopyDirectory(string sourceDirPath, string targetDirPath, bool recursive, bool overwrite, bool isRoot = false)
        {
            var dir = new DirectoryInfo(sourceDirPath);
            if (!dir.Exists)
            {
                throw new IOException($"Directory {sourceDirPath} not found.");
            }

            if (!Directory.Exists(targetDirPath))
            {
                Directory.CreateDirectory(targetDirPath);
            }

            foreach (var file in dir.GetFiles())
            {
                if (isRoot && file.Name.Equals("package.json", StringComparison.OrdinalIgnoreCase))
                {
                    try
                    {
                        // File.ReadAllText drops a leading byte order mark, and the text is
                        // written back with Encoding.Default; WriteAllText replaces an existing
                        // target regardless of overwrite. If reading or writing throws, the file
                        // is copied byte for byte instead.
                        var fileContent = File.ReadAllText(file.FullName);
                        File.WriteAllText(Path.Combine(targetDirPath, file.Name), fileContent, System.Text.Encoding.Default);
                        _logger.Info("'package.json' was copied to target directory without UTF8-Encoding");
                    }
                    catch (Exception ex)
                    {
                        _logger.Warn("UTF8-Encoding was not removed from 'package.json' file", ex);
                        file.CopyTo(Path.Combine(targetDirPath, file.Name), overwrite);
                        _logger.Info("'package.json' was copied to target directory with UTF8-Encoding");
                    }

                }
                else
                {
                    file.CopyTo(Path.Combine(targetDirPath, file.Name), overwrite);
                }
            }

            if (!recursive)
            {
                return;
            }

            foreach (var subDir in dir.GetDirectories())
            {
                CopyDirectory(subDir.FullName, Path.Combine(targetDirPath, subDir.Name), true, overwrite);
            }
        }

        /// <summary>
        /// The source is BaseDirectory\ThirdParties\NodeJS\{serviceFolder}. The whole tree is
        /// copied with overwrite before npm install runs, because npm reads the package.json that
        /// has just been copied into targetPath.
        /// </summary>
        public static void InitService(string serviceFolder, string targetPath)
        {
            var sourcePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, NODEJS_SETUP_RELATIVE_PATH, serviceFolder);

            CopyDirectory(sourcePath, targetPath, true, true, true);
            RunNpmInstall(targetPath);
        }

        /// <summary>
        /// Writes XML of the form &lt;info&gt;&lt;version&gt;5.2.1234&lt;/version&gt;&lt;/info&gt;
        /// to targetPath\fileName. Any failure, including a missing directory, is logged and
        /// swallowed.
        /// </summary>
        public static void GenerateInfoFile(string targetPath, string fileName)
        {
            try
            {

                var toolVersion = GetProductVersion().ToString();

                var xdoc = new XDocument(
                    new XElement("info",
                        new XElement("version", toolVersion)
                    )
                );

                var pathToSave = Path.Combine(targetPath, fileName);

                xdoc.Save(pathToSave);
            }
            catch(Exception e)
            {
                _logger.Error(e);
            }
        }

        /// <summary>
        /// Uses this assembly's product major and minor parts, adding the registry BuildVersion as
        /// a third part only when it parses as an int. For example, product 5.2 with BuildVersion
        /// "1234" gives 5.2.1234, while a missing or non-numeric value such as "12a" gives 5.2.
        /// </summary>
        private static Version GetProductVersion()
        {
            var fileVersionInfo = FileVersionInfo.GetVersionInfo(typeof(ObjectifNodeService).Assembly.Location);

            //  Get build version from Server registry key
            if (TryGetBuildVersion(fileVersionInfo, out var rawBuildVersion) && int.TryParse(rawBuildVersion, out var buildVersion))
            {
                return new Version(fileVersionInfo.ProductMajorPart, fileVersionInfo.ProductMinorPart, buildVersion);
            }

            //  Get version from product version
            return new Version(fileVersionInfo.ProductMajorPart, fileVersionInfo.ProductMinorPart);
        }

        private static bool TryGetBuildVersion(FileVersionInfo fileVersionInfo, out string buildVersion)
        {
            return TryGetRegistryValue(fileVersionInfo, "BuildVersion", out buildVersion);
        }

        /// <summary>
        /// Opens HKLM\Software\{company}\{product}\{major}.{minor}\Server, falling back to the same
        /// path under Wow6432Node. When the named value is absent, GetValue returns null and the
        /// ToString call throws; the catch then reports false with a null value.
        /// </summary>
        private static bool TryGetRegistryValue(FileVersionInfo fileVersionInfo, string name, out string value)
        {
            int majorPart = fileVersionInfo.ProductMajorPart;
            int minorPart = fileVersionInfo.ProductMinorPart;
            var companyName = fileVersionInfo.CompanyName;
            var productName = fileVersionInfo.ProductName;

            var keyPath = $@"Software\{companyName}\{productName}\{majorPart}.{minorPart}\Server";
            var wow64KeyPath = $@"Software\Wow6432Node\{companyName}\{productName}\{majorPart}.{minorPart}\Server";

            var registryKey = (Registry.LocalMachine.OpenSubKey(keyPath) ??
                               Registry.LocalMachine.OpenSubKey(wow64KeyPath));

            if (registryKey != null)
            {
                try
                {
                    value = registryKey.GetValue(name).ToString();
                    return true;
                }
                catch (Exception)
                {
                    value = null;
                    return false;
                }
            }
            else
            {
                value = null;
                return false;
            }
        }

    }
}
