/*
 * Exports a stereotype's stored layout into a small project in the temp folder and opens that
 * project in an external editor. Execute builds the folder paths and then writes four files: the
 * layout text, an application markup file, a theme resource file copied from an embedded resource,
 * and a project file built from an embedded template. It then registers a file watcher on the
 * layout file through the view model and launches the editor. The editor executable is found by
 * scanning install-directory values under two registry roots. If neither root yields an existing
 * executable, an exception is thrown after all files are already on disk.
 */
using Microsoft.Win32;
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
    /// <summary>
    /// Command on the stereotype detail view that turns its layout text into an editable project
    /// and hands it to an external editor.
    /// </summary>
    [CommandPosition(100)]
    public class StereoTypeDetailViewEditLayoutCommand : UpdateViewCmd<StereoTypeDetailViewModel>
    {
        protected override bool GetExecuteAsync(StereoTypeDetailViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>
        /// Determines whether this instance can execute.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <returns>
        ///   <c>true</c> if this instance can execute; otherwise, <c>false</c>.
        /// </returns>
        public override bool CanExecute(StereoTypeDetailViewModel contextViewModel)
        {
            // The base checks run first, and a false from them hides the command whatever the
            // layout holds.
            if (!base.CanExecute(contextViewModel))
            {
                return false;
            }

            // Do not show button if layout file has not been assigned
            if (contextViewModel.LayoutStaticProperty == null ||
                string.IsNullOrEmpty(contextViewModel.LayoutStaticProperty.ValueAsString))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Performs the command.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="contextView">The context view.</param>
        public override void Execute(StereoTypeDetailViewModel contextViewModel, object contextView)
        {
            // Each stereotype gets its own folder under the temp directory, keyed by Name, so a
            // second run for the same stereotype overwrites the earlier files. Example: temp path
            // C:\Temp and name Block give C:\Temp\StereoTypeLayoutProjects\Block\.
            var projectPath = AppendBackslash(Path.GetTempPath()) + "StereoTypeLayoutProjects\\" + contextViewModel.Name + "\\";
            // CreateDirectory does nothing when the folder exists and also creates missing
            // parents, so repeated runs do not fail here.
            Directory.CreateDirectory(projectPath);
            // The Themes subfolder must exist before the resource file is saved into it.
            Directory.CreateDirectory(projectPath + "Themes");

            var layoutFileName = projectPath + "Layout.xaml";
            var appFilename = projectPath + "App.xaml";
            var resourceXamlFileName = projectPath + "Themes\\generic.xaml";
            var projectFileName = projectPath + "LayoutProject.csproj";

            CreateLayoutFile(contextViewModel, layoutFileName);
            // The application file receives the same full path that the theme file is saved to, so
            // the two stay in step.
            CreateAppXamlFile(appFilename, resourceXamlFileName);
            CreateResourcesXamlFile(resourceXamlFileName);
            CreateProjectFile(projectFileName);

            // The watcher is registered before the editor is launched, so it already exists if the
            // launch throws.
            contextViewModel.CreateLayoutFileWatcher(layoutFileName);

            OpenExpressionBlend(projectFileName);
        }

        private static void CreateLayoutFile(StereoTypeDetailViewModel contextViewModel, string layoutFileName)
        {
            // The layout text is written unchanged, with a UTF-8 byte order mark. CanExecute
            // requires it to be non-empty, but Execute does not check it again.
            File.WriteAllText(layoutFileName, contextViewModel.LayoutStaticProperty.ValueAsString, Encoding.UTF8);
        }

        private static void CreateProjectFile(string projectFileName)
        {
            // The resource name must match the embedded file's manifest name exactly. Otherwise
            // the stream is null and Load throws.
            Stream manifestProjectStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(
                "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands.Resources.StereoTypeDetailViewEditLayout.LayoutProject.csproj");

            XmlDocument projectXmlDocument = new XmlDocument();
            projectXmlDocument.Load(manifestProjectStream);

            // References are pointed at the folder of the running assembly, so the generated
            // project builds against the libraries located beside it.
            var programFilesDirectoryName = AppendBackslash(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
            foreach (var xmlElement in projectXmlDocument.DocumentElement.SelectNodes("//*"))
            {
                // Example: a HintPath of ..\bin\UiControls.dll becomes the assembly folder
                // followed by UiControls.dll.
                if (((XmlElement)xmlElement).Name == "HintPath" && ((XmlElement)xmlElement).InnerText.Contains("UiControls.dll"))
                {
                    ((XmlElement)xmlElement).InnerText = programFilesDirectoryName + "UiControls.dll";
                }
                else
                if (((XmlElement)xmlElement).Name == "HintPath" && ((XmlElement)xmlElement).InnerText.Contains("RiaXamlView.dll"))
                {
                    ((XmlElement)xmlElement).InnerText = programFilesDirectoryName + "RiaXamlView.dll";
                }
            }

            projectXmlDocument.Save(projectFileName);
        }

        private static void CreateAppXamlFile(string fileName, string resourceXamlFileName)
        {
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.AppendChild(xmlDocument.CreateElement("Application"));
            xmlDocument.DocumentElement.SetAttribute("xmlns", "http://schemas.microsoft.com/winfx/2006/xaml/presentation");
            xmlDocument.DocumentElement.SetAttribute("xmlns:x", "http://schemas.microsoft.com/winfx/2006/xaml");
            // StartupUri is relative, so it resolves to the Layout.xaml written in the same
            // folder.
            xmlDocument.DocumentElement.SetAttribute("StartupUri", "Layout.xaml");

            var rXmlElementResources = xmlDocument.CreateElement("Application.Resources");
            xmlDocument.DocumentElement.AppendChild(rXmlElementResources);

            var rXmlElementResourceDictionary = xmlDocument.CreateElement("ResourceDictionary");
            rXmlElementResources.AppendChild(rXmlElementResourceDictionary);
            // Source holds the absolute path of the theme file, not a relative one.
            rXmlElementResourceDictionary.SetAttribute("Source", resourceXamlFileName);
            xmlDocument.Save(fileName);
        }

        private static void CreateResourcesXamlFile(string fileName)
        {
            // The theme file is copied by parsing and saving it again, so the embedded resource
            // must be well-formed XML.
            Stream manifestProjectStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(
                "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands.Resources.StereoTypeDetailViewEditLayout.generic.xaml");

            XmlDocument projectXmlDocument = new XmlDocument();
            projectXmlDocument.Load(manifestProjectStream);
            projectXmlDocument.Save(fileName);
        }

        private static void OpenExpressionBlend(string projectFileName)
        {
            // The native registry path is tried first, then the Wow6432Node path. OpenSubKey
            // returns null for a missing key, and TryOpenExpressionBlend treats null as not found.
            var registryKeyExpressionBlend32 = Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Expression\\Blend", false);
            if (TryOpenExpressionBlend(registryKeyExpressionBlend32, projectFileName))
            {
                return;
            }

            var registryKeyExpressionBlend64 = Registry.LocalMachine.OpenSubKey("Software\\Wow6432Node\\Microsoft\\Expression\\Blend", false);
            if (TryOpenExpressionBlend(registryKeyExpressionBlend64, projectFileName))
            {
                return;
            }

            // Reached when no subkey under either root points to an existing executable. The
            // generated files and the watcher remain in place.
            throw new Exception("Microsoft Expression Blend is not installed.");
        }

        private static bool TryOpenExpressionBlend(RegistryKey registryKeyExpressionBlend, string projectFileName)
        {
            if (registryKeyExpressionBlend != null)
            {
                // Version subkeys are tried in the order GetSubKeyNames returns them. The first
                // one whose install directory contains the executable wins.
                foreach (var subkeyName in registryKeyExpressionBlend.GetSubKeyNames())
                {
                    var registryKey = registryKeyExpressionBlend.OpenSubKey(subkeyName);
                    if (registryKey != null)
                    {
                        foreach (var valueName in registryKey.GetValueNames())
                        {
                            // Only string values named InstallDir count, which keeps the cast
                            // below from failing on other value kinds.
                            if (valueName == "InstallDir" && registryKey.GetValueKind(valueName) == RegistryValueKind.String)
                            {
                                var expressionBlendFileName = AppendBackslash((string)registryKey.GetValue(valueName));
                                expressionBlendFileName += "blend.exe";
                                if (File.Exists(expressionBlendFileName))
                                {
                                    // The project path is quoted so that a folder name containing
                                    // spaces reaches the editor as one argument.
                                    WpfViewService.ApplicationService.ShellExecute(
                                        expressionBlendFileName,
                                        "\"" + projectFileName + "\"");
                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }
        private static string AppendBackslash(string s)
        {
            // The backslash is added only when missing, so names can be appended directly. A null
            // argument throws.
            if (!s.EndsWith("\\"))
            {
                s += "\\";
            }

            return s;
        }
    }
}
