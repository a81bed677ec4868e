using System.Windows;
using Ixtevo.RiaFramework.RiaResources;

// The client's XamlResourceLoader merges this dictionary, the part's views keyed by view-model type.
[assembly: ResourceExtension(ResourceExtensionType.UiExtension, ResourcePath = "src/Views.xaml", ContextMenuConfigurationPath = "ContextMenuConfiguration.xml")]

// GuidelineControl's default style (it sets DefaultStyleKey to its own type) stands in its Themes/generic.xaml.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
