using System;
using System.Collections.Generic;
using System.IO;

namespace Ixtevo.Objectif.Components.UtilsComponent.Constants.MSBuild
{
    /// <summary>
    /// Shares its name with PATH in the parent namespace. The namespace decides which class a using
    /// directive picks up.
    /// </summary>
    public class PATH
    {
        private PATH()
        {
        }

        public static readonly string PRODUCTION_DRIVE = "J:";
        public static readonly string INSTALL_SUB_FOLDER_PLATFORM_SPECIFIC_TRANSFORMATION = @"Objectif\Transformations";
        public static readonly string INSTALL_SUB_FOLDER_PLATFORM_SPECIFIC_COMPONENT = @"Objectif\Components";
        public static readonly string INSTALL_SUB_FOLDER_FRAMEWORK_COMPONENT = "Frameworks";
        public static readonly string INSTALL_SUB_FOLDER_THIRD_PARTY_COMPONENT = "ThirdParties";
        public static readonly string INSTALL_SUB_FOLDER_RESOURCES_COMPONENT = "Resources";
        public static readonly string PROJECT_ASSEMBLY_INFO_FOLDER_NAME = "Properties";
        public static readonly string VB_NET_PROJECT_ASSEMBLY_INFO_FOLDER_NAME = "My Project";
        public static readonly string PROJECT_ASSEMBLY_INFO_NAME = "AssemblyInfo";
        public static readonly string RELATIVE_PROJECT_RELEASE_OUTPUT_PATH = "Bin";
        public static readonly string RELATIVE_COMPONENT_BINARY_PATH = "Bin";
        /// <summary>
        /// The property is read during static initialization of this class. If windir is missing,
        /// the first access to any member of this class fails with a TypeInitializationException.
        /// </summary>
        public static readonly string NET_FRAMEWORK_PATH = Path.Combine(GetWindowsPath, @"Microsoft.NET\Framework\");
        public static readonly string NET_FRAMEWORK64_PATH = Path.Combine(GetWindowsPath, @"Microsoft.NET\Framework64\");
        /// <summary>
        /// Concatenated rather than combined, so the value always ends in a directory separator.
        /// </summary>
        public static readonly string TMP_GENERATE_ROOT = Path.GetTempPath() + @"ixteVo" + Path.DirectorySeparatorChar + "objectiF\\";

        public static string GetWindowsPath
        {
            get
            {
                try
                {
                    // windir is the Windows directory variable, for example C:\Windows.
                    string windowsPath = Environment.GetEnvironmentVariable(ENVIRONMENT_VARIABLE.WIN_DIR);

                    if (windowsPath == null)
                    {
                        // This exception is caught just below and wrapped again, so callers always
                        // see "GetWindowsPath fail" with the cause as the inner exception.
                        throw new Exception($"Can't get environment variable {ENVIRONMENT_VARIABLE.WIN_DIR}.");
                    }

                    return windowsPath;
                }
                catch (Exception ex)
                {
                    throw new Exception("GetWindowsPath fail", ex);
                }
            }
        }

        public static readonly string CURRENT_NUNIT_FILEPATH = @"Ixtevo\ThirdParties\NUnit\2.4.7\bin\nunit-console-x86.exe";

        /// <summary>
        /// On a 32-bit Windows this special folder resolves to the ordinary Program Files folder.
        /// </summary>
        public static readonly string MSBUILD_V12_PATH = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), @"MSBuild\12.0\Bin");

        public static readonly string MSBUILD_V12_AMD64_PATH = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), @"MSBuild\12.0\Bin\amd64");

        public static readonly string MSBUILD_V16_PATH = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), @"Microsoft Visual Studio\2019\BuildTools\MSBuild\Current\Bin");

        public static readonly string MSBUILD_V16_AMD64_PATH = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), @"Microsoft Visual Studio\2019\BuildTools\MSBuild\Current\Bin\amd64");

        public static readonly string MSBUILD_V17_PATH = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), @"Microsoft Visual Studio\2022\BuildTools\MSBuild\Current\Bin");

        public static readonly string MSBUILD_V17_AMD64_PATH = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), @"Microsoft Visual Studio\2022\BuildTools\MSBuild\Current\Bin\amd64");

        public static readonly string MSBUILD_EXE = @"MSBuild.exe";
        public static readonly string SIGN_TOOL_FILEPATH = @"WindowsSDK\v7.0A\signtool.exe";
        public static readonly string CERT_FILE = @"SignCertificate.cer";

        /// <summary>
        /// Returns the first existing MSBuild executable, preferring the AMD64 build tools.
        /// If none is found, the MSBuild of the given .Net framework version is used.
        /// </summary>
        public static string GetMsBuildPath(string netVersion)
        {
            // Any failure, such as a malformed path, is rethrown as "GetMsBuildPath fail" with the
            // original exception inside.
            try
            {
                // For example, netVersion "4.0.30319" gives the folder v4.0.30319. A null
                // netVersion gives just "v".
                var subFolder = "v" + netVersion;

                // The order sets the preference: 64-bit tools come before 32-bit ones, and newer
                // build tools before older ones within each group. The first file that exists
                // wins.
                var candidates = new List<string>
                {
                    Path.Combine(MSBUILD_V17_AMD64_PATH, MSBUILD_EXE),
                    Path.Combine(MSBUILD_V16_AMD64_PATH, MSBUILD_EXE),
                    Path.Combine(MSBUILD_V12_AMD64_PATH, MSBUILD_EXE),
                    Path.Combine(NET_FRAMEWORK64_PATH, subFolder, MSBUILD_EXE),
                    Path.Combine(MSBUILD_V17_PATH, MSBUILD_EXE),
                    Path.Combine(MSBUILD_V16_PATH, MSBUILD_EXE),
                    Path.Combine(MSBUILD_V12_PATH, MSBUILD_EXE),
                };

                foreach (string path in candidates)
                {
                    if (File.Exists(path))
                    {
                        return path;
                    }
                }

                // This fallback is returned without checking that the file exists, so the caller
                // can get a path that is not on disk.
                return Path.Combine(NET_FRAMEWORK_PATH, subFolder, MSBUILD_EXE);
            }
            catch (Exception ex)
            {
                throw new Exception("GetMsBuildPath fail", ex);
            }
        }
    }

    public class ENVIRONMENT_VARIABLE
    {
        private ENVIRONMENT_VARIABLE()
        {
        }

        public static readonly string WIN_DIR = "windir";
    }

    public class SETTINGS
    {
        private SETTINGS()
        {
        }

        /// <summary>
        /// The name of the Ixtevo Company (Will be prefixed to all executable products)
        /// </summary>
        public static readonly string COMPANY_NAME = "ixteVo";

        /// <summary>
        /// The installation folder below of (ProgramFiles/ixteVo) 
        /// </summary>
        public static readonly string COMPANY_INSTALL_FOLDER = "ixteVo";

        /// <summary>
        /// The name of the Ixtevo Company (Will be prefixed to copyright information)
        /// </summary>
        public static readonly string COMPANY_FULLNAME = "ixteVo GmbH";

        /// <summary>
        /// The language version to be used in a C# Project
        /// </summary>
        public static readonly string LANG_VERSION = "4";

        /// <summary>
        /// Copyright information
        /// </summary>
        public static readonly string COPYRIGHT = "Copyright © ixteVo GmbH " + DateTime.Now.Year.ToString();

        /// <summary>
        /// The MSBuild Version and ToolsVersion (Will be used on MSBuild Gererated Build Files)
        /// </summary>
        public static readonly string TOOLS_VERSION = "4.0";

        /// <summary>
        /// .Net Framework version
        /// </summary>
        public static readonly string NET_FW_VERSION = "4.0";

        /// <summary>
        /// .Net Framework version
        /// </summary>
        public static readonly string NET_FW_3_5_VERSION = "3.5";

        /// <summary>
        /// .Net Framework version (Exact release number with buildnr)
        /// </summary>
        public static readonly string NET_FW_VERSION_WITH_BUILDNR = "4.0.30319";

        /// <summary>
        /// App Icon
        /// </summary>
        public static readonly string APPLICATION_ICON_NAME = "app";

        public static readonly string APPLICATION_FLAVOUR_ICON_NAME = "app_16x16";

        public static readonly string APPLICATION_FLAVOUR_XAML_NAME = "application.flavour";

        /// <summary>
        /// Web App Icon
        /// </summary>
        public static readonly string WEB_APPLICATION_FLAVOUR_ICON_NAME = "favicon";

        public static readonly string WEB_APPLICATION_ICON_NAME = "App";
    }

    /// <summary>
    /// The strings here are matched against stereotype names in the model, so renaming a value
    /// breaks lookups of existing models.
    /// </summary>
    public class STEREOTYPE
    {
        private STEREOTYPE()
        {
        }

        /// <summary>
        /// Package
        /// </summary>
        public static readonly string PACKAGE = "Package";

        /// <summary>
        /// Platform Specific Model
        /// </summary>
        public static readonly string PLATFORM_SPECIFIC_MODEL = "Platform Specific Model";

        /// <summary>
        /// Project
        /// </summary>
        public static readonly string PROJECT = "Project";

        /// <summary>
        /// VB.Net Project
        /// </summary>
        public static readonly string VB_NET_PROJECT = "VB.Net Project";

        /// <summary>
        /// ASP.Net MVC Project
        /// </summary>
        public static readonly string ASP_NET_MVC_PROJECT = "AspMvcUserInterface";

        /// <summary>
        /// Install Action
        /// </summary>
        public static readonly string INSTALL_ACTION = "InstallAction";

        /// <summary>
        /// ApplicationService Stereotype
        /// </summary>
        public static readonly string APPLICATION_SERVICE = "ApplicationService";

        /// <summary>
        /// Client Application Stereotype
        /// </summary>
        public static readonly string APPLICATION_CLIENT = "ApplicationClient";

        /// <summary>
        /// Web Client Application Stereotype
        /// </summary>
        public static readonly string APPLICATION_WEB_CLIENT = "ApplicationWebClient";

        /// <summary>
        /// The ArtifactSet that is used to sort/structure the projects underneath 
        /// </summary>
        public static readonly string PROJECT_FOLDER = "ProjectFolder";

        /// <summary>
        /// The ArtifactSet that is used to sort/structure the projects underneath 
        /// </summary>
        public static readonly string WEB_PROJECT_FOLDER = "WebPackage";

        /// <summary>
        /// Component
        /// </summary>
        public static readonly string COMPONENT = "Component";

        /// <summary>
        /// Office Add-In
        /// </summary>
        public static readonly string OFFICE_ADD_IN = "OfficeAddIn";

        /// <summary>
        /// A unit test project
        /// </summary>
        public static readonly string TEST_PROJECT = "Test";

        /// <summary>
        /// A ThirdParty Source Files
        /// </summary>
        public static readonly string THIRD_PARTY_SOURCE = "ThirdPartySource";

        /// <summary>
        /// A NUnit File
        /// </summary>
        public static readonly string NUNIT_FILE = "NUnitFile";

        /// <summary>
        /// A Config File
        /// </summary>
        public static readonly string CONFIG_FILE = "ConfigFile";

        /// <summary>
        /// A Icon File (*.ico)
        /// </summary>
        public static readonly string ICON_FILE = "IconFile";

        /// <summary>
        /// A Xaml File (*.xaml)
        /// </summary>
        public static readonly string XAML_FILE = "XamlFile";

        /// <summary>
        /// A Xml File (*.xml)
        /// </summary>
        public static readonly string XML_FILE = "XmlFile";

        /// <summary>
        /// A CSS File (*.css)
        /// </summary>
        public static readonly string CSS_FILE = "CascadingStyleSheet";

        /// <summary>
        /// Like the INSTALL_SUB_FOLDER_* entries in PATH, these component stereotypes name each
        /// component kind.
        /// </summary>
        public static readonly string PLATFORM_SPECIFIC_TRANSFORMATION = "Platform Specific Transformation";

        public static readonly string PLATFORM_SPECIFIC_COMPONENT = "Platform Specific Component";

        public static readonly string FRAMEWORK_COMPONENT = "Framework Component";

        public static readonly string THIRD_PARTY_COMPONENT = "ThirdParties Library Component";

        public static readonly string FRAMEWORK_LIBRARY_COMPONENT = "Framework Library Component";

        public static readonly string RESOURCE_COMPONENT = "Resource Component";

        public static readonly string APP_COMPONENT = "App Component";

        public static readonly string APP = "App";

        public static readonly string ANDROID_APP = "Android App";

        public static readonly string DEVELOPMENT_TEMPLATE = "DevelopmentTemplate";

        public static readonly string SOURCE_FILE = "SourceFile";

        public static readonly string BUILD_FILE = "BuildFile";

        /// <summary>
        /// A Microsoft(TM) Build Engine (MSBuild) Script for C# based Projects (*.csproj)
        /// </summary>
        public static readonly string CSHARP_BUILD_FILE = "C# BuildFile";

        /// <summary>
        /// A Microsoft(TM) Build Engine (MSBuild) Script for VB.Net based Projects (*.vbproj)
        /// </summary>
        public static readonly string VB_NET_BUILD_FILE = "VB.Net BuildFile";

        /// <summary>
        /// Strong name key-file to sign the assembly (*.snk), for example Ixtevo.snk
        /// </summary>
        public static readonly string STRONG_NAME_KEY_FILE = "StrongNameKeyFile";

        /// <summary>
        /// A VB.Net Code File
        /// </summary>
        public static readonly string VB_NET_CODE_FILE = "VB.Net CodeFile";

        /// <summary>
        /// A Resource File
        /// </summary>
        public static readonly string RESOURCE_FILE = "ResourceFile";
    }

    /// <summary>
    /// The values are property keys written to or read from generated project files and models.
    /// Changing a value orphans existing data.
    /// </summary>
    public class PROPERTY_TYPE
    {
        private PROPERTY_TYPE()
        {
        }

        /// <summary>
        /// The target extension
        /// </summary>
        public static readonly string EXTENSION = "Extension";

        /// <summary>
        /// The target outputtype   (exe,winexe,library)
        /// </summary>
        public static readonly string OUTPUT_TYPE = "OutputType";

        /// <summary>
        /// A pre build event script
        /// </summary>
        public static readonly string PRE_BUILD_EVENT = "PreBuildEvent";

        /// <summary>
        /// The Csharp language version to be used
        /// </summary>
        public static readonly string LANG_VERSION = "LangVersion";

        /// <summary>
        /// The .Net framework version 
        /// </summary>
        public static readonly string TARGET_FRAMEWORK_VERSION = "TargetFrameworkVersion";

        /// <summary>
        /// Build artifacts as 32bit
        /// </summary>
        public static readonly string PREFER_32_BIT = "Prefer32Bit";

        /// <summary>
        /// A post build event script
        /// </summary>
        public static readonly string POST_BUILD_EVENT = "PostBuildEvent";

        /// <summary>
        /// Pleace holder for assembly references from third-party libraries
        /// </summary>
        public static readonly string LIBRARY_REFERENCES = "LibraryReferences";

        /// <summary>
        /// Pleace holder for assembly references from de facto standard libraries
        /// </summary>
        public static readonly string LIBRARY_IMPORTS = "LibraryImports";

        /// <summary>
        /// The artifacts BuildAction for the file element
        /// </summary>
        public static readonly string BUILD_ACTION = "BuildAction";

        /// <summary>
        /// The artifacts CopyToOutput for the file element
        /// </summary>
        public static readonly string COPY_TO_OUTPUT = "CopyToOutput";

        /// <summary>
        /// The artifacts CopyToOutputDir for the file element that was extra generated for the WebClient packages and doesn't have to have same rule like CopyToOutput.
        /// </summary>
        public static readonly string COPY_TO_INSTALL_DIR_WEBCLIENT = "CopyToInstallDir for WebClient";

        /// <summary>
        /// The artifacts CustomTool for the file element
        /// </summary>
        public static readonly string CUSTOM_TOOL = "CustomTool";

        /// <summary>
        /// The target output path
        /// </summary>
        public static readonly string OUTPUT_PATH = "OutputPath";

        /// <summary>
        /// The version of the built assembly
        /// </summary>
        public static readonly string VERSION = "Version";

        /// <summary>
        /// The name of the built assembly
        /// </summary>
        public static readonly string ASSEMBLY_NAME = "AssemblyName";

        /// <summary>
        /// The deployment target kind.  Value Shared means the  component is deployed as a windows service or wcf service in a domain
        /// </summary>
        public static readonly string DEPLOYMENT_TARGET_KIND = "DeploymentTargetKind";

        /// <summary>
        /// The applications pre condition XML document.  That document must then be contained in the project root directory
        /// </summary>
        public static readonly string PRE_CONDITION_XML = "PreConditionXml";

        /// <summary>
        /// The applications custom extension document.   That document must then be contained in the project root directory
        /// </summary>
        public static readonly string REGISTER_CUSTOM_EXTENSION_XML = "RegisterCustomExtensionXml";

        /// <summary>
        /// Can install multiple versions of the component on a server
        /// </summary>
        public static readonly string CAN_INSTALL_MULTIPLE_VERSIONS = "CanInstallMultipleVersions";

        /// <summary>
        /// An existing project file to use
        /// </summary>
        public static readonly string USE_EXISTING_PROJECTFILE = "UseExistingProjectFile";

        /// <summary>
        /// Controls whether to build with or without the output path
        /// </summary>
        public static readonly string COPY_OUTPUT_TO_ROOT_PATH = "CopyOutputToRootPath";

        /// <summary>
        /// Controls whether to copy the output to the install directory of the web client
        /// </summary>
        public static readonly string COPY_OUTPUT_TO_INSTALL_DIR_WEBCLIENT = "CopyOutputToInstallDir for WebClient";

        /// <summary>
        /// The command parameter string
        /// </summary>
        public static readonly string COMMAND_PARAMETER_STRING = "CommandParameterString";

        /// <summary>
        /// The component kind
        /// </summary>
        public static readonly string ComponentKind = "ComponentKind";

        /// <summary>
        /// Is Embeded Interop
        /// </summary>
        public static readonly string IsEmbededInteropComponent = "IsEmbededInteropComponent";

        /// <summary>
        /// Process creation behaviour (.exe, batch, etc.)
        /// </summary>
        public static readonly string EXECUTION_KIND = "ExecutionKind";

        /// <summary>
        /// Is the valus that has been returned from a process
        /// </summary>
        public static readonly string RETURN_BEHAVIOUR = "ReturnBehaviour";

        /// <summary>
        /// Impersonate a User.
        /// </summary>
        public static readonly string IMPERSONATE = "Impersonate";

        /// <summary>
        /// Behaviour before/after update condition is validated
        /// </summary>
        public static readonly string AFTER_OR_BEFORE = "AfterOrBefore";

        /// <summary>
        /// What to do after/before itself a marked Action has been run ensure, restore, clear all data...
        /// </summary>
        public static readonly string AFTER_OR_BEFORE_ACTION = "AfterOrBeforeAction";

        /// <summary>
        /// A valid XPath Query that identifies an artifacts otherwise the artifacts are updated unconditionally in a desired update sequence
        /// </summary>
        public static readonly string ACTION_CONDITION = "ActionCondition";

        /// <summary>
        /// Is any End User Application like Service or Client based
        /// </summary>
        public static readonly string IS_WINDOWS_SERVICE = "IsWindowsService";

        /// <summary>
        /// A Developer's description of a Service on a Server (cf. WindowsServiceDescription)
        /// </summary>
        public static readonly string WINDOWS_SERVICE_DESCRIPTION = "WindowsServiceDescription";

        /// <summary>
        /// A hint to the System-Setup to add a Startmenu-Entry
        /// </summary>
        public static readonly string SHOW_IN_STARTMENU = "ShowInStartmenu";

        /// <summary>
        /// A hint to the System-Setup containing the startmenu-entry
        /// </summary>
        public static readonly string STARTMENU_SHORTCUT_NAME = "StartmenuShortcutName";

        /// <summary>
        /// A hint to the System-Setup to determine whether or not to append version to the startmenu-entry
        /// </summary>
        public static readonly string APPEND_VERSION_TO_STARTMENU_SHORTCUT_NAME = "AppendVersionToStartmenuShortcutName";

        /// <summary>
        /// A hint to the System-Setup to determine whether or not to prefix the productshortnameprefix
        /// </summary>
        public static readonly string APPEND_PRODUCTSHORTNAMEPREFIX_TO_STARTMENUSHORTCUT_NAME =
            "AppendProductShortNamePrefixToStartmenuShortcutName";

        /// <summary>
        /// A hint to the System-Setup to determine whether or not to set the client or server project icon
        /// </summary>
        public static readonly string SET_CLIENT_OR_SERVER_PROJECT_ICON = "SetClientOrServerProjectIcon";

        /// <summary>
        /// A hint to the System-Setup to determine whether or not to generate a Documentation File for a AssemblyReference
        /// </summary>
        public static readonly string GENERATE_DOCUMENTATION_FILE = "GenerateDocumentationFile";
    }

    public class REF_KIND
    {
        private REF_KIND()
        {
        }

        /// <summary>
        /// Kept as digit strings rather than an enum. Callers compare the text, so a value like
        /// "01" would not match.
        /// </summary>
        public static readonly string SYSTEM_REF = "0";

        public static readonly string MODEL_REF = "1";

        public static readonly string PATH_REF = "2";

        public static readonly string MODEL_EMBED_INTEROP_REF = "3";
    }

    /// <summary>
    /// A const, so the value is copied into every calling assembly at compile time. Changing it
    /// requires rebuilding those callers.
    /// </summary>
    public static class PROJECT_TYPE_GUIDS
    {
        /// <summary>
        /// Two project type GUIDs joined by a semicolon, in the form used by the ProjectTypeGuids
        /// build property.
        /// </summary>
        public const string MSTEST_PROJECT = "{3AC096D0-A1C2-E12C-1390-A8335801FDAB};{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}";
    }

    /// <summary>
    /// The values are explicit and backed by long, so stored numbers keep their meaning.
    /// Renumbering changes how existing data is read.
    /// </summary>
    public enum GenerateKind : long
    {
        GenerateBinaryPackage = 0,
        GenerateCodePackageWithProjectRefs = 1,
        GenerateCodePackageWithAssemblyRefs = 2,
    }

    public enum BuildMode
    {
        Developer = 0,
        /// <summary>
        /// Implicitly 1, and AutomaticBuildForTest is 2. Inserting a member shifts every later
        /// value.
        /// </summary>
        AutomaticBuild,
        AutomaticBuildForTest
    }
}
