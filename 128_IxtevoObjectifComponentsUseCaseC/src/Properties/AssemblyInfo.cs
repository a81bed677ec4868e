using System.Windows;
using Ixtevo.RiaFramework.RiaResources;

// The client's XamlResourceLoader merges this dictionary, the part's views keyed by view-model type.
[assembly: ResourceExtension(ResourceExtensionType.UiExtension, ResourcePath = "Views.xaml", DiagramHandlerConfigurationPath = "DiagramHandlerConfiguration.xml", ContextMenuConfigurationPath = "ContextMenuConfiguration.xml")]
// StoriesControl's default style stands in Themes/generic.xaml.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
