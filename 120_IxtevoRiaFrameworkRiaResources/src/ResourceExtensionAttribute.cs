using System;


namespace Ixtevo.RiaFramework.RiaResources
{
	/// <summary>
    /// Describes the *ResourceExtensionAttribute* class containing the external resource and localization paths.
    /// 
	/// A component that uses a proprietary resource file distribution method also needs to extend the RIA's
    /// resource system by information about these external resource files (defines where they are located and what kind of
    /// resources they contain).
    /// 
    /// Using this resource is required so that the RIA provides
    /// the component with the essential XAML resource files and dependencies.
    /// The resource attribute indicates whether a resource such as an XAML file or an external resource dictionary,
    /// resource diagram handles or resource descriptions of Create Dialogs is added to the application resources.
    /// You can specify different resource paths in an assembly.
    /// 
    /// Subsequent modifications of the XAML resource file are applied immediately
    /// to a running application. This allows the developer to immediately check
    /// his work for errors during the configuration of a new component.
    /// 
    /// It is not possible to use the ResourceExtensionAttribute together with an XamlConfigurationAttribute in one assembly.
    /// Instead of the use of ResourceConfigation, the single attribute ConfigurationExtension has to be used.
    /// 
	/// @remarks Resource, Static Resource, Resource Extension, External Resource  
    /// 
   /// @see AssemblyConfigurationPathAttribute
   /// @see AssemblyResourcePathAttribute
   /// @see ComponentDependenciesAttribute
   /// @see ResourceExtensionType
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true, Inherited = false)]
	public class ResourceExtensionAttribute : Attribute
	{
		/// <summary>
        /// Initializes a new instance of the [ResourceExtensionAttribute](ResourceExtensionAttribute.htm) class.
        /// 
        /// For a description of all parameters see [Constructor Parameterized](0169045E).
        /// </summary>
        /// <param name="type">Type of the resource to be used.</param>
		public ResourceExtensionAttribute(ResourceExtensionType type)
		{
			// Only the resource type is fixed at construction; every path property starts out null
			// and is set by name in the attribute usage, and the loader treats a null path as
			// "nothing to load" for that kind of configuration.
			this.Type = type;
			// The loader skips an empty ResourcePath as well as a null one, so an empty string
			// here also means no resource dictionary is merged.
			this.ResourcePath = null;
			this.ComponentDependencies = null;
			// LocalizationCulture is not read by the loader shown here; localization is selected
			// by the attribute Type being Localization and by the culture passed to the load
			// methods.
			this.LocalizationCulture = null;
			// A null menu path skips loading, but an empty string is not skipped and is passed on
			// to the configuration loader as it is.
			this.ContextMenuConfigurationPath = null;
			// Same rule as the context menu path: only null skips the diagram handler
			// configuration.
			this.DiagramHandlerConfigurationPath = null;
			// Same rule as the other configuration paths: only null skips loading the command
			// configuration.
			this.ContextMenuCommandsPath = null;
			// ViewsDefinitionPath is not read by the loader shown here, so setting it has no
			// effect on what the loader merges or stores.
			this.ViewsDefinitionPath = null;
            // When set, this must name a type in the declaring assembly that implements
            // IResourceInitializer and has a public parameterless constructor, because the loader
            // creates it with Activator.CreateInstance and calls OnInitialize once per attribute
            // it processes.
            this.ResourceInitializerFullName = null;
		}

        /// <summary>
        /// Gets the type of the resource to be loaded.
        /// </summary>
        public ResourceExtensionType Type { get; private set; }

		/// <summary>
        /// Gets or sets the resource path of an external assembly.
        /// 
        /// The syntax of the **ResourcePath** is
        /// [Assembly=]AssemblyName;Component[/ResourceDirectory]/ResourceFileName.
        /// 
        /// The **AssemblyName** has to be replaced with the name of the external
        /// assembly containing the resource file. The **ComponentFolder** and **ResourceFileName**
        /// are replaced by the directory and the name, that is used in the Build Actions.
        /// 
        /// The **Assembly** parameter is optional. By default, RIA assumes that the first part
        /// of the resource path (before the first **;**) is the **AssemblyName**. If this first part
        /// is not the **AssemblyName**, you have to set the parameter **Assembly** to match the first part
        /// of the resource path with the **AssemblyName** (which is typically the filename of the assembly
        /// without the file extension *.dll*). 
        /// 
        /// If RIA uses metadata from a plug-in (.aws), this metadata is also saved in a subdirectory of the 
        /// configured temp folder (see [Setting Up the RIA Bootstrap](0DA16368.html)).
        /// 
        /// The syntax of the **LocalizationCulture** is 
        /// [LocalizationDirectory]/[LanguageCode[/RegionCode]]. If there are
        /// additional directories after the language code, they are part of the directory
        /// where the localization assembly is searched in. The entries **Assembly**,
        /// **AssemblyName**, **ComponentFolder**, **ResourceDirectory** and **ResourceFileName**
        /// replace the plug-in directory, name of the plug-in and directory and name (without file extension)
        /// of the localization resource file. The entries **LocalizationFolder**, **LanguageCode** and **RegionCode**
        /// replace the two-letter ISO language code and the two-letter ISO region code, respectively (see article about
        /// [Assembly Directory Structure For Light Client Resources](0169042A.html)
        /// and [Request, Response and Service Definitions of the Light Client Resources](157184B.html)).
        /// 
        /// Potential **Component_key** and **Resource_key** duplications are not handled gracefully. A warning
        /// is written to the log sink. 
        /// </summary>
        /// <example>
        /// Example for a *SomeResource.xaml*, localized to en-US and pl:
        /// 
        /// ResourcePath = ";Component/Resource/SomeResource.xaml"
        /// LocalizationCulture = "Localization/{0}/{1}/SomeResource.xaml" 
        /// </example>
		public string ResourcePath { get; set; }
		
		/// <summary>
        /// Gets or sets a list of component dependencies to be used as external resources.
        /// 
        /// For further details see [Component Dependencies](169045D.html).
        /// </summary>
		public string ComponentDependencies { get; set; }

		/// <summary>
        /// Gets or sets the resource path to a localization attribute to be used as external resource.
        /// 
        /// This is used as "fallback" if the initial localization assembly does not provide all localization resources.
        /// 
        /// The syntax is [Assembly=]AssemblyName;Component[/ResourceDirectory]/ResourceFileName.
        /// 
        /// The AssemblyName has to be replaced with the name of the external assembly containing the
        /// localization resource file. The ComponentFolder and ResourceFileName entries are replaced by
        /// the directory and the name of the localization resource file, that is used in the Build Actions. In any
        /// case - if there are several Additional Files in the Build Configuration - you save all of these because the
        /// last resource ensures the integrity of the entire set of resources. When using the MesTool and externalResources,
        /// you have no implicit access to the localization resources.
        /// 
        /// The Assembly parameter is optional. By default, RIA assumes that the first part of the resource
        /// path (before the first ;) is the AssemblyName. If this first part is not the AssemblyName, you have
        /// to set the parameter Assembly to match the first part of the resource path with the AssemblyName
        /// (which is typically the filename of the assembly without the file extension .dll). 
        /// 
        /// If RIA uses metadata from a plug-in (.aws), this metadata is also saved in a subdirectory
        /// of the configured temp folder (see Setting Up the RIA Bootstrap).
        /// 
        /// Example for a SomeResource.xaml, localized to en-US: 
        /// LocalizationCulture = "Localization/{0}/{1}/SomeResource.xaml"
        /// </summary>
		public string LocalizationCulture { get; set; }

		/// <summary>
        /// Gets or sets the resource path of a configuration that is added to the XamlConfigurationLoader.
        /// 
        /// The syntax of the XamlConfigurationAttribute is relative to the assembly and the resource directory, 
        /// e.g. *ContextMenu/SomeContextMenuConfiguration.xml*.
		/// </summary>
		public string ContextMenuConfigurationPath { get; set; }

		/// <summary>
        /// Gets or sets the resource path of a configuration that is added to the XamlConfigurationLoader.
        /// 
        /// The syntax of the XamlConfigurationAttribute is relative to the assembly and the resource directory,
        /// e.g. *DiagramHandlers/SomeDiagramHandlerConfiguration.xml*.
		/// </summary>
		public string DiagramHandlerConfigurationPath { get; set; }
        
		/// <summary>
        /// Gets or sets the resource path of a views definition.
        /// 
        /// The syntax is relative to the assembly and the resource directory.
		/// </summary>
		public string ViewsDefinitionPath { get; set; }

		/// <summary>
        /// Gets or sets the resource path of a configuration that is added to the XamlConfigurationLoader.
        /// 
        /// The syntax is relative to the assembly and the resource directory.
		/// </summary>
		public string ContextMenuCommandsPath { get; set; }

        /// <summary>
        /// The full name of the type of a component that derives from IResourceInitializer required special initialization.
        /// </summary>
        public string ResourceInitializerFullName { get; set; }
	}
}
